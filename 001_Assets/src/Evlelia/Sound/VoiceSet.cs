/*
 * Base for scene voice sets. It turns VoiceInfo file names into resource paths, picks a VoiceInfo
 * by number or by lottery, and asks the resource loader to load them with itself as owner. Every
 * requested name is recorded so that Unload or OnDestroy can release the whole batch. Playback
 * goes through the nested Track, which remembers only the channel and name of the last voice it
 * started on the sound system's voice channel.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)ボイスセット：場面のボイスを読み込んで（自分を持ち主として）、ボイスのチャンネルで鳴らす
	///</summary>
	public abstract class VoiceSet : Task
	{
		private const string VOICE_PATH = "Sounds/voice/";	// (ja)ボイスのパス（ボイス情報のファイル名はこの下）

		private List<string> f_fileNames = new List<string>();	// (ja)読み込んだボイス（リソース名）

		protected Track f_track = new Track();	// (ja)ボイスを鳴らすトラック
		protected VoiceInfo f_voiceInfo;		// (ja)読み込んだボイス情報

		///<summary>
		///(ja)ボイス情報のファイル名のリソース名（空なら null）
		///</summary>
		protected static string GetFileName(VoiceInfo voiceInfo, int index)
		{
			// Any missing info, missing array, out-of-range index or empty entry gives null.
			// LoadVoiceInfo skips null, and Track.Play treats it as nothing to play. Example:
			// entry "x" becomes "Sounds/voice/x".
			if (voiceInfo == null || voiceInfo.voiceFileNames == null || index < 0 || index >= voiceInfo.voiceFileNames.Length)
			{
				return null;
			}
			string fileName = voiceInfo.voiceFileNames[index];
			if (string.IsNullOrEmpty(fileName))
			{
				return null;
			}
			return VOICE_PATH + fileName;
		}

		///<summary>
		///(ja)ボイス情報のリストから番号のボイス情報を選ぶ（-1なら抽選対象から無作為に選ぶ、なければ null）
		///</summary>
		protected static VoiceInfo SelectVoiceInfo(List<VoiceInfo> voiceInfos, int voiceNo)
		{
			if (voiceInfos == null)
			{
				return null;
			}
			// A given number returns the first entry with that voiceNo, or null. Only -1 draws,
			// and only among entries marked lotteryIncluded.
			if (voiceNo != -1)
			{
				for (int i = 0; i < voiceInfos.Count; i++)
				{
					if (voiceInfos[i].voiceNo == voiceNo)
					{
						return voiceInfos[i];
					}
				}
				return null;
			}
			List<VoiceInfo> lotteryInfos = new List<VoiceInfo>();
			for (int i = 0; i < voiceInfos.Count; i++)
			{
				if (voiceInfos[i].lotteryIncluded)
				{
					lotteryInfos.Add(voiceInfos[i]);
				}
			}
			if (lotteryInfos.Count == 0)
			{
				return null;
			}
			return lotteryInfos[Random.NextInt(lotteryInfos.Count, 0)];
		}

		///<summary>
		///(ja)前のボイスを解放し、リストから番号のボイス情報を選んで（-1なら抽選で）そのファイルを読み込む
		///</summary>
		protected void LoadVoiceInfo(List<VoiceInfo> voiceInfos, int voiceNo)
		{
			// Stops and releases the previous selection before choosing, so switching voice info
			// never leaves two sets' files held. If nothing is selected, f_voiceInfo stays null.
			Unload();
			f_voiceInfo = SelectVoiceInfo(voiceInfos, voiceNo);
			LoadVoiceInfo(f_voiceInfo);
		}

		///<summary>
		///(ja)ボイス情報のファイルをすべて読み込む
		///</summary>
		protected void LoadVoiceInfo(VoiceInfo voiceInfo)
		{
			if (voiceInfo == null || voiceInfo.voiceFileNames == null)
			{
				return;
			}
			List<string> fileNames = new List<string>();
			for (int i = 0; i < voiceInfo.voiceFileNames.Length; i++)
			{
				string fileName = GetFileName(voiceInfo, i);
				if (fileName != null)
				{
					fileNames.Add(fileName);
				}
			}
			LoadFiles(fileNames.ToArray());
		}

		///<summary>
		///(ja)ボイスを読み込む（ResourceLoaderが順に読む）
		///</summary>
		protected void LoadFiles(string[] fileNames)
		{
			// An empty list requests nothing and records nothing.
			if (fileNames.Length == 0)
			{
				return;
			}
			resourceLoader.LoadRsSound(fileNames, this);
			// Names are recorded as soon as they are requested, so ReleaseFiles also covers loads
			// that IsLoading still reports as pending.
			f_fileNames.AddRange(fileNames);
		}

		///<summary>
		///(ja)読み込み中か（このセットの読み込みの依頼がまだ残っている）
		///</summary>
		public bool IsLoading()
		{
			// Counts only requests owned by this set, so other tasks' loads do not keep it
			// waiting.
			return resourceLoader.SearchNumResourcesOfNotLoaded(this) > 0;
		}

		///<summary>
		///(ja)鳴らしているボイスを止めて、読み込んだボイスを解放する
		///</summary>
		public virtual void Unload()
		{
			Stop(0.0f);
			ReleaseFiles();
			f_voiceInfo = null;
		}

		///<summary>
		///(ja)タスクが終わったら読み込んだボイスを解放する
		///</summary>
		public override void OnDestroy()
		{
			// Only releases files and does not stop the track, unlike Unload.
			ReleaseFiles();
			base.OnDestroy();
		}

		private void ReleaseFiles()
		{
			if (f_fileNames.Count > 0)
			{
				// Releases everything recorded in one call with this set as owner, then forgets
				// the names so a second call does nothing.
				resource.UnloadRsSound(f_fileNames.ToArray(), this);
				f_fileNames.Clear();
			}
		}

		///<summary>
		///(ja)鳴らしているボイスを止める（fadeTime秒かけて）
		///</summary>
		public virtual void Stop(float fadeTime = 0.0f)
		{
			f_track.Stop(fadeTime);
		}

		///<summary>
		///(ja)ボイスが鳴っているか
		///</summary>
		public virtual bool IsPlaying()
		{
			return f_track.IsPlaying();
		}

		///<summary>
		///(ja)ボイスのトラック：一度にひとつのボイスを鳴らす（次を鳴らすと前のは止まる）
		///</summary>
		protected class Track
		{
			private Sound.Effect.Channel f_channel = Sound.Effect.Channel.Error;	// (ja)鳴らしたチャンネル
			private string f_fileName;											// (ja)鳴らしたボイス

			///<summary>
			///(ja)前のボイスを止めて鳴らす（読み込まれていなければ鳴らない）
			///</summary>
			public void Play(string fileName)
			{
				// Stopping first keeps at most one voice per track. A null name therefore just
				// silences the track.
				Stop(0.0f);
				if (fileName == null)
				{
					return;
				}
				f_fileName = fileName;
				f_channel = Sound.GetInstance().voice.Play(fileName);
			}

			public void Stop(float fadeTime)
			{
				if (IsPlaying())
				{
					Sound.GetInstance().voice.Stop(f_channel, fadeTime, SoundObject.FadeMode.OutStop);
				}
			}

			///<summary>
			///(ja)鳴らしたボイスがまだ鳴っているか（チャンネルが他の音に使われていれば false）
			///</summary>
			public bool IsPlaying()
			{
				// Error means nothing was played yet. Passing the name lets the voice channel
				// report false once another sound has taken that channel, so Stop cannot cut off
				// that other sound.
				return f_channel != Sound.Effect.Channel.Error && Sound.GetInstance().voice.IsPlaying(f_channel, f_fileName);
			}
		}
	}
}
