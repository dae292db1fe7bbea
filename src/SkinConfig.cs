/*
 * Loads the Skin JSON into lists keyed by dress-part name. Lookups take either an EnumDressPart,
 * converted with ToString, or the raw string key. A missing key returns null. GetItem then indexes
 * the list from zero, so an id past its end throws.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TaltaNex
{
	public class SkinMain
	{
		public Dictionary<string, List<SkinSub>> dic;
	}

	public class SkinSub
	{
		public int cost;
		public int type;
		public string name;
	}

	public static class SkinConfig
	{
		private static SkinMain _skinConfig;

		public static void updateConfig(string jsonPath)
		{
			_skinConfig = JsonConvert.DeserializeObject<SkinMain>(Resources.Load<TextAsset>(jsonPath + "Skin").text);
		}

		public static IList<SkinSub> GetItems(EnumDressPart key)
		{
			if (!_skinConfig.dic.ContainsKey(key.ToString()))
			{
				return null;
			}

			return _skinConfig.dic[key.ToString()];
		}	
		
		public static IList<SkinSub> GetItems(string key)
		{
			if (!_skinConfig.dic.ContainsKey(key))
			{
				return null;
			}

			return _skinConfig.dic[key];
		}

		public static SkinSub GetItem(string key, int id)
		{
			var items = GetItems(key);
			if (items == null)
			{
				return null;
			}

			return items[id];
		}
	}
}
