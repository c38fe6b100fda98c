/*
 * Plays every file of one chosen voice entry in sequence. Play starts from the first file, and
 * OnUpdate starts the next one each time the track goes quiet, until the list ends.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)単独ボイス：ボイス情報のリストから1行を選んで読み込み、その行のファイルを順に鳴らす（タイトルコール、起動ボイス）
	///</summary>
	public class SingleVoice : VoiceSet
	{
		private List<VoiceInfo> f_voiceInfos;	// (ja)ボイス情報のリスト
		/// <summary>
		/// While this is not -1, IsPlaying stays true even in the gap between two files.
		/// </summary>
		private int f_playIndex = -1;			// (ja)鳴らしているファイルの番号（-1なら鳴らしていない）

		///<summary>
		///(ja)選ぶ元のボイス情報のリストを設定する
		///</summary>
		public void InitParam(List<VoiceInfo> voiceInfos)
		{
			f_voiceInfos = voiceInfos;
		}

		///<summary>
		///(ja)番号のボイス（-1なら抽選）を読み込む
		///</summary>
		public void Load(int voiceNo)
		{
			LoadVoiceInfo(f_voiceInfos, voiceNo);
		}

		///<summary>
		///(ja)読み込んだ行のファイルを最初から順に鳴らす
		///</summary>
		public void Play()
		{
			f_playIndex = -1;
			PlayNext();
		}

		public override void Stop(float fadeTime = 0.0f)
		{
			// Reset before stopping so that OnUpdate does not start the next file.
			f_playIndex = -1;
			base.Stop(fadeTime);
		}

		public override bool IsPlaying()
		{
			return f_playIndex != -1 || base.IsPlaying();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (f_playIndex != -1 && !f_track.IsPlaying())
			{
				PlayNext();
			}
		}

		///<summary>
		///(ja)次のファイルを鳴らす（なければ終わり）
		///</summary>
		private void PlayNext()
		{
			if (f_voiceInfo == null || f_voiceInfo.voiceFileNames == null)
			{
				f_playIndex = -1;
				return;
			}
			// Entries whose name resolves to null are skipped. For example, with three entries
			// where the second gives null, files 0 and 2 play and then the index returns to -1.
			for (int i = f_playIndex + 1; i < f_voiceInfo.voiceFileNames.Length; i++)
			{
				string fileName = GetFileName(f_voiceInfo, i);
				if (fileName != null)
				{
					f_playIndex = i;
					f_track.Play(fileName);
					return;
				}
			}
			f_playIndex = -1;
		}
	}
}
