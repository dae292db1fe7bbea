/*
 * A lazily created singleton that forwards each read and write straight to Unity's PlayerPrefs,
 * with no cache or key prefix. Nothing here calls PlayerPrefs.Save, so new values reach disk when
 * Unity saves them, such as on a normal quit.
 */
using UnityEngine;

namespace TaltaNex
{
    /// <summary>
    /// PlayerPrefs的封装，没有的key读出""或0。
    /// </summary>
    public class SimpleStorage
    {
        private static SimpleStorage _instance;

        public static SimpleStorage Instance()
        {
            if (_instance == null)
            {
                _instance = new SimpleStorage();
            }
            return _instance;
        }

        public string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public float GetFloat(string key)
        {
            return PlayerPrefs.GetFloat(key);
        }

        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }
    }
}
