using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)ストーリーの再生：ステージのイベント（スクリプトと、その文章のファイル）を再生し、終わったら終了する.
	///(ja)スクリプト（script.xml）は命令の要素の並び：&lt;command id="命令（Define.SCRIPT_COMMAND_～）" param="引数 引数 …"/&gt;.
	///(ja)文章（script-text.xml）は &lt;text id="番号"&gt;文&lt;/text&gt; の並び. 引数は数値か、パラメータ（Define.SCRIPT_PARAM_A～P）の値か、
	///(ja)記号（Define.SCRIPT_～ の 1200000000 からの番号：時間・速さ・強さはスクリプトパラメータ情報の値、BGM・SEは名前、その他は種類）.
	///(ja)命令は1フレームにいくつも進め、待つ命令（待ち時間・タッチ・読み込み・フェード・移動…）で次のフレームへ回す.
	///(ja)QUIT かスクリプトの終わりで終了する. スクリプトの無いイベント（ファイル名が空）はすぐに終わる
	///</summary>
	public class StoryPlayer : Task
	{
		private const string SCRIPT_PATH = "Excels/script/";	// (ja)スクリプトの置き場所
		private const int SYMBOL_BASE = 1200000000;				// (ja)記号の値の始まり
		private const int COMMANDS_PER_FRAME = 64;				// (ja)1フレームに進める命令の最大
		private const int CHARACTER_MAX = 8;					// (ja)キャラクターの枠の数
		private const int GRID_SIZE = 80;						// (ja)グリッドの1マスの大きさ
		private const int SCREEN_HALF_WIDTH = 320;				// (ja)画面の幅の半分
		private const int SCREEN_HALF_HEIGHT = 568;				// (ja)画面の高さの半分
		private const int OUT_DISTANCE = 480;					// (ja)画面の外へ出る距離
		private const int DEPTH_MESSAGE = 600;					// (ja)会話ウィンドウの描画深度

		// (ja)スクリプトパラメータ情報（script_param_info）の行：記号の値の並びの始まり
		private const int PARAM_INDEX_WAIT_TIME = 0;	// (ja)待ち時間（短・普通・長、フレーム）
		private const int PARAM_INDEX_FADE_TIME = 3;	// (ja)フェードの時間（フレーム）
		private const int PARAM_INDEX_MOVE_SPEED = 6;	// (ja)移動の時間（遅い・普通・速い、フレーム）
		private const int PARAM_INDEX_SHAKE_POWER = 9;	// (ja)揺れの幅
		private const int PARAM_INDEX_SHAKE_TIME = 12;	// (ja)揺れの時間（フレーム）
		private const int PARAM_INDEX_JUMP = 15;		// (ja)跳ぶ高さ

		private static readonly string[] BgmNames = { "theme", "game1", "game2", "boss1", "story", "unrest", "funny", "title", "result", "gacha" };
		private static readonly string[] SeNames =
		{
			"decision1", "decision2", "cancel", "error", "buy", "page", "hold", "set", "release", "drag", "jump", "throw", "cutin", "itemdrop",
			"damage", "impatience", "stamina", "alarm", "finish", "run", "break", "cut", "shuriken", "gun", "heal", "charge", "blow", "peck",
			"bite", "explosion", "oscillation", "arrow", "roll", "bridge", "result", "gauge", "itemopen", "clevelup", "happy", "sad", "suprise",
			"notice", "question", "worry", "dash", "fall", "brush", "bee", "splash_water", "switch", "trap_open", "fallout", "hit_combo1",
			"hit_combo2", "hit_combo3", "hit_combo4", "hit_combo5", "guard", "again", "effect", "restart", "miss_big", "miss_small",
			"damage_critical", "damage2", "damage2_critical", "landing", "player_shot", "effect2", "get_bonus", "kihada",
		};
		private static readonly string[] CharacterEffectNames = { "exclamation", "question", "surprise", "sweat", "funny", "confuse" };

		///<summary>(ja)命令ひとつ</summary>
		private class Command
		{
			public int id;
			public int[] param;
		}

		///<summary>(ja)枠のキャラクター</summary>
		private class Character
		{
			public StoryCharacterInfo info;
			public string name = string.Empty;		// (ja)名前（キャラクター情報から）
			public AnimationSprite sprite;			// (ja)登場中の絵（退場中は null）
			public AnimationSprite effect;			// (ja)頭の上の効果
			public int pose;
			public Vector3 position;				// (ja)揺れの元の位置
			public int shakePower;
			public int shakeTime;
		}

		private string f_scriptFileName = string.Empty;		// (ja)スクリプト
		private string f_scriptTextFileName = string.Empty;	// (ja)スクリプトの文章
		private List<Command> f_commands;
		private Dictionary<int, string> f_texts = new Dictionary<int, string>();
		private int f_commandIndex;
		private int[] f_params = new int[16];					// (ja)パラメータ A～P
		private System.Func<bool> f_wait;						// (ja)待っている間 true を返す
		private int f_waitTime;
		private bool f_touchBegan;
		private Character[] f_characters = new Character[CHARACTER_MAX];
		private MenuSprite f_window;							// (ja)会話ウィンドウ
		private Sprite f_windowTail;							// (ja)会話ウィンドウのしっぽ
		private StoryWindowInfo f_windowInfo;
		private int f_nameSlot = -1;							// (ja)名前を出すキャラクターの枠（-1 は出さない）
		private Sprite f_bg;									// (ja)背景
		private Vector3 f_bgPosition;
		private int f_bgShakePower;
		private int f_bgShakeTime;
		private AnimationSprite f_effect;						// (ja)画面の効果
		private Sound.Stream.Channel f_bgmChannel = Sound.Stream.Channel.Error;
		private Sound.Effect.Channel f_seChannel = Sound.Effect.Channel.Error;
		private Sound.Effect.Channel f_voiceChannel = Sound.Effect.Channel.Error;
		private string f_voiceName;								// (ja)読み込み待ちのボイス
		private float f_seVolume = 1.0f;
		private float f_voiceVolume = 1.0f;

		public override void OnAwake()
		{
			SetName("StoryPlayer");
		}

		///<summary>
		///(ja)再生するイベントを設定する
		///</summary>
		public void InitParam(string scriptFileName, string scriptTextFileName)
		{
			f_scriptFileName = (scriptFileName != null) ? scriptFileName : string.Empty;
			f_scriptTextFileName = (scriptTextFileName != null) ? scriptTextFileName : string.Empty;
			if (f_scriptFileName.Length > 0)
			{
				resourceLoader.LoadRsBinary(new string[] { SCRIPT_PATH + f_scriptFileName });
			}
			if (f_scriptTextFileName.Length > 0)
			{
				resourceLoader.LoadRsBinary(new string[] { SCRIPT_PATH + f_scriptTextFileName });
			}
		}

		public override void OnUpdate()
		{
			if (f_commands == null)
			{
				if (f_scriptFileName.Length > 0 && resourceLoader.IsLoading())
				{
					return;
				}
				f_commands = ReadScript(SCRIPT_PATH + f_scriptFileName);
				ReadTexts(SCRIPT_PATH + f_scriptTextFileName);
			}
			UpdateShake();
			UpdateVoice();
			for (int i = 0; i < COMMANDS_PER_FRAME; i++)
			{
				if (f_wait != null)
				{
					if (f_wait())
					{
						return;
					}
					f_wait = null;
				}
				if (f_commandIndex >= f_commands.Count)
				{
					Quit();
					return;
				}
				Run(f_commands[f_commandIndex++]);
				if (IsExited())
				{
					return;
				}
			}
		}

		//----- (ja)読み込み -----

		///<summary>
		///(ja)スクリプトの命令の並び（読めなければ空）
		///</summary>
		private List<Command> ReadScript(string fileName)
		{
			List<Command> commands = new List<Command>();
			XmlDocument document = ReadXml(fileName);
			if (document == null)
			{
				return commands;
			}
			foreach (XmlNode node in document.DocumentElement.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element == null)
				{
					continue;
				}
				Command command = new Command();
				command.id = int.Parse(element.GetAttribute("id"));
				string[] words = element.GetAttribute("param").Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				command.param = new int[words.Length];
				for (int i = 0; i < words.Length; i++)
				{
					command.param[i] = int.Parse(words[i]);
				}
				commands.Add(command);
				// (ja)鳴らす効果音は先に読み込んでおく
				if (command.id == Define.SCRIPT_COMMAND_SE_PLAY && command.param.Length > 0)
				{
					resourceLoader.LoadRsSound(GetSeName(command.param[0]), this);
				}
			}
			return commands;
		}

		private void ReadTexts(string fileName)
		{
			XmlDocument document = ReadXml(fileName);
			if (document == null)
			{
				return;
			}
			foreach (XmlNode node in document.DocumentElement.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element != null)
				{
					f_texts[int.Parse(element.GetAttribute("id"))] = element.InnerText.Trim();
				}
			}
		}

		private XmlDocument ReadXml(string fileName)
		{
			RsBinary rsBinary = resource.GetRsBinary(fileName);
			if (rsBinary == null || rsBinary.GetBuffer() == null)
			{
				return null;
			}
			XmlDocument document = new XmlDocument();
			document.LoadXml(System.Text.Encoding.UTF8.GetString(rsBinary.GetBuffer()).TrimStart('\uFEFF'));
			resource.UnloadRsBinary(fileName);
			return document;
		}

		//----- (ja)引数 -----

		///<summary>
		///(ja)引数の値（パラメータ A～P ならその値）
		///</summary>
		private int GetValue(Command command, int index, int defaultValue = 0)
		{
			if (index >= command.param.Length)
			{
				return defaultValue;
			}
			int value = command.param[index];
			if (value >= Define.SCRIPT_PARAM_A && value <= Define.SCRIPT_PARAM_P)
			{
				return f_params[value - Define.SCRIPT_PARAM_A];
			}
			return value;
		}

		///<summary>
		///(ja)記号の番号（記号でなければその値）
		///</summary>
		private int GetSymbol(Command command, int index, int defaultValue = 0)
		{
			int value = GetValue(command, index, defaultValue + SYMBOL_BASE);
			return (value >= SYMBOL_BASE) ? value - SYMBOL_BASE : value;
		}

		///<summary>
		///(ja)時間・速さ・強さ：記号ならスクリプトパラメータ情報の値、でなければその値
		///</summary>
		private int GetSetting(Command command, int index, int paramIndex)
		{
			int value = GetValue(command, index, SYMBOL_BASE + 1);
			return (value >= SYMBOL_BASE) ? Data.GetScriptParam(paramIndex + value - SYMBOL_BASE) : value;
		}

		private static string GetBgmName(int value)
		{
			return "Sounds/bgm/bgm_" + BgmNames[(value >= SYMBOL_BASE) ? value - SYMBOL_BASE : value];
		}

		private static string GetSeName(int value)
		{
			return "Sounds/se/se_" + SeNames[(value >= SYMBOL_BASE) ? value - SYMBOL_BASE : value];
		}

		private Character GetCharacter(Command command)
		{
			int slot = GetValue(command, 0);
			return (slot >= 0 && slot < CHARACTER_MAX) ? f_characters[slot] : null;
		}

		private AnimationSprite GetCharacterSprite(Command command)
		{
			Character character = GetCharacter(command);
			return (character != null) ? character.sprite : null;
		}

		//----- (ja)命令 -----

		private void Run(Command command)
		{
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_QUIT:
				Quit();
				break;
			case Define.SCRIPT_COMMAND_RAND:
				SetParam(command, Random.Range(0, GetValue(command, 1)));
				break;
			case Define.SCRIPT_COMMAND_WAIT_TIME:
				f_waitTime = GetSetting(command, 0, PARAM_INDEX_WAIT_TIME);
				f_wait = () => f_waitTime-- > 0;
				break;
			case Define.SCRIPT_COMMAND_WAIT_TOUCH:
				WaitTouch();
				break;
			case Define.SCRIPT_COMMAND_PARAM_SET:
				SetParam(command, GetValue(command, 1));
				break;
			case Define.SCRIPT_COMMAND_PARAM_ADD:
				SetParam(command, GetValue(command, 0) + GetValue(command, 1));
				break;
			case Define.SCRIPT_COMMAND_PARAM_MUL:
				SetParam(command, GetValue(command, 0) * GetValue(command, 1));
				break;
			case Define.SCRIPT_COMMAND_PARAM_DIV:
				SetParam(command, (GetValue(command, 1) != 0) ? GetValue(command, 0) / GetValue(command, 1) : 0);
				break;
			case Define.SCRIPT_COMMAND_DEBUG_PRINT:
				DebugPrint("story: " + GetValue(command, 0));
				break;
			case Define.SCRIPT_COMMAND_FADE_IN:
			case Define.SCRIPT_COMMAND_FADE_OUT:
			case Define.SCRIPT_COMMAND_FADE_WAIT:
				RunFade(command);
				break;
			case Define.SCRIPT_COMMAND_MESSAGE_OPEN:
			case Define.SCRIPT_COMMAND_MESSAGE_SET:
			case Define.SCRIPT_COMMAND_MESSAGE_WAIT:
			case Define.SCRIPT_COMMAND_MESSAGE_CLOSE:
				RunMessage(command);
				break;
			case Define.SCRIPT_COMMAND_EFFECT_PLAY:
			case Define.SCRIPT_COMMAND_EFFECT_WAIT:
			case Define.SCRIPT_COMMAND_EFFECT_STOP:
				RunEffect(command);
				break;
			default:
				if (command.id >= Define.SCRIPT_COMMAND_BG_LOAD)
				{
					RunBg(command);
				}
				else if (command.id >= Define.SCRIPT_COMMAND_CHARACTER_VOICE_PLAY)
				{
					RunVoice(command);
				}
				else if (command.id >= Define.SCRIPT_COMMAND_CHARACTER_LOAD)
				{
					RunCharacter(command);
				}
				else
				{
					RunSound(command);
				}
				break;
			}
		}

		private void SetParam(Command command, int value)
		{
			int slot = (command.param.Length > 0) ? command.param[0] - Define.SCRIPT_PARAM_A : -1;
			if (slot >= 0 && slot < f_params.Length)
			{
				f_params[slot] = value;
			}
		}

		///<summary>
		///(ja)終了：鳴らしたBGMを止める（呼び出し元が次のBGMを鳴らす）
		///</summary>
		private void Quit()
		{
			if (f_bgmChannel != Sound.Stream.Channel.Error)
			{
				sound.stream.Stop(f_bgmChannel, 0.16f, SoundObject.FadeMode.OutStop);
			}
			sound.voice.Stop(f_voiceChannel);
			Exit();
		}

		///<summary>
		///(ja)画面へのタッチ（触れて離す）を待つ
		///</summary>
		private void WaitTouch()
		{
			f_touchBegan = false;
			f_wait = () =>
			{
				TouchPanel.TouchStatus status = input.touchPanel.GetTouchStatus();
				if (status == TouchPanel.TouchStatus.Began)
				{
					f_touchBegan = true;
				}
				return !(f_touchBegan && status == TouchPanel.TouchStatus.Ended);
			};
		}

		private void RunSound(Command command)
		{
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_BGM_LOAD:
				resourceLoader.LoadRsSound(GetBgmName(GetValue(command, 0)), this);
				break;
			case Define.SCRIPT_COMMAND_BGM_LOAD_WAIT:
				f_wait = () => resourceLoader.IsLoading();
				break;
			case Define.SCRIPT_COMMAND_BGM_UNLOAD:
				resource.UnloadRsSound(GetBgmName(GetValue(command, 0)), this);
				break;
			case Define.SCRIPT_COMMAND_BGM_PLAY:
				if (Work.soundChannel != Sound.Stream.Channel.Error)
				{
					sound.stream.Stop(Work.soundChannel, 0.16f, SoundObject.FadeMode.OutStop);
					Work.soundChannel = Sound.Stream.Channel.Error;
				}
				sound.stream.Stop(f_bgmChannel);
				f_bgmChannel = sound.stream.Play(GetBgmName(GetValue(command, 0)), 0.0f, GetValue(command, 1, Define.SCRIPT_BOOL_TYPE_TRUE) == Define.SCRIPT_BOOL_TYPE_TRUE);
				break;
			case Define.SCRIPT_COMMAND_BGM_STOP:
				sound.stream.Stop(f_bgmChannel, GetValue(command, 0) / 60.0f, SoundObject.FadeMode.OutStop);
				break;
			case Define.SCRIPT_COMMAND_BGM_WAIT:
				f_wait = () => sound.stream.IsPlaying(f_bgmChannel);
				break;
			case Define.SCRIPT_COMMAND_BGM_VOLUME_SET:
				sound.stream.SetVolume(f_bgmChannel, GetValue(command, 0, 100) / 100.0f, GetValue(command, 1) / 60.0f);
				break;
			case Define.SCRIPT_COMMAND_SE_PLAY:
				f_seChannel = sound.effect.Play(GetSeName(GetValue(command, 0)), 0.0f, false, volume: f_seVolume);
				break;
			case Define.SCRIPT_COMMAND_SE_STOP:
				sound.effect.Stop(f_seChannel);
				break;
			case Define.SCRIPT_COMMAND_SE_WAIT:
				f_wait = () => sound.effect.IsPlaying(f_seChannel);
				break;
			case Define.SCRIPT_COMMAND_SE_VOLUME_SET:
				f_seVolume = GetValue(command, 0, 100) / 100.0f;
				break;
			}
		}

		private void RunFade(Command command)
		{
			if (command.id == Define.SCRIPT_COMMAND_FADE_WAIT)
			{
				f_wait = () => Work.wipe.IsPlaying();
				return;
			}
			int time = GetSetting(command, 1, PARAM_INDEX_FADE_TIME);
			if (command.id == Define.SCRIPT_COMMAND_FADE_IN)
			{
				Work.wipe.FadeIn(time);
				return;
			}
			// (ja)白か黒の覆いを透明から始めて覆う
			Work.wipe.Blank(GetValue(command, 0, Define.SCRIPT_FADE_TYPE_BLACK) == Define.SCRIPT_FADE_TYPE_WHITE ? Color.white : Color.black);
			Work.wipe.FadeOut(time);
		}

		//----- (ja)キャラクター -----

		private void RunCharacter(Command command)
		{
			Character character = GetCharacter(command);
			AnimationSprite sprite = GetCharacterSprite(command);
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_CHARACTER_LOAD:
				LoadCharacter(GetValue(command, 0), GetValue(command, 1));
				return;
			case Define.SCRIPT_COMMAND_CHARACTER_LOAD_WAIT:
				f_wait = () => resourceLoader.IsLoading();
				return;
			case Define.SCRIPT_COMMAND_CHARACTER_MOVE_WAIT_ALL:
				f_wait = () => IsAnyCharacterMoving();
				return;
			}
			if (character == null)
			{
				return;
			}
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_CHARACTER_UNLOAD:
				ExitCharacter(character);
				resource.UnloadRsPrefab(character.info.prefabName, this);
				f_characters[GetValue(command, 0)] = null;
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_ENTRY:
				EntryCharacter(character, GetSymbol(command, 1, character.pose));
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_EXIT:
				ExitCharacter(character);
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_POSE_SET:
				SetPose(character, GetSymbol(command, 1));
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_NAME_SHOW:
				f_nameSlot = GetValue(command, 0);
				ShowName();
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_NAME_HIDE:
				f_nameSlot = -1;
				ShowName();
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_EFFECT_PLAY:
				PlayCharacterEffect(character, GetSymbol(command, 1), GetSymbol(command, 2));
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_EFFECT_WAIT:
				f_wait = () => character.effect != null && character.effect.IsAnimating();
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_EFFECT_STOP:
				RemoveSprite(character.effect);
				character.effect = null;
				break;
			default:
				if (sprite != null)
				{
					RunCharacterSprite(command, character, sprite);
				}
				break;
			}
		}

		///<summary>
		///(ja)登場しているキャラクターの絵を動かす命令
		///</summary>
		private void RunCharacterSprite(Command command, Character character, AnimationSprite sprite)
		{
			int speed = GetSetting(command, 3, PARAM_INDEX_MOVE_SPEED);
			Mathf.InterpolationMode mode = (Mathf.InterpolationMode)GetSymbol(command, 4);
			Vector3 position = sprite.GetPosition();
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_CHARACTER_POSITION_SET:
				sprite.SetPosition(GetValue(command, 1), GetValue(command, 2), position.z);
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_GRID_POSITION_SET:
				sprite.SetPosition(GetGridX(GetValue(command, 1)), GetGridY(GetValue(command, 2)), position.z);
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_IN:
			case Define.SCRIPT_COMMAND_CHARACTER_GRID_IN:
			{
				float x = (command.id == Define.SCRIPT_COMMAND_CHARACTER_IN) ? position.x : GetGridX(GetValue(command, 1));
				int direction = GetSymbol(command, (command.id == Define.SCRIPT_COMMAND_CHARACTER_IN) ? 1 : 2);
				speed = GetSetting(command, (command.id == Define.SCRIPT_COMMAND_CHARACTER_IN) ? 2 : 3, PARAM_INDEX_MOVE_SPEED);
				sprite.SetPosition(x + GetOutDistance(direction), position.y, position.z);
				sprite.MovePosition(x, position.y, position.z, speed);
				sprite.Show();
				break;
			}
			case Define.SCRIPT_COMMAND_CHARACTER_OUT:
				sprite.MovePosition(position.x + GetOutDistance(GetSymbol(command, 1)), position.y, position.z, GetSetting(command, 2, PARAM_INDEX_MOVE_SPEED));
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_MOVE:
				sprite.MovePosition(GetValue(command, 1), GetValue(command, 2), position.z, speed, mode);
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_GRID_MOVE:
				sprite.MovePosition(GetGridX(GetValue(command, 1)), GetGridY(GetValue(command, 2)), position.z, speed, mode);
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_MOVE_WAIT:
			case Define.SCRIPT_COMMAND_CHARACTER_JUMP_WAIT:
				f_wait = () => sprite.IsPositionMoving();
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_MOVE_STOP:
			case Define.SCRIPT_COMMAND_CHARACTER_JUMP_STOP:
				sprite.CancelMovePosition();
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_LAYER_SET:
				sprite.SetPosition(position.x, position.y, -GetValue(command, 1));
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_JUMP:
			{
				int height = GetSetting(command, 1, PARAM_INDEX_JUMP);
				int time = GetSetting(command, 2, PARAM_INDEX_WAIT_TIME);
				sprite.MovePositions(new Vector3[] { position + new Vector3(0.0f, height, 0.0f), position }, time);
				break;
			}
			case Define.SCRIPT_COMMAND_CHARACTER_SHAKE:
				character.position = position;
				character.shakePower = GetSetting(command, 1, PARAM_INDEX_SHAKE_POWER);
				character.shakeTime = GetSetting(command, 2, PARAM_INDEX_SHAKE_TIME);
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_SHAKE_WAIT:
				f_wait = () => character.shakeTime > 0;
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_SHAKE_STOP:
				character.shakeTime = 0;
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_ROTATION_SET:
				sprite.SetRotation(0.0f, 0.0f, GetValue(command, 1));
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_ROTATION_MOVE:
				sprite.MoveRotation(0.0f, 0.0f, GetValue(command, 1), GetSetting(command, 2, PARAM_INDEX_MOVE_SPEED));
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_ROTATION_MOVE_WAIT:
				f_wait = () => sprite.IsRotationMoving();
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_ROTATION_MOVE_STOP:
				sprite.CancelMoveRotation();
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_SCALE_SET:
				sprite.SetScale(GetValue(command, 1, 100) / 100.0f, GetValue(command, 1, 100) / 100.0f);
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_SCALE_MOVE:
				sprite.MoveScale(GetValue(command, 1, 100) / 100.0f, GetValue(command, 1, 100) / 100.0f, 1.0f, GetSetting(command, 2, PARAM_INDEX_MOVE_SPEED));
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_SCALE_MOVE_WAIT:
				f_wait = () => sprite.IsScaleMoving();
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_SCALE_MOVE_STOP:
				sprite.CancelMoveScale();
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_SHOW:
				sprite.Show();
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_HIDE:
				sprite.Hide();
				break;
			}
		}

		private void LoadCharacter(int slot, int characterID)
		{
			StoryCharacterInfo info = Data.GetStoryCharacterInfo(characterID);
			if (slot < 0 || slot >= CHARACTER_MAX || info == null)
			{
				return;
			}
			Character character = new Character();
			character.info = info;
			// (ja)名前：そのキャラクターの最初のキャラクター情報の名前
			foreach (CharacterInfo characterInfo in Data.GetCharacterInfos())
			{
				if (characterInfo.characterID == characterID)
				{
					character.name = characterInfo.name;
					break;
				}
			}
			f_characters[slot] = character;
			resourceLoader.LoadRsPrefab(info.prefabName, this);
		}

		private void EntryCharacter(Character character, int pose)
		{
			if (character.sprite == null)
			{
				character.sprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				character.sprite.SetData(character.info.prefabName);
			}
			character.sprite.Show();
			SetPose(character, pose);
		}

		private void ExitCharacter(Character character)
		{
			RemoveSprite(character.effect);
			RemoveSprite(character.sprite);
			character.effect = null;
			character.sprite = null;
			character.shakeTime = 0;
		}

		///<summary>
		///(ja)表情：キャラクター情報のその表情の絵にする
		///</summary>
		private void SetPose(Character character, int pose)
		{
			if (pose < 0 || pose >= character.info.poseInfos.Length)
			{
				return;
			}
			character.pose = pose;
			if (character.sprite != null)
			{
				character.sprite.SetSprite(character.info.poseInfos[pose].spriteName, "body");
			}
		}

		///<summary>
		///(ja)頭の上の効果：表情ごとの効果の位置（左右）に出す
		///</summary>
		private void PlayCharacterEffect(Character character, int effect, int side)
		{
			RemoveSprite(character.effect);
			string fileName = "AnimPrefabs/story/effect_" + CharacterEffectNames[Mathf.Clamp(effect, 0, CharacterEffectNames.Length - 1)];
			resource.LoadRsPrefab(fileName, this);
			character.effect = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
			character.effect.SetData(fileName);
			StoryCharacterInfo.PoseInfo poseInfo = character.info.poseInfos[character.pose];
			int index = Mathf.Clamp(side, 0, 1) * 2;
			Vector3 position = (character.sprite != null) ? character.sprite.GetPosition() : Vector3.zero;
			character.effect.SetPosition(position.x + poseInfo.effectPositions[index], position.y + poseInfo.effectPositions[index + 1], position.z - 1.0f);
			character.effect.PlayAnimation("play");
		}

		private bool IsAnyCharacterMoving()
		{
			foreach (Character character in f_characters)
			{
				if (character != null && character.sprite != null && character.sprite.IsPositionMoving())
				{
					return true;
				}
			}
			return false;
		}

		private static float GetGridX(int grid)
		{
			return grid * GRID_SIZE - SCREEN_HALF_WIDTH;
		}

		private static float GetGridY(int grid)
		{
			return grid * GRID_SIZE - SCREEN_HALF_HEIGHT;
		}

		private static float GetOutDistance(int direction)
		{
			return (direction + SYMBOL_BASE == Define.SCRIPT_MOVE_DIRECTION_LEFT) ? -OUT_DISTANCE : OUT_DISTANCE;
		}

		///<summary>
		///(ja)揺れ：元の位置から毎フレームずらし、時間が来たら戻す
		///</summary>
		private void UpdateShake()
		{
			foreach (Character character in f_characters)
			{
				if (character != null && character.sprite != null && character.shakeTime > 0)
				{
					character.shakeTime--;
					Vector3 offset = (character.shakeTime > 0) ? new Vector3(Random.Range(-character.shakePower, character.shakePower + 1), 0.0f, 0.0f) : Vector3.zero;
					character.sprite.SetPosition(character.position + offset);
				}
			}
			if (f_bg != null && f_bgShakeTime > 0)
			{
				f_bgShakeTime--;
				Vector3 offset = (f_bgShakeTime > 0) ? new Vector3(Random.Range(-f_bgShakePower, f_bgShakePower + 1), Random.Range(-f_bgShakePower, f_bgShakePower + 1), 0.0f) : Vector3.zero;
				f_bg.SetPosition(f_bgPosition + offset);
			}
		}

		private void RemoveSprite(Sprite sprite)
		{
			if (sprite != null)
			{
				graphic.RemoveSprite(sprite);
			}
		}

		//----- (ja)ボイス -----

		private void RunVoice(Command command)
		{
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_CHARACTER_VOICE_PLAY:
				PlayVoice(GetCharacter(command), GetSymbol(command, 1));
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_VOICE_STOP:
				f_voiceName = null;
				sound.voice.Stop(f_voiceChannel);
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_VOICE_WAIT:
				f_wait = () => f_voiceName != null || sound.voice.IsPlaying(f_voiceChannel);
				break;
			case Define.SCRIPT_COMMAND_CHARACTER_VOICE_VOLUME_SET:
				f_voiceVolume = GetValue(command, 1, 100) / 100.0f;
				break;
			}
		}

		///<summary>
		///(ja)キャラクターのゲームボイス（番号は Voice.Game の値）を読み込んで鳴らす. VOICE_NONE（0）は鳴らさない
		///</summary>
		private void PlayVoice(Character character, int voiceIndex)
		{
			if (character == null || voiceIndex <= 0)
			{
				return;
			}
			foreach (CharacterInfo characterInfo in Data.GetCharacterInfos())
			{
				if (characterInfo.characterID == character.info.ID)
				{
					VoiceInfo voiceInfo = Voice.GetVoiceInfoOfCharacter(characterInfo.ID);
					if (voiceInfo != null && voiceIndex - 1 < voiceInfo.voiceFileNames.Length)
					{
						f_voiceName = voiceInfo.voiceFileNames[voiceIndex - 1];
						resourceLoader.LoadRsSound(f_voiceName, this);
					}
					return;
				}
			}
		}

		private void UpdateVoice()
		{
			if (f_voiceName != null && resource.GetRsSound(f_voiceName) != null)
			{
				sound.voice.Stop(f_voiceChannel);
				f_voiceChannel = sound.voice.Play(f_voiceName, 0.0f, false, volume: f_voiceVolume);
				f_voiceName = null;
			}
		}

		//----- (ja)会話ウィンドウ -----

		private void RunMessage(Command command)
		{
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_MESSAGE_OPEN:
				OpenWindow(GetSymbol(command, 0), GetSymbol(command, 1, 7));
				break;
			case Define.SCRIPT_COMMAND_MESSAGE_SET:
				if (f_window != null)
				{
					string text;
					f_window.SetText(f_texts.TryGetValue(GetValue(command, 0), out text) ? text : string.Empty, "text_message");
					ShowName();
				}
				break;
			case Define.SCRIPT_COMMAND_MESSAGE_WAIT:
				WaitTouch();
				break;
			case Define.SCRIPT_COMMAND_MESSAGE_CLOSE:
				RemoveSprite(f_windowTail);
				if (f_window != null)
				{
					graphic.RemoveMenuSprite(f_window);
				}
				f_window = null;
				f_windowTail = null;
				break;
			}
		}

		///<summary>
		///(ja)会話ウィンドウを開く：会話ウィンドウ情報の種類の絵を、その位置に出す
		///</summary>
		private void OpenWindow(int windowType, int position)
		{
			f_windowInfo = Data.GetStoryWindowInfo(windowType);
			if (f_windowInfo == null)
			{
				return;
			}
			resource.LoadRsPrefab(f_windowInfo.prefabNames[0], this);
			resource.LoadRsPrefab(f_windowInfo.prefabNames[1], this);
			if (f_window == null)
			{
				f_window = graphic.AddMenuSprite(typeof(MenuSprite), this);
				f_windowTail = graphic.AddSprite(typeof(Sprite), this);
			}
			f_window.SetData(f_windowInfo.prefabNames[0]);
			f_window.SetDepth(DEPTH_MESSAGE);
			f_windowTail.SetData(f_windowInfo.prefabNames[1]);
			position = Mathf.Clamp(position, 0, f_windowInfo.windowPositions.Length / 2 - 1);
			f_window.SetPosition(f_windowInfo.windowPositions[position * 2], f_windowInfo.windowPositions[position * 2 + 1]);
			f_window.SetText(string.Empty, "text_message");
			ShowName();
		}

		///<summary>
		///(ja)話し手の名前：名前を出す枠のキャラクターの名前と、そちら側のしっぽ
		///</summary>
		private void ShowName()
		{
			if (f_window == null)
			{
				return;
			}
			Character character = (f_nameSlot >= 0 && f_nameSlot < CHARACTER_MAX) ? f_characters[f_nameSlot] : null;
			if (character == null)
			{
				f_window.Hide("text_name");
				f_windowTail.Hide();
				return;
			}
			f_window.Show("text_name");
			f_window.SetText(character.name, "text_name");
			float x = (character.sprite != null) ? character.sprite.GetPosition().x : 0.0f;
			Vector3 windowPosition = f_window.GetPosition();
			float tailX = Mathf.Clamp(x - windowPosition.x, f_windowInfo.tailRangeMin, f_windowInfo.tailRangeMax);
			tailX += (x < windowPosition.x) ? f_windowInfo.tailOffsetLeft : f_windowInfo.tailOffsetRight;
			f_windowTail.SetPosition(windowPosition.x + tailX, windowPosition.y + f_windowInfo.windowHeight / 2, windowPosition.z);
			f_windowTail.Show();
		}

		//----- (ja)画面の効果と背景 -----

		private void RunEffect(Command command)
		{
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_EFFECT_PLAY:
			{
				RemoveSprite(f_effect);
				string fileName = "AnimPrefabs/story/story_effect_" + GetValue(command, 0);
				resource.LoadRsPrefab(fileName, this);
				f_effect = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				f_effect.SetData(fileName);
				f_effect.SetPosition(GetValue(command, 1), GetValue(command, 2));
				f_effect.PlayAnimation("play");
				break;
			}
			case Define.SCRIPT_COMMAND_EFFECT_WAIT:
				f_wait = () => f_effect != null && f_effect.IsAnimating();
				break;
			case Define.SCRIPT_COMMAND_EFFECT_STOP:
				RemoveSprite(f_effect);
				f_effect = null;
				break;
			}
		}

		private void RunBg(Command command)
		{
			string fileName = "StoryPrefabs/bg/bg_" + GetValue(command, 0);
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_BG_LOAD:
				resourceLoader.LoadRsPrefab(fileName, this);
				return;
			case Define.SCRIPT_COMMAND_BG_LOAD_WAIT:
				f_wait = () => resourceLoader.IsLoading();
				return;
			case Define.SCRIPT_COMMAND_BG_UNLOAD:
				resource.UnloadRsPrefab(fileName, this);
				return;
			case Define.SCRIPT_COMMAND_BG_ENTRY:
				if (f_bg == null)
				{
					f_bg = graphic.AddSprite(typeof(Sprite), this);
				}
				f_bg.SetData(fileName);
				f_bg.SetPosition(0.0f, 0.0f, 1.0f);
				f_bg.Show();
				return;
			case Define.SCRIPT_COMMAND_BG_EXIT:
				RemoveSprite(f_bg);
				f_bg = null;
				return;
			}
			if (f_bg == null)
			{
				return;
			}
			switch (command.id)
			{
			case Define.SCRIPT_COMMAND_BG_POSITION_SET:
				f_bg.SetPosition(GetValue(command, 0), GetValue(command, 1), 1.0f);
				break;
			case Define.SCRIPT_COMMAND_BG_POSITION_MOVE:
				f_bg.MovePosition(GetValue(command, 0), GetValue(command, 1), 1.0f, GetSetting(command, 2, PARAM_INDEX_MOVE_SPEED));
				break;
			case Define.SCRIPT_COMMAND_BG_POSITION_MOVE_WAIT:
				f_wait = () => f_bg != null && f_bg.IsPositionMoving();
				break;
			case Define.SCRIPT_COMMAND_BG_SHAKE:
				f_bgPosition = f_bg.GetPosition();
				f_bgShakePower = GetSetting(command, 0, PARAM_INDEX_SHAKE_POWER);
				f_bgShakeTime = GetSetting(command, 1, PARAM_INDEX_SHAKE_TIME);
				break;
			case Define.SCRIPT_COMMAND_BG_SHAKE_WAIT:
				f_wait = () => f_bgShakeTime > 0;
				break;
			case Define.SCRIPT_COMMAND_BG_SHAKE_STOP:
				f_bgShakeTime = 0;
				f_bg.SetPosition(f_bgPosition);
				break;
			}
		}
	}
}
