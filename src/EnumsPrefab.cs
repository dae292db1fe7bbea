/*
 * String keys for prefabs. Map, for example, is the Addressables key that GameStart instantiates.
 */
namespace TaltaNex
{
	public class EnumsPrefab
	{
		public const string Dog = "Dog";
		public const string Frog = "Frog";
		public const string Monkey = "Monkey";

		public const string Cube = "Cube";
		
		/// <summary>
		/// Ends with a slash, so it is a path prefix to be completed rather than a full key.
		/// </summary>
		public const string CubeEditor = "Blocks/Block/";
		public const string Map = "Map";
		public const string Node = "Node";
		public const string Level = "level";
		public const string InfiniteChanllenge = "Infinite";
		public const string Bomb = "bomb";
		public const string Fog = "Fog";
		public const string Xuanze = "Xuanze";
	}
}
