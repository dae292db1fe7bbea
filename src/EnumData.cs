namespace TaltaNex
{
	/// <summary>
	/// Eventcenter来传递的数据集合
	/// </summary>
	public class EnumData
	{
		/// <summary>
		/// Pool key for BlockData, also assigned as every BlockData's name.
		/// </summary>
		public const string Block = "BlockData";
	}
}
