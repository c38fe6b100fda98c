/*
 * Plays voices for several characters at once, with one track per position in the characterIDs
 * array. Positions can overlap, while each one stops its own previous line. Load rebuilds both
 * parallel arrays on every call.
 */
namespace Evlelia
{
	///<summary>
	///(ja)ゲームボイス：出撃するキャラクターごと（並びの番号）のボイス（Voice.Game の番号のファイル）
	///</summary>
	public class GameVoice : VoiceSet
	{
		/// <summary>
		/// Index i matches characterIDs[i] and f_tracks[i].
		/// </summary>
		private VoiceInfo[] f_voiceInfos = new VoiceInfo[0];	// (ja)キャラクターごとのボイス情報（なければ null）
		private Track[] f_tracks = new Track[0];				// (ja)キャラクターごとのトラック

		///<summary>
		///(ja)キャラクターたちのゲームボイスを読み込む
		///</summary>
		public void Load(int[] characterIDs)
		{
			Unload();
			f_voiceInfos = new VoiceInfo[characterIDs.Length];
			f_tracks = new Track[characterIDs.Length];
			for (int i = 0; i < characterIDs.Length; i++)
			{
				f_voiceInfos[i] = Voice.GetVoiceInfoOfCharacter(characterIDs[i]);
				f_tracks[i] = new Track();
				LoadVoiceInfo(f_voiceInfos[i]);
			}
		}

		///<summary>
		///(ja)並びの番号のキャラクターのボイスを鳴らす（そのキャラクターの前のボイスは止まる）
		///</summary>
		public void Play(int index, Voice.Game voice)
		{
			// Indexes outside the loaded range are ignored.
			if (index >= 0 && index < f_tracks.Length)
			{
				f_tracks[index].Play(GetFileName(f_voiceInfos[index], (int)voice));
			}
		}

		public bool IsPlaying(int index)
		{
			return index >= 0 && index < f_tracks.Length && f_tracks[index].IsPlaying();
		}

		public override void Stop(float fadeTime = 0.0f)
		{
			for (int i = 0; i < f_tracks.Length; i++)
			{
				f_tracks[i].Stop(fadeTime);
			}
		}

		/// <summary>
		/// True if any character's track is playing.
		/// </summary>
		public override bool IsPlaying()
		{
			for (int i = 0; i < f_tracks.Length; i++)
			{
				if (f_tracks[i].IsPlaying())
				{
					return true;
				}
			}
			return false;
		}
	}
}
