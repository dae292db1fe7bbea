/*
 * String names for the bomb animation and for UI animations.
 */
namespace TaltaNex
{
	public class EnumsAnim
	{
		public const string Bomb = "Boom";
	}

	public class EnumsUIAnim
	{
		public const string DressSelected = "DressSelected";
		
		public const string GoldCollect = "Gold";
	}
}
