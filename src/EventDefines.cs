/*
 * Event name strings for tool, gold and mission updates.
 */
namespace TaltaNex
{
	public class EventDefines
	{
		public const string UpdateTool = "UpdateTool";

		public const string UpdateGold = "UpdateGold";
		
		public const string UpdateMission = "UpdateMission";
	}
}
