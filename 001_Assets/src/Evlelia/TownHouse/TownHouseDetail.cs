/*
 * Shows one drawn character's detail dialog: name, attribute icon, level and level-cap texts,
 * rarity stars and the character picture, with a jingle and an optional star-by-star reveal.
 * SetCharacterInfoInDetail lays everything out and starts the SetCharacterTexture coroutine.
 * OnOpened then plays the jingle and enables touch. OnUpdate drives the star reveal and ends the
 * dialog by skip or touch once the picture has loaded. Skip, touch and the back key all end
 * through EndProcessing, which stops effects and closes the menu; OnLastClosed then reports to the
 * end callback unless Exit cleared it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	/**
	 * ガチャのキャラ詳細ダイアログ
	 */
	public class TownHouseDeatil : Menu
	{
		/// <summary>
		/// Indexed by (int)characterInfo.rarity to tint the back part; the first two entries share
		/// one colour.
		/// </summary>
		protected readonly static UnityEngine.Color[] RarityColor = new UnityEngine.Color[]
		{
			new UnityEngine.Color(0.28f, 1.0f, 0.89f, 1.0f),		// R
			new UnityEngine.Color(0.28f, 1.0f, 0.89f, 1.0f),			// E
			new UnityEngine.Color(1.0f, 0.80f, 0.49f, 1.0f),		// SR
			new UnityEngine.Color(0.86f, 1.0f, 1.0f, 1.0f),			// SSR
			new UnityEngine.Color(1.0f, 0.90f, 0.06f, 1.0f),		// UR
		};
		/// <summary>
		/// Row n-1 holds the x offsets for n stars, 64 apart and centred on zero. For example,
		/// three stars sit at -64, 0 and 64.
		/// </summary>
		protected readonly static float[][] RarityPositionX = new float[][]
		{
			new float[]{ 0.0f }, // 0
			new float[]{ -32.0f, 32.0f }, // 1
			new float[]{ -64.0f, 0.0f, 64.0f }, // 2
			new float[]{ -96.0f, -32.0f, 32.0f, 96.0f }, // 3
			new float[]{ -128.0f, -64.0f, 0.0f, 64.0f, 128.0f }, // 4
		};
		protected readonly static string OPEN_NAME = "Open";
		protected readonly static string RARITY_PARTS_NAME = "rare_";

		// Menu相対パス
		public readonly static string[] AnimationMenuNames =
		{
			"MenuPrefabs/townhouse/eff_townhouse_result_back",	// 名前+ラストイベントのエフェクト
			"MenuPrefabs/townhouse/eff_townhouse_result_rare",	// レアリティ
		};

		// バックキーのグループ
		protected const Evlelia.Task.BackKeyGroup BACK_KEY_GROUP = Evlelia.Task.BackKeyGroup.D;

		// サウンドのフェードアウトの秒数
		protected const int SOUNDE_FADE_TIME = 1;
		// スキップとして飛ばすまでの時間
		protected const int SKIP_WAIT_FRAME = 10;

		// 演出が何フレームごとに切り替わるか
		protected const int RARITY_COUNT_DRAW = 3;
		// 星が移動する演出が何フレームごとに切り替わるか
		protected const int RARITY_COUNT_MOVE = 1;
		// ☆は最大いくつあるか
		protected const int RARITY_NUM = 5;
		// 追加演出が最利点に行った時の☆の大きさ
		protected const float RARITY_SCALE_MAX = 3.0f;
		// 星1つ分の大きさ
		protected const float RARITY_SIZE = 64.0f;
		// 何フレーム経過で画面をタッチしてみるか
		protected const int TOUCH_WAIT_FRAME = 10;

		// メニューの数
		protected const int MENU_RESULT_CHARACTER = 0;
		protected const int MENU_RESULT_CENTER = 1;
		protected const int MENU_NUM = 2;

		protected const int SYSTEM_TEXT_ID_LEVEL = 205010;
		protected const int SYSTEM_TEXT_ID_LEVEL_UP = 205011;
		protected const int SYSTEM_TEXT_ID_LEVEL_CAP = 205012;

		// アニメーションの種類
		protected const int ANIMATION_BACK = 0;
		protected const int ANIMATION_RARE = 1;
		protected const int ANIMATION_NUM = 2;

		// 詳細画面の別名（TownHouseNewDatail, TownHouseMaxDetail が使う名前）
		protected const int MENU_BG = MENU_RESULT_CHARACTER;
		/// <summary>
		/// Aliases of the menu and animation indexes above, under the names the detail screens use.
		/// </summary>
		protected const int MENU_DETAIL = MENU_RESULT_CENTER;
		protected const int MENU_DEPTH = 360;
		protected const int MENU_ANIMATION_BASE = ANIMATION_BACK;
		protected const int MENU_ANIMATION_SP = ANIMATION_RARE;

		// 再生中のジングルのチャンネル
		protected Sound.Effect.Channel f_soundChannel;
		// 表示しているキャラの固有ID
		protected int f_characterID = 0;
		protected bool f_touchEnable = false;
		// 前のレベルキャップ
		protected int f_pastLevelCap;
		// 後のレベルキャップ
		protected int f_currentLevelCap;
		// 新規入手かどうか
		protected bool f_first = false;

		protected bool f_skipEnable = false;
		protected int f_skipCounter = 0;
		protected bool f_ended = false;

		/// <summary>
		/// One sprite per animation, indexed by ANIMATION_BACK and ANIMATION_RARE.
		/// </summary>
		protected MenuSprite[] f_animationMenuSprite = new MenuSprite[ANIMATION_NUM];
		protected int f_rarityAnimationCounter = 0;			// 星の演出が何フレームごとに切り替わるか
		protected int f_rarityCounter = 0;					// ☆を動かす用
		protected bool f_rarityAnimationEnable = false;
		/// <summary>
		/// Star count: rarity index plus one. It keeps its previous value when no character info is
		/// found.
		/// </summary>
		protected int f_numRarity;
		protected bool f_newCharacter = false;
		protected bool f_bgmEnd = false;

		protected int f_touchCounter = 0;

		protected bool f_loaded = false;
		// バックキーを弾いたか
		protected bool f_touchBackKey = false;
		// バックキー使えるか
		protected bool f_enableBackKey = false;
		// キャラ画像の読み込みが終了したら
		protected bool f_charaLoaded = false;

		/**
		 * コンストラクタ
		 */
		public TownHouseDeatil()
		{
		}

		/**
		 * コールバックのセット
		 */
		override public void SetEvent(EventCallback onEventBegin, EventCallback onEventEnded)
		{
			this.f_onEventBegin = onEventBegin;
			this.f_onEventEnded = onEventEnded;
		}

		/**
		 * 更新
		 */
		override public void OnUpdate()
		{
			// 親の更新
			base.OnUpdate();

			if (!this.f_ended)
			{
				if (this.f_skipEnable)
				{
					// The counter grows only while skip stays enabled and is reset whenever skip
					// is off. Skip therefore ends the dialog after SKIP_WAIT_FRAME consecutive
					// frames, and only once the picture has loaded.
					++this.f_skipCounter;
					// キャラの画像が読み込まれていたら
					if (f_skipCounter >= SKIP_WAIT_FRAME && IsCharacterLoaded())
					{
						this.EndProcessing();
					}
				}
				else
				{
					this.f_skipCounter = 0;
				}

				// タッチを有効にしてから一定時間経過後のタッチで終了
				if (this.f_touchEnable)
				{
					++this.f_touchCounter;
					// The counter is reset in OnOpened, so only a touch that begins more than
					// TOUCH_WAIT_FRAME frames after opening, with the picture loaded, ends the
					// dialog.
					if (this.f_touchCounter > TOUCH_WAIT_FRAME && input.touchPanel.GetTouchStatus (0) == TouchPanel.TouchStatus.Began && IsCharacterLoaded())
					{
						this.EndProcessing ();
					}
				}

				// さらに演出
				if (this.f_rarityAnimationEnable)
				{
					++this.f_rarityAnimationCounter;
					// Fires when the counter passes RARITY_COUNT_DRAW, so one star every fourth
					// frame. Star f_rarityCounter is tweened, shown and given MoveScale with 1.0
					// per axis after the enlarged scale set in SetCharacterInfoInDetail. The
					// reveal stops after f_numRarity stars.
					if (this.f_rarityAnimationCounter > RARITY_COUNT_DRAW)
					{
						this.f_rarityAnimationCounter = 0;
						this.f_animationMenuSprite[ANIMATION_RARE].PlayTweenAnimation(this.GetRarityPartsName(this.f_rarityCounter));
						this.f_animationMenuSprite[ANIMATION_RARE].Show(this.GetRarityPartsName(this.f_rarityCounter));
						this.f_animationMenuSprite[ANIMATION_RARE].MoveScale(1.0f,
						                                                     1.0f,
						                                                     1.0f,
						                                                     1,
						                                                     Mathf.InterpolationMode.Linear,
						                                                     Mathf.InterpolationLoopType.None,
						                                                     0,
						                                                     this.GetRarityPartsName(this.f_rarityCounter));
						this.f_rarityCounter++;
						if (this.f_numRarity == this.f_rarityCounter)
						{
 							this.f_rarityAnimationEnable = false;
						}
					}
				}
			}
		}

		/**
		 * メニュー開いた直後
		 */
		override protected void OnOpened(int groupNo)
		{
			// BGMが流れている場合は止める
			if (this.f_bgmEnd)
			{
				// Stops the stream on the shared channel with a 0.16 second fade and marks that
				// channel as Error.
				sound.stream.Stop(Work.soundChannel, 0.16f, SoundObject.FadeMode.OutStop);
				Work.soundChannel = Sound.Stream.Channel.Error;
			}
			// A jingle plays only on a first, unskipped showing: the gacha-get jingle for a new
			// character, otherwise the synthesis jingle.
			if (this.f_first && !this.f_skipEnable)
			{
				if (this.f_newCharacter)
				{
					// 新規GET時の演出
					this.f_soundChannel = sound.effect.Play(Constant.JINGLE_GACHA_GET);
				}
				else
				{
					this.f_soundChannel = sound.effect.Play(Constant.JINGLE_SYNTHESIS);
				}
			}

			if (this.f_enableBackKey)
			{
				Evlelia.Task.EnableBackKey(Evlelia.Task.BackKeyGroup.D);
			}

			this.Show(1);
			this.Show(0);

			this.f_touchEnable = true;
			this.f_touchCounter = 0;
		}

		/**
		 * 一番最後に閉じた時
		 */
		override protected void OnLastClosed()
		{
			// 自分を非表示
			this.Hide(1);
			this.Hide(0);

			if (null != this.f_onEventEnded)
			{
				this.f_onEventEnded(this.GetName());
			}

		}

		/**
		 * 終了
		 */
		override public void Exit(int exitCode = 0)
		{
			// Clearing the callback before base.Exit means OnLastClosed, if reached afterwards,
			// reports nothing.
			f_onEventEnded = null;
			base.Exit();
		}

		/**
		 * バックキー押した時
		 */
		override protected void OnBackKey()
		{
			// The flag makes EndProcessing skip its decision sound, so only the cancel sound
			// plays; EndProcessing resets it.
			this.f_touchBackKey = true;
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			this.EndProcessing();
		}

/** 派生クラスで実装される */

		/**
		 * 初期化
		 */
		virtual protected void Init()
		{
		}

		/**
		 * キャラクター表示の後半戦の処理
		 */
		virtual protected void SetCharacterInfoInDetail()
		{
			// The star reveal runs only on a first showing that is not skipped.
			if (this.f_skipEnable || !this.f_first)
			{
				// スキップする場合は演出無し
				this.f_rarityAnimationEnable = false;
			}
			else
			{
				f_rarityAnimationEnable = true;
			}

			// 枠のアニメーションを付ける
			for (int back_index=0; back_index<ANIMATION_NUM; ++back_index)
			{
				this.f_animationMenuSprite[back_index].PlayAnimation(OPEN_NAME);
				this.f_animationMenuSprite[back_index].Show();
			}

			CharacterInfo characterInfo = Data.GetCharacterInfo(this.f_characterID);

			// 一度レアリティを全部隠す
			for (int rarity_index=0; rarity_index<RARITY_NUM; ++rarity_index)
			{

				// All five stars are hidden first so stars from a previous, higher rarity do not
				// stay visible.
				this.f_animationMenuSprite[ANIMATION_RARE].Hide(GetRarityPartsName(rarity_index));
			}

			// レアリティ配置
			if ( characterInfo != null )
			{
				this.f_numRarity = (int)characterInfo.rarity+1;
			}
			for (int rarity_index=0; rarity_index<f_numRarity; ++rarity_index)
			{
				// 演出するかどうか
				if (f_rarityAnimationEnable)
				{
					// 演出モードなら見えなくて大きく
					this.f_animationMenuSprite[ANIMATION_RARE].SetScale(RARITY_SCALE_MAX, RARITY_SCALE_MAX, 1.0f, GetRarityPartsName(rarity_index));
					this.f_animationMenuSprite[ANIMATION_RARE].Hide(GetRarityPartsName(rarity_index));
				}
				else
				{
					// 演出しないなら普通に表示
					this.f_animationMenuSprite[ANIMATION_RARE].SetScale(1.0f, 1.0f, 1.0f, GetRarityPartsName(rarity_index));
					this.f_animationMenuSprite[ANIMATION_RARE].Show(GetRarityPartsName(rarity_index));
				}

				Vector3 rarityVector = this.f_animationMenuSprite[ANIMATION_RARE].GetPosition(GetRarityPartsName(rarity_index));
				// Takes the x from the row for the current star count and keeps the sprite's own y
				// and z.
				this.f_animationMenuSprite[ANIMATION_RARE].SetPosition(RarityPositionX[f_numRarity-1][rarity_index],
				                             								rarityVector.y,
				                             								rarityVector.z,
				                             								GetRarityPartsName(rarity_index));
			}

			if ( characterInfo != null )
			{
				// 属性でアイコンを変える
				switch(characterInfo.attribute)
				{
				// Attributes not listed leave the toss icon as it was.
				case Define.Attribute.A:
					SetSprite("icon_toss_stone", 1, "toss");
					break;
				case Define.Attribute.D:
					SetSprite("icon_toss_scissors", 1, "toss");
					break;
				case Define.Attribute.P:
					SetSprite("icon_toss_paper", 1, "toss");
					break;
				case Define.Attribute.A__D__P:
					SetSprite("icon_toss_all", 1, "toss");
					break;
				}
			}

			// Level表示
			ServerSaveData.CharaStatus status = Work.serverSaveData.GetCharaStatus(this.f_characterID);
			// A character with no saved status is shown at level 1.
			int level = (status == null) ? 1 : status.level;
			if ( characterInfo != null )
			{
			// レベルキャップの最大値
			int maxOfLevelCap = MenuEx.GetMaxOfLevelCap(characterInfo.rarity)-1;

			// 露骨に固定で置かれているIDなのでデータベースに持っておいて置き換えるのが面倒。
			string levelText = Data.ReplaceString(Data.GetSystemText(SYSTEM_TEXT_ID_LEVEL.ToString()), "level", "" + level);
			string levelUpText = Data.ReplaceString(Data.GetSystemText(SYSTEM_TEXT_ID_LEVEL_UP.ToString()), "level", "" + level);
			string levelCapText = Data.GetSystemText(SYSTEM_TEXT_ID_LEVEL_CAP.ToString());
			string levelCapText1 = Data.ReplaceString(levelCapText, "levelCap", "" + (MenuEx.GetNumOfLevelCap(characterInfo.rarity, f_pastLevelCap) - 1));
			string levelCapText2 = Data.ReplaceString(levelCapText, "levelCap", "" + (MenuEx.GetNumOfLevelCap(characterInfo.rarity, f_currentLevelCap) - 1));

			ProfileInfo profileInfo = Data.GetProfileInfo(characterInfo.characterID);

			// A second replacement fills the levelCap placeholder in the level texts with the
			// before and after caps.
			levelText = Data.ReplaceString(levelText, "levelCap", "" + f_pastLevelCap);
			levelUpText = Data.ReplaceString(levelUpText, "levelCap", "" + f_currentLevelCap);
			levelCapText1 = Data.ReplaceString(levelCapText1, "levelCapMax", "" + maxOfLevelCap);
			levelCapText2 = Data.ReplaceString(levelCapText2, "levelCapMax", "" + maxOfLevelCap);

			SetText(levelText, 1, "text_levelcap_level1");
			SetText(levelCapText1, 1, "text_levelcap_level2");
			SetText(levelUpText, 1, "text_levelcap_limit1");
			SetText(levelCapText2, 1, "text_levelcap_limit2");

			SetText(characterInfo.phoneticName, 1, "text_name_ruby");
			}
			// レアリティで背景色を変える
			if ( characterInfo == null )
			{
				// Without character info the name fields are blanked, and the back colour is not
				// set.
				SetText("", 1, "text_name");
				SetText("", 1, "text_weapontype");
				SetText("", 1, "text_clothes");
			}
			else
			{
				SetText(characterInfo.name, 1, "text_name");
				SetText(characterInfo.weaponTypeName, 1, "text_weapontype");
				SetText(characterInfo.clothesTypeName, 1, "text_clothes");
				SetColor(RarityColor[(int)characterInfo.rarity], 1, "back");
			}

			// The picture stays hidden until the coroutine has loaded and shown it.
			Hide(0, "textures_charalist");
			Hide(1, "attack");
			// The attack part is shown only for a character whose eventID matches the first entry
			// of Work.eventIDs.
			if (Work.eventIDs.Length > 0 &&
				characterInfo != null &&
				characterInfo.eventID == Work.eventIDs[0])
			{
				Show(1, "attack");
			}

			// キャラ画像はコルーチンで読み込む
			this.StopCoroutine("SetCharacterTexture");
			this.StartCoroutine("SetCharacterTexture");
		}

		/**
		 * キャラ画像を読み込んで表示する
		 */
		virtual protected IEnumerator SetCharacterTexture()
		{
			CharacterInfo characterInfo = Data.GetCharacterInfo (this.f_characterID);
			if (characterInfo != null)
			{
				// Reset so skip and touch wait for the new picture. When info is missing, the flag
				// is left as it was.
				f_charaLoaded = false;
				string textureName = "Textures/" + characterInfo.gachaFilePath;
				resourceLoader.LoadRsTexture(textureName, this);
				// Polls once per frame until the resource exists.
				while (!resource.ExistsRsTexture(textureName))
				{
					yield return null;
				}
				SetTexture(textureName, 0, "textures_charalist");
				Show(0, "textures_charalist");
				f_charaLoaded = true;
			}
		}

		// スキップ有効
		public void EnableSkip()
		{
			this.f_skipEnable = true;
		}

		// スキップ無効
		public void DisableSkip()
		{
			this.f_skipEnable = false;
		}

		virtual protected string GetRarityPartsName(int index)
		{
			string rarity_name = RARITY_PARTS_NAME;

			if (index != -1)
			{
				// Index 0 gives "rare_1". Index -1 gives the bare prefix.
				rarity_name += index + 1;
			}

			return rarity_name;
		}

		/**
		 * 演出を速送りしたりしてすぐに終わらせて結果を待つ
		 */
		virtual protected void EndProcessing()
		{
			// 表示やめるよ
			this.f_ended = true;
			this.f_rarityAnimationEnable = false;

			// 演出フルに見てない時は止める
			if (sound.effect.IsPlaying(f_soundChannel))
			{
				// Cuts short a jingle that is still playing, fading out over SOUNDE_FADE_TIME.
				sound.effect.Stop(f_soundChannel, SOUNDE_FADE_TIME, SoundObject.FadeMode.Out);
			}

			if (!this.f_touchBackKey)
			{
				sound.effect.PlayOneShot(Constant.SE_DECISION1);
			}

			this.f_touchBackKey = false;

			for (int back_indext=0; back_indext<ANIMATION_NUM; ++back_indext)
			{
				this.f_animationMenuSprite[back_indext].StopAnimation();
				this.f_animationMenuSprite[back_indext].Hide();
			}

			this.Close(0);

			// Also stops any picture load still in progress; the back-key group is disabled last.
			this.StopCoroutine("SetCharacterTexture");

			Evlelia.Task.DisableBackKey(Evlelia.Task.BackKeyGroup.D);

		}

		/**
		 * ロード終了しているか
		 */
		virtual public bool GetLoaded()
		{
			return this.f_loaded;
		}

		/**
		 * ジングルを再生する
		 */
		virtual protected void PlayJingle()
		{
		}


		/**
		 * キャラ画像の読み込みが終わっているか
		 */
		protected bool IsCharacterLoaded()
		{
			return this.f_charaLoaded;
		}
	}
}
