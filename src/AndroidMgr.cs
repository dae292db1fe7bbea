/*
 * Static wrapper that vibrates the device through Handheld.Vibrate.
 */
using UnityEngine;

namespace TaltaNex
{
    /// <summary>
    /// 安卓的震动方法
    /// </summary>
	public static class AndroidMgr 
	{
        public static void Vibrate() 
        {
            Handheld.Vibrate();
        }
    }
}
