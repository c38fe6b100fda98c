/*
 * Voice set for the tutorial. It loads a fixed list of six voice resources together and plays one
 * by name on the set's single track, which cuts off the previous voice.
 */
namespace Evlelia
{
	///<summary>
	///(ja)チュートリアルボイス：Constant.VOICE_TUTORIAL_xx のボイス
	///</summary>
	public class TutorialVoice : VoiceSet
	{
		private static readonly string[] FileNames =
		{
			Constant.VOICE_TUTORIAL_03,
			Constant.VOICE_TUTORIAL_04,
			Constant.VOICE_TUTORIAL_06,
			Constant.VOICE_TUTORIAL_07,
			Constant.VOICE_TUTORIAL_09,
			Constant.VOICE_TUTORIAL_10,
		};

		///<summary>
		///(ja)チュートリアルのボイスをすべて読み込む
		///</summary>
		public void Load()
		{
			// Unloading first releases earlier files, so calling Load again does not record them
			// twice.
			Unload();
			LoadFiles(FileNames);
		}

		public void Play(string fileName)
		{
			f_track.Play(fileName);
		}
	}
}
