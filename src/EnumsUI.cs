/*
 * Names of UI panels and elements used as load keys.
 */
namespace TaltaNex
{
	public class EnumsUI
	{
		public const string RankUI = "RankUI";
		public const string LoadUI = "LoadUI";
		public const string TopUI = "TopUI";
		public const string PreviewUI = "PreviewUI";
		public const string MainUI = "MainUI";
		public const string SummaryUI = "SummaryUI";
		public const string SettingMain = "SettingMain";
		public const string DressMain = "DressMain";

		/// <summary>
		/// Matches the "UINode" check in AddrMgr.GetLoadedPrefab, which returns null for it instead
		/// of loading.
		/// </summary>
		public const string Node = "UINode";
		public const string DragPic = "DragPic";
		public const string Panel = "Panel";
		public const string Roulette = "Roulette";

		public const string MissionUI = "MissionUI";
		public const string Notify = "Notify";
		public const string Rewards = "Rewards";
		public const string ModifyNameUI = "ModifyNameUI";
		public const string ModifyCountryUI = "ModifyCountryUI";

		//WX
		public const string VerifyUI = "VerifyUI";
		public const string HelpUI = "HelpUI";
	}
}
