/*
 * Runs a stage event as a task. InitParam requests the script files. OnUpdate waits for the
 * loader, then parses the commands and texts once. Each frame it then advances message typing,
 * shake and jump offsets and finished effects before running commands from the current index.
 * RunCommand dispatches by id ranges to the sound, character, message and effect handlers. A false
 * result keeps the same command for the next frame, and f_waitTime counts the frames spent on it.
 * Every resource loaded goes into f_loaded and is released in OnDestroy, along with the script
 * files and the BGM channel.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)ストーリーの再生：ステージのイベント（script.xml と、その文章の script-text.xml）を再生し、終わったら終了する.
	///(ja)スクリプトは &lt;script&gt; の中に &lt;command id="Define.SCRIPT_COMMAND_～" param="引数 引数 …"/&gt; を並べたもの.
	///(ja)引数は整数：Define.SCRIPT_PARAM_A～P ならパラメータの値、Define.SCRIPT_～ の列挙（1200000000～）は各コマンドの表で読み替える.
	///(ja)文章は &lt;texts&gt; の中に &lt;text id="番号" ja="日本語" en="英語" voice="ボイス"/&gt; を並べたもの.
	///(ja)コマンドは順に実行し、待つコマンド（～_WAIT、WAIT_～）が終わるまで次へ進まない（1フレームにいくつでも進む）.
	///(ja)QUIT かスクリプトの終わりで終了する. スクリプトの無いイベント（ファイル名が空）はすぐに終わる
	///</summary>
	public class StoryPlayer : Task
	{
		private const string SCRIPT_PATH = "Excels/script/";						// (ja)スクリプトの置き場所
		private const string BGM_PATH = "Sounds/bgm/bgm_";							// (ja)BGM
		private const string SE_PATH = "Sounds/se/se_";								// (ja)効果音
		private const string EFFECT_PATH = "AnimPrefabs/story/eff_";				// (ja)演出
		private const string BG_PATH = "AnimPrefabs/story/bg_";					// (ja)背景（番号を付ける）
		private const string TEXT_MESSAGE = "text_message";						// (ja)ウィンドウの文の部品
		private const string TEXT_NAME = "text_name";								// (ja)ウィンドウの名前の部品
		private const int NUM_OF_PARAMS = 16;										// (ja)パラメータ A～P
		/// <summary>
		/// Enum arguments are stored as ENUM_BASE plus their index, so subtracting it gives a table
		/// index. Example: ENUM_BASE + 2 selects the third entry.
		/// </summary>
		private const int ENUM_BASE = Define.SCRIPT_BOOL_TYPE_FALSE;				// (ja)列挙の最初の値
		/// <summary>
		/// Example: a 10-character text takes 5 frames to show fully, unless a touch shows it at
		/// once.
		/// </summary>
		private const int MESSAGE_SPEED = 2;										// (ja)文字送り（1フレームの文字数）
		/// <summary>
		/// Grid commands multiply both coordinates by this. Example: GRID_MOVE with 2 1 targets
		/// (160, 80).
		/// </summary>
		private const int GRID_SIZE = 80;											// (ja)グリッド 1 つの大きさ
		private const float OUTSIDE_X = 480.0f;									// (ja)画面の外（左右）
		/// <summary>
		/// Layering used below: the background sits at +0.01, screen effects at -0.01, an actor's
		/// effect one step in front of the actor, and the window at -0.02. LAYER_SET 3 puts an
		/// actor at -0.03.
		/// </summary>
		private const float DEPTH_TO_Z = 0.01f;									// (ja)描画深度 1 あたりの手前への距離
		/// <summary>
		/// A jump count of 3 sets jumpTime to 60, which UpdateFigure plays as three 20-frame arcs.
		/// </summary>
		private const int JUMP_TIME = 20;											// (ja)ジャンプ 1 回の時間
		private const int SOUND_PRIORITY = 128;									// (ja)効果音・ボイスの優先度（Sound の既定と同じ）

		/// <summary>
		/// These tables are indexed by the enum argument number and give frames. Example: the
		/// second wait enum waits 30 frames.
		/// </summary>
		private static readonly int[] WAIT_TIMES = { 15, 30, 60 };				// (ja)SCRIPT_WAIT_TIME_～（フレーム）
		private static readonly int[] FADE_TIMES = { 10, 20, 40 };				// (ja)SCRIPT_FADE_TIME_～（フレーム）
		/// <summary>
		/// Ordered from slow to fast, so a higher speed enum means fewer frames.
		/// </summary>
		private static readonly int[] MOVE_TIMES = { 60, 30, 15 };				// (ja)SCRIPT_MOVE_SPEED_～（フレーム）
		private static readonly int[] SHAKE_POWERS = { 4, 8, 16 };				// (ja)SCRIPT_SHAKE_POWER_～
		private static readonly int[] SHAKE_TIMES = { 15, 30, 60 };				// (ja)SCRIPT_SHAKE_TIME_～（フレーム）
		private static readonly int[] JUMP_HEIGHTS = { 20, 40, 80 };				// (ja)SCRIPT_JUMP_～
		private static readonly float[] FONT_SCALES = { 1.0f, 1.25f };			// (ja)SCRIPT_FONT_SIZE_～
		private static readonly Mathf.InterpolationMode[] MOVE_MODES = { Mathf.InterpolationMode.Linear, Mathf.InterpolationMode.Add, Mathf.InterpolationMode.Sub };
		/// <summary>
		/// Indexed by the BGM enum number. An index outside the table gives an empty name, leaving
		/// just BGM_PATH.
		/// </summary>
		private static readonly string[] BGM_NAMES = { "theme", "game1", "game2", "boss1", "story", "unrest", "funny", "title", "result", "gacha" };
		private static readonly string[] SE_NAMES = {
			"decision1", "decision2", "cancel", "error", "buy", "page", "hold", "set", "release", "drag",
			"jump", "throw", "cutin", "itemdrop", "damage", "impatience", "stamina", "alarm", "finish", "run",
			"break", "cut", "shuriken", "gun", "heal", "charge", "blow", "peck", "bite", "explosion",
			"oscillation", "arrow", "roll", "bridge", "result", "gauge", "itemopen", "clevelup", "happy", "sad",
			"suprise", "notice", "question", "worry", "dash", "fall", "brush", "bee", "splash_water", "switch",
			"trap_open", "fallout", "hit_combo1", "hit_combo2", "hit_combo3", "hit_combo4", "hit_combo5", "guard", "again", "effect",
			"restart", "miss_big", "miss_small", "damage_critical", "damage2", "damage2_critical", "landing", "player_shot", "effect2", "get_bonus",
			"kihada" };
		private static readonly string[] EFFECT_NAMES = { "exclamation", "question", "surprise", "sweat", "funny", "confuse" };

		///<summary>(ja)スクリプトのコマンド</summary>
		private class Command
		{
			public int id;
			/// <summary>
			/// Raw integers from the param attribute. GetValue turns parameter references into
			/// current values only when they are read.
			/// </summary>
			public int[] param;
		}

		///<summary>(ja)画面に出すもの（キャラクター、背景）：揺れ・ジャンプ・演出</summary>
		private class Figure
		{
			public string fileName;
			public AnimationSprite sprite;
			public AnimationSprite effect;
			public int shakePower;
			public int shakeTime;
			public int jumpHeight;
			public int jumpTime;
			/// <summary>
			/// Set by CHARACTER_OUT so that UpdateFigure hides the sprite once its move ends. Entry
			/// and IN clear it.
			/// </summary>
			public bool hideAfterMove;
		}

		///<summary>(ja)キャラクター</summary>
		private class Actor : Figure
		{
			public StoryCharacterInfo info;
			/// <summary>
			/// Pose index into info.poseInfos. SetPose changes it only for a valid, non-null slot.
			/// </summary>
			public int pose = 1;						// (ja)ポーズ（SCRIPT_CHARACTER_POSE_～の番号、既定は普通）
			public bool nameShown = true;
			public int namePosition = Define.SCRIPT_CHARACTER_NAME_POSITION_AUTO;
			/// <summary>
			/// Stays Error until a VOICE_PLAY starts a voice for this actor.
			/// </summary>
			public Sound.Effect.Channel voiceChannel = Sound.Effect.Channel.Error;
		}

		private string f_scriptFileName = string.Empty;		// (ja)スクリプト
		private string f_scriptTextFileName = string.Empty;	// (ja)スクリプトの文章
		/// <summary>
		/// Set on the first frame the script is ready, so parsing happens once.
		/// </summary>
		private bool f_started;
		private List<Command> f_commands = new List<Command>();
		private int f_commandIndex;
		/// <summary>
		/// Frames spent on the current command. It is reset to 0 whenever a command completes,
		/// which the WAIT_TIME counting relies on.
		/// </summary>
		private int f_waitTime;
		/// <summary>
		/// True only on the frame a touch began. ConsumeTouch clears it, so one touch either
		/// finishes the typing or satisfies a WAIT_TOUCH, never both.
		/// </summary>
		private bool f_touched;
		private Dictionary<string, TextInfo> f_texts = new Dictionary<string, TextInfo>();
		/// <summary>
		/// Voice resource name by text id. It is empty when the voice attribute is missing, because
		/// GetAttribute then returns an empty string.
		/// </summary>
		private Dictionary<string, string> f_voices = new Dictionary<string, string>();
		/// <summary>
		/// Parameters A to P, set from Data when the script is read and changed by RAND and the
		/// PARAM commands.
		/// </summary>
		private int[] f_params = new int[NUM_OF_PARAMS];
		/// <summary>
		/// Keyed by the script's character number (argument 0 of character commands), not by
		/// character id.
		/// </summary>
		private Dictionary<int, Actor> f_actors = new Dictionary<int, Actor>();
		private Figure f_bg;
		private AnimationSprite f_effect;
		/// <summary>
		/// Type and name pairs this player requested. Load skips a pair already present, so each is
		/// requested once and released once.
		/// </summary>
		private List<KeyValuePair<System.Type, string>> f_loaded = new List<KeyValuePair<System.Type, string>>();
		private Sound.Stream.Channel f_bgmChannel = Sound.Stream.Channel.Error;
		private Sound.Effect.Channel f_seChannel = Sound.Effect.Channel.Error;
		private float f_seVolume = 1.0f;
		private float f_voiceVolume = 1.0f;
		private MenuSprite f_window;
		private Sprite f_tail;
		private StoryWindowInfo f_windowInfo;
		private Vector3 f_windowPosition;
		private string f_message = string.Empty;
		private int f_messageLength;

		public override void OnAwake()
		{
			SetName("StoryPlayer");
		}

		///<summary>
		///(ja)再生するイベントを設定する
		///</summary>
		public void InitParam(string scriptFileName, string scriptTextFileName)
		{
			// Null names become empty, so the Length checks elsewhere stand for "no file".
			f_scriptFileName = (scriptFileName != null) ? scriptFileName : string.Empty;
			f_scriptTextFileName = (scriptTextFileName != null) ? scriptTextFileName : string.Empty;
			if (f_scriptFileName.Length > 0)
			{
				resourceLoader.LoadRsBinary(new string[] { SCRIPT_PATH + f_scriptFileName }, this);
			}
			if (f_scriptTextFileName.Length > 0)
			{
				resourceLoader.LoadRsBinary(new string[] { SCRIPT_PATH + f_scriptTextFileName }, this);
			}
		}

		public override void OnUpdate()
		{
			if (IsExited())
			{
				return;
			}
			if (!f_started)
			{
				// Only a script file makes it wait. Without one, the command list stays empty and
				// the loop below reaches Exit on this same frame.
				if (f_scriptFileName.Length > 0 && resourceLoader.IsLoading())
				{
					return;
				}
				f_started = true;
				ReadScript();
			}
			f_touched = (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began);
			// Typing runs before the commands, so a touch that completes the text is consumed and
			// cannot also end a WAIT_TOUCH in this frame.
			UpdateMessage();
			UpdateFigure(f_bg);
			foreach (Actor actor in f_actors.Values)
			{
				UpdateFigure(actor);
			}
			if (f_effect != null && !f_effect.IsAnimating())
			{
				f_effect = RemoveSprite(f_effect);
			}
			// Runs as many commands as complete in this frame. The first one that returns false
			// stays current and is retried on the next frame.
			while (f_commandIndex < f_commands.Count)
			{
				if (!RunCommand(f_commands[f_commandIndex]))
				{
					return;
				}
				f_waitTime = 0;
				f_commandIndex++;
			}
			// (ja)スクリプトの終わり
			Exit();
		}

		public override void OnDestroy()
		{
			// Stops the BGM this player started, then releases the recorded resources and both
			// script files with this task as owner.
			sound.stream.Stop(f_bgmChannel);
			for (int i = 0; i < f_loaded.Count; i++)
			{
				resource.UnloadRsObject(f_loaded[i].Key, f_loaded[i].Value, this);
			}
			f_loaded.Clear();
			if (f_scriptFileName.Length > 0)
			{
				resource.UnloadRsBinary(SCRIPT_PATH + f_scriptFileName, this);
			}
			if (f_scriptTextFileName.Length > 0)
			{
				resource.UnloadRsBinary(SCRIPT_PATH + f_scriptTextFileName, this);
			}
			base.OnDestroy();
		}

		//----- (ja)読み込み -----

		///<summary>
		///(ja)スクリプトと文章を読み、パラメータを初期値にする
		///</summary>
		private void ReadScript()
		{
			for (int i = 0; i < NUM_OF_PARAMS; i++)
			{
				// Parameters are reset from Data before parsing, so a replayed event starts from
				// the same values.
				f_params[i] = Data.GetScriptParam(i);
			}
			XmlDocument script = ReadXml(f_scriptFileName);
			if (script != null)
			{
				foreach (XmlElement element in script.DocumentElement.GetElementsByTagName("command"))
				{
					Command command = new Command();
					// A non-numeric id or param makes int.Parse throw a FormatException.
					command.id = int.Parse(element.GetAttribute("id"));
					// Splitting on whitespace and dropping empty entries makes a missing or blank
					// param attribute give zero arguments. GetValue then falls back to each
					// default.
					string[] values = element.GetAttribute("param").Split(new char[] { ' ', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
					command.param = new int[values.Length];
					for (int i = 0; i < values.Length; i++)
					{
						command.param[i] = int.Parse(values[i]);
					}
					f_commands.Add(command);
				}
			}
			XmlDocument texts = ReadXml(f_scriptTextFileName);
			if (texts != null)
			{
				foreach (XmlElement element in texts.DocumentElement.GetElementsByTagName("text"))
				{
					TextInfo textInfo = new TextInfo();
					textInfo.ID = element.GetAttribute("id");
					textInfo.textOfJapanese = element.GetAttribute("ja");
					textInfo.textOfEnglish = element.GetAttribute("en");
					// A duplicate id overwrites the earlier text and voice.
					f_texts[textInfo.ID] = textInfo;
					f_voices[textInfo.ID] = element.GetAttribute("voice");
				}
			}
		}

		private XmlDocument ReadXml(string fileName)
		{
			RsBinary rsBinary = (fileName.Length > 0) ? resource.GetRsBinary(SCRIPT_PATH + fileName) : null;
			byte[] buffer = (rsBinary != null) ? rsBinary.GetBuffer() : null;
			if (buffer == null)
			{
				return null;
			}
			XmlDocument document = new XmlDocument();
			// A leading byte order mark survives GetString as a U+FEFF character, so it is trimmed
			// before parsing.
			document.LoadXml(System.Text.Encoding.UTF8.GetString(buffer).TrimStart('\uFEFF'));
			return document;
		}

		///<summary>
		///(ja)リソースを読み込み（async ならリソースローダーで）、終了時に解放するよう覚えておく
		///</summary>
		private void Load(System.Type rsType, string fileName, bool async)
		{
			KeyValuePair<System.Type, string> pair = new KeyValuePair<System.Type, string>(rsType, fileName);
			// A repeat request for the same type and name is ignored, so repeating SE_PLAY or
			// VOICE_PLAY does not load again.
			if (f_loaded.Contains(pair))
			{
				return;
			}
			f_loaded.Add(pair);
			// Synchronous loads are used where the same command uses the resource at once (SE,
			// voice, effects, window). BGM, characters and backgrounds load asynchronously and are
			// waited for with the *_LOAD_WAIT commands.
			if (!async)
			{
				resource.LoadRsObject(rsType, fileName, this);
			}
			else if (rsType == typeof(RsSound))
			{
				resourceLoader.LoadRsSound(fileName, this);
			}
			else
			{
				resourceLoader.LoadRsPrefab(fileName, this);
			}
		}

		private void Unload(System.Type rsType, string fileName)
		{
			// Only pairs this player recorded are unloaded, so an unknown name does nothing.
			if (f_loaded.Remove(new KeyValuePair<System.Type, string>(rsType, fileName)))
			{
				resource.UnloadRsObject(rsType, fileName, this);
			}
		}

		//----- (ja)引数 -----

		///<summary>
		///(ja)引数の値（パラメータ A～P ならその値、無ければ defaultValue）
		///</summary>
		private int GetValue(Command command, int index, int defaultValue = 0)
		{
			// A missing argument returns the default as is; defaults are never treated as
			// parameter references.
			if (index >= command.param.Length)
			{
				return defaultValue;
			}
			int value = command.param[index];
			// Values in the A to P range are references. Example: SCRIPT_PARAM_A + 2 reads
			// f_params[2], parameter C.
			if (value >= Define.SCRIPT_PARAM_A && value <= Define.SCRIPT_PARAM_P)
			{
				return f_params[value - Define.SCRIPT_PARAM_A];
			}
			return value;
		}

		///<summary>
		///(ja)列挙の引数を表で読み替える（列挙でなければそのままの値）
		///</summary>
		private int GetTableValue(Command command, int index, int[] table, int defaultIndex)
		{
			// A missing argument becomes the enum at defaultIndex. With WAIT_TIMES and default 1,
			// no argument gives 30. Values outside the enum range pass through as literal numbers,
			// so a script can give 45 frames directly.
			int value = GetValue(command, index, ENUM_BASE + defaultIndex);
			int no = value - ENUM_BASE;
			return (no >= 0 && no < table.Length) ? table[no] : value;
		}

		///<summary>
		///(ja)列挙の引数の番号（0 から）
		///</summary>
		private int GetEnumNo(Command command, int index, int defaultNo = 0)
		{
			return GetValue(command, index, ENUM_BASE + defaultNo) - ENUM_BASE;
		}

		private static string GetName(string[] names, int no)
		{
			// An out-of-range number gives an empty name, so the resulting path is just the
			// prefix.
			return (no >= 0 && no < names.Length) ? names[no] : string.Empty;
		}

		private static float GetVolume(int value)
		{
			// Converts a percentage to 0 to 1. Example: 50 gives 0.5, 150 gives 1.0, and -10 gives
			// 0.
			return Mathf.Clamp(value / 100.0f, 0.0f, 1.0f);
		}

		//----- (ja)コマンド -----

		///<summary>
		///(ja)コマンドを実行する. 待つコマンドは終わるまで false を返し、次のフレームにまた呼ばれる
		///</summary>
		private bool RunCommand(Command command)
		{
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_QUIT:
				// Moving the index to Count and returning true lets OnUpdate step past the end,
				// leave the loop and call Exit in this frame.
				f_commandIndex = f_commands.Count;
				return true;
			case Define.SCRIPT_COMMAND_RAND:
				// Argument 1 is the range limit, raised to at least 1. The result goes into the
				// parameter named by argument 0.
				SetParam(command, Random.Range(0, System.Math.Max(GetValue(command, 1, 1), 1)));
				return true;
			case Define.SCRIPT_COMMAND_WAIT_TIME:
				// Counts frames on this command. With the default of 30, it completes on its 30th
				// call.
				return ++f_waitTime >= GetTableValue(command, 0, WAIT_TIMES, 1);
			case Define.SCRIPT_COMMAND_WAIT_TOUCH:
				return ConsumeTouch();
			case Define.SCRIPT_COMMAND_PARAM_SET:
			case Define.SCRIPT_COMMAND_PARAM_ADD:
			case Define.SCRIPT_COMMAND_PARAM_MUL:
			case Define.SCRIPT_COMMAND_PARAM_DIV:
				RunParamCommand(command);
				return true;
			case Define.SCRIPT_COMMAND_DEBUG_PRINT:
				DebugPrint("[StoryPlayer] " + GetValue(command, 0));
				return true;
			case Define.SCRIPT_COMMAND_FADE_IN:
			case Define.SCRIPT_COMMAND_FADE_OUT:
				// Enum 0 blanks to white and any other value to black. With no argument the
				// default 1 gives black.
				Work.wipe.Blank((GetEnumNo(command, 0, 1) == 0) ? Color.white : Color.black);
				if (command.id == Define.SCRIPT_COMMAND_FADE_IN)
				{
					Work.wipe.FadeIn(GetTableValue(command, 1, FADE_TIMES, 1));
				}
				else
				{
					Work.wipe.FadeOut(GetTableValue(command, 1, FADE_TIMES, 1));
				}
				return true;
			case Define.SCRIPT_COMMAND_FADE_WAIT:
				// Waits until the wipe started by FADE_IN or FADE_OUT has finished.
				return !Work.wipe.IsPlaying();
			}
			// Ids not handled above are routed by range: below CHARACTER_LOAD to sound, then
			// character, then message, and from EFFECT_PLAY on to effects and background. Each
			// block's ids must stay within its range.
			if (command.id < Define.SCRIPT_COMMAND_CHARACTER_LOAD)
			{
				return RunSoundCommand(command);
			}
			if (command.id < Define.SCRIPT_COMMAND_MESSAGE_OPEN)
			{
				return RunCharacterCommand(command);
			}
			if (command.id < Define.SCRIPT_COMMAND_EFFECT_PLAY)
			{
				return RunMessageCommand(command);
			}
			return RunEffectCommand(command);
		}

		private void SetParam(Command command, int value)
		{
			// Argument 0 is used raw as a parameter reference and not read through GetValue.
			// Anything outside A to P is ignored.
			int no = (command.param.Length > 0) ? command.param[0] - Define.SCRIPT_PARAM_A : -1;
			if (no >= 0 && no < NUM_OF_PARAMS)
			{
				f_params[no] = value;
			}
		}

		private void RunParamCommand(Command command)
		{
			// Argument 0 is also read as a value, so PARAM_ADD A 5 gives A = A + 5. Division
			// truncates, and dividing by zero leaves the value unchanged.
			int value = GetValue(command, 0);
			int operand = GetValue(command, 1);
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_PARAM_SET:	value = operand;	break;
			case Define.SCRIPT_COMMAND_PARAM_ADD:	value += operand;	break;
			case Define.SCRIPT_COMMAND_PARAM_MUL:	value *= operand;	break;
			case Define.SCRIPT_COMMAND_PARAM_DIV:	value = (operand != 0) ? value / operand : value;	break;
			}
			SetParam(command, value);
		}

		private bool ConsumeTouch()
		{
			bool touched = f_touched;
			f_touched = false;
			return touched;
		}

		///<summary>
		///(ja)BGM と効果音
		///</summary>
		private bool RunSoundCommand(Command command)
		{
			// Built for every sound command from argument 0. Only the BGM commands use it.
			string bgmName = BGM_PATH + GetName(BGM_NAMES, GetEnumNo(command, 0));
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_BGM_LOAD:
				Load(typeof(RsSound), bgmName, true);
				return true;
			case Define.SCRIPT_COMMAND_BGM_LOAD_WAIT:
				return !resourceLoader.IsLoading();
			case Define.SCRIPT_COMMAND_BGM_UNLOAD:
				Unload(typeof(RsSound), bgmName);
				return true;
			// Work.soundChannel holds the BGM channel that is playing across tasks. The channel
			// there is stopped, then this player's own, and the new channel is stored in both
			// places. Argument 1 sets looping and defaults to TRUE.
			case Define.SCRIPT_COMMAND_BGM_PLAY:
				// (ja)流れている BGM を止めて替える
				sound.stream.Stop(Work.soundChannel);
				sound.stream.Stop(f_bgmChannel);
				f_bgmChannel = sound.stream.Play(bgmName, 0.0f, GetValue(command, 1, Define.SCRIPT_BOOL_TYPE_TRUE) == Define.SCRIPT_BOOL_TYPE_TRUE);
				Work.soundChannel = f_bgmChannel;
				return true;
			case Define.SCRIPT_COMMAND_BGM_STOP:
				// Fade frames are turned into seconds by dividing by the target frame rate.
				// Example: 20 frames at 60 fps gives about 0.33 s. With no argument the first
				// entry, 10 frames, is used.
				sound.stream.Stop(f_bgmChannel, GetTableValue(command, 0, FADE_TIMES, 0) / (float)Application.targetFrameRate);
				return true;
			case Define.SCRIPT_COMMAND_BGM_WAIT:
				return !sound.stream.IsPlaying(f_bgmChannel);
			case Define.SCRIPT_COMMAND_BGM_VOLUME_SET:
				sound.stream.SetVolume(f_bgmChannel, GetVolume(GetValue(command, 0, 100)), GetTableValue(command, 1, FADE_TIMES, 0) / (float)Application.targetFrameRate);
				return true;
			case Define.SCRIPT_COMMAND_SE_PLAY:
				string seName = SE_PATH + GetName(SE_NAMES, GetEnumNo(command, 0));
				Load(typeof(RsSound), seName, false);
				// Only the latest SE channel is kept, so SE_STOP and SE_WAIT act on the most
				// recent effect only.
				f_seChannel = sound.effect.Play(seName, 0.0f, GetValue(command, 1) == Define.SCRIPT_BOOL_TYPE_TRUE, SOUND_PRIORITY, f_seVolume);
				return true;
			case Define.SCRIPT_COMMAND_SE_STOP:
				sound.effect.Stop(f_seChannel);
				return true;
			case Define.SCRIPT_COMMAND_SE_WAIT:
				return !sound.effect.IsPlaying(f_seChannel);
			case Define.SCRIPT_COMMAND_SE_VOLUME_SET:
				// The volume applies to later SE_PLAY commands. An effect already playing keeps
				// its volume.
				f_seVolume = GetVolume(GetValue(command, 0, 100));
				return true;
			}
			return true;
		}

		//----- (ja)キャラクター -----

		private Actor GetActor(int no)
		{
			Actor actor;
			return f_actors.TryGetValue(no, out actor) ? actor : null;
		}

		///<summary>
		///(ja)キャラクター（引数 0 がキャラクターの番号）
		///</summary>
		private bool RunCharacterCommand(Command command)
		{
			if (command.id == Define.SCRIPT_COMMAND_CHARACTER_LOAD)
			{
				// Argument 1 is the story character id. An unknown id adds no actor, so later
				// commands using that number complete without effect.
				StoryCharacterInfo info = Data.GetStoryCharacterInfo(GetValue(command, 1));
				if (info != null)
				{
					Actor loaded = new Actor();
					loaded.info = info;
					loaded.fileName = info.prefabName;
					f_actors[GetValue(command, 0)] = loaded;
					Load(typeof(RsPrefab), info.prefabName, true);
				}
				return true;
			}
			if (command.id == Define.SCRIPT_COMMAND_CHARACTER_LOAD_WAIT)
			{
				return !resourceLoader.IsLoading();
			}
			if (command.id == Define.SCRIPT_COMMAND_CHARACTER_MOVE_WAIT_ALL)
			{
				foreach (Actor moving in f_actors.Values)
				{
					if (moving.sprite != null && moving.sprite.IsPositionMoving())
					{
						return false;
					}
				}
				return true;
			}
			// Every command below needs a loaded actor. An unknown number completes at once.
			Actor actor = GetActor(GetValue(command, 0));
			if (actor == null)
			{
				return true;
			}
			if (command.id == Define.SCRIPT_COMMAND_CHARACTER_UNLOAD)
			{
				RemoveFigure(actor);
				// Removes the sprites before dropping the actor, so none are left on screen. The
				// prefab is then released through f_loaded.
				f_actors.Remove(GetValue(command, 0));
				Unload(typeof(RsPrefab), actor.fileName);
				return true;
			}
			if (command.id == Define.SCRIPT_COMMAND_CHARACTER_ENTRY)
			{
				// ENTRY takes number, x, y and a pose enum, which defaults to 1.
				EntryFigure(actor);
				SetPose(actor, GetEnumNo(command, 3, 1));
				actor.sprite.SetPosition(GetValue(command, 1), GetValue(command, 2));
				return true;
			}
			if (command.id == Define.SCRIPT_COMMAND_CHARACTER_EXIT)
			{
				RemoveFigure(actor);
				return true;
			}
			// IN on an actor not yet on screen first enters it with its stored pose, so a script
			// can skip ENTRY.
			if (actor.sprite == null && (command.id == Define.SCRIPT_COMMAND_CHARACTER_IN || command.id == Define.SCRIPT_COMMAND_CHARACTER_GRID_IN))
			{
				// (ja)登場していなければ、登場させて入ってこさせる
				EntryFigure(actor);
				SetPose(actor, actor.pose);
			}
			// Any other command on an actor that is loaded but not on screen is ignored.
			if (actor.sprite == null)
			{
				return true;
			}
			// Ids below ROTATION_SET cover position, pose, effect, jump and shake. The rest cover
			// rotation, scale, visibility, name and voice.
			return (command.id < Define.SCRIPT_COMMAND_CHARACTER_ROTATION_SET) ? RunCharacterMoveCommand(command, actor) : RunCharacterStatusCommand(command, actor);
		}

		///<summary>
		///(ja)キャラクターの位置、ポーズ、演出、ジャンプ、揺れ
		///</summary>
		private bool RunCharacterMoveCommand(Command command, Actor actor)
		{
			AnimationSprite sprite = actor.sprite;
			// Only the GRID variants scale x and y by 80. The others use pixels.
			int grid = (command.id == Define.SCRIPT_COMMAND_CHARACTER_GRID_POSITION_SET || command.id == Define.SCRIPT_COMMAND_CHARACTER_GRID_IN
				|| command.id == Define.SCRIPT_COMMAND_CHARACTER_GRID_MOVE) ? GRID_SIZE : 1;
			float x = GetValue(command, 1) * grid;
			float y = GetValue(command, 2) * grid;
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_CHARACTER_POSITION_SET:
			case Define.SCRIPT_COMMAND_CHARACTER_GRID_POSITION_SET:
				sprite.SetPosition(x, y);
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_IN:
			// The actor starts just off screen on the chosen side at the target y and slides in.
			// LEFT starts at x = -480, any other direction at +480. The speed defaults to the
			// middle entry, 30 frames.
			case Define.SCRIPT_COMMAND_CHARACTER_GRID_IN:
				// (ja)引数：番号 x y 入ってくる方向 速さ
				sprite.SetPosition((GetValue(command, 3) == Define.SCRIPT_MOVE_DIRECTION_LEFT) ? -OUTSIDE_X : OUTSIDE_X, y);
				sprite.Show();
				actor.hideAfterMove = false;
				sprite.MovePosition(x, y, sprite.GetPosition().z, GetTableValue(command, 4, MOVE_TIMES, 1));
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_OUT:
				// (ja)引数：番号 出ていく方向 速さ
				actor.hideAfterMove = true;
				// Keeps y and z and slides to ±480, then UpdateFigure hides the sprite when the
				// move ends.
				sprite.MovePosition((GetValue(command, 1) == Define.SCRIPT_MOVE_DIRECTION_LEFT) ? -OUTSIDE_X : OUTSIDE_X, sprite.GetPosition().y, sprite.GetPosition().z,
					GetTableValue(command, 2, MOVE_TIMES, 1));
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_MOVE:
			// The move mode enum is clamped to the three modes, so an out-of-range value uses the
			// nearest end.
			case Define.SCRIPT_COMMAND_CHARACTER_GRID_MOVE:
				// (ja)引数：番号 x y 速さ 動き方
				sprite.MovePosition(x, y, sprite.GetPosition().z, GetTableValue(command, 3, MOVE_TIMES, 1), MOVE_MODES[Mathf.Clamp(GetEnumNo(command, 4), 0, MOVE_MODES.Length - 1)]);
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_MOVE_WAIT:
				return !sprite.IsPositionMoving();
			case Define.SCRIPT_COMMAND_CHARACTER_MOVE_STOP:
				sprite.CancelMovePosition();
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_LAYER_SET:
				// Keeps x and y and sets z from argument 1. A higher layer moves the actor nearer.
				sprite.SetPosition(sprite.GetPosition().x, sprite.GetPosition().y, -GetValue(command, 1) * DEPTH_TO_Z);
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_POSE_SET:
				SetPose(actor, GetEnumNo(command, 1));
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_EFFECT_PLAY:
				// (ja)引数：番号 演出 位置（左右）：位置はポーズの演出位置（左 x y、右 x y）
				StoryCharacterInfo.PoseInfo poseInfo = actor.info.poseInfos[actor.pose];
				// Requires the current pose slot to exist. effectPositions holds left x,y then
				// right x,y, so side is 0 or 2. The effect sits one depth step in front of the
				// actor.
				int side = (GetValue(command, 2) == Define.SCRIPT_CHARACTER_EFFECT_POSITION_RIGHT) ? 2 : 0;
				Vector3 position = sprite.GetPosition();
				actor.effect = PlayEffect(actor.effect, GetEnumNo(command, 1), position.x + poseInfo.effectPositions[side], position.y + poseInfo.effectPositions[side + 1], position.z - DEPTH_TO_Z);
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_EFFECT_WAIT:
				return actor.effect == null || !actor.effect.IsAnimating();
			case Define.SCRIPT_COMMAND_CHARACTER_EFFECT_STOP:
				actor.effect = RemoveSprite(actor.effect);
				return true;
			}
			// Turns the id into an order by steps of 100 from CHARACTER_JUMP, so JUMP, JUMP_WAIT,
			// JUMP_STOP, SHAKE, SHAKE_WAIT and SHAKE_STOP must be 100 apart in that order.
			return RunShakeCommand(command, actor, (command.id - Define.SCRIPT_COMMAND_CHARACTER_JUMP) / 100);
		}

		///<summary>
		///(ja)ジャンプと揺れ（キャラクターと背景で同じ）. order：JUMP, JUMP_WAIT, JUMP_STOP, SHAKE, SHAKE_WAIT, SHAKE_STOP の順番
		///</summary>
		private bool RunShakeCommand(Command command, Figure figure, int order)
		{
			// The background's arguments start at 0. A character's start at 1, because argument 0
			// is the character number.
			int index = (figure == f_bg) ? 0 : 1;
			switch (order)
			{
			case 0:
				figure.jumpHeight = GetTableValue(command, index, JUMP_HEIGHTS, 1);
				// Example: jump count 3 gives 60 frames. A count below 1 becomes 1.
				figure.jumpTime = JUMP_TIME * System.Math.Max(GetValue(command, index + 1, 1), 1);
				return true;
			case 1:
				return figure.jumpTime <= 0;
			case 2:
				figure.jumpTime = 0;
				return true;
			case 3:
				// Power and time come from separate tables. By default the power is 8 and the time
				// 30 frames.
				figure.shakePower = GetTableValue(command, index, SHAKE_POWERS, 1);
				figure.shakeTime = GetTableValue(command, index + 1, SHAKE_TIMES, 1);
				return true;
			case 4:
				return figure.shakeTime <= 0;
			case 5:
				figure.shakeTime = 0;
				return true;
			}
			return true;
		}

		///<summary>
		///(ja)キャラクターの回転、大きさ、表示、名前、ボイス
		///</summary>
		private bool RunCharacterStatusCommand(Command command, Actor actor)
		{
			AnimationSprite sprite = actor.sprite;
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_CHARACTER_ROTATION_SET:
				sprite.SetRotation(0.0f, 0.0f, GetValue(command, 1));
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_ROTATION_MOVE:
				sprite.MoveRotation(0.0f, 0.0f, GetValue(command, 1), GetTableValue(command, 2, MOVE_TIMES, 1));
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_ROTATION_MOVE_WAIT:
				return !sprite.IsRotationMoving();
			case Define.SCRIPT_COMMAND_CHARACTER_ROTATION_MOVE_STOP:
				sprite.CancelMoveRotation();
				return true;
			// Scale is a percentage applied to both x and y. Example: 150 gives 1.5, and no
			// argument gives 1.0.
			case Define.SCRIPT_COMMAND_CHARACTER_SCALE_SET:
				// (ja)大きさは百分率
				sprite.SetScale(GetValue(command, 1, 100) / 100.0f, GetValue(command, 1, 100) / 100.0f, 1.0f);
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_SCALE_MOVE:
				sprite.MoveScale(GetValue(command, 1, 100) / 100.0f, GetValue(command, 1, 100) / 100.0f, 1.0f, GetTableValue(command, 2, MOVE_TIMES, 1));
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_SCALE_MOVE_WAIT:
				return !sprite.IsScaleMoving();
			case Define.SCRIPT_COMMAND_CHARACTER_SCALE_MOVE_STOP:
				sprite.CancelMoveScale();
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_SHOW:
				sprite.Show();
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_HIDE:
				sprite.Hide();
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_NAME_SHOW:
				actor.nameShown = true;
				actor.namePosition = GetValue(command, 1, Define.SCRIPT_CHARACTER_NAME_POSITION_AUTO);
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_NAME_HIDE:
				actor.nameShown = false;
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_VOICE_PLAY:
				// (ja)引数：番号 文章の番号（その文章のボイス、SCRIPT_VOICE_NONE なら鳴らさない）
				string voice;
				// Argument 1 is turned into a string text id for f_voices. A missing entry or an
				// empty voice attribute plays nothing.
				if (f_voices.TryGetValue(GetValue(command, 1, Define.SCRIPT_VOICE_NONE).ToString(), out voice) && voice.Length > 0)
				{
					Load(typeof(RsSound), voice, false);
					actor.voiceChannel = sound.voice.Play(voice, 0.0f, false, SOUND_PRIORITY, f_voiceVolume);
				}
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_VOICE_STOP:
				sound.voice.Stop(actor.voiceChannel);
				return true;
			case Define.SCRIPT_COMMAND_CHARACTER_VOICE_WAIT:
				return !sound.voice.IsPlaying(actor.voiceChannel);
			case Define.SCRIPT_COMMAND_CHARACTER_VOICE_VOLUME_SET:
				// Like SE volume, it affects only later VOICE_PLAY commands.
				f_voiceVolume = GetVolume(GetValue(command, 1, 100));
				return true;
			}
			return true;
		}

		private void SetPose(Actor actor, int pose)
		{
			// An out-of-range or empty pose slot is ignored and the previous pose kept.
			if (pose < 0 || pose >= actor.info.poseInfos.Length || actor.info.poseInfos[pose] == null)
			{
				return;
			}
			actor.pose = pose;
			actor.sprite.PlayAnimation(actor.info.poseInfos[pose].spriteName);
		}

		//----- (ja)画面に出すもの -----

		private void EntryFigure(Figure figure)
		{
			if (figure.sprite == null)
			{
				// The sprite is created only once. Entering again just shows it and cancels a
				// pending hide.
				figure.sprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				figure.sprite.SetData(figure.fileName);
				figure.sprite.SetRenderTarget(Graphic.MENU_RENDER_TARGET, true);
			}
			figure.hideAfterMove = false;
			figure.sprite.Show();
		}

		private void RemoveFigure(Figure figure)
		{
			if (figure != null)
			{
				figure.sprite = RemoveSprite(figure.sprite);
				figure.effect = RemoveSprite(figure.effect);
			}
		}

		private AnimationSprite RemoveSprite(AnimationSprite sprite)
		{
			if (sprite != null)
			{
				graphic.RemoveSprite(sprite);
			}
			// Always returns null, so callers can clear their field in the same assignment.
			return null;
		}

		///<summary>
		///(ja)揺れ・ジャンプの位置のずれを毎フレーム決める. 出ていったキャラクターを隠す
		///</summary>
		private void UpdateFigure(Figure figure)
		{
			if (figure == null || figure.sprite == null)
			{
				return;
			}
			float x = 0.0f;
			float y = 0.0f;
			if (figure.shakeTime > 0)
			{
				figure.shakeTime--;
				// Each shake frame picks a new horizontal offset between -power and +power.
				x = Random.Range(-figure.shakePower, figure.shakePower);
			}
			if (figure.jumpTime > 0)
			{
				figure.jumpTime--;
				// jumpTime counts down, and taking it modulo 20 makes each 20-frame block one arc.
				// The sine argument runs from 171 down to 0 within a block.
				y = figure.jumpHeight * Mathf.Sin(180.0f * (figure.jumpTime % JUMP_TIME) / JUMP_TIME);
			}
			// The offset returns to zero once both shake and jump have run out. It is kept apart
			// from the position, so moves and offsets combine.
			figure.sprite.SetPositionOffset(x, y, 0.0f);
			if (figure.hideAfterMove && !figure.sprite.IsPositionMoving())
			{
				figure.hideAfterMove = false;
				figure.sprite.Hide();
			}
		}

		///<summary>
		///(ja)演出（SCRIPT_CHARACTER_EFFECT_～）を位置に出す
		///</summary>
		private AnimationSprite PlayEffect(AnimationSprite sprite, int effectNo, float x, float y, float z)
		{
			// The previous effect in the same slot is removed first, so each slot shows one effect
			// at a time.
			RemoveSprite(sprite);
			string fileName = EFFECT_PATH + GetName(EFFECT_NAMES, effectNo);
			Load(typeof(RsPrefab), fileName, false);
			sprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
			sprite.SetData(fileName);
			sprite.SetRenderTarget(Graphic.MENU_RENDER_TARGET, true);
			sprite.SetPosition(x, y, z);
			sprite.PlayAnimation(null);
			return sprite;
		}

		///<summary>
		///(ja)画面の演出と背景
		///</summary>
		private bool RunEffectCommand(Command command)
		{
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_EFFECT_PLAY:
				// (ja)引数：演出 x y
				f_effect = PlayEffect(f_effect, GetEnumNo(command, 0), GetValue(command, 1), GetValue(command, 2), -DEPTH_TO_Z);
				return true;
			case Define.SCRIPT_COMMAND_EFFECT_WAIT:
				return f_effect == null || !f_effect.IsAnimating();
			case Define.SCRIPT_COMMAND_EFFECT_STOP:
				f_effect = RemoveSprite(f_effect);
				return true;
			case Define.SCRIPT_COMMAND_BG_LOAD:
				// (ja)引数：背景の番号
				RemoveFigure(f_bg);
				// Loading a new background removes the old sprites first. Its file name is the
				// number with two digits, so 3 gives bg_03.
				f_bg = new Figure();
				f_bg.fileName = BG_PATH + GetValue(command, 0).ToString("D2");
				Load(typeof(RsPrefab), f_bg.fileName, true);
				return true;
			case Define.SCRIPT_COMMAND_BG_LOAD_WAIT:
				return !resourceLoader.IsLoading();
			}
			// Every command below needs a loaded background. Without one they complete at once.
			if (f_bg == null)
			{
				return true;
			}
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_BG_UNLOAD:
				RemoveFigure(f_bg);
				Unload(typeof(RsPrefab), f_bg.fileName);
				f_bg = null;
				return true;
			case Define.SCRIPT_COMMAND_BG_ENTRY:
				// ENTRY always resets the background to the origin at +DEPTH_TO_Z, one depth step
				// behind z = 0.
				EntryFigure(f_bg);
				// (ja)一番奥
				f_bg.sprite.SetPosition(0.0f, 0.0f, DEPTH_TO_Z);
				return true;
			case Define.SCRIPT_COMMAND_BG_EXIT:
				RemoveFigure(f_bg);
				return true;
			}
			if (f_bg.sprite == null)
			{
				return true;
			}
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_BG_POSITION_SET:
				f_bg.sprite.SetPosition(GetValue(command, 0), GetValue(command, 1));
				return true;
			case Define.SCRIPT_COMMAND_BG_POSITION_MOVE:
				f_bg.sprite.MovePosition(GetValue(command, 0), GetValue(command, 1), f_bg.sprite.GetPosition().z, GetTableValue(command, 2, MOVE_TIMES, 1));
				return true;
			case Define.SCRIPT_COMMAND_BG_POSITION_MOVE_WAIT:
				return !f_bg.sprite.IsPositionMoving();
			}
			// The order is (id − BG_SHAKE) / 100 + 3, so BG_SHAKE gives 3 (shake), +100 gives 4
			// (wait) and +200 gives 5 (stop). This reuses the character shake logic.
			return RunShakeCommand(command, f_bg, 3 + (command.id - Define.SCRIPT_COMMAND_BG_SHAKE) / 100);
		}

		//----- (ja)会話ウィンドウ -----

		///<summary>
		///(ja)会話ウィンドウ
		///</summary>
		private bool RunMessageCommand(Command command)
		{
			switch (command.id)
			{
			// The position enum defaults to 7 and is clamped in OpenWindow. The font size defaults
			// to 0, a scale of 1.0.
			case Define.SCRIPT_COMMAND_MESSAGE_OPEN:
				// (ja)引数：ウィンドウの種類 位置 文字の大きさ
				OpenWindow(GetEnumNo(command, 0), GetEnumNo(command, 1, 7), GetEnumNo(command, 2));
				return true;
			// Without argument 1 the text is narration, with no name and the tail hidden.
			case Define.SCRIPT_COMMAND_MESSAGE_SET:
				// (ja)引数：文章の番号 話すキャラクターの番号（無ければナレーション）
				SetMessage(GetValue(command, 0), (command.param.Length > 1) ? GetActor(GetValue(command, 1)) : null);
				return true;
			case Define.SCRIPT_COMMAND_MESSAGE_WAIT:
				// Completes once typing reaches the end. An empty message completes at once.
				return f_messageLength >= f_message.Length;
			case Define.SCRIPT_COMMAND_MESSAGE_CLOSE:
				CloseWindow();
				return true;
			}
			return true;
		}

		private void OpenWindow(int windowType, int position, int fontSize)
		{
			// Opening always closes any previous window first, so at most one window and one tail
			// exist.
			CloseWindow();
			f_windowInfo = Data.GetStoryWindowInfo(windowType);
			if (f_windowInfo == null)
			{
				return;
			}
			// prefabNames[0] is the window. prefabNames[1] is the tail, or empty for no tail.
			Load(typeof(RsPrefab), f_windowInfo.prefabNames[0], false);
			f_window = graphic.AddMenuSprite(typeof(MenuSprite), this);
			f_window.SetData(f_windowInfo.prefabNames[0]);
			f_window.SetSize(f_windowInfo.windowWidth, f_windowInfo.windowHeight);
			// windowPositions holds x,y pairs, and the position is clamped to the last pair.
			// Example: 7 with 4 pairs selects pair 3.
			position = Mathf.Clamp(position, 0, f_windowInfo.windowPositions.Length / 2 - 1);
			f_windowPosition = new Vector3(f_windowInfo.windowPositions[position * 2], f_windowInfo.windowPositions[position * 2 + 1], -2 * DEPTH_TO_Z);
			f_window.SetPosition(f_windowPosition);
			float scale = FONT_SCALES[Mathf.Clamp(fontSize, 0, FONT_SCALES.Length - 1)];
			f_window.SetScale(scale, scale, 1.0f, TEXT_MESSAGE);
			f_window.SetText(string.Empty, TEXT_MESSAGE);
			f_window.SetText(string.Empty, TEXT_NAME);
			f_window.Hide(TEXT_NAME);
			if (f_windowInfo.prefabNames[1].Length > 0)
			{
				Load(typeof(RsPrefab), f_windowInfo.prefabNames[1], false);
				f_tail = graphic.AddSprite(typeof(Sprite), this);
				f_tail.SetData(f_windowInfo.prefabNames[1]);
				f_tail.SetRenderTarget(Graphic.MENU_RENDER_TARGET, true);
				f_tail.Hide();
			}
			f_message = string.Empty;
			f_messageLength = 0;
		}

		private void CloseWindow()
		{
			if (f_window != null)
			{
				graphic.RemoveMenuSprite(f_window);
				f_window = null;
			}
			if (f_tail != null)
			{
				graphic.RemoveSprite(f_tail);
				f_tail = null;
			}
			f_message = string.Empty;
			f_messageLength = 0;
		}

		///<summary>
		///(ja)文章を出す（文字送りで）. 話すキャラクターがいれば名前と、そのキャラクターを指すしっぽを出す
		///</summary>
		private void SetMessage(int textNo, Actor speaker)
		{
			if (f_window == null)
			{
				return;
			}
			TextInfo textInfo;
			// An unknown text id gives an empty message, which MESSAGE_WAIT treats as finished.
			f_message = f_texts.TryGetValue(textNo.ToString(), out textInfo) ? textInfo.text : string.Empty;
			f_messageLength = 0;
			f_window.SetText(string.Empty, TEXT_MESSAGE);
			// A speaker counts only while on screen. Otherwise the text is shown like narration.
			bool spoken = (speaker != null && speaker.sprite != null);
			float speakerX = spoken ? speaker.sprite.GetPosition().x : 0.0f;
			if (spoken && speaker.nameShown)
			{
				// AUTO puts the name on the left when the speaker's x is at or left of the
				// window's x.
				bool left = (speaker.namePosition == Define.SCRIPT_CHARACTER_NAME_POSITION_LEFT)
					|| (speaker.namePosition == Define.SCRIPT_CHARACTER_NAME_POSITION_AUTO && speakerX <= f_windowPosition.x);
				f_window.SetText(Data.ConvertCharacterIDToCharacterName(speaker.info.ID), TEXT_NAME);
				// Offset by a quarter of the window width to that side and half its height in y.
				// Example: a width of 600 gives ±150.
				f_window.SetPosition((left ? -1 : 1) * f_windowInfo.windowWidth / 4, f_windowInfo.windowHeight / 2, 0.0f, TEXT_NAME);
				f_window.Show(TEXT_NAME);
			}
			else
			{
				f_window.Hide(TEXT_NAME);
			}
			if (f_tail != null)
			{
				if (spoken)
				{
					// Tail x is the speaker's offset from the window, clamped to the tail range,
					// plus a side offset. Example: speaker at 300, window at 0, range max 200 and
					// right offset 10 give 210.
					float tailX = Mathf.Clamp(speakerX - f_windowPosition.x, f_windowInfo.tailRangeMin, f_windowInfo.tailRangeMax)
						+ ((speakerX <= f_windowPosition.x) ? f_windowInfo.tailOffsetLeft : f_windowInfo.tailOffsetRight);
					f_tail.SetPosition(f_windowPosition.x + tailX, f_windowPosition.y + f_windowInfo.windowHeight / 2, f_windowPosition.z);
					f_tail.Show();
				}
				else
				{
					f_tail.Hide();
				}
			}
		}

		///<summary>
		///(ja)文字送り：タッチで全て出す
		///</summary>
		private void UpdateMessage()
		{
			if (f_window == null || f_messageLength >= f_message.Length)
			{
				return;
			}
			// A touch shows the whole text at once. Otherwise it advances two characters per frame
			// and never past the end.
			f_messageLength = ConsumeTouch() ? f_message.Length : System.Math.Min(f_messageLength + MESSAGE_SPEED, f_message.Length);
			f_window.SetText(f_message.Substring(0, f_messageLength), TEXT_MESSAGE);
		}
	}
}
