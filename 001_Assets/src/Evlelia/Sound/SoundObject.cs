/*
 * Wraps one AudioSource and runs its volume fades frame by frame. Play sets the clip and the
 * source settings. Stop and SetVolume start a fade through StartFade. Update, given elapsed
 * seconds each frame, interpolates toward the target and calls EndFade when the time is up. The
 * source always receives the fade volume multiplied by the outer volume, so each of the two can
 * change without touching the other.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)サウンドオブジェクト：1つの音源（AudioSource）と、その音量のフェード（フレームごとに進める）
	///</summary>
	public class SoundObject
	{
		///<summary>
		///(ja)フェードアウトの終わり方
		///</summary>
		public enum FadeMode
		{
			Out,		// (ja)音量を0まで下げる（再生は続き、曲の終わりで止まる）
			OutStop,	// (ja)音量を0まで下げて停止する
		}

		/// <summary>
		/// A fade ends once the summed frame times come within this margin of the fade time, so
		/// float rounding in the sum cannot push the end one frame later.
		/// </summary>
		private const float FADE_EPSILON = 0.0001f;	// (ja)フェード時間の誤差

		private AudioSource f_audioSource;	// (ja)音源
		private float f_volume = 1.0f;		// (ja)音量（フェード中は今の値）
		private float f_outerVolume = 1.0f;	// (ja)外から掛ける音量（マスター×システム）
		private bool f_paused;				// (ja)一時停止中か

		private bool f_fading;				// (ja)フェード中か
		private float f_fadeStartVolume;	// (ja)フェード開始時の音量
		private float f_fadeEndVolume;		// (ja)フェード終了時の音量
		private float f_fadeTime;			// (ja)フェード時間（秒）
		private float f_fadeElapsedTime;	// (ja)フェードの経過時間（秒）
		private bool f_stopAtFadeEnd;		// (ja)フェードが終わったら停止するか

		public SoundObject(AudioSource audioSource)
		{
			f_audioSource = audioSource;
		}

		///<summary>
		///(ja)再生する（delay秒後に始まる）
		///</summary>
		public void Play(AudioClip clip, float delay, bool loop, int priority, float volume, float pitch, float pan)
		{
			// Cancels any running fade, so an earlier OutStop fade cannot stop this new clip when
			// that fade finishes.
			f_fading = false;
			f_paused = false;
			f_volume = volume;
			f_audioSource.clip = clip;
			f_audioSource.loop = loop;
			f_audioSource.priority = priority;
			f_audioSource.pitch = pitch;
			f_audioSource.panStereo = pan;
			ApplyVolume();
			f_audioSource.PlayDelayed(delay);
		}

		///<summary>
		///(ja)停止する：fadeTime秒かけて音量を0にし、OutStopならそこで止める
		///</summary>
		public void Stop(float fadeTime, FadeMode fadeMode)
		{
			// A fade only starts on a sound that is playing or paused. A paused sound fades in
			// zero seconds because Update does not advance while paused.
			if (!IsPlaying())
			{
				return;
			}
			// (ja)一時停止中は時間が進まないので、すぐに下げる
			StartFade(0.0f, f_paused ? 0.0f : fadeTime, fadeMode == FadeMode.OutStop);
		}

		///<summary>
		///(ja)一時停止/再開する
		///</summary>
		public void Pause(bool pause)
		{
			// Pausing only applies while the source is actually playing, and resuming only after
			// this object paused it, so repeated calls change nothing.
			if (pause && !f_paused && f_audioSource.isPlaying)
			{
				f_audioSource.Pause();
				f_paused = true;
			}
			else if (!pause && f_paused)
			{
				f_audioSource.UnPause();
				f_paused = false;
			}
		}

		///<summary>
		///(ja)音量をfadeTime秒かけて変える
		///</summary>
		public void SetVolume(float volume, float fadeTime)
		{
			StartFade(volume, fadeTime, false);
		}

		///<summary>
		///(ja)音量（フェード中は今の値）を返す
		///</summary>
		public float GetVolume()
		{
			return f_volume;
		}

		///<summary>
		///(ja)外から掛ける音量（マスター×システム）を設定する
		///</summary>
		public void SetOuterVolume(float outerVolume)
		{
			f_outerVolume = outerVolume;
			ApplyVolume();
		}

		///<summary>
		///(ja)再生中か（一時停止中も鳴らしている途中として扱う）
		///</summary>
		public bool IsPlaying()
		{
			// The paused flag is checked because a paused source is not counted by isPlaying. This
			// way Stop still acts on a paused sound.
			return f_paused || f_audioSource.isPlaying;
		}

		///<summary>
		///(ja)鳴らしている（最後に鳴らした）クリップ
		///</summary>
		public AudioClip GetClip()
		{
			return f_audioSource.clip;
		}

		public int GetPriority()
		{
			return f_audioSource.priority;
		}

		///<summary>
		///(ja)フレームごとの更新：フェードを進める
		///</summary>
		public void Update(float deltaTime)
		{
			// Fades freeze while paused and resume from the same elapsed time after Pause(false).
			if (!f_fading || f_paused)
			{
				return;
			}
			f_fadeElapsedTime += deltaTime;
			if (f_fadeElapsedTime >= f_fadeTime - FADE_EPSILON)
			{
				EndFade();
				return;
			}
			// fadeTime is never zero here, because StartFade ends zero or negative fades at once.
			// Example: fading 1.0 to 0.0 over 2 s, 0.5 s in, gives 0.75.
			f_volume = Mathf.Lerp(f_fadeStartVolume, f_fadeEndVolume, f_fadeElapsedTime / f_fadeTime);
			ApplyVolume();
		}

		private void StartFade(float volume, float fadeTime, bool stopAtFadeEnd)
		{
			// Starts from the current volume, which may be mid-fade, so a new fade carries on from
			// where the last one was.
			f_fadeStartVolume = f_volume;
			f_fadeEndVolume = volume;
			f_fadeTime = fadeTime;
			f_fadeElapsedTime = 0.0f;
			f_stopAtFadeEnd = stopAtFadeEnd;
			f_fading = true;
			if (fadeTime <= 0.0f)
			{
				EndFade();
			}
		}

		private void EndFade()
		{
			f_fading = false;
			f_volume = f_fadeEndVolume;
			ApplyVolume();
			if (f_stopAtFadeEnd)
			{
				// Also clears the paused flag, so IsPlaying reports false after an OutStop fade
				// ends on a paused sound.
				f_audioSource.Stop();
				f_paused = false;
			}
		}

		private void ApplyVolume()
		{
			// Example: fade volume 0.5 with outer volume 0.8 sets the source to 0.4.
			f_audioSource.volume = f_volume * f_outerVolume;
		}
	}
}
