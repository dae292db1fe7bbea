namespace TaltaNex
{
	/// <summary>
	/// Declares no members; no audio keys are defined here.
	/// </summary>
	public class EnumsAudio
	{

	}
}
