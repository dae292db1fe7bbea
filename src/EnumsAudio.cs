namespace TaltaNex
{
	/// <summary>
	/// Audio keys: each value is the name of its clip.
	/// </summary>
	public class EnumsAudio
	{
		public const string press = "press";
	}
}
