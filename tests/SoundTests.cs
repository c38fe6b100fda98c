/*
 * Tests Sound's stream, effect and voice players and the voice sets of Voice. Clips are loaded
 * through the ResourceLoader, EngineLoop is stepped one frame at a time, and each check reads the
 * volume and clip of the playing AudioSources on the Sound object. The constructor and Dispose
 * reset the engine. Dispose also returns every master volume and the voice system volume to 1 and
 * clears Work.voice, so the next test does not start with changed volumes.
 */
using System.Collections.Generic;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// Sound and the voice sets as the screens use them: sounds are loaded through the ResourceLoader,
	/// played, faded and stopped through Sound, voices through Work.voice. What would be heard is read
	/// from the audio sources of the "Sound" object.
	[Collection("engine")]
	public class SoundTests : System.IDisposable
	{
		/// <summary>
		/// Frame counts are derived from this rate; for example, a 0.5 second fade is 30 frames.
		/// </summary>
		private const int FRAMES_A_SECOND = 60;

		private Sound sound = Sound.GetInstance();
		private ResourceLoader resourceLoader = ResourceLoader.GetInstance();

		public SoundTests()
		{
			EngineLoop.Reset();
			// Fetched again after Reset, so the tests use the loader instance that is current
			// after it.
			resourceLoader = ResourceLoader.GetInstance();
		}

		public void Dispose()
		{
			sound.effect.SetMasterVolume(1.0f);
			sound.stream.SetMasterVolume(1.0f);
			sound.voice.SetMasterVolume(1.0f);
			sound.voice.SetSystemVolume(1.0f);
			Work.voice = null;
			EngineLoop.Reset();
		}

		private static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				EngineLoop.RunFrame();
			}
		}

		/// Runs frames while the condition holds (at most limit frames); answers how many ran.
		private static int RunFramesWhile(System.Func<bool> condition, int limit)
		{
			int frames = 0;
			while (condition() && frames < limit)
			{
				EngineLoop.RunFrame();
				frames++;
			}
			// Fails when the limit ran out while the condition still held, so a load or sound that
			// never ends fails the test instead of hanging it.
			Assert.False(condition());
			return frames;
		}

		private void LoadSounds(params string[] fileNames)
		{
			resourceLoader.LoadRsSound(fileNames, null);
			// Each load must finish within 100 frames, or the test fails.
			RunFramesWhile(() => resourceLoader.IsLoading(), 100);
		}

		/// The audio sources that play a clip of that name now.
		private static List<AudioSource> FindPlayingSources(string clipName)
		{
			List<AudioSource> sources = new List<AudioSource>();
			GameObject soundObject = GameObject.Find("Sound");
			if (soundObject == null)
			{
				return sources;
			}
			// Only the Sound object's own sources are read, not those of its children; if there is
			// no such object, the list is empty.
			foreach (AudioSource source in soundObject.GetComponents<AudioSource>())
			{
				if (source.isPlaying && source.clip != null && source.clip.name == clipName)
				{
					sources.Add(source);
				}
			}
			return sources;
		}

		private static VoiceInfo CreateVoiceInfo(int voiceNo, int numOfFiles, Dictionary<int, string> fileNames)
		{
			VoiceInfo voiceInfo = new VoiceInfo();
			voiceInfo.voiceNo = voiceNo;
			voiceInfo.lotteryIncluded = true;
			// The array has numOfFiles slots, and only the given indexes are filled.
			voiceInfo.voiceFileNames = new CryptArray<CryptString, string>(numOfFiles);
			foreach (KeyValuePair<int, string> pair in fileNames)
			{
				voiceInfo.voiceFileNames[pair.Key] = pair.Value;
			}
			return voiceInfo;
		}

		/// The root task with the voice sets, as Main makes them.
		private static Task CreateMainWithVoice()
		{
			Task main = new GameObject("Main").AddComponent<Task>();
			// Work.voice is where the tests reach the voice sets of this task.
			Work.voice = main.AddTask(typeof(Voice)) as Voice;
			return main;
		}

		[Fact]
		public void StreamFadedOutWithOutStopStopsAfterItsFadeTimeAndNotBefore()
		{
			LoadSounds(Constant.BGM_TITLE);
			Work.soundChannel = sound.stream.Play(Constant.BGM_TITLE, 0f, true, 0, 1f, 1f, 0f, Sound.Stream.Channel.Error);
			// An Error channel would mean nothing played.
			Assert.NotEqual(Sound.Stream.Channel.Error, Work.soundChannel);
			RunFrames(3 * FRAMES_A_SECOND);
			Assert.True(sound.stream.IsPlaying(Work.soundChannel));		// a loop goes on past the clip's length

			sound.stream.Stop(Work.soundChannel, 0.5f, SoundObject.FadeMode.OutStop);
			// A quarter second into a half-second fade, 15 of 30 frames have passed, so the volume
			// is about 0.5 on both the channel and the AudioSource.
			RunFrames(FRAMES_A_SECOND / 4);
			Assert.True(sound.stream.IsPlaying(Work.soundChannel));
			Assert.InRange(sound.stream.GetVolume(Work.soundChannel), 0.45f, 0.55f);
			Assert.InRange(FindPlayingSources("bgm_title")[0].volume, 0.45f, 0.55f);

			// 30 - 15 - 1 = 14 more frames leaves the fade one frame short of its end, so the
			// sound still plays; the next frame stops it.
			RunFrames(FRAMES_A_SECOND / 2 - FRAMES_A_SECOND / 4 - 1);
			Assert.True(sound.stream.IsPlaying(Work.soundChannel));
			RunFrames(1);
			Assert.False(sound.stream.IsPlaying(Work.soundChannel));
			Assert.Empty(FindPlayingSources("bgm_title"));
		}

		[Fact]
		public void FadeModeOutLowersTheVolumeButKeepsPlaying()
		{
			LoadSounds(Constant.JINGLE_GACHA_GET);
			Sound.Effect.Channel channel = sound.effect.Play(Constant.JINGLE_GACHA_GET, 0f, true);
			// Out lowers the volume to 0 over 0.25 s but never stops the source, so a second later
			// it still plays at volume 0.
			sound.effect.Stop(channel, 0.25f, SoundObject.FadeMode.Out);
			RunFrames(FRAMES_A_SECOND);
			Assert.True(sound.effect.IsPlaying(channel));
			Assert.Equal(0f, FindPlayingSources("jingle_gacha_get")[0].volume);
		}

		[Fact]
		public void MasterVolumeScalesTheClipsVolume()
		{
			LoadSounds(Constant.SE_DECISION1, Constant.BGM_THEME);
			sound.effect.SetMasterVolume(50 / 100f);
			sound.effect.PlayOneShot(Constant.SE_DECISION1, 0, 0.8f, 1f, 0f);
			// The source's volume is master times clip volume: 0.5 × 0.8 = 0.4, compared to 4
			// decimal places.
			Assert.Equal(0.4f, FindPlayingSources("se_decision1")[0].volume, 4);

			Work.soundChannel = sound.stream.Play(Constant.BGM_THEME, 0.0f, true, 0, 0.8f);
			Assert.Equal(0.8f, FindPlayingSources("bgm_theme")[0].volume, 4);	// the effects' master volume is not the stream's
			sound.stream.SetMasterVolume(25 / 100f);
			// 0.25 × 0.8 = 0.2 on the source, while GetVolume keeps the channel's own 0.8.
			Assert.Equal(0.2f, FindPlayingSources("bgm_theme")[0].volume, 4);	// a playing sound follows the slider
			Assert.Equal(0.8f, sound.stream.GetVolume(Work.soundChannel), 4);

			sound.voice.SetMasterVolume(1f);
			sound.voice.SetSystemVolume(0.8f);
			LoadSounds("Sounds/voice/10001/voice_10001_title");
			sound.voice.Play("Sounds/voice/10001/voice_10001_title", 0, false, 0, 1f, 1f, 0f, Sound.Effect.Channel.G);
			// For a voice, master 1 × system 0.8 × clip 1 = 0.8.
			Assert.Equal(0.8f, FindPlayingSources("voice_10001_title")[0].volume, 4);
		}

		[Fact]
		public void SoundThatIsNotLoadedDoesNotPlay()
		{
			Sound.Effect.Channel channel = sound.effect.Play(Constant.SE_ALARM);
			// Playing a sound that was never loaded returns the Error channel and leaves channel A
			// silent.
			Assert.Equal(Sound.Effect.Channel.Error, channel);
			Assert.False(sound.effect.IsPlaying(Sound.Effect.Channel.A));
		}

		[Fact]
		public void VoiceSetIsLoadingUntilItsClipsAreLoadedThenPlaysTheClipItsVoiceInfoNames()
		{
			CreateMainWithVoice();
			List<VoiceInfo> menuList = new List<VoiceInfo>();
			// Each character's voice info has 23 slots and only some are filled; character 10002's
			// info has no StageDecide.
			menuList.Add(CreateVoiceInfo(10001, 23, new Dictionary<int, string>
			{
				{ (int)Voice.Menu.TapGate, "10001/voice_10001_tap_gate" },
				{ (int)Voice.Menu.StageDecide, "10001/voice_10001_stage_decide" },
			}));
			menuList.Add(CreateVoiceInfo(10002, 23, new Dictionary<int, string>
			{
				{ (int)Voice.Menu.TapGate, "10002/voice_10002_tap_gate" },
			}));

			// Load picks the entry whose voiceNo is 10002 and starts loading its clips.
			Work.voice.menu.Load(menuList, 10002);
			Assert.True(Work.voice.menu.IsLoading());
			Work.voice.menu.Play(Voice.Menu.TapGate);
			Assert.False(Work.voice.menu.IsPlaying());		// not loaded yet: nothing to play
			int frames = RunFramesWhile(() => Work.voice.menu.IsLoading(), 100);
			Assert.True(frames >= 1);

			Work.voice.menu.Play(Voice.Menu.TapGate);
			Assert.True(Work.voice.menu.IsPlaying());
			Assert.Single(FindPlayingSources("voice_10002_tap_gate"));
			// Only the chosen character's clip plays.
			Assert.Empty(FindPlayingSources("voice_10001_tap_gate"));
			RunFramesWhile(() => Work.voice.menu.IsPlaying(), 2 * FRAMES_A_SECOND);
			Assert.Empty(FindPlayingSources("voice_10002_tap_gate"));

			// (ja)別のキャラクターに替える（VoiceMenu と同じ手順）
			Work.voice.menu.Stop();
			Work.voice.menu.Unload();
			// Unload drops the clips from Resource, so the previous character's clips are gone
			// before the next Load.
			Assert.Null(Resource.GetInstance().GetRsSound("Sounds/voice/10002/voice_10002_tap_gate"));
			Work.voice.menu.Load(menuList, 10001);
			RunFramesWhile(() => Work.voice.menu.IsLoading(), 100);
			Work.voice.menu.Play(Voice.Menu.StageDecide);
			Assert.Single(FindPlayingSources("voice_10001_stage_decide"));
			Work.voice.menu.Play(Voice.Menu.TapGate);		// the next voice cuts the last one
			Assert.Empty(FindPlayingSources("voice_10001_stage_decide"));
			Assert.Single(FindPlayingSources("voice_10001_tap_gate"));
		}

		[Fact]
		public void StartUpVoicePlaysItsFilesOneAfterAnother()
		{
			Task main = CreateMainWithVoice();
			List<VoiceInfo> startUpList = new List<VoiceInfo>();
			startUpList.Add(CreateVoiceInfo(1, 3, new Dictionary<int, string>
			{
				{ 0, "startup/voice_startup_1" },
				{ 1, "startup/voice_startup_2" },
				{ 2, "" },
			}));

			// The start-up voice set is a separate task added to Main, with three file slots of
			// which the last one is empty.
			Work.voice.startUp = main.AddTask(typeof(SingleVoice)) as SingleVoice;
			Work.voice.startUp.InitParam(startUpList);
			Work.voice.startUp.Load(-1);
			Assert.True(Work.voice.startUp.IsLoading());
			RunFramesWhile(() => Work.voice.startUp.IsLoading(), 100);

			Work.voice.startUp.Play();
			Assert.Single(FindPlayingSources("voice_startup_1"));
			// One second plus a frame after Play, the first file has ended and the second has
			// taken over.
			RunFrames(FRAMES_A_SECOND + 1);
			Assert.Empty(FindPlayingSources("voice_startup_1"));
			Assert.Single(FindPlayingSources("voice_startup_2"));
			Assert.True(Work.voice.startUp.IsPlaying());
			RunFramesWhile(() => Work.voice.startUp.IsPlaying(), 2 * FRAMES_A_SECOND);

			Work.voice.startUp.Stop(0);
			Work.voice.startUp.Exit();
			Work.voice.startUp = null;
			RunFrames(2);	// an exited task stays a frame for its parent to see IsExited, then goes
			Assert.Null(Resource.GetInstance().GetRsSound("Sounds/voice/startup/voice_startup_1"));
		}

		[Fact]
		public void GameMenuVoiceTellsWhenItsVoiceHasEnded()
		{
			CreateMainWithVoice();
			List<VoiceInfo> gameMenuList = new List<VoiceInfo>();
			gameMenuList.Add(CreateVoiceInfo(4, 14, new Dictionary<int, string>
			{
				{ (int)Voice.GameMenu.Win1, "4/voice_4_win1" },
			}));
			Work.voice.gameMenu.Load(gameMenuList, 4);
			RunFramesWhile(() => Work.voice.gameMenu.IsLoading(), 100);

			Work.voice.gameMenu.Play(Voice.GameMenu.Win1);
			Assert.True(Work.voice.gameMenu.IsPlaying());
			int frames = RunFramesWhile(() => Work.voice.gameMenu.IsPlaying(), 2 * FRAMES_A_SECOND);
			// Playing ends after about one second of frames, the length of the clip, with one
			// frame allowed either way.
			Assert.InRange(frames, FRAMES_A_SECOND - 1, FRAMES_A_SECOND + 1);	// the clip's length
			Work.voice.gameMenu.Unload();
		}

		[Fact]
		public void TutorialVoicePlaysTheConstantsVoice()
		{
			CreateMainWithVoice();
			Work.voice.tutorial.Load();
			RunFramesWhile(() => Work.voice.tutorial.IsLoading(), 100);
			Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_09);
			Assert.Single(FindPlayingSources("voice_tutorial_09"));
			Work.voice.tutorial.Unload();
			// Unload also stops the clip that is playing.
			Assert.Empty(FindPlayingSources("voice_tutorial_09"));
		}
	}
}
