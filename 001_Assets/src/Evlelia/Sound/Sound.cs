/*
 * Groups three players, for effects, BGM streams and voices, each owning a fixed set of
 * AudioSource channels on one shared "Sound" GameObject. Accessing any player first makes sure
 * that object exists, creating it with a SoundUpdater that forwards per-frame Update calls to
 * advance fades. Players play only clips already loaded as RsSound in the resource store; a file
 * not loaded there is silently skipped. Channels are chosen explicitly or by priority, and each
 * source's volume is scaled by master volume times system volume.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)サウンド：効果音・ストリーム・ボイス
	///(ja)音はリソース（RsSound）に読み込み済みのものだけを鳴らす。音源は "Sound" オブジェクトに持ち、
	///(ja)そのオブジェクト（フェードを進めるSoundUpdaterも）は必要になった時に作る
	///</summary>
	public class Sound
	{
		private const string GAME_OBJECT_NAME = "Sound";	// (ja)音源を持つオブジェクトの名前
		/// <summary>
		/// Also used for one-shots, which always play at this priority.
		/// </summary>
		private const int DEFAULT_PRIORITY = 128;			// (ja)優先度の既定値（0が最も高い）

		private static Sound f_instance;	// (ja)インスタンス

		private GameObject f_gameObject;				// (ja)音源を持つオブジェクト
		/// <summary>
		/// The players exist with the Sound instance but hold no AudioSources until Prepare runs.
		/// </summary>
		private Effect f_effect = new Effect();			// (ja)効果音
		private Stream f_stream = new Stream();			// (ja)ストリーム（BGM）
		private Effect f_voice = new Effect();			// (ja)ボイス

		public static Sound GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new Sound();
			}
			return f_instance;
		}

		public Effect effect
		{
			get
			{
				// Every access checks the host object first, so a player is never handed out
				// without its channels.
				Prepare();
				return f_effect;
			}
		}

		public Stream stream
		{
			get
			{
				Prepare();
				return f_stream;
			}
		}

		public Effect voice
		{
			get
			{
				Prepare();
				return f_voice;
			}
		}

		///<summary>
		///(ja)フレームごとの更新（SoundUpdaterから）：フェードを進める
		///</summary>
		internal void Update(float deltaTime)
		{
			// Before Prepare the players have no channels, so each Update returns at once.
			f_effect.Update(deltaTime);
			f_stream.Update(deltaTime);
			f_voice.Update(deltaTime);
		}

		///<summary>
		///(ja)音源を持つオブジェクトがなければ（破棄されていれば）作り、チャンネルを作り直す
		///</summary>
		private void Prepare()
		{
			// Unity's null check also treats a destroyed object as null, so a destroyed "Sound"
			// object is rebuilt on the next access.
			if (f_gameObject != null)
			{
				return;
			}
			f_gameObject = new GameObject(GAME_OBJECT_NAME);
			// Kept across scene loads so that sounds carry on between scenes.
			UnityEngine.Object.DontDestroyOnLoad(f_gameObject);
			f_gameObject.AddComponent<SoundUpdater>();
			// Create replaces every channel and clears the one-shots, so anything still playing on
			// the old sources is no longer tracked.
			f_effect.Create(f_gameObject);
			f_stream.Create(f_gameObject);
			f_voice.Create(f_gameObject);
		}

		///<summary>
		///(ja)チャンネルを持つ再生部（効果音・ストリーム・ボイスの共通部分）
		///(ja)チャンネル番号はチャンネル数と同じ値（各列挙のError）を「空きチャンネルを選ぶ/失敗」とする
		///</summary>
		public abstract class Player
		{
			/// <summary>
			/// Equals the subclass's Error value, 7 for Effect and 2 for Stream. As an input that
			/// value means "pick a channel", and as a result it means "failed".
			/// </summary>
			private int f_numOfChannels;											// (ja)チャンネル数
			private GameObject f_gameObject;										// (ja)音源を持つオブジェクト
			private SoundObject[] f_soundObjects;									// (ja)チャンネル
			/// <summary>
			/// Grows whenever every one-shot source is busy, and nothing here shrinks it.
			/// </summary>
			private List<SoundObject> f_oneShotObjects = new List<SoundObject>();	// (ja)ワンショット用
			private float f_masterVolume = 1.0f;									// (ja)マスター音量
			private float f_systemVolume = 1.0f;									// (ja)システム音量

			protected Player(int numOfChannels)
			{
				f_numOfChannels = numOfChannels;
			}

			///<summary>
			///(ja)チャンネルの音源を作る
			///</summary>
			internal void Create(GameObject gameObject)
			{
				f_gameObject = gameObject;
				f_soundObjects = new SoundObject[f_numOfChannels];
				for (int i = 0; i < f_numOfChannels; i++)
				{
					f_soundObjects[i] = CreateSoundObject();
				}
				f_oneShotObjects.Clear();
			}

			internal void Update(float deltaTime)
			{
				if (f_soundObjects == null)
				{
					return;
				}
				for (int i = 0; i < f_soundObjects.Length; i++)
				{
					// Only channel sources are updated; the one-shot sources are not included.
					f_soundObjects[i].Update(deltaTime);
				}
			}

			///<summary>
			///(ja)マスター音量（0～1、設定画面の値）
			///</summary>
			public void SetMasterVolume(float volume)
			{
				f_masterVolume = volume;
				// Before Create the value is only stored, and CreateSoundObject applies it when
				// the sources are made.
				ApplyOuterVolume();
			}

			///<summary>
			///(ja)システム音量（0～1、マスター音量に掛ける）
			///</summary>
			public void SetSystemVolume(float volume)
			{
				f_systemVolume = volume;
				ApplyOuterVolume();
			}

			///<summary>
			///(ja)重ねて鳴らす（チャンネルを使わない）
			///</summary>
			protected void PlayOneShotSound(string fileName, float delay, float volume, float pitch, float pan)
			{
				AudioClip clip = GetClip(fileName);
				if (clip == null)
				{
					return;
				}
				SoundObject soundObject = null;
				// Reuses the first idle source and adds a new AudioSource only when all are busy.
				for (int i = 0; i < f_oneShotObjects.Count; i++)
				{
					if (!f_oneShotObjects[i].IsPlaying())
					{
						soundObject = f_oneShotObjects[i];
						break;
					}
				}
				if (soundObject == null)
				{
					soundObject = CreateSoundObject();
					f_oneShotObjects.Add(soundObject);
				}
				// One-shots never loop.
				soundObject.Play(clip, delay, false, DEFAULT_PRIORITY, volume, pitch, pan);
			}

			///<summary>
			///(ja)チャンネルで鳴らし、使ったチャンネルを返す（鳴らせなければチャンネル数）
			///(ja)チャンネル指定なしなら空きチャンネル、なければ優先度のより低い（値の大きい）チャンネルを使う
			///</summary>
			protected int PlaySound(string fileName, float delay, bool loop, int priority, float volume, float pitch, float pan, int channel)
			{
				AudioClip clip = GetClip(fileName);
				if (clip == null)
				{
					// A missing clip returns the failure value without touching any channel.
					return f_numOfChannels;
				}
				// An explicit channel is used even if it is playing, replacing its sound; only
				// out-of-range values start the search.
				if (channel < 0 || channel >= f_numOfChannels)
				{
					channel = FindChannel(priority);
					if (channel == f_numOfChannels)
					{
						return f_numOfChannels;
					}
				}
				f_soundObjects[channel].Play(clip, delay, loop, priority, volume, pitch, pan);
				return channel;
			}

			protected void StopSound(int channel, float fadeTime, SoundObject.FadeMode fadeMode)
			{
				if (IsChannel(channel))
				{
					f_soundObjects[channel].Stop(fadeTime, fadeMode);
				}
			}

			protected void PauseSound(int channel, bool pause)
			{
				if (IsChannel(channel))
				{
					f_soundObjects[channel].Pause(pause);
				}
			}

			protected void SetSoundVolume(int channel, float volume, float fadeTime)
			{
				if (IsChannel(channel))
				{
					f_soundObjects[channel].SetVolume(volume, fadeTime);
				}
			}

			protected float GetSoundVolume(int channel)
			{
				if (IsChannel(channel))
				{
					return f_soundObjects[channel].GetVolume();
				}
				return 0.0f;
			}

			protected bool IsPlayingSound(int channel)
			{
				return IsChannel(channel) && f_soundObjects[channel].IsPlaying();
			}

			///<summary>
			///(ja)チャンネルでその音を鳴らしているか（チャンネルが他の音に使われていれば false）
			///</summary>
			protected bool IsPlayingSound(int channel, string fileName)
			{
				if (!IsPlayingSound(channel))
				{
					return false;
				}
				AudioClip clip = GetClip(fileName);
				// Compares clip references, so a different file on the same channel gives false.
				return clip != null && clip == f_soundObjects[channel].GetClip();
			}

			private bool IsChannel(int channel)
			{
				// False before Create, which turns every channel call into a no-op and makes
				// GetSoundVolume return 0.
				return f_soundObjects != null && channel >= 0 && channel < f_numOfChannels;
			}

			private int FindChannel(int priority)
			{
				int channel = f_numOfChannels;
				// Only channels whose priority value is strictly above the request's can be taken
				// over, and ties keep the earlier find.
				int lowestPriority = priority;
				for (int i = 0; i < f_numOfChannels; i++)
				{
					if (!f_soundObjects[i].IsPlaying())
					{
						return i;
					}
					// Example: a request at 128, with busy channels at 100, 200 and 150, takes the
					// channel at 200. If all were 128 or lower, the channel count is returned and
					// nothing plays.
					if (f_soundObjects[i].GetPriority() > lowestPriority)
					{
						lowestPriority = f_soundObjects[i].GetPriority();
						channel = i;
					}
				}
				return channel;
			}

			private SoundObject CreateSoundObject()
			{
				SoundObject soundObject = new SoundObject(f_gameObject.AddComponent<AudioSource>());
				// For example, master 0.8 and system 0.5 give an outer volume of 0.4.
				soundObject.SetOuterVolume(f_masterVolume * f_systemVolume);
				return soundObject;
			}

			private void ApplyOuterVolume()
			{
				if (f_soundObjects == null)
				{
					return;
				}
				for (int i = 0; i < f_soundObjects.Length; i++)
				{
					f_soundObjects[i].SetOuterVolume(f_masterVolume * f_systemVolume);
				}
				for (int i = 0; i < f_oneShotObjects.Count; i++)
				{
					f_oneShotObjects[i].SetOuterVolume(f_masterVolume * f_systemVolume);
				}
			}

			///<summary>
			///(ja)読み込み済みの音（RsSound）の AudioClip（読み込まれていなければ null）
			///</summary>
			private static AudioClip GetClip(string fileName)
			{
				// Reads the shared store without loading or adding an owner, so the sound must
				// already have been loaded.
				RsSound rsSound = Resource.GetInstance().GetRsSound(fileName);
				if (rsSound == null)
				{
					return null;
				}
				return rsSound.GetAudioClip();
			}
		}

		///<summary>
		///(ja)効果音（ボイスも同じ作り）
		///</summary>
		public class Effect : Player
		{
			public enum Channel
			{
				A,
				B,
				C,
				D,
				E,
				F,
				G,
				Error,	// (ja)指定なし（空きチャンネルを使う）/ 鳴らせなかった
			}

			/// <summary>
			/// Seven channels, A to G.
			/// </summary>
			public Effect() : base((int)Channel.Error)
			{
			}

			///<summary>
			///(ja)チャンネルを使わずに鳴らす（delay秒後）
			///</summary>
			public void PlayOneShot(string fileName, float delay = 0.0f, float volume = 1.0f, float pitch = 1.0f, float pan = 0.0f)
			{
				PlayOneShotSound(fileName, delay, volume, pitch, pan);
			}

			///<summary>
			///(ja)チャンネル（Errorなら空きチャンネル）でdelay秒後に鳴らし、使ったチャンネルを返す（鳴らせなければ Error）
			///(ja)priorityは小さいほど優先、panは-1（左）～1（右）
			///</summary>
			public Channel Play(string fileName, float delay = 0.0f, bool loop = false, int priority = DEFAULT_PRIORITY, float volume = 1.0f, float pitch = 1.0f, float pan = 0.0f, Channel channel = Channel.Error)
			{
				// The int result is cast back, giving Error when nothing played.
				return (Channel)PlaySound(fileName, delay, loop, priority, volume, pitch, pan, (int)channel);
			}

			public void Stop(Channel channel, float fadeTime = 0.0f, SoundObject.FadeMode fadeMode = SoundObject.FadeMode.OutStop)
			{
				StopSound((int)channel, fadeTime, fadeMode);
			}

			public bool IsPlaying(Channel channel)
			{
				return IsPlayingSound((int)channel);
			}

			///<summary>
			///(ja)チャンネルでその音を鳴らしているか（ボイスセットが自分の鳴らした音を確かめる）
			///</summary>
			internal bool IsPlaying(Channel channel, string fileName)
			{
				return IsPlayingSound((int)channel, fileName);
			}
		}

		///<summary>
		///(ja)ストリーム（BGM）
		///</summary>
		public class Stream : Player
		{
			public enum Channel
			{
				A,
				B,
				Error,	// (ja)指定なし（空きチャンネルを使う）/ 鳴らせなかった
			}

			/// <summary>
			/// Two channels, A and B.
			/// </summary>
			public Stream() : base((int)Channel.Error)
			{
			}

			///<summary>
			///(ja)チャンネル（Errorなら空きチャンネル）でdelay秒後に鳴らし、使ったチャンネルを返す（鳴らせなければ Error）
			///(ja)priorityは小さいほど優先、panは-1（左）～1（右）
			///</summary>
			public Channel Play(string fileName, float delay = 0.0f, bool loop = false, int priority = DEFAULT_PRIORITY, float volume = 1.0f, float pitch = 1.0f, float pan = 0.0f, Channel channel = Channel.Error)
			{
				return (Channel)PlaySound(fileName, delay, loop, priority, volume, pitch, pan, (int)channel);
			}

			public void Stop(Channel channel, float fadeTime = 0.0f, SoundObject.FadeMode fadeMode = SoundObject.FadeMode.OutStop)
			{
				StopSound((int)channel, fadeTime, fadeMode);
			}

			public void Pause(Channel channel, bool pause)
			{
				PauseSound((int)channel, pause);
			}

			///<summary>
			///(ja)音量をfadeTime秒かけて変える
			///</summary>
			public void SetVolume(Channel channel, float volume, float fadeTime)
			{
				SetSoundVolume((int)channel, volume, fadeTime);
			}

			public float GetVolume(Channel channel)
			{
				return GetSoundVolume((int)channel);
			}

			public bool IsPlaying(Channel channel)
			{
				return IsPlayingSound((int)channel);
			}
		}
	}
}
