/*
 * Plays game-menu voice lines from one loaded voice entry on the single inherited track, choosing
 * the file by the Voice.GameMenu value.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)ゲームメニューボイス：ゲームの進行のボイス（Voice.GameMenu の番号のファイル）
	///</summary>
	public class GameMenuVoice : VoiceSet
	{
		///<summary>
		///(ja)リストから番号のボイス（-1なら抽選）を読み込む
		///</summary>
		public void Load(List<VoiceInfo> voiceInfos, int voiceNo)
		{
			LoadVoiceInfo(voiceInfos, voiceNo);
		}

		public void Play(Voice.GameMenu voice)
		{
			f_track.Play(GetFileName(f_voiceInfo, (int)voice));
		}
	}
}
