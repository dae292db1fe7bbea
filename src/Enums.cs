/*
 * Lazily created singleton that maps string keys to role names and body-part description keys. The
 * constructor fills the table once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TaltaNex
{
	public class Enums
	{
		private Dictionary<string, string> _enums; //定义字典

		private static Enums _instance;
		public static Enums Instance()
		{
			if (_instance == null)
			{
				_instance = new Enums();
			}
			return _instance;
		}

		public Enums()
		{
			_enums = new Dictionary<string, string>();
			InitRoles();
			InitPartDesc();
		}

		/// <summary>
		/// 根据key寻找字典里的值
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public string GetValue(string key)
		{
			// An unknown key logs and returns null rather than throwing.
			if (!_enums.ContainsKey(key))
			{
				Debug.Log("未找到Key:" + key);
				return null;
			}
			return _enums[key];
		}

		private void InitRoles() //角色
		{
			// Each role is reachable both by index key ("role0") and by lowercase name.
			// Dictionary.Add throws on a duplicate key, so every key must stay unique.
			_enums.Add("role0", "Dog");
			_enums.Add("dog", "Dog");
			
			_enums.Add("role1", "Frog");
			_enums.Add("frog", "Frog");
			
			_enums.Add("role2", "Monkey");
			_enums.Add("monkey", "Monkey");
		}
        
		private void InitPartDesc() //部位
		{
			// Values are EnumPartDesc member names taken with ToString.
			_enums.Add("skin", EnumPartDesc.dil_pf.ToString());
			_enums.Add("face", EnumPartDesc.dil_bq.ToString());
			_enums.Add("weaponR", EnumPartDesc.dil_sc.ToString());
			_enums.Add("neck", EnumPartDesc.dil_jb.ToString());
			_enums.Add("head", EnumPartDesc.dil_tb.ToString());
		}
	}
}
