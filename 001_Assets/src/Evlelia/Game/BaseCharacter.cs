/*
 * Runs a battle character's shared behaviour on top of BaseObject: a per-update phase machine,
 * damage intake with hit de-duplication, hold-out and defeat, the damage and attribute formulas,
 * the HP gauge, camera shake and on-screen damage numbers. The phases are run, jump, defeat,
 * recovery and cutin jump, plus empty hooks for derived classes. Callers start an action with Run,
 * Jump, Attack, Recovery or Damage, which store targets and times in fields and switch the phase.
 * OnUpdate then calls the matching underscore handler on each update until it hands back to Idle
 * or to the previous phase. Several sprites and flags are static and shared by every character:
 * the speed-line effect, the dimming base plane, the skill cutin, the camera-shake strength and
 * the damage SE flag. CreateSprite reads the collider size and child objects, so it needs the
 * rigidbody and sprite in place, and it ends in Idle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evlelia
{
	// キャラクタ用オブジェクト
	public class BaseCharacter : BaseObject
	{
		// キャラクタの描画Zオフセット(表示優先度)
		public const float LAYER_CHARACTER			= -10f;							// キャラクタの描画Z

		// フェイズ
		protected const int PHASE_IDLE				= 0;							// 待機
		protected const int PHASE_RUN				= 1;							// 移動
		protected const int PHASE_JUMP				= 2;							// ジャンプ
		protected const int PHASE_CAMERA_FOCUS		= 3;							// カメラフォーカス
		protected const int PHASE_ATTACK			= 4;							// 攻撃
		protected const int PHASE_DEFEAT			= 5;							// 撃破
		protected const int PHASE_CUTIN				= 6;							// カットイン
		protected const int PHASE_CUTIN_JUMP		= 7;							// カットインジャンプ
		protected const int PHASE_CUTIN_SHOT		= 8;							// カットイン射撃
		protected const int PHASE_SKILL				= 9;							// スキル
		protected const int PHASE_COMBINATION_SKILL	= 10;							// 複合スキル
		protected const int PHASE_RECOVERY			= 11;							// 復活
		protected const int PHASE_LOAD				= 12;							// ロード
		/// <summary>
		/// PHASE_NUM counts the values above. OnUpdate has no case for PHASE_IDLE, so beyond
		/// base.OnUpdate an idle character only runs the damage-effect, camera-shake and
		/// gauge-wobble parts of the update.
		/// </summary>
		protected const int PHASE_NUM				= 13;							// フェイズの数

		// エフェクト
		protected const int EFFECT_ATTACK			= 0;							// 攻撃
		protected const int EFFECT_DEFEAT			= 1;							// 撃破
		protected const int EFFECT_SMOKE			= 2;							// 煙
		protected const int EFFECT_RECOVERY			= 3;							// 復活
		protected const int EFFECT_GUARD			= 4;							// 防御
		/// <summary>
		/// These index f_effectSprites. OnAwake loads the DEFEAT, RECOVERY and SMOKE slots once,
		/// and SubDamageInvalidCount reloads the GUARD slot on each use.
		/// </summary>
		protected const int EFFECT_NUM				= 5;							// エフェクト数

		// モーション
		public enum MotionType
		{
			/// <summary>
			/// Common values mirror CharaAnimator.AnimType one to one, so a cast in either
			/// direction keeps the number. None is -1 and lies outside that range.
			/// </summary>
			None			= -1,													// なし

			Idle			= (int)CharaAnimator.AnimType.Idle,						// 待機
			ShowWait		= (int)CharaAnimator.AnimType.ShowWait,					// 表示待ち
			Run				= (int)CharaAnimator.AnimType.Run,						// 移動
			Squat			= (int)CharaAnimator.AnimType.Squat,					// しゃがみ
			JumpBegin		= (int)CharaAnimator.AnimType.JumpBegin,				// ジャンプ開始
			JumpEnd			= (int)CharaAnimator.AnimType.JumpEnd,					// ジャンプ終了
			Damage1			= (int)CharaAnimator.AnimType.Damage1,					// ダメージ1
			Damage2			= (int)CharaAnimator.AnimType.Damage2,					// ダメージ2
			Melee1			= (int)CharaAnimator.AnimType.Melee1,					// 格闘攻撃モーション1（常にループ）
			Melee2			= (int)CharaAnimator.AnimType.Melee2,					// 格闘攻撃モーション2（常にループ）
			Melee3			= (int)CharaAnimator.AnimType.Melee3,					// 格闘攻撃モーション3（ワンショットモーション）
			Range1			= (int)CharaAnimator.AnimType.Range1,					// 射撃攻撃モーション1（常にループ）
			Range2			= (int)CharaAnimator.AnimType.Range2,					// 射撃攻撃モーション2（常にループ）
			Range3			= (int)CharaAnimator.AnimType.Range3,					// 射撃攻撃モーション3（ワンショットモーション）
			Win				= (int)CharaAnimator.AnimType.Win,						// 勝利
			Lose			= (int)CharaAnimator.AnimType.Lose,						// 敗北
			Range2Reverse	= (int)CharaAnimator.AnimType.Range2Reverse,			// 射撃攻撃モーション2（左右反転）
			Melee4			= (int)CharaAnimator.AnimType.Melee4,					// 格闘攻撃モーション4（常にループ）
			Melee5			= (int)CharaAnimator.AnimType.Melee5,					// 格闘攻撃モーション5（常にループ）
			Melee6			= (int)CharaAnimator.AnimType.Melee6,					// 格闘攻撃モーション6（ワンショットモーション）
			Range4			= (int)CharaAnimator.AnimType.Range4,					// 射撃攻撃モーション4（常にループ）
			Range5			= (int)CharaAnimator.AnimType.Range5,					// 射撃攻撃モーション5（常にループ）
			Range6			= (int)CharaAnimator.AnimType.Range6,					// 射撃攻撃モーション6（ワンショットモーション）
			Melee7			= (int)CharaAnimator.AnimType.Melee7,					// 格闘攻撃モーション7
			Melee8			= (int)CharaAnimator.AnimType.Melee8,					// 格闘攻撃モーション8
			Melee9			= (int)CharaAnimator.AnimType.Melee9,					// 格闘攻撃モーション9
			Melee10			= (int)CharaAnimator.AnimType.Melee10,					// 格闘攻撃モーション10
			Melee11			= (int)CharaAnimator.AnimType.Melee11,					// 格闘攻撃モーション11
			Melee12			= (int)CharaAnimator.AnimType.Melee12,					// 格闘攻撃モーション12
			Range7			= (int)CharaAnimator.AnimType.Range7,					// 射撃攻撃モーション7
			Range8			= (int)CharaAnimator.AnimType.Range8,					// 射撃攻撃モーション8
			Range9			= (int)CharaAnimator.AnimType.Range9,					// 射撃攻撃モーション9
			Range10			= (int)CharaAnimator.AnimType.Range10,					// 射撃攻撃モーション10
			Range11			= (int)CharaAnimator.AnimType.Range11,					// 射撃攻撃モーション11
			Range12			= (int)CharaAnimator.AnimType.Range12,					// 射撃攻撃モーション12
			Melee13			= (int)CharaAnimator.AnimType.Melee13,					// 格闘攻撃モーション13
			Melee14			= (int)CharaAnimator.AnimType.Melee14,					// 格闘攻撃モーション14
			Melee15			= (int)CharaAnimator.AnimType.Melee15,					// 格闘攻撃モーション15
			Melee16			= (int)CharaAnimator.AnimType.Melee16,					// 格闘攻撃モーション16
			Melee17			= (int)CharaAnimator.AnimType.Melee17,					// 格闘攻撃モーション17
			Melee18			= (int)CharaAnimator.AnimType.Melee18,					// 格闘攻撃モーション18
			Melee19			= (int)CharaAnimator.AnimType.Melee19,					// 格闘攻撃モーション19
			Melee20			= (int)CharaAnimator.AnimType.Melee20,					// 格闘攻撃モーション20
			Melee21			= (int)CharaAnimator.AnimType.Melee21,					// 格闘攻撃モーション21
			Melee22			= (int)CharaAnimator.AnimType.Melee22,					// 格闘攻撃モーション22
			Melee23			= (int)CharaAnimator.AnimType.Melee23,					// 格闘攻撃モーション23
			Melee24			= (int)CharaAnimator.AnimType.Melee24,					// 格闘攻撃モーション24
			Range13			= (int)CharaAnimator.AnimType.Range13,					// 射撃攻撃モーション13
			Range14			= (int)CharaAnimator.AnimType.Range14,					// 射撃攻撃モーション14
			Range15			= (int)CharaAnimator.AnimType.Range15,					// 射撃攻撃モーション15
			Range16			= (int)CharaAnimator.AnimType.Range16,					// 射撃攻撃モーション16
			CommonNum		= (int)CharaAnimator.AnimType.Num,						// 共通モーションの数

			/// <summary>
			/// Skill values continue from CommonNum and become CharaSkillAnimator.AnimType by
			/// subtracting CommonNum: Skill1 is skill index 0, Skill2 index 1 and Cooperation1
			/// index 3.
			/// </summary>
			Skill1			= CommonNum,											// スキルモーション1（常にループ、特定キャラ専用）
			Skill2,																	// スキルモーション2（ワンショットモーション、特定キャラ専用）
			Skill3,																	// スキルモーション3（ワンショットモーション、特定キャラ専用）
			Cooperation1,															// 協力攻撃モーション1（ワンショットモーション）
			Cooperation2,															// 協力攻撃モーション2（ワンショットモーション）
			Cooperation3,															// 協力攻撃モーション3（ワンショットモーション）
			/// <summary>
			/// UNKNOWN is an alias of None (-1), not a value of its own.
			/// </summary>
			UNKNOWN			= None,
		}

		// 進行方向
		public enum Direction
		{
			None		= -1,														// なし
			Right,																	// 右
			Left,																	// 左
			/// <summary>
			/// LEFT shares Left's value. In SetDirection only Right gives a scale.x of 1; every
			/// other value, None included, mirrors the character.
			/// </summary>
			LEFT		= Left,
		}

		// 数字表示用
		public class NumberSprite : MenuSprite
		{
			// タイプ
			public enum Type
			{
				Damage,																// ダメージ
				Combo,																// コンボ
				Miss,																// ミス
			}
			/// <summary>
			/// Caps the digits a number can animate. f_angles has this many slots, indexed by digit
			/// position minus one, and Play hides the child objects named 1 to 5.
			/// </summary>
			private static readonly int DIGIT_MAX			= 5;					// 数字の最大桁数

			private static readonly float LAYER_NUMBER		= -100f;				// 数字の描画Z
			private static readonly int TIME_SHOW_INTERVAL	= 2;					// 数字を表示する間隔
			private static readonly int TIME_ALPHA_MOVE		= 10;					// アルファを移動するタイミング
			private static readonly int TIME_FINISH			= 30;					// 終了するタイミング
			private static readonly float HEIGHT_NUMBER_MOVE= 50f;					// 数字を移動する高さ
			private static readonly float HEIGHT_OFFSET		= 50f;					// 高さのずれる範囲
			private static readonly int ANGLE_STEP			= 20;					// ジャンプの角度ステップ
			private static readonly float RADIUS_JUMP		= 30f;					// ジャンプの半径
			/// <summary>
			/// Indexed by (int)Type, so the order must stay Damage, Combo, Miss.
			/// </summary>
			private static readonly string[] MenuFileNames	=						// メニューのファイル名
			{
				"MenuPrefabs/game/game_damage_counter",
				"MenuPrefabs/game/game_combo_counter",
				"MenuPrefabs/game/game_damage_miss",
			};
			/// <summary>
			/// Play selects one of these with attackCount % 3, so numbers playing at the same time
			/// spread apart instead of stacking.
			/// </summary>
			private static readonly Vector2[] OffsetPoints	=						// オフセットに使用するポイント
			{
				new Vector2(0f, 0f),
				new Vector2(-80f, -80f),
				new Vector2(80f, -50f),
			};

			/// <summary>
			/// Prefab path last passed to SetData. It also names the child that MovePosition lifts
			/// and that SetPosition resets.
			/// </summary>
			private string f_prefabName				= null;
			private string f_numberName				= null;
			private bool f_play						= false;
			/// <summary>
			/// Character count of the value's text, which sets how long the digit reveal lasts.
			/// </summary>
			private int f_digit						= 0;
			/// <summary>
			/// Updates since Play; it only advances while f_play is true.
			/// </summary>
			private int f_playTime					= 0;
			private int f_delay						= 0;							// 演出開始の遅延
			private Vector3 f_targetPosition		= new Vector3();
			/// <summary>
			/// Bounce angle per digit. A digit's angle is reset to 0 when it is revealed, then
			/// advances by ANGLE_STEP per update until it reaches 180.
			/// </summary>
			private int[] f_angles					= new int[DIGIT_MAX];

			// 更新
			public override void OnUpdate()
			{
				base.OnUpdate();
				if (f_play == true)
				{
					// Update at which the last digit has been revealed. Example: value 345 gives
					// three digits, so with no delay playTime is 6. The lift then runs 36 updates,
					// digits appear at updates 0, 2 and 4, the fade starts at 16 and the sprite
					// hides at update 37.
					int playTime = f_digit * TIME_SHOW_INTERVAL + f_delay;
					// 最初の移動
					if (f_playTime == f_delay)
					{
						// Starts a single linear lift of the prefab child by HEIGHT_NUMBER_MOVE,
						// timed to run from the delay until the finish point.
						MovePosition(0f, HEIGHT_NUMBER_MOVE, 0f, playTime + TIME_FINISH - f_delay, Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None, 0, f_prefabName);
					}
					// 数字の表示状態
					if (f_playTime >= f_delay && f_playTime < playTime)
					{
						// The reveal tests the absolute counter, so with an odd delay the first
						// digit appears one update after the delay. The child index counts down
						// from the highest digit to 1; with delay 15 and three digits the children
						// 3, 2 and 1 appear at 16, 18 and 20.
						if (f_playTime % TIME_SHOW_INTERVAL == 0)
						{
							int value = f_digit - (f_playTime - f_delay) / TIME_SHOW_INTERVAL;
							string index = string.Empty + value;
							Show(index);	// 数字を表示
							// Restarts this digit's bounce so the loop below animates it.
							f_angles[value - 1] = 0;
						}
					}
					// アルファの移動
					else if (f_playTime == playTime + TIME_ALPHA_MOVE)
					{
						// Fades over the remaining TIME_FINISH - TIME_ALPHA_MOVE (20) updates, so
						// alpha reaches zero at the finish point.
						MoveAlpha(0f, TIME_FINISH - TIME_ALPHA_MOVE, Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None, 0);
					}
					// 終了
					if (f_playTime > playTime + TIME_FINISH)
					{
						// Restores position, alpha, movement and hidden state, so PlayNumberSprite
						// can hand this sprite the next number.
						f_play = false;
						SetPosition(0f, 0f, 0f, f_prefabName);
						SetAlpha(1f);
						CancelMoveAlpha();
						CancelMovePosition(f_prefabName);
						Hide();
					}
					// 表示中
					else
					{
						// Re-projects the world target on every update. The stage camera turns it
						// into a screen point and the UI camera at Work.cameras[0] turns that back
						// into its own world space, so the number follows camera pans and zoom.
						Vector3 screenPosition = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine().WorldToScreenPoint(f_targetPosition);
						Vector3 worldPosition = Work.cameras[0].GetCameraOfUnityEngine().ScreenToWorldPoint(screenPosition);
						SetPosition(worldPosition.x, worldPosition.y, LAYER_NUMBER);
						for (int i = 0; i < f_digit; ++i)
						{
							// A bounce lasts while the angle is under 180; with ANGLE_STEP 20 that
							// is nine steps for each digit after its reveal.
							if (f_angles[i] < 180)
							{
								string index = string.Empty + (i + 1);
								if (IsShown(index) == true)	// 数字が表示中
								{
									f_angles[i] += ANGLE_STEP;
									// The vertical offset is Mathf.Sin of the integer angle times
									// RADIUS_JUMP, applied to the digit child named by its index.
									float offsetY = Mathf.Sin(f_angles[i]) * RADIUS_JUMP;
									SetPositionOffset(0f, offsetY, 0f, index);
								}
							}
						}
					}
					++f_playTime;
				}
			}
			// データ
			public override void SetData(string fileName)
			{
				base.SetData(fileName);
				// Keeps the path so that the child it names can be moved and reset later.
				f_prefabName = fileName;
			}
			// 再生
			public void Play(Type type, int value, Vector2 position, int delay = 0, int attackCount = 0)
			{
				Play(type, value, position.x, position.y, delay, attackCount);
			}
			public void Play(Type type, int value, float x, float y, int delay = 0, int attackCount = 0)
			{
				// Play fully restarts the sprite even while it is playing; PlayNumberSprite only
				// calls it on sprites that are not.
				f_play = true;
				f_playTime = 0;
				f_delay = delay;
				// Counted from the decimal text, so 1200 gives 4 digits. Values are expected to
				// have at most DIGIT_MAX digits, since the reveal writes f_angles[digit - 1].
				f_digit = value.ToString().Length;
				// Reloads the prefab for the requested type on every play, because a pooled sprite
				// may last have shown another type.
				SetData(MenuFileNames[(int)type]);
				// ダメージ・コンボ
				if (type == Type.Damage || type == Type.Combo)
				{
					// Miss shows its prefab as it is; only Damage and Combo write the value,
					// centred, with the number_00_3 image set.
					SetNumberName("number_00_3");
					SetNumberValue(value, AlignmentType.Center, false, f_numberName);
				}
				// Example: attackCount 1 picks (-80, -80); with HEIGHT_OFFSET added the target
				// becomes (x - 80, y - 30).
				int offsetIndex = attackCount % 3;
				f_targetPosition.Set(x + OffsetPoints[offsetIndex].x, y + HEIGHT_OFFSET + OffsetPoints[offsetIndex].y, 0f);
				Vector3 screenPosition = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine().WorldToScreenPoint(f_targetPosition);
				Vector3 worldPosition = Work.cameras[0].GetCameraOfUnityEngine().ScreenToWorldPoint(screenPosition);
				// The root goes to the projected point while the prefab child is zeroed, so the
				// lift started in OnUpdate begins from the base.
				Show();
				SetPosition(worldPosition.x, worldPosition.y, GetPosition().z);
				SetPosition(0f, 0f, 0f, f_prefabName);
				SetAlpha(1f);
				// Every digit child starts hidden; OnUpdate reveals them one at a time.
				for (int i = 0; i < DIGIT_MAX; ++i)
				{
					Hide(string.Empty + (i + 1));
				}
			}
			// 再生中か
			public bool IsPlaying()
			{
				return f_play;
			}
			// 描画Z
			public void SetLayer(float layer)
			{
				Vector3 position = GetPosition();
				// z becomes LAYER_NUMBER plus the given layer. PlayNumberSprite passes minus the
				// pool index, so the sprite at index 2 sits at z -102.
				SetPosition(position.x, position.y, LAYER_NUMBER + layer);
			}
			// 数字の画像名
			public void SetNumberName(string numberName)
			{
				f_numberName = numberName;
			}
		}

		// 高速線表示用
		public class SpeedLineSprite : MenuSprite
		{
			// 終了オプション
			public enum CloseOption
			{
				None,																// 終了しない
				Auto,																// 自動
			}
			/// <summary>
			/// Steps of the open and close sequence. STEP_WAIT has no case in OnUpdate, so the
			/// sprite stays open there until Close is called.
			/// </summary>
			private const int STEP_IDLE = 0;
			private const int STEP_OPEN = 1;
			private const int STEP_WAIT = 2;
			private const int STEP_CLOSE = 3;

			private CloseOption f_closeOption	= CloseOption.None;
			private	bool f_played				= false;
			private int f_step					= STEP_IDLE;

			// 更新
			public override void OnUpdate()
			{
				base.OnUpdate();
				if (f_played == true)
				{
					// Advances only on animator states. Open waits for the Wait state; Close waits
					// for the Close or Idle state and then for layer 0 to stop animating.
					switch (f_step)
					{
					case STEP_OPEN:
						if (IsAnimating(Menu.ANIMATION_WAIT_HASH) == true)
						{
							// CloseOption.None holds the lines open, while Auto chains straight
							// into Close once Open has settled.
							if (f_closeOption == CloseOption.None)
							{
								f_step = STEP_WAIT;
							}
							else
							{
								f_step = STEP_CLOSE;
								PlayAnimation("Close");
							}
						}
						break;
					case STEP_CLOSE:
						if (IsAnimating(Menu.ANIMATION_CLOSE_HASH) == true
						 || IsAnimating(Menu.ANIMATION_IDLE_HASH) == true)
						{
							// Hides only after the animator reports nothing playing, so the Close
							// animation is seen to its end.
							if (IsAnimating(0) == false)
							{
								f_played = false;
								f_step = STEP_IDLE;
								Hide();
							}
						}
						break;
					}
				}
			}
			// 開始
			public void Open(CloseOption closeOption = CloseOption.None)
			{
				// Ignored while already playing, so a second Open keeps the close option of the
				// first call.
				if (f_played == false)
				{
					f_closeOption = closeOption;
					f_played = true;
					f_step = STEP_OPEN;
					Show();
					PlayAnimation("Open");
				}
			}
			// 終了
			public void Close()
			{
				// Does nothing unless playing. From STEP_OPEN or STEP_WAIT it goes straight to
				// closing.
				if (f_played == true)
				{
					f_step = STEP_CLOSE;
					PlayAnimation("Close");
				}
			}
			// 再生中か
			public bool IsPlaying()
			{
				return f_played;
			}
		};

		// 表示物
		protected static SpeedLineSprite f_speedLineSprite			= null;			// 高速線
		protected CharaAnimationPlayer f_animPlayer					= null;			// アニメプレイヤー
		protected WeaponInfo f_weaponInfo							= null;			// 武器
		protected GameWeaponSprite f_weaponSprite					= null;			// 武器
		protected GameWeaponSprite[] f_skillWeaponSprites			= null;			// スキル武器
		/// <summary>
		/// Filled by SetSkillEffectSprite and released by DeleteSkillEffectSprite, which sets it
		/// back to null.
		/// </summary>
		protected AnimationSprite[] f_skillEffectSprites			= null;			// スキルエフェクト
		protected AnimationSprite f_shadowSprite					= null;			// 影
		/// <summary>
		/// Declared null here, yet OnAwake fills every slot and loads EFFECT_DEFEAT,
		/// EFFECT_RECOVERY and EFFECT_SMOKE. It must therefore already be allocated, with at least
		/// EFFECT_NUM slots, when OnAwake reaches its effect loop.
		/// </summary>
		protected AnimationSprite[] f_effectSprites					= null;			// エフェクト
		protected MenuSprite f_hitPointSprite						= null;			// HPゲージ
		protected GameObject f_targetObject							= null;			// ターゲットのオブジェクト
		protected GameObject f_transformObject						= null;			// トランスフォームのオブジェクト
		protected GameObject f_weaponObject							= null;			// ウェポンのオブジェクト
		/// <summary>
		/// Pool of number sprites. OnAwake seeds it with one sprite and PlayNumberSprite adds more
		/// when all are busy.
		/// </summary>
		protected List<NumberSprite> f_damageNumberSprites			= new List<NumberSprite>();
																					// ダメージ数値

		// 情報
		protected Define.TrajectoryType		f_trajectoryType		= Define.TrajectoryType.Horizontal;
																					// 攻撃軌道
		protected Define.BodyType			f_bodyType				= Define.BodyType.Small;
																					// 体格
		protected Define.AttackType			f_attackType			= Define.AttackType.Melee;
																					// 武器種類
		protected Define.Attribute f_attribute						= Define.Attribute.None;	// 属性
		/// <summary>
		/// Shared target for the current action. It holds an absolute point for Run and normal
		/// Jump, and a displacement from the sprite for skill jumps and BeginCutinAttack. For
		/// defeat it holds the fly-off distance and height.
		/// </summary>
		protected Vector3 f_targetPosition							= new Vector3();// ターゲットの位置
		/// <summary>
		/// Facing, applied to the rigidbody scale by SetDirection. A hit without an attack object
		/// knocks the character back to the opposite side.
		/// </summary>
		protected Direction f_direction								= Direction.Right;
																					// 進行方向
		protected Direction f_forceDirection						= Direction.None;
																					// 強制的な進行方向
		protected Direction f_damageDirection						= Direction.None;
																					// ダメージの進行方向
		protected Vector3 f_halfCollideSize							= new Vector3();// 衝突判定の大きさの半分
		/// <summary>
		/// Attack objects that have already hit this character. Damage skips any object found here,
		/// so each object deals damage once until it is removed or the list is reset.
		/// </summary>
		protected List<GameObject> f_attackObjects					= new List<GameObject>();
																					// 攻撃オブジェクトリスト
		protected float f_defaultCameraMagnification				= 1f;			// カメラの倍率
		/// <summary>
		/// UpdateHitPointGaugePosition stores this zoom and the camera position below it.
		/// IsNeedHitPointGaugeUpdatePosition reports true when either differs from the current
		/// camera.
		/// </summary>
		protected float f_lastCameraMagnification					= 0f;			// 最後のカメラの倍率
		protected Vector3 f_lastCameraPosition						= new Vector3();// 最後のカメラのポジション
		protected Vector3 f_hitPointCameraPosition					= new Vector3();// HPゲージ用のカメラの位置
		protected List<DamageEffectData> f_damageEffects			= new List<DamageEffectData>();
																					// ダメージエフェクトのリスト
		protected int f_targetMoveTime								= 0;			// 動作の時間
		/// <summary>
		/// -1 means no index. Damage plays voice lines only when an index is set and the object is
		/// exactly a GameCharacter.
		/// </summary>
		protected int f_index										= -1;			// インデックス
		protected int f_hitPoint									= 0;			// 体力
		protected int f_maxHitPoint									= 0;			// 体力の最大
		protected int f_attackPoint									= 0;			// 攻撃力
		protected int f_defensePoint								= 0;			// 防御力
		/// <summary>
		/// Percent bonus applied by GetAttackPoint.
		/// </summary>
		protected float f_attackPointMagnification					= 0f;			// 攻撃力の倍率
		protected int f_criticalProbability							= 0;			// クリティカル率
		protected int f_coinMagnification							= 0;			// コイン倍率
		/// <summary>
		/// This defender's percent cut to advantage and all-attack bonuses in GetAttributeRevise;
		/// disadvantage penalties are not scaled by it.
		/// </summary>
		protected int f_attributeRevisePoint						= 0;			// 属性補正値
		protected CryptInt f_damageInvalidCount						= new CryptInt(0);			// ダメージ無効の回数
		protected CryptInt f_damageInvalidProbability				= new CryptInt();			// ダメージ無効の確立
		protected CryptInt f_counterProbability						= new CryptInt();			// カウンターの確立
		protected CryptBool f_counterAttacked						= new CryptBool();			// カウンター攻撃発動したかどうか
		/// <summary>
		/// Lethal hits that can still leave 1 HP instead of defeat. Damage decrements it on each
		/// lethal hit.
		/// </summary>
		protected int f_holdOutCount								= 0;			// 戦闘不能踏ん張り回数
		/// <summary>
		/// Turn number recorded when the character falls; -1 until then.
		/// </summary>
		protected int f_numFaintTurn								= -1;			// 気絶ターン
		protected int f_totalDamagePoint							= 0;			// トータルダメージ
		/// <summary>
		/// Percent of max HP below which GetCriticalProbability returns the critical rate.
		/// </summary>
		protected CryptInt f_pinchHitPointPercent					= new CryptInt(0); // ピンチ体力特効の確立
		/// <summary>
		/// First five digits of f_ID, set in CreateSprite and used to pick skill animations.
		/// </summary>
		protected int f_characterID									= 0;			// キャラクタID
		protected List<SkillTargetType> f_skillTargetTypeInfos		= new List<SkillTargetType>();
																					// パッシブスキルのターゲットタイプ

		// その他
		protected int f_collideElapsedTime							= 0;			// あたり判定の経過時間
		/// <summary>
		/// -1 while the gauge is still. Damage sets it to 0 on a non-critical hit, and OnUpdate
		/// steps it by 90 up to 1440.
		/// </summary>
		protected int f_hitPointGaugeAngle							= -1;			// HPゲージの角度
		protected int f_hitPointGaugeTime							= 0;			// HPゲージの再生時間
		/// <summary>
		/// -1 while no shake runs. Damage sets it to 0 and OnUpdate counts it up to 24.
		/// </summary>
		protected int f_cameraShakeCount							= -1;			// カメラを揺らす回数
		/// <summary>
		/// Updates to wait before a jump or recovery starts acting.
		/// </summary>
		protected int f_delayTime									= 0;			// 遅延時間
		/// <summary>
		/// Grows by 8 on each defeat update; the fly-off ends once it reaches 90.
		/// </summary>
		protected int f_defeatAngle									= 0;			// 撃破の角度
		/// <summary>
		/// Static like f_baseSprite, f_speedLineSprite and the shake strength below, so one value
		/// is shared by every character.
		/// </summary>
		protected static SkillCutin f_skillCutin					= null;			// スキルカットイン
		protected static PlaneSprite f_baseSprite					= null;			// 明転の基礎
		protected static float f_cameraShakeStrength				= CAMERA_SHAKE_STRENGTH_SMALL;
																					// カメラを揺らす強さ
		protected static bool f_damageSEPlayed						= false;		// ダメージSEを再生したか
		protected static bool f_defeatSEPlayed						= false;		// 撃破SEを再生したか
		protected bool f_damageEnabled								= true;			// ダメージの有効・無効
		protected bool f_hitPointGaugeEnabled						= true;			// HPゲージの有効・無効
		protected bool f_attackStarted								= false;		// 攻撃が始まったか
		protected bool f_skillMode									= false;		// スキルモードか
		protected bool f_skillAttacked								= false;		// スキル攻撃したか
		/// <summary>
		/// Chooses between the smoke-and-sound recovery and the blinking recovery in _Recovery.
		/// </summary>
		protected bool f_effectPlayed								= true;			// エフェクトは再生したか
		protected bool f_recovered									= false;		// 復活したか
		/// <summary>
		/// When true, a finished jump calls ReturnLast instead of Idle.
		/// </summary>
		protected bool f_phaseReturned								= true;			// フェイズに戻るか

		// 定数
		public static readonly string WEAPON_NAME					= "weapon";		// 武器の名前
		public static readonly int DELAY_TIME_DAMAGE_POINT			= 15;			// ダメージの表示遅延時間
		protected static readonly int SHADOW_TIME_SCALE				= 5;			// 拡大の時間
		public static readonly float LAYER_DAMAGE_EFFECT			= -18f;			// ダメージエフェクトの描画Z
		protected static readonly float LAYER_SKILL_EFFECT			= -17f;			// スキルエフェクトの描画Z
		public static readonly float LAYER_FRONT_EFFECT				= -40f;			// 手前エフェクトの描画Z
		protected static readonly int DEPTH_HP_GAUGE				= -50;			// HPゲージの深さ
		protected static readonly int SHOT_TIME_READY				= 7;			// 射撃の準備時間
		protected static readonly int SHOT_TIME_FINISH_WAIT			= 20;			// 射撃の後隙時間
		protected static readonly float SHOT_SPEED					= 60f;			// 射撃のスピード
		protected static readonly float SKILL_THROWING_DISTANCE		= 700f;			// スキルの投げ着地
		protected static readonly float SKILL_THROWING_POWER		= 500f;			// スキルの投げ力
		/// <summary>
		/// Added to the skill power in CalcDamage, not multiplied into it.
		/// </summary>
		protected static readonly float MAGNIFICATION_CRITICAL		= 0.5f;			// クリティカル倍率
		/// <summary>
		/// GetAttributeRevise adds these to 1, so the multipliers come out as 1.5, 0.8 and 1.25
		/// before the revise point is applied.
		/// </summary>
		protected static readonly float MAGNIFICATION_ATTRIBUTE_ADVANTAGE = 0.5f;	// 属性優位倍率
		protected static readonly float MAGNIFICATION_ATTRIBUTE_DISADVANTAGE = -0.2f;// 属性不利倍率
		protected static readonly float MAGNIFICATION_ATTRIBUTE_ALL_ATTACK = 0.25f;	// 全属性特効倍率
		protected static readonly int HP_GAUGE_TIME_HIDE			= 90;			// HPゲージを隠すまでの時間
		protected static readonly float HP_GAUGE_POSITION_OFFSET_Y	= 20f;			// HPゲージの位置Y
		protected static readonly int HP_GAUGE_TIME_SCALE			= 10;			// HPゲージの大きさ変更時間
		protected static readonly int CAMERA_FOCUS_TIME				= 5;			// カメラのフォーカス時間
		protected static readonly int RECOVERY_DELAY_TIME			= 10;			// 復活を開始するまでの遅延時間
		protected static readonly int DEFEAT_MOVE_TIME				= 10;			// 撃破の時間
		protected static readonly float DEFEAT_WIDTH				= 300f;			// 撃破の横幅
		protected static readonly float DEFEAT_HEIGHT				= 300f;			// 撃破の縦幅
		protected static readonly float DEFEAT_ROTATION				= 30f;			// 撃破の回転角度
		protected static readonly float JUMP_HEIGHT					= 200f;			// ジャンプの高さ
		protected static readonly float COLLIDER_DEPTH				= 20f;			// あたり判定の奥行き
		protected static readonly float CAMERA_MAGNIFICATION_MIN	= 1.5f;			// カメラ拡大の最小
		/// <summary>
		/// Starting strengths for the camera shake; OnUpdate multiplies the strength by 0.8 after
		/// every three shake steps.
		/// </summary>
		protected static readonly float CAMERA_SHAKE_STRENGTH_LARGE = 20f;			// カメラを揺らす強さ・大
		protected static readonly float CAMERA_SHAKE_STRENGTH_SMALL = 8f;			// カメラを揺らす強さ・小
		protected static readonly string PARAM_NAME_ATTACK_THROW	= "attack_throw";// 投げ攻撃

		// ダメージエフェクトのクラス
		protected class DamageEffectData
		{
			public AnimationSprite animationSprite					= null;			// アニメーションスプライト
			/// <summary>
			/// Counts updates after the Open animation has stopped; OnUpdate removes the sprite
			/// once the count passes 10.
			/// </summary>
			public int time											= 0;			// 時間
		}

		// 攻撃タイプのクラス
		public class SkillTargetType
		{
			/// <summary>
			/// Both values are kept in CryptInt and are read and written only through the
			/// properties below.
			/// </summary>
			private CryptInt f_type									= new CryptInt();// タイプ
			private CryptInt f_apMagnification						= new CryptInt();// APの倍率

			public Define.TargetType type
			{
				get { return (Define.TargetType)f_type.value; }
				set { f_type.value = (int)value; }
			}
			public int apMagnification
			{
				get { return f_apMagnification.value; }
				set { f_apMagnification.value = value; }
			}
		}

		// 初期化
		public override void OnAwake()
		{
			// オブジェクト名を変更
			base.OnAwake();
			SetName("BaseCharacter");
			// ダメージ
			NumberSprite numberSprite = graphic.AddSprite(typeof(NumberSprite), null) as NumberSprite;
			// Seeds the pool with one hidden damage counter; PlayNumberSprite adds more on demand.
			numberSprite.SetData("MenuPrefabs/game/game_damage_counter");
			numberSprite.Hide();
			f_damageNumberSprites.Add(numberSprite);
			// 影
			f_shadowSprite = graphic.AddSprite(typeof(AnimationSprite), null) as AnimationSprite;
			// The shadow is parented, placed and shown later by CreateSprite.
			f_shadowSprite.SetData("AnimPrefabs/game/eff_shadow");
			f_shadowSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
			f_shadowSprite.Hide();
			// エフェクト
			for (int i = 0; i < f_effectSprites.Length; ++i)
			{
				f_effectSprites[i] = graphic.AddSprite(typeof(AnimationSprite), null) as AnimationSprite;
			}
			// HPゲージ
			f_hitPointSprite = graphic.AddMenuSprite(typeof(MenuSprite), null);
			// 明転の基礎
			if (f_baseSprite == null)
			{
				// Created only by the first character to wake and kept in a static field, so later
				// characters reuse it. SetData(1, 1) gives a unit plane that ShowBase resizes.
				f_baseSprite = graphic.AddSprite(typeof(PlaneSprite), Work.game) as PlaneSprite;
				f_baseSprite.SetData(1, 1);
				f_baseSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
				f_baseSprite.Hide();
			}
			// 高速線
			if (f_speedLineSprite == null)
			{
				// The shared speed-line effect is created once in the same way.
				f_speedLineSprite = graphic.AddMenuSprite(typeof(SpeedLineSprite), Work.game) as SpeedLineSprite;
				f_speedLineSprite.SetData("MenuPrefabs/game/eff_line1");
				f_speedLineSprite.Hide();
			}
			// 撃破のエフェクト
			f_effectSprites[EFFECT_DEFEAT].SetData("AnimPrefabs/game/eff_lose");
			// Each effect is loaded and hidden here, then only positioned and shown when its event
			// happens in _Defeat or _Recovery.
			f_effectSprites[EFFECT_DEFEAT].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
			f_effectSprites[EFFECT_DEFEAT].Hide();
			// 復活のスモーク
			f_effectSprites[EFFECT_RECOVERY].SetData("AnimPrefabs/game/eff_smoke3");
			f_effectSprites[EFFECT_RECOVERY].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
			f_effectSprites[EFFECT_RECOVERY].Hide();
			// スモーク
			f_effectSprites[EFFECT_SMOKE].SetData("AnimPrefabs/game/eff_damage_smoke_upper1");
			f_effectSprites[EFFECT_SMOKE].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
			f_effectSprites[EFFECT_SMOKE].Hide();
		}

		// 更新
		public override void OnUpdate()
		{
			// フェイズごとの処理
			base.OnUpdate();
			// Handlers do their one-time setup when GetPhaseTime is 0 and use later values to time
			// their steps.
			switch (GetPhase())
			{
			case PHASE_RUN:				_Run();					break;
			case PHASE_JUMP:			_Jump();				break;
			case PHASE_CAMERA_FOCUS:	_CameraFocus();			break;
			case PHASE_ATTACK:			_Attack();				break;
			case PHASE_DEFEAT:			_Defeat();				break;
			case PHASE_CUTIN:			_Cutin();				break;
			case PHASE_CUTIN_JUMP:		_CutinJump();			break;
			case PHASE_CUTIN_SHOT:		_CutinShot();			break;
			case PHASE_SKILL:			_Skill();				break;
			case PHASE_COMBINATION_SKILL:_CombinationSkill();	break;
			case PHASE_RECOVERY:		_Recovery();			break;
			case PHASE_LOAD:			_Load();				break;
			}
			// ダメージの状態
			if (f_damageEffects.Count > 0)
			{
				// 無効なアニメのデータは削除
				f_damageEffects.RemoveAll(x => x == null);
				// Entries whose sprite compares equal to null leave the list here. IsIdle and
				// IsDamageEffectPlaying stay busy until the list is empty.
				f_damageEffects.RemoveAll(x => (x.animationSprite == null));
				foreach (DamageEffectData effect in f_damageEffects)
				{
					if (effect.animationSprite.IsAnimating(Menu.ANIMATION_OPEN_HASH) == false)
					{
						// The post-increment makes the check see the old count. The sprite is
						// therefore removed on the twelfth update that finds its Open animation
						// stopped.
						if (effect.time++ > 10)
						{
							graphic.RemoveSprite(effect.animationSprite);
						}
					}
				}
			}
			// カメラを揺らす
			if (Time.timeScale == 1f)
			{
				// The shake and the gauge wobble only advance at normal time scale; any other
				// scale freezes them at their current offset.
				if (f_cameraShakeCount >= 0)
				{
					// Three-step pattern: up by the full strength, then half down toward the
					// damage side, then half down toward the other side. Example with strength 8
					// and damage direction Right: (0, 8), (4, -4), (-4, -4).
					int mod = f_cameraShakeCount % 3;
					float x = 0f;
					float y = 0f;
					if (mod == 0)
					{
						x = 0f;
						y = 1f;
					}
					else if (mod == 1)
					{
						x = 0.5f * (f_damageDirection == Direction.Right? 1: -1);
						y = -0.5f;
					}
					else
					{
						x = 0.5f * (f_damageDirection == Direction.Right? -1: 1);
						y = -0.5f;
					}
					x *= f_cameraShakeStrength;
					y *= f_cameraShakeStrength;
					Work.game.GetStage().SetBGOffsetFromSaved(x, y);
					if (mod == 2)
					{
						// The strength is static, so all characters share it, and it decays by 0.8
						// after each triple. After the eight decays between counts 2 and 23, a
						// large shake of 20 is down to about 3.4.
						f_cameraShakeStrength *= 0.8f;
					}
					// 終了
					if (f_cameraShakeCount >= 24)
					{
						// Count 24 ends the shake after 25 counted updates from 0. The background
						// offset is then cleared and the count returns to -1.
						Work.game.GetStage().SetBGOffsetFromSaved(0f, 0f);
						f_cameraShakeCount = -1;
					}
					else
					{
						++f_cameraShakeCount;
					}
				}
				// HPゲージを揺らす
				if (f_hitPointGaugeAngle >= 0)
				{
					// The wobble runs 16 updates as the angle climbs by 90 from 0 to 1440. Each
					// update offsets the gauge vertically by Mathf.Sin(angle) times -5.
					f_hitPointGaugeAngle = f_hitPointGaugeAngle + 90;
					float offsetY = Mathf.Sin(f_hitPointGaugeAngle) * -5f;
					f_hitPointSprite.SetPositionOffset(0f, offsetY, 0f);
					if (f_hitPointGaugeAngle >= 1440)
					{
						f_hitPointGaugeAngle = -1;
						f_hitPointSprite.SetPositionOffset(0f, 0f, 0f);
					}
				}
			}
		}

		// 一時停止
		public override void OnPause(bool paused)
		{
			// 移動中
			if (GetPhase() == PHASE_RUN)
			{
				// 中断
				if (paused)
				{
					// The run SE loops on channel G, so pausing mid-run stops it and resuming
					// restarts it. Other phases leave channel G alone.
					sound.effect.Stop(Sound.Effect.Channel.G, 0f, SoundObject.FadeMode.OutStop);
				}
				// 再生
				else
				{
					sound.effect.Play(Constant.SE_RUN, 0f, true, 0, 1f, 1f, 0f, Sound.Effect.Channel.G);
				}
			}
		}

		// 移動
		protected virtual void _Run()
		{
			// 開始
			if (GetPhaseTime() == 0)
			{
				// One-time setup: the looped run SE starts, and physics, collider and HP gauge are
				// switched off. The sprite then moves linearly to f_targetPosition over
				// f_targetMoveTime.
				sound.effect.Play(Constant.SE_RUN, 0f, true, 0, 1f, 1f, 0f, Sound.Effect.Channel.G);
				DisablePhysics();
				DisableCollider();
				f_hitPointSprite.Hide();
				// Cancelling first keeps an earlier move from fighting this one.
				f_sprite.CancelMovePosition();
				f_sprite.MovePosition(f_targetPosition,
					f_targetMoveTime, Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None, 0);
				PlayMotion(MotionType.Run, true);
			}
			// 終了
			else if (f_sprite.IsPositionMoving() == false)
			{
				// Completion comes from the sprite's move finishing, not from elapsed time.
				sound.effect.Stop(Sound.Effect.Channel.G, 0f, SoundObject.FadeMode.OutStop);
				EnableCollider();
				Idle();
			}
		}

		// ジャンプ
		protected virtual void _Jump()
		{
			// 開始
			if (GetPhaseTime() == 0)
			{
				DisablePhysics();
				DisableCollider();
				f_hitPointSprite.Hide();
				// A hidden sprite skips the arc and snaps straight to the target.
				if (f_sprite.IsShown() == true)
				{
					if (f_forceDirection != Direction.None)
					{
						SetDirection(f_forceDirection);
					}
					// スキル投げジャンプ
					if (f_skillMode == true)
					{
						// Skill jumps turn the target into a displacement from the current sprite
						// position. The arc is drawn with position offsets below and committed at
						// the end.
						f_targetPosition.x -= f_sprite.GetPosition().x;
						f_targetPosition.y -= f_sprite.GetPosition().y;
					}
					// 通常ジャンプ
					else
					{
						// Normal jumps give the sprite a two-point path: an apex JUMP_HEIGHT above
						// the target at the horizontal midpoint, then the landing point. Example
						// from x 0 to target (400, 0): apex (200, 200), then (400, 0), eased with
						// OutSine after f_delayTime.
						Vector3 position = f_sprite.GetPosition();
						Vector3[] setPositions = new Vector3[2];
						setPositions[0].Set(
							f_targetPosition.x - (f_targetPosition.x - position.x) / 2f,
							f_targetPosition.y + JUMP_HEIGHT, f_targetPosition.z);
						setPositions[1].Set(
							f_targetPosition.x, f_targetPosition.y, f_targetPosition.z);
						f_sprite.MovePositions(setPositions,
							f_targetMoveTime, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None, f_delayTime, false);
					}
					// 影
					f_shadowSprite.SetScale(0f, 0f, 1f);
				}
				else
				{
					// On the snapping path the phase ends during the time-0 update, so the code
					// below never runs for it.
					f_sprite.SetPosition(f_targetPosition);
					EnableCollider();
					if (f_phaseReturned == true)
					{
						ReturnLast();
					}
					else
					{
						Idle();
					}
					return;
				}
			}
			// Skill jumps do not move before f_delayTime; normal jumps rely on the delay already
			// given to MovePositions.
			if (GetPhaseTime() >= f_delayTime)
			{
				bool setPosition = false;
				// スキルジャンプ
				if (f_skillMode == true)
				{
					// 移動
					float rate = (float)(GetPhaseTime() - f_delayTime) / (float)f_targetMoveTime;
					// Horizontal ease-out: x = dx * rate * (2 - rate). At rate 0.5 the sprite has
					// covered 0.75 of dx, and at rate 1 all of it.
					float x = -f_targetPosition.x * rate * (rate - 2f);
					// 180 / f_targetMoveTime is integer division. With time 10 the sine argument
					// steps by 18 and ends at 180; with time 7 it steps by 25 and ends at 175.
					float y = Mathf.Sin((GetPhaseTime() - f_delayTime) * (180 / f_targetMoveTime)) * JUMP_HEIGHT;
					f_sprite.SetPositionOffset(x, y, 0f);
					//動作終了
					if (GetPhaseTime() >= (f_targetMoveTime + f_delayTime))
					{
						setPosition = true;
					}
				}
				// 通常ジャンプ
				else if (f_sprite.IsPositionMoving() == false)
				{
					setPosition = true;
				}
				// 移動終了
				if (setPosition == true)
				{
					// スキルジャンプ
					if (f_skillMode == true)
					{
						// Adds the displacement to the sprite's unchanged base position and clears
						// the offset, so the final point is start plus displacement.
						f_sprite.SetPosition(f_targetPosition.x + f_sprite.GetPosition().x, f_targetPosition.y + f_sprite.GetPosition().y, f_targetPosition.z);
						f_sprite.SetPositionOffset(0f, 0f, 0f);
					}
					EnableCollider();
					if (f_phaseReturned == true)
					{
						// The ReturnLast branch neither rescales the shadow nor returns early, so
						// the motion checks below still run on this update.
						ReturnLast();
					}
					else
					{
						// 影
						f_shadowSprite.MoveScale(1f, 1f, 1f, (int)(f_targetMoveTime * 0.1f), Mathf.InterpolationMode.Sub);
						// The shadow grows back over a tenth of the move time, 1 update for the
						// default 10, while the character goes idle.
						Idle();
						return;
					}
				}
			}
			// モーション設定
			if (GetPhaseTime() == f_delayTime)
			{
				// JumpBegin plays once when movement starts and JumpEnd loops from the halfway
				// point. With time 10 and no delay those are updates 0 and 5.
				PlayMotion(MotionType.JumpBegin, false);
			}
			if (GetPhaseTime() == (f_targetMoveTime / 2 + f_delayTime))
			{
				PlayMotion(MotionType.JumpEnd, true);
			}
		}

		// カメラフォーカス
		protected virtual void _CameraFocus()
		{
		}

		// 攻撃
		protected virtual void _Attack()
		{
		}

		// 撃破
		protected virtual void _Defeat()
		{
			// Start of the knockout: a one-shot Damage1 plays, physics stops, the collider becomes
			// a trigger and the HP gauge is disabled.
			if (GetPhaseTime() == 0)
			{
				PlayMotion(MotionType.Damage1, loop:false);
				DisablePhysics();
				SetTrigger(true);
				DisableHitPointGauge();
				// 画面内に居たら演出
				Camera stageCamera = Work.game.GetStage().GetStageCamera();
				UnityEngine.Camera unityCamera = stageCamera.GetCameraOfUnityEngine();
				// カメラの位置を保存
				f_hitPointCameraPosition = stageCamera.GetPosition();
				// 位置の計算
				Vector3 position = unityCamera.WorldToViewportPoint(GetPosition());
				// The on-screen test uses the viewport with a 10% margin on each side. An
				// off-screen character skips the fly-off and is hidden at once.
				if (position.x > -0.1f && position.x < 1.1f && position.y > -0.1f && position.y < 1.1f)
				{
					f_defeatAngle = 0;
					f_targetMoveTime = DEFEAT_MOVE_TIME;
					// Fly-off distance is 300 away from the hit side plus a random multiple of 20
					// from -100 to 100, since the int Range excludes 6. The height is likewise 200
					// to 400.
					f_targetPosition.x = ((f_damageDirection == Direction.Right? 1: -1) * DEFEAT_WIDTH) + (UnityEngine.Random.Range(-5, 6) * 20);
					f_targetPosition.y = DEFEAT_HEIGHT + (UnityEngine.Random.Range(-5, 6) * 20);
					// The tilt goes against the fly direction. For an exact GameCharacter the
					// rotation targets the child named after the rigidbody's object.
					f_sprite.SetRotation(0f, 0f, ((f_damageDirection == Direction.Right? -1: 1) * DEFEAT_ROTATION), GetType() == typeof(GameCharacter)? f_rigidbody.gameObject.name: null);
					// 影を隠す処理
					f_shadowSprite.Hide();
				}
				else
				{
					Hide();
					Idle();
				}
			}
			else if (f_defeatAngle < 90)
			{
				// On each update x eases out over DEFEAT_MOVE_TIME, and y follows Mathf.Sin of an
				// angle raised by 8. The angle reaches 96 on the twelfth update, where rate is 1.2
				// and x has covered 0.96 of the distance.
				float rate = (float)GetPhaseTime() / (float)f_targetMoveTime;
				float x = -f_targetPosition.x * rate * (rate - 2f);
				float y = Mathf.Sin(f_defeatAngle += 8) * f_targetPosition.y;
				f_sprite.SetPositionOffset(x, y, -1f);
				if (f_defeatAngle >= 90)
				{
					// スモークを再生
					f_effectSprites[EFFECT_SMOKE].Show();
					// The smoke is placed at the rigidbody position, which the sprite offsets
					// never moved. The sprite is then reset, hidden and set idle.
					f_effectSprites[EFFECT_SMOKE].SetPosition(GetPosition().x, GetPosition().y, LAYER_DAMAGE_EFFECT);
					f_effectSprites[EFFECT_SMOKE].PlayAnimation("Open");
					f_sprite.SetPositionOffset(0f, 0f, 0f);
					f_sprite.SetRotation(0f, 0f, 0f, GetType() == typeof(GameCharacter)? f_rigidbody.gameObject.name: null);
					Hide();
					Idle();
				}
			}
		}

		// カットイン
		protected virtual void _Cutin()
		{
		}

		// カットインジャンプ
		protected virtual void _CutinJump()
		{
			// 開始
			if (GetPhaseTime() == 0)
			{
				// Moves the current position into the offset and zeroes the position, so the arc
				// is computed from the start point kept in the offset.
				f_sprite.SetPositionOffset(f_sprite.GetPosition());
				f_sprite.SetPosition(0f, 0f, 0f);
			}
			// 移動
			float rate = (float)GetPhaseTime() / (float)f_targetMoveTime;
			// Same ease-out as the skill jump. The height uses
			// SkillCutin.MOTION_MELEE_ADD_Y_POSITION with the same integer step of 180 /
			// f_targetMoveTime.
			float x = -(f_targetPosition.x - f_sprite.GetPositionOffset().x) * rate * (rate - 2f);
			float y = Mathf.Sin(GetPhaseTime() * (180 / f_targetMoveTime)) * SkillCutin.MOTION_MELEE_ADD_Y_POSITION;
			f_sprite.SetPosition(x, y, f_sprite.GetPositionOffset().z);
			// 移動終了
			if (GetPhaseTime() >= f_targetMoveTime)
			{
				// Lands exactly on f_targetPosition and returns to the phase that was active
				// before MovePositions redirected here.
				f_sprite.SetPosition(f_targetPosition);
				f_sprite.SetPositionOffset(0f, 0f, 0f);
				ReturnLast();
			}
		}

		// カットイン射撃
		protected virtual void _CutinShot()
		{
		}

		// スキル
		protected virtual void _Skill()
		{
		}

		// 複合スキル
		protected virtual void _CombinationSkill()
		{
			// 開始
			if (GetPhaseTime() == 0)
			{
				// Through the PausePhysics override below, this also pauses the motion.
				PausePhysics(true);
			}
		}

		// 復活
		protected virtual void _Recovery()
		{
			// エフェクトを再生
			if (GetPhaseTime() == f_delayTime)
			{
				// At f_delayTime the idle motion starts. With effects on, the smoke is placed at z
				// LAYER_SKILL_EFFECT + 8 (-9) and the restart SE plays on channel F.
				PlayMotion(MotionType.Idle, true);
				if (f_effectPlayed == true)
				{
					Vector3 position = GetPosition();
					// スモークを再生
					f_effectSprites[EFFECT_RECOVERY].Show();
					f_effectSprites[EFFECT_RECOVERY].SetPosition(
						position.x, position.y,
						LAYER_SKILL_EFFECT + 8f);
					f_effectSprites[EFFECT_RECOVERY].PlayAnimation("Open");
					sound.effect.Play(Constant.SE_RESTART, 0f, false, 0, 1f, 1f, 0f, Sound.Effect.Channel.F);
				}
			}
			// 剛体の位置を戻す
			f_rigidbody.transform.localPosition = Vector3.zero;
			// エフェクトを再生した場合
			if (f_effectPlayed == true && GetPhaseTime() == f_delayTime + RECOVERY_DELAY_TIME
			 || f_effectPlayed == false && GetPhaseTime() == f_delayTime)
			{
				// 武器非表示
				f_sprite.Hide("weapon");
				// Reveal step, at delay + RECOVERY_DELAY_TIME with smoke or right at the delay
				// without it. The weapons are hidden, the gauge is set without animation and kept
				// hidden, and the character is shown.
				f_sprite.Hide("weapon_sub");
				// HPゲージ
				ReflectHitPointGauge(false);
				f_hitPointSprite.Hide();
				Show();
			}
			// エフェクト後
			else if (f_effectPlayed == true && GetPhaseTime() >= f_delayTime + RECOVERY_DELAY_TIME
				  || f_effectPlayed == false && GetPhaseTime() >= f_delayTime)
			{
				// 再生中
				if (f_effectPlayed == true)
				{
					// 終了
					if (f_effectSprites[EFFECT_RECOVERY].IsAnimating() == false)
					{
						// With smoke, the recovery ends when the smoke animation stops.
						f_effectSprites[EFFECT_RECOVERY].Hide();
						Idle();
					}
				}
				// 非再生時
				else
				{
					// Without smoke the character blinks on an 8-update cycle after the delay. It
					// is hidden at 4, 12 and 20 and shown at 8, 16 and 24, and it is set idle on
					// the show at 24.
					int offsetTime = (GetPhaseTime() - f_delayTime) % 8;
					// 表示
					if (offsetTime == 0)
					{
						Show();
						if (GetPhaseTime() - f_delayTime >= 24)
						{
							Idle();
						}
					}
					// 非表示
					else if (offsetTime == 4)
					{
						Hide();
					}
				}
			}
		}

		// ロード
		protected virtual void _Load()
		{
		}

		// スプライトを作成する
		protected override void CreateSprite()
		{
			// キャラクタIDの取得
			string str = f_ID.ToString();
			// Parses the first five characters of f_ID's text, so 1234501 gives 12345. f_ID must
			// print at least five digits, or Substring and Parse throw.
			f_characterID = int.Parse(str.Substring(0, 5));

			// 回転と位置を固定する
			f_rigidbody.constraints = RigidbodyConstraints.FreezePositionZ
									| RigidbodyConstraints.FreezeRotationX
									| RigidbodyConstraints.FreezeRotationY
									| RigidbodyConstraints.FreezeRotationZ;
			// 衝突判定の大きさ
			f_halfCollideSize = f_rigidbody.collider.bounds.extents;
			// 各オブジェ
			f_transformObject = f_sprite.GetGameObject("transform");
			// Child objects are looked up by fixed names. The collider extents above are read only
			// here, so later size changes do not reach f_halfCollideSize.
			f_weaponObject = f_sprite.GetGameObject("weapon");
			// 影のデータ
			f_shadowSprite.SetParentGameObject(f_sprite.gameObject);
			// The shadow becomes a child of the character sprite, at its origin.
			f_shadowSprite.SetPosition(0f, 0f, 0f);
			f_shadowSprite.Show();
			// 武器情報
			if (f_weaponInfo != null)
			{
				// When weapon data is present, it overrides the default melee attack type.
				f_attackType = f_weaponInfo.attackType;
			}
			// 物理演算を止める
			DisablePhysics();
			// 最初の設定
			Idle();
		}

		// 進行方向
		protected virtual void SetDirection(Direction direction)
		{
			f_direction = direction;
			if (f_rigidbody != null)
			{
				Vector3 scale = f_rigidbody.transform.localScale;
				// Sets scale.x to exactly 1 or -1, dropping any other magnitude. Without a
				// rigidbody only the field changes.
				scale.x = (direction == Direction.Right? 1: -1);
				f_rigidbody.transform.localScale = scale;
			}
		}

		// ステージカメラを移動する
		protected void MoveStageCamera(Vector3 position, float magnification, int time = 0,
			Mathf.InterpolationMode interpolationMode = Mathf.InterpolationMode.Linear, bool reposition = true)
		{
			// 補正する
			if (reposition == true)
			{
				// By default the camera keeps y at 0 and follows only x.
				position.y = 0f;
			}
			Work.game.GetStage().MoveCamera(position, magnification, time, interpolationMode);
		}

		// ステージカメラをフォーカスする
		protected void FocusStageCamera(Vector3 position, int time = 0, float forceMagnification = 0f, bool reposition = true)
		{
			float magnification = 0f;
			if (forceMagnification == 0f)
			{
				Vector3 localPosition = Work.game.GetStage().GetStageConstruct().GetParentObject().transform.localPosition;
				// Auto zoom grows with height above the stage parent: height / camera rect height
				// + 1. A point 300 above on a 600-high rect gives 1.5, and the result never drops
				// below f_defaultCameraMagnification; a nonzero forceMagnification skips this.
				float height = position.y - localPosition.y;
				magnification = (height / Work.game.GetStage().GetStageCamera().GetRect().height) + 1f;
				if (magnification < f_defaultCameraMagnification)
				{
					magnification = f_defaultCameraMagnification;
				}
			}
			else
			{
				magnification = forceMagnification;
			}
			// 補正する
			if (reposition == true)
			{
				position.y = 0f;
			}
			Work.game.GetStage().MoveCamera(position, magnification, time, Mathf.InterpolationMode.Linear);
		}

		// HPを足す
		protected virtual void AddHitPoint(int hitPoint)
		{
			// Negative values subtract and nothing clamps to the maximum. The gauge jumps to the
			// new ratio without animating.
			f_hitPoint += hitPoint;
			ReflectHitPointGauge(false);
		}

		// HPゲージの位置を更新する
		public virtual void UpdateHitPointGaugePosition()
		{
			Stage stage = Work.game.GetStage();
			// 位置を保存
			f_hitPointCameraPosition = stage.GetStageCamera().GetPosition();
			f_lastCameraMagnification = stage.GetMagnification();
			f_hitPointGaugeTime = 0;
			// ゲージ表示位置を算出
			Vector3 position = GetPosition();
			// The gauge is anchored 20 below the rigidbody position and projected from the stage
			// camera into the UI camera's space, as the damage numbers are.
			position.y -= HP_GAUGE_POSITION_OFFSET_Y;
			Vector3 screenPosition = stage.GetStageCamera().GetCameraOfUnityEngine().WorldToScreenPoint(position);
			Vector3 worldPosition = Work.cameras[0].GetCameraOfUnityEngine().ScreenToWorldPoint(screenPosition);
			// メニュースプライトに設定
			f_hitPointSprite.SetPosition(worldPosition);
			f_hitPointSprite.SetDepth(DEPTH_HP_GAUGE);
			f_hitPointSprite.Show();
		}

		// HPゲージの表示位置更新が必要か
		protected virtual bool IsNeedHitPointGaugeUpdatePosition()
		{
			Stage stage = Work.game.GetStage();
			return (f_hitPointCameraPosition != stage.GetStageCamera().GetPosition()
				 || f_lastCameraMagnification != stage.GetMagnification());
		}

		// BaseCharacterクラスを検索する
		protected BaseCharacter SearchBaseCharacter(GameObject gameObject, string prefixName, bool weaponChecked = true)
		{
			if (gameObject == null)
			{
				return null;
			}
			// Name filter: with no prefix, any object whose name starts with the GameCharacter or
			// Enemy prefix matches; with a prefix, only that prefix does.
			if ((string.IsNullOrEmpty(prefixName) == true
			  && (gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) == true
			   || gameObject.name.StartsWith(Enemy.PREFIX_NAME) == true))
			 || (string.IsNullOrEmpty(prefixName) == false
			  && gameObject.name.StartsWith(prefixName) == true))
			{
				GameObject parentGameObject = null;
				GraphicObject graphicObject = null;
				// With weaponChecked the direct parent is tried first. Without it, objects with
				// weapon in their name are rejected.
				if (weaponChecked == true)
				{
					parentGameObject = gameObject.transform.parent.gameObject;
					graphicObject = parentGameObject.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
				}
				else if (gameObject.name.IndexOf(WEAPON_NAME) >= 0)
				{
					return null;
				}
				// Next come the grandparent, then the fourth ancestor; the object needs that many
				// ancestors for each level tried.
				if (graphicObject == null)
				{
					parentGameObject = gameObject.transform.parent.parent.gameObject;
					graphicObject = parentGameObject.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
					if (graphicObject == null)
					{
						parentGameObject = gameObject.transform.parent.parent.parent.parent.gameObject;
						graphicObject = parentGameObject.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
					}
				}
				if (graphicObject != null)
				{
					// Returns the owner of the first GraphicObject found, or null when that owner
					// is not a BaseCharacter.
					return graphicObject.GetOwner() as BaseCharacter;
				}
			}
			return null;
		}

		// GameWeaponSpriteクラスを検索する
		protected GameWeaponSprite SearchWeaponSprite(GameObject gameObject)
		{
			// Expects a non-null object. A name containing weapon means its parent holds the
			// GameWeaponSprite; otherwise the result is null.
			if (gameObject.name.IndexOf(WEAPON_NAME) >= 0)
			{
				GameObject parentGameObject = gameObject.transform.parent.gameObject;
				GraphicObject graphicObject = parentGameObject.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
				return graphicObject as GameWeaponSprite;
			}
			return null;
		}

		// GimmickObjectクラスを検索する
		public GimmickObject SearchGimmickObject(GameObject gameObject)
		{
			// Checks the object and then up to three ancestors, stopping at the first
			// GimmickObject. A null input or a missing parent gives null.
			if (gameObject != null)
			{
				GimmickObject gimmickObject = null;
				if ((gimmickObject = gameObject.GetComponent<GimmickObject>()) != null)
				{
					return gimmickObject;
				}
				if (gameObject.transform.parent != null)
				{
					if ((gimmickObject = gameObject.transform.parent.gameObject.GetComponent<GimmickObject>()) != null)
					{
						return gimmickObject;
					}
					if (gameObject.transform.parent.parent != null)
					{
						if ((gimmickObject = gameObject.transform.parent.parent.gameObject.GetComponent<GimmickObject>()) != null)
						{
							return gimmickObject;
						}
						if (gameObject.transform.parent.parent.parent != null)
						{
							if ((gimmickObject = gameObject.transform.parent.parent.parent.gameObject.GetComponent<GimmickObject>()) != null)
							{
								return gimmickObject;
							}
						}
					}
				}
			}
			return null;
		}

		// スキルのエフェクトスプライトの設定
		protected virtual void SetSkillEffectSprite(int index, ActiveSkillInfo skillInfo, int skillEffectNumber, Define.BodyType bodyType, int effectIndex = 0, string animationName = "Open")
		{
			// Builds the prefab path from the skill's prefix and type number. Example: type number
			// 3, skillEffectNumber 2 and body type index 1 give prefix + 4 + 02, and if that
			// prefab is absent the 01 body version is used; a type number of -1 uses the prefix
			// alone.
			string setName = "AnimPrefabs/" + skillInfo.effectPrefixPaths[effectIndex];
			// 例外としてnumberがない場合
			if (skillInfo.effectTypeNumbers[effectIndex] == -1)
			{
				f_skillEffectSprites[index].SetData(setName);
			}
			else
			{
				// A skillEffectNumber of 0 or less counts as 1, adding nothing.
				setName += (skillInfo.effectTypeNumbers[effectIndex] + (skillEffectNumber <= 0? 0: skillEffectNumber - 1));
				string number = string.Format("{0:D2}", (int)bodyType + 1);
				RsPrefab rsPrefab = resource.GetRsPrefab(setName + number);
				if (rsPrefab == null || rsPrefab.GetGameObject() == null)
				{
					f_skillEffectSprites[index].SetData(setName + "01");	// 体格バージョンが無い
				}
				else
				{
					f_skillEffectSprites[index].SetData(setName + number);
				}
			}
			f_skillEffectSprites[index].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
			// The sprite at index must already exist in f_skillEffectSprites.
			f_skillEffectSprites[index].PlayAnimation(animationName);
		}
		// スキルのエフェクトスプライトを削除
		protected virtual void DeleteSkillEffectSprite()
		{
			// A second call finds the array null and does nothing.
			if (f_skillEffectSprites != null)
			{
				for (int i = 0; i < f_skillEffectSprites.Length; ++i)
				{
					graphic.RemoveSprite(f_skillEffectSprites[i]);
				}
				f_skillEffectSprites = null;
			}
		}

		// 背景
		protected void ShowBase(float layer, float alpha = 0.5f, float offsetSizeX = 0, float offsetSizeY = 0)
		{
			UnityEngine.Camera stageCamera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
			// The stage camera's viewport corners (0,0) and (1,1) give the visible size. The plane
			// is enlarged by the offsets, centred between the corners at the given z and tinted
			// black with the given alpha.
			Vector3 right = stageCamera.ViewportToWorldPoint(Vector2.one);
			Vector3 left = stageCamera.ViewportToWorldPoint(Vector2.zero);
			Vector3 size = right - left;
			f_baseSprite.DisableAutoAdjustScale();
			f_baseSprite.SetSize(size.x + offsetSizeX, size.y + offsetSizeY);
			f_baseSprite.SetPosition(left.x + (size.x * 0.5f), left.y + (size.y * 0.5f), layer);
			f_baseSprite.SetColor(Color.black);
			f_baseSprite.SetAlpha(alpha);
			f_baseSprite.Show();
		}

		// 背景を隠す
		protected void HideBase()
		{
			f_baseSprite.Hide();
		}

		// ダメージを与える
		protected bool Damage(int damagePoint, GameObject attackObject, bool critically, bool skill, string soundName = null)
		{
			// When damage is disabled, or the same attack object already hit, nothing happens and
			// the result only says whether HP is already 0 or less. A null attack object is never
			// recorded, so it hits every time.
			if (f_damageEnabled == true)
			{
				if (attackObject == null || ExistsAttackObject(attackObject) == false)
				{
					if (attackObject != null)
					{
						f_attackObjects.Add(attackObject);
					}
					// Total damage counts the full hit, even when it exceeds the remaining HP.
					f_totalDamagePoint += damagePoint;
					f_hitPoint -= damagePoint;
					// Across all characters, only the first damage SE since ResetSEPlay is heard.
					PlayDamageSE(soundName);
					// カメラの揺れをリセット
					if (f_hitPoint <= 0 || critically == true)
					{
						// プレイヤーの揺れをリセット
						GameCharacter[] characters = Work.game.GetCharacters();
						// A lethal or critical hit takes over the screen shake. Every other player
						// character and every enemy has its count cleared before this one restarts
						// at 0.
						List<Enemy> enemies = Work.game.GetEnemies();
						for (int i = 0; i < characters.Length; ++i)
						{
							if (characters[i] != this)
							{
								characters[i].ResetCameraShakeCount();
							}
						}
						// 敵の揺れをリセット
						for (int i = 0; i < enemies.Count; ++i)
						{
							if (enemies[i] != null)
							{
								enemies[i].ResetCameraShakeCount();
							}
						}
						// 揺らす
						f_cameraShakeCount = 0;
					}
					if (critically == true)
					{
						f_speedLineSprite.Open(SpeedLineSprite.CloseOption.Auto);
					}
					// Only lethal or critical hits set the count to 0 above, so a strength is
					// chosen only for those. A skill hit alone does not shake; it raises the
					// strength to large only together with one of them.
					if (f_cameraShakeCount == 0)
					{
						if (critically == true || skill == true)
						{
							f_cameraShakeStrength = CAMERA_SHAKE_STRENGTH_LARGE;
						}
						else
						{
							f_cameraShakeStrength = CAMERA_SHAKE_STRENGTH_SMALL;
						}
					}
					// ギミックオブジェの攻撃
					if (attackObject == null)
					{
						// Without an attack object, the knockback side is simply opposite the
						// facing.
						f_damageDirection = (f_direction == Direction.Right? Direction.Left: Direction.Right);
					}
					// ノックバック
					else
					{
						Vector3 attackPosition = attackObject.transform.position;
						// Otherwise the character is pushed away from the attacker: an attacker on
						// the left means Right.
						if (attackPosition.x < GetPosition().x)
						{
							f_damageDirection = Direction.Right;
						}
						else
						{
							f_damageDirection = Direction.Left;
						}
					}
					// HP判定
					if (f_hitPoint <= 0)
					{
						// 踏ん張り判定
						if (f_holdOutCount-- <= 0)
						{
							// The test is a post-decrement. With a count of 0 the character falls
							// and the count becomes -1; with 2 it survives at 1 HP and 1 remains.
							// Falling records the turn, disables the collider, enters PHASE_DEFEAT
							// and returns true.
							f_numFaintTurn = Work.game.GetNumOfTotalTurn();
							DisableCollider();
							SetPhase(PHASE_DEFEAT, false);
							return true;
						}
						else
						{
							if (f_index != -1 && GetType() == typeof(GameCharacter))
							{
								// The voice picks DamageSmall or DamageLarge at 50/50, and only
								// for indexed GameCharacter objects.
								Work.voice.game.Play(f_index, UnityEngine.Random.Range(0, 100) < 50? Voice.Game.DamageSmall: Voice.Game.DamageLarge);
							}
							f_hitPoint = 1;										// 踏ん張りはHPを1回復
							f_totalDamagePoint--;
							// Damage1 plays once and then hands over to Idle.
							PlayMotion(MotionType.Damage1, false, MotionType.Idle);
							// HPゲージの設定
							if (f_hitPointGaugeAngle == -1 && critically == false)
							{
								// Critical hits skip the gauge wobble, and a wobble already
								// running is not restarted.
								f_hitPointGaugeAngle = 0;
							}
							return false;
						}
					}
					else
					{
						if (f_index != -1 && GetType() == typeof(GameCharacter))
						{
							Work.voice.game.Play(f_index, UnityEngine.Random.Range(0, 100) < 50? Voice.Game.DamageSmall: Voice.Game.DamageLarge);
						}
						PlayMotion(MotionType.Damage1, false, MotionType.Idle);
						// HPゲージの設定
						if (f_hitPointGaugeAngle == -1 && critically == false)
						{
							f_hitPointGaugeAngle = 0;
						}
						return false;
					}
				}
			}
			return f_hitPoint <= 0;
		}

		// モーションSEを再生する
		protected void PlayMotionSound()
		{
			// モーションの再生
			string[] params_ = f_animPlayer.GetParameters();
			// Any animation parameter starting with se_ is played from Sounds/se/ and then reset.
			// Each parameter therefore fires one sound each time the animation sets it.
			if (params_ != null)
			{
				for (int i = 0; i < params_.Length; ++i)
				{
					if (string.IsNullOrEmpty(params_[i]) == false)
					{
						if (params_[i].StartsWith("se_") == true)
						{
							sound.effect.PlayOneShot("Sounds/se/" + params_[i]);
							f_animPlayer.ResetParameter(params_[i]);
						}
					}
				}
			}
		}

		// インデックスを設定する
		public void SetIndex(int index)
		{
			f_index = index;
		}

		// インデックスを取得する
		public int GetIndex()
		{
			return f_index;
		}

		// 位置を取得する
		public override Vector3 GetPosition()
		{
			// Position comes from the rigidbody transform, not from f_sprite; GetPositionOfSprite
			// returns the latter.
			return f_rigidbody.transform.position;
		}

		// 中心位置を取得する
		public virtual Vector3 GetCenterPosition()
		{
			Vector3 position = GetPosition();
			// Adds half the collider height, as captured in CreateSprite, to the rigidbody
			// position.
			position.y += f_halfCollideSize.y;
			return position;
		}

		// 移動
		public override void MovePositions(Vector3[] positions, int time = 0,
			Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear,
			Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0)
		{
			// スキルモードの場合
			if (f_skillMode == true)
			{
				// In skill mode the path becomes a cutin jump to positions[1] over time, so the
				// array needs at least two points. Mode, loop type and delay are not used on this
				// branch.
				f_targetPosition = positions[1];
				f_targetMoveTime = time;
				SetPhase(PHASE_CUTIN_JUMP, false);
			}
			// 通常移動
			else
			{
				base.MovePositions(positions, time, mode, loopType, delay);
			}
		}

		// 武器の位置を取得する
		public Vector3 GetPositionOfWeapon()
		{
			if (f_weaponSprite != null)
			{
				return f_weaponSprite.GetGameObject().transform.position;
			}
			// Zero vector when no weapon sprite is set.
			return Vector3.zero;
		}

		// スプライトの位置を取得する
		public Vector3 GetPositionOfSprite()
		{
			return f_sprite.transform.position;
		}

		// スプライトのローカル位置を取得する
		public Vector3 GetLocalPositionOfSprite()
		{
			return f_sprite.transform.localPosition;
		}

		// 剛体の位置を設定する
		public void SetPositionOfRigidbody(float x, float y, float z)
		{
			SetPositionOfRigidbody(new Vector3(x, y, z));
		}
		// 剛体の位置を設定する
		public void SetPositionOfRigidbody(Vector3 position)
		{
			// Sets the local position, relative to the rigidbody's parent.
			f_rigidbody.gameObject.transform.localPosition = position;
		}

		// トランスフォームの位置を設定する
		public void SetPositionOfTransform(float x, float y, float z)
		{
			// Moves the child named transform inside the sprite.
			f_sprite.SetPosition(x, y, z, "transform");
		}
		// トランスフォームの位置を設定する
		public void SetPositionOfTransform(Vector3 position)
		{
			SetPositionOfTransform(position.x, position.y, position.z);
		}

		// 親の位置を取得する
		public Vector3 GetPositionOfParent()
		{
			if (f_sprite.transform.parent != null)
			{
				return f_sprite.transform.parent.position;
			}
			return Vector3.zero;
		}

		// 拡大率
		public void SetScale(float x, float y, float z)
		{
			f_sprite.SetScale(x, y, z);
		}
		// 拡大率
		public void SetScale(Vector3 scale)
		{
			SetScale(scale.x, scale.y, scale.z);
		}

		// 角度
		public void SetRotation(float x, float y, float z)
		{
			f_sprite.SetRotation(x, y, z);
		}
		// 角度
		public void SetRotation(Vector3 rotate)
		{
			SetRotation(rotate.x, rotate.y, rotate.z);
		}

		// 物理演算を再開する
		public override void ResumePhysics()
		{
			// Physics and motion are resumed and paused together, so the animation does not run on
			// while the body is frozen.
			base.ResumePhysics();
			ResumeMotion();
		}

		// 物理演算を一時停止する
		public override void PausePhysics(bool forced = true)
		{
			base.PausePhysics(forced);
			PauseMotion();
		}

		// 待機
		public virtual void Idle()
		{
			// Resumes any paused motion before switching, so a paused character does not stay
			// frozen in Idle. Physics is switched off.
			ResumeMotion();
			PlayMotion(MotionType.Idle);
			DisablePhysics();
			SetPhase(PHASE_IDLE, false);
		}

		// 待機中か
		public bool IsIdle()
		{
			// Also waits until OnUpdate has cleaned up every damage effect.
			return (GetPhase() == PHASE_IDLE && (f_damageEffects.Count == 0));
		}

		// 移動
		public virtual void Run(float x, float y, float z, int time = 10)
		{
			// Only stores the target and time; _Run does the move from the next phase update.
			f_targetPosition.Set(x, y, z);
			f_targetMoveTime = time;
			f_sprite.CancelMovePosition();
			SetPhase(PHASE_RUN, false);
		}
		// 移動
		public void Run(Vector3 position, int time = 10)
		{
			Run(position.x, position.y, position.z, time);
		}

		// ジャンプ
		public virtual void Jump(float x, float y, float z, Direction direction = Direction.None,
			int time = 10, bool phaseReturned = false, int delay = 0)
		{
			// Only stores the parameters. _Jump reads them at the phase start, including the delay
			// and whether to call ReturnLast afterwards.
			f_targetPosition.Set(x, y, z);
			f_forceDirection = direction;
			f_targetMoveTime = time;
			f_phaseReturned = phaseReturned;
			f_delayTime = delay;
			f_sprite.CancelMovePosition();
			SetPhase(PHASE_JUMP, false);
		}
		// ジャンプ
		public virtual void Jump(Vector3 position, Direction direction = Direction.None,
			int time = 10, bool phaseReturned = false, int delay = 0)
		{
			Jump(position.x, position.y, position.z, direction, time, phaseReturned, delay);
		}

		// ジャンプ中か
		public bool IsJump()
		{
			return GetPhase() == PHASE_JUMP;
		}

		// モーション
		public virtual void PlayMotion(MotionType motionType, bool loop = true, MotionType nextMotion = MotionType.None)
		{
			// 共通モーション
			if (motionType < MotionType.CommonNum)
			{
				// Common motions are played by body type and skill motions by character ID.
				// nextMotion may be of either kind, with skill kinds shifted down by CommonNum.
				// Example: Skill2 followed by Idle plays skill index 1 by character ID, then
				// common Idle.
				if (nextMotion == MotionType.None)
				{
					f_animPlayer.Play(f_bodyType, (CharaAnimator.AnimType)motionType, loop);
				}
				else if (nextMotion < MotionType.CommonNum)
				{
					f_animPlayer.Play(f_bodyType, (CharaAnimator.AnimType)motionType, loop, (CharaAnimator.AnimType)nextMotion);
				}
				else
				{
					f_animPlayer.Play(f_bodyType, (CharaAnimator.AnimType)motionType, loop, (CharaSkillAnimator.AnimType)(nextMotion - MotionType.CommonNum));
				}
			}
			// スキルモーション
			else
			{
				if (nextMotion == MotionType.None)
				{
					f_animPlayer.Play(f_characterID, (CharaSkillAnimator.AnimType)(motionType - MotionType.CommonNum), loop);
				}
				else if (nextMotion < MotionType.CommonNum)
				{
					f_animPlayer.Play(f_characterID, (CharaSkillAnimator.AnimType)(motionType - MotionType.CommonNum), loop, (CharaAnimator.AnimType)nextMotion);
				}
				else
				{
					f_animPlayer.Play(f_characterID, (CharaSkillAnimator.AnimType)(motionType - MotionType.CommonNum), loop, (CharaSkillAnimator.AnimType)(nextMotion - MotionType.CommonNum));
				}
			}
		}

		// モーション中か
		public bool IsMotioning()
		{
			return f_animPlayer.IsAnimating();
		}

		// モーション中か
		public bool IsMotioning(MotionType motionType)
		{
			// 共通モーション
			if (motionType < MotionType.CommonNum)
			{
				// Uses the same split as PlayMotion.
				return f_animPlayer.IsAnimating((CharaAnimator.AnimType)motionType);
			}
			// スキルモーション
			else
			{
				return f_animPlayer.IsAnimating((CharaSkillAnimator.AnimType)(motionType - MotionType.CommonNum));
			}
		}

		public MotionType GetCurrentMotionType()
		{
			// AnimType.Num from the player marks a skill animation, whose skill type is shifted
			// back up by CommonNum.
			CharaAnimator.AnimType type = f_animPlayer.GetCurrentAnimType();
			if (type == CharaAnimator.AnimType.Num)
			{
				return (MotionType)((int)f_animPlayer.GetCurrentSkillType() + MotionType.CommonNum);
			}
			else
			{
				return (MotionType)type;
			}
		}

		// モーションを再生する
		public void ResumeMotion()
		{
			f_animPlayer.ResumeAnimation();
		}

		// モーションを一時停止する
		public void PauseMotion()
		{
			f_animPlayer.PauseAnimation();
		}

		// パラメータを取得する
		public string[] GetMotionParameters()
		{
			return f_animPlayer.GetParameters();
		}
		// パラメータをリセットする
		public void ResetMotionParameter(string param = null)
		{
			f_animPlayer.ResetParameter(param);
		}

		// 攻撃
		public virtual void Attack()
		{
			// Attack goes through PHASE_CAMERA_FOCUS first, and the base _CameraFocus does
			// nothing.
			SetAct();
			SetPhase(PHASE_CAMERA_FOCUS, false);
		}

		// 攻撃中か
		public virtual bool IsAttack()
		{
			return GetPhase() == PHASE_ATTACK;
		}

		// 攻撃できるか
		public virtual bool CanAttack()
		{
			// A base character never reports that it can attack.
			return false;
		}

		// スキル中か
		public virtual bool IsSkill()
		{
			return GetPhase() == PHASE_SKILL;
		}

		// ダメージを与える
		public virtual bool Damage(int damagePoint, GameObject attackObject, Vector3 colliderA, Vector3 colliderB, bool critically, bool skill, ref Vector2 point, string soundName = null, int delay = 0, int attackCount = -1)
		{
			if (f_damageEnabled == true)
			{
				// Repeat hits are filtered here too, so no number is shown for an object that
				// already hit.
				if (attackObject == null || ExistsAttackObject(attackObject) == false)
				{
					// 平均
					Vector3 position = colliderA;
					colliderB = (colliderA + (colliderB - colliderA));
					// The hit point is the midpoint of the two collider points, returned through
					// point; (0, 0) and (10, 20) give (5, 10).
					position.x = (colliderB.x + colliderA.x) * 0.5f;
					position.y = (colliderB.y + colliderA.y) * 0.5f;
					point.Set(position.x, position.y);
					// ダメージ表示
					PlayNumberSprite(NumberSprite.Type.Damage, damagePoint, delay, attackCount);
					// 攻撃を受ける
					bool result = Damage(damagePoint, attackObject, critically, skill, soundName);
					// HPゲージの表示
					ReflectHitPointGauge();
					// The gauge is animated after the protected Damage, which may already have
					// started the defeat phase.
					return result;
				}
			}
			return f_hitPoint <= 0;
		}

		// ダメージを算出する
		public virtual int CalcDamage(Define.Attribute attribute, int attackPoint, int criticalProbability, float skillPower, float apMagnification, ref bool critically, List<SkillTargetType> skillTargetTypeInfos)
		{
			// クリティカル
			float criticalMagnification = 0f;
			if (criticalProbability > 0)
			{
				// Random.Range(0, 100) returns 0 to 99, so a probability of 30 gives 30 chances in
				// 100, and 0 or less never crits.
				int randomValue = UnityEngine.Random.Range(0, 100);
				if (randomValue < criticalProbability)
				{
					criticalMagnification = MAGNIFICATION_CRITICAL;
				}
			}
			// Criticals are switched off whenever IsPlayableTutorialID reports 1 or 31.
			if (Work.serverSaveData.IsPlayableTutorialID(1))
			{
				criticalMagnification = 0f;
			}
			if (Work.serverSaveData.IsPlayableTutorialID(31))
			{
				criticalMagnification = 0f;
			}
			if (criticalMagnification > 0f)
			{
				// critically is only ever set to true, so it keeps the caller's value when there
				// is no critical.
				critically = true;
			}
			// 攻撃/防御を計算
			float attributeMagnification = GetAttributeRevise(attribute);
			float setAttackPoint = attackPoint + (attackPoint * (apMagnification / 100f));
			// Worked example: attack 1000 with apMagnification 20 gives 1200. Skill power 1.0,
			// critical 0.5 and attribute 1.5 sum to 3.0, giving 3600; subtracting 0.3 times
			// defense 500 (150) leaves 3450.
			float damagePoint = (setAttackPoint * (skillPower + criticalMagnification + attributeMagnification)) - (0.3f * f_defensePoint);
			int returnValue = (int)(damagePoint);
			// 誤差を生み出す
			returnValue += (int)(returnValue * UnityEngine.Random.Range(0f, 0.1f));
			if (returnValue < 1)
			{
				returnValue = 1;											// 最低値
			}
			return returnValue;
		}

		// 属性補正値を計算
		protected float GetAttributeRevise(Define.Attribute attackAttribute)
		{
			float magnification = 0f;
			// A revise point of 20 gives a factor of 0.8, so a 0.5 advantage becomes 0.4.
			float attributeRevisePointMagnification = 1.0f - (f_attributeRevisePoint / 100f);
			switch (attackAttribute)
			{
			// Fire beats Earth, Earth beats Wind and Wind beats Fire. Each of the three loses 0.2
			// against the other two attributes it does not beat, Darkness included, and gets 0
			// against its own.
			case Define.Attribute.Fire:
				{
					switch (f_attribute)
					{
					case Define.Attribute.Earth: magnification = MAGNIFICATION_ATTRIBUTE_ADVANTAGE * attributeRevisePointMagnification; break;
					case Define.Attribute.Wind: magnification = MAGNIFICATION_ATTRIBUTE_DISADVANTAGE; break;
					case Define.Attribute.Darkness: magnification = MAGNIFICATION_ATTRIBUTE_DISADVANTAGE; break;
					}
					break;
				}
			case Define.Attribute.Earth:
				{
					switch (f_attribute)
					{
					case Define.Attribute.Fire: magnification = MAGNIFICATION_ATTRIBUTE_DISADVANTAGE; break;
					case Define.Attribute.Wind: magnification = MAGNIFICATION_ATTRIBUTE_ADVANTAGE * attributeRevisePointMagnification; break;
					case Define.Attribute.Darkness: magnification = MAGNIFICATION_ATTRIBUTE_DISADVANTAGE; break;
					}
					break;
				}
			case Define.Attribute.Wind:
				{
					switch (f_attribute)
					{
					case Define.Attribute.Fire: magnification = MAGNIFICATION_ATTRIBUTE_ADVANTAGE * attributeRevisePointMagnification; break;
					case Define.Attribute.Earth: magnification = MAGNIFICATION_ATTRIBUTE_DISADVANTAGE; break;
					case Define.Attribute.Darkness: magnification = MAGNIFICATION_ATTRIBUTE_DISADVANTAGE; break;
					}
					break;
				}
			// Darkness gets the scaled 0.25 against every other defender attribute, None included.
			case Define.Attribute.Darkness:
				{
					if (f_attribute != Define.Attribute.Darkness)
					{
						magnification = MAGNIFICATION_ATTRIBUTE_ALL_ATTACK * attributeRevisePointMagnification;
					}
					break;
				}
			}
			// Returned as a multiplier around 1: 1.4 for Fire on Earth at revise 20, 0.8 for Fire
			// on Wind, and 1 for no match.
			return magnification + 1f;
		}

		// 瀕死ダメージを与える
		public virtual void DamageDeadly()
		{
			if (f_damageEnabled == true)
			{
				// Sets HP to 0 directly, counts the remaining HP as damage and removes hold-outs,
				// but does not enter PHASE_DEFEAT. The gauge animates to empty.
				f_totalDamagePoint += f_hitPoint;
				f_hitPoint = 0;
				f_holdOutCount = 0;									// 踏ん張りはなし
				f_numFaintTurn = Work.game.GetNumOfTotalTurn();
				DisableCollider();
				ReflectHitPointGauge(true);
				PlayMotion(MotionType.Damage1, false);
			}
		}

		// ダメージエフェクトを追加する
		public virtual AnimationSprite AddDamageEffect(
			Vector2 point, Define.WeaponType weaponType = (Define.WeaponType)(-1), GameWeaponSprite weaponSprite = null)
		{
			// 作成
			AnimationSprite animSprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
			// 再生
			if ((int)weaponType == -1)
			{
				// With no weapon type, the path comes from this character's own weapon info,
				// falling back to game/eff_damage_shock1.
				string setName = "game/eff_damage_shock1";
				if (f_weaponInfo != null)
				{
					setName = f_weaponInfo.damageEffectFilePath;
					// 自動選択
					if (setName.IndexOf("under") >= 0 || setName.IndexOf("upper") >= 0)
					{
						// The automatic choice replaces the five characters after the last
						// underscore with under or upper. For example a_b_upper1 keeps a_b_,
						// writes under and keeps 1, so the name must carry that five-letter token
						// there.
						int nameIndex = setName.LastIndexOf("_");
						Vector3 raycastPoint = new Vector3(point.x, point.y + 5f, LAYER_CHARACTER);
						RaycastHit hit;
						// The ray starts 5 above the hit point at the character z and reaches 10
						// down. It picks under only when it meets an object whose name ends with
						// StageConstruct.GROUND_NAME.
						if (Physics.Raycast(raycastPoint, Vector3.down, out hit, 10f))
						{
							if (hit.collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
							{
								setName = setName.Substring(0, nameIndex + 1) + "under" + setName.Substring(nameIndex + 5 + 1);
							}
							else
							{
								setName = setName.Substring(0, nameIndex + 1) + "upper" + setName.Substring(nameIndex + 5 + 1);
							}
						}
						else
						{
							setName = setName.Substring(0, nameIndex + 1) + "upper" + setName.Substring(nameIndex + 5 + 1);
						}
					}
				}
				animSprite.SetData("AnimPrefabs/" + setName);
			}
			else
			{
				WeaponInfo weaponInfo = Data.GetWeaponInfo(weaponType);
				string setName = weaponInfo.damageEffectFilePath;
				// 自動選択
				if (setName.IndexOf("under") >= 0 || setName.IndexOf("upper") >= 0)
				{
					int nameIndex = setName.LastIndexOf("_");
					RaycastHit hit;
					// For an explicit weapon type, the ray starts at the point itself (z 0) and is
					// only 1 long; any collider hit picks under.
					if (Physics.Raycast(point, Vector3.down, out hit, 1f))
					{
						setName = setName.Substring(0, nameIndex + 1) + "under" + setName.Substring(nameIndex + 5 + 1);
					}
					else
					{
						setName = setName.Substring(0, nameIndex + 1) + "upper" + setName.Substring(nameIndex + 5 + 1);
					}
				}
				animSprite.SetData("AnimPrefabs/" + setName);
			}
			animSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
			// ダメージエフェクトのポジション設定
			if (weaponSprite != null)
			{
				// 底辺
				animSprite.SetPosition(
					weaponSprite.GetPosition().x,
					weaponSprite.GetPosition().y + -weaponSprite.GetColliderExtents().y,
					LAYER_DAMAGE_EFFECT);
			}
			else
			{
				animSprite.SetPosition(
					point.x, point.y,
					LAYER_DAMAGE_EFFECT);
			}
			// With a weapon sprite the effect sits at the bottom of the weapon collider, otherwise
			// at point. The entry added below lets OnUpdate remove it after the Open animation.
			animSprite.PlayAnimation("Open");
			// データを設定
			DamageEffectData data = new DamageEffectData();
			data.animationSprite = animSprite;
			f_damageEffects.Add(data);
			return animSprite;
		}

		// ダメージなどの数値再生
		public void PlayNumberSprite(NumberSprite.Type type, int value, int delay = 0, int attackCount = -1)
		{
			// Numbers start at the character's centre height.
			Vector3 position = GetPosition();
			position.y += f_halfCollideSize.y;
			bool created = false;
			for (int i = 0; i < f_damageNumberSprites.Count; ++i)
			{
				if (f_damageNumberSprites[i].IsPlaying() == false)
				{
					// offsetCount counts the busy sprites earlier in the pool and becomes the
					// attackCount that picks one of three offsets in NumberSprite.Play.
					int offsetCount = 0;
					for (int j = i - 1; j >= 0; --j)
					{
						if (f_damageNumberSprites[j].IsPlaying())
						{
							++offsetCount;
						}
					}
					created = true;
					f_damageNumberSprites[i].Play(type, value, position, delay, offsetCount);
					f_damageNumberSprites[i].SetLayer(-i);
					break;
				}
			}
			if (created == false)
			{
				// When all sprites are busy, a new one joins the pool, using the pool size as both
				// offset count and layer. The fourth sprite gets offset index 0 (3 % 3) and z
				// -103.
				NumberSprite numberSprite = graphic.AddSprite(typeof(NumberSprite), this) as NumberSprite;
				numberSprite.Play(type, value, position, delay, f_damageNumberSprites.Count);
				numberSprite.SetLayer(-f_damageNumberSprites.Count);
				f_damageNumberSprites.Add(numberSprite);
			}
		}

		// 復活
		public virtual void Recovery(bool effectPlayed = true, int delay = 0)
		{
			// データ設定
			f_effectPlayed = effectPlayed;
			// f_recovered stays true until ResetRecovery, even after _Recovery has returned to
			// Idle.
			f_delayTime = delay;
			f_recovered = true;
			SetPhase(PHASE_RECOVERY, false);
		}

		// 復活をリセット
		public virtual void ResetRecovery()
		{
			f_recovered = false;
		}

		// 復活中か
		public virtual bool IsRecovery()
		{
			return f_recovered;
		}

		// 気絶中か
		public bool IsFainted()
		{
			return f_hitPoint <= 0;
		}

		// ダメージの有効化
		public void EnableDamage()
		{
			f_damageEnabled = true;
		}

		// ダメージの無効化
		public void DisableDamage()
		{
			f_damageEnabled = false;
		}

		// 攻撃オブジェが存在しているか
		public bool ExistsAttackObject(GameObject attackObject = null)
		{
			// Destroyed objects compare equal to null in Unity and are pruned first. With no
			// argument, the result says whether any hit object is still recorded.
			f_attackObjects.RemoveAll(x => x == null);
			if (attackObject == null)
			{
				return (f_attackObjects.Count > 0);
			}
			else
			{
				return (f_attackObjects.Find(x => x == attackObject) != null);
			}
		}

		// 攻撃オブジェを追加する
		public void AddAttackObject(GameObject attackObject)
		{
			// Adds each object at most once.
			if (ExistsAttackObject(attackObject) == false)
			{
				f_attackObjects.Add(attackObject);
			}
		}

		// 攻撃オブジェを削除する
		public void RemoveAttackObject(GameObject attackObject)
		{
			f_attackObjects.RemoveAll(x => x == attackObject);
		}

		// 攻撃オブジェをリセットする
		public void ResetAttackObject()
		{
			f_attackObjects.Clear();
		}

		// 体力を取得
		public virtual int GetHitPoint()
		{
			return f_hitPoint;
		}

		// 最大体力を取得
		public virtual int GetHitPointMax()
		{
			return f_maxHitPoint;
		}

		// 攻撃力を取得
		public virtual int GetAttackPoint()
		{
			// Applies the percent bonus and truncates: 1000 at 25 gives 1250, and 999 at 10 gives
			// 1098.
			return (int)(f_attackPoint * (1f + f_attackPointMagnification / 100f));
		}

		// 攻撃力のデフォルトを取得
		public virtual int GetAttackPointOfDefault()
		{
			return f_attackPoint;
		}

		// 防御力を設定する
		public virtual void SetDefensePoint(int defensePoint)
		{
			f_defensePoint = defensePoint;
		}

		// 防御力を取得
		public virtual int GetDefensePoint()
		{
			return f_defensePoint;
		}

		// 防御力を元に戻す
		public virtual void ResetDefensePoint()
		{
		}

		// スキル威力を取得
		public virtual float GetSkillPower()
		{
			return 0f;
		}

		// スキル攻撃数を取得
		public virtual int GetNumOfSkillAttack()
		{
			return 1;
		}

		// 属性を取得
		public Define.Attribute GetAttribute()
		{
			return f_attribute;
		}
		
		// アクティブスキルを取得
		public virtual Define.ActiveSkill GetActiveSkill()
		{
			return Define.ActiveSkill.None;
		}

		// パッシブスキルを取得
		public virtual Define.PassiveSkill GetPassiveSkill()
		{
			return Define.PassiveSkill.None;
		}

		// パッシブスキルの設定値を取得
		public virtual CryptArray<CryptInt, int> GetPassiveSkillParams()
		{
			return null;
		}

		// 攻撃力倍率を設定
		public void SetAttackPointMagnification(float magnification)
		{
			f_attackPointMagnification = magnification;
		}

		// 攻撃力倍率を取得
		public virtual float GetAttackPointMagnification()
		{
			return f_attackPointMagnification;
		}

		// クリティカル確率を設定
		public void SetCriticalProbability(int probability, int pinchHitPointPercent)
		{
			f_criticalProbability = probability;
			f_pinchHitPointPercent.value = pinchHitPointPercent;
		}

		// クリティカル確率を取得
		public virtual int GetCriticalProbability(bool force = false)
		{
			// Criticals only happen below the pinch threshold, unless forced. With max 1000 and 30
			// percent, HP 299 returns the rate and HP 300 returns 0; a percent of 0 passes only
			// when HP is negative.
			if (f_hitPoint < (int)(f_maxHitPoint * f_pinchHitPointPercent.value * 0.01f) || force)
			{
				return f_criticalProbability;
			}
			return 0;
		}

		// コイン倍率を設定
		public void SetCoinMagnification(int magnification)
		{
			f_coinMagnification = magnification;
		}
		// コイン倍率を取得
		public int GetCoinMagnification()
		{
			return f_coinMagnification;
		}

		// 属性補正値を設定する
		public void SetAttributeRevisePoint(int revisePoint)
		{
			f_attributeRevisePoint = revisePoint;
		}

		// 属性補正値を取得する
		public int GetAttributeRevisePoint()
		{
			return f_attributeRevisePoint;
		}

		// ダメージ無効回数を設定
		public void SetDamageInvalidCount(int count)
		{
			f_damageInvalidCount.value = count;
		}
		// ダメージ無効回数を取得
		public virtual int GetDamageInvalidCount()
		{
			return f_damageInvalidCount.value;
		}
		// ダメージ無効回数を減算する
		public virtual void SubDamageInvalidCount(GameObject attackObject, bool sub = true)
		{
			// A blocked hit still records the attack object, so the same object cannot hit on a
			// later contact. Each call plays the guard SE and effect; with sub false the block
			// does not spend a charge.
			sound.effect.PlayOneShot(Constant.SE_GUARD);
			if (attackObject != null)
			{
				f_attackObjects.Add(attackObject);
			}
			if (sub == true)
			{
				SetDamageInvalidCount(f_damageInvalidCount.value - 1);
			}
			// エフェクト設定
			f_effectSprites[EFFECT_GUARD].SetData("AnimPrefabs/game_item/item_guard_01");
			f_effectSprites[EFFECT_GUARD].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
			f_effectSprites[EFFECT_GUARD].SetPosition(GetPosition().x, GetPosition().y, LAYER_SKILL_EFFECT);
			f_effectSprites[EFFECT_GUARD].Show();
			f_effectSprites[EFFECT_GUARD].PlayAnimation("Open");
		}

		// ダメージ無効確率を設定
		public void SetDamageInvalidProbability(int probability)
		{
			f_damageInvalidProbability.value = probability;
		}
		// ダメージ無効確率を取得
		public int GetDamageInvalidProbability()
		{
			return f_damageInvalidProbability.value;
		}
		// ダメージ無効を判定
		public bool CheckDamageInvalid()
		{
			// Needs the DamageInvalid passive; a roll of 0 to 99 is then compared with the stored
			// percent.
			return (GetPassiveSkill() == Define.PassiveSkill.DamageInvalid
			  && UnityEngine.Random.Range(0, 100) < GetDamageInvalidProbability());
		}

		// カウンターの発動確率を設定
		public void SetCounterProbability(int probability)
		{
			f_counterProbability.value = probability;
		}
		// カウンターの発動確率を取得
		public int GetCounterProbability()
		{
			return f_counterProbability.value;
		}
		// カウンター攻撃が発動しているか
		public bool CanCounterAttack()
		{
			return f_counterAttacked.value;
		}
		// カウンター攻撃をリセット
		public void ResetCounterAttack()
		{
			f_counterAttacked.value = false;
		}

		// 戦闘不能踏ん張り回数を設定する
		public void SetHoldOutCount(int count)
		{
			f_holdOutCount = count;
		}

		// 気絶ターンを取得
		public int GetFaintTurn()
		{
			return f_numFaintTurn;
		}

		// 気絶ターンを取得
		// 気絶中でない場合は-1
		public virtual int GetRecoveryTurn()
		{
			if (IsFainted() == true)
			{
				return f_numFaintTurn;
			}
			return -1;
		}

		// トータルダメージを取得
		public int GetTotalDamagePoint()
		{
			return f_totalDamagePoint;
		}

		// HPゲージを有効化
		public virtual void EnableHitPointGauge()
		{
			f_hitPointGaugeEnabled = true;
		}

		// HPゲージを無効化
		public virtual void DisableHitPointGauge()
		{
			// Clears the flag and hides the gauge; EnableHitPointGauge only sets the flag and does
			// not show it again.
			f_hitPointGaugeEnabled = false;
			f_hitPointSprite.CancelMoveScale("foreground", null);
			f_hitPointSprite.Hide();
		}

		// HPゲージ設定
		public virtual void ReflectHitPointGauge(bool moved = true)
		{
			// Ratio of HP to max, with negative HP treated as 0; 250 of 1000 gives 0.25 for the x
			// scale of the foreground child. A running scale move is cancelled first so the two do
			// not overlap.
			float scaleX = (float)(f_hitPoint < 0? 0: f_hitPoint) / (float)f_maxHitPoint;
			f_hitPointSprite.CancelMoveScale("foreground", null);
			if (moved == true)
			{
				f_hitPointSprite.Show();
				f_hitPointSprite.MoveScale(scaleX, 1f, 1f, HP_GAUGE_TIME_SCALE,
				   Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0, "foreground", null);
			}
			else
			{
				// The instant path sets the scale without showing the gauge.
				f_hitPointSprite.SetScale(scaleX, 1f, 1f, "foreground");
			}
		}

		// ダメージを受けた時のSE名を取得する
		public virtual string GetDamageSoundName(bool critical)
		{
			return null;
		}

		// 速度
		public virtual void SetVelocity(Vector3 velocity)
		{
			// Physics is enabled first, since Idle and most phases keep it off.
			EnablePhysics();
			f_rigidbody.velocity = velocity;
		}

		// 速度
		public Vector3 GetVelocity()
		{
			return f_rigidbody.velocity;
		}

		// 衝突判定の半分の大きさを取得する
		public Vector3 GetHalfCollideSize()
		{
			return f_halfCollideSize;
		}

		// 影を表示する
		public void ShowShadow()
		{
			f_shadowSprite.Show();
		}

		// 影を隠す
		public void HideShadow()
		{
			f_shadowSprite.Hide();
		}

		// 影を表示中か
		public bool IsShadowShown()
		{
			return f_shadowSprite.IsShown();
		}

		// 影のスケールを設定
		public void SetShadowScale(Vector3 scale)
		{
			SetShadowScale(scale.x, scale.y, scale.z);
		}

		// 影のスケールを設定
		public void SetShadowScale(float x, float y, float z)
		{
			f_shadowSprite.SetScale(x, y, z);
		}

		// 影のスケールを取得
		public Vector3 GetShadowScale()
		{
			return f_shadowSprite.GetScale();
		}

		// カットイン中か
		public bool IsCutin()
		{
			return GetPhase() == PHASE_CUTIN;
		}

		// 武器の種類を取得する
		public virtual Define.WeaponType GetWeaponType()
		{
			return (Define.WeaponType)(-1);
		}

		// 攻撃タイプを取得する
		public Define.AttackType GetAttackType()
		{
			return f_attackType;
		}

		// 射撃を開始する
		public virtual void BeginCutinShot(Vector3 endPosition)
		{
			BeginCutinAttack(endPosition.x, endPosition.y, endPosition.z);
		}
		// 攻撃を開始する
		public virtual void BeginCutinAttack(float x, float y, float z)
		{
			if (f_weaponSprite != null)
			{
				// The target is stored relative to the sprite position. Without a weapon sprite,
				// no phase change happens.
				Vector3 position = f_sprite.GetPosition();
				x -= position.x;
				y -= position.y;
				z -= position.z;
				f_targetPosition.Set(x, y, z);
				SetPhase(PHASE_CUTIN_SHOT, false);
			}
		}

		// カットイン射撃中か
		public virtual bool IsCutinShooting()
		{
			if (GetPhase() == PHASE_CUTIN_SHOT)
			{
				return true;
			}
			if (f_weaponSprite != null)
			{
				// After the phase ends, a playing weapon attack motion still counts as shooting,
				// so f_weaponInfo must be set whenever f_weaponSprite is.
				return IsMotioning(f_weaponInfo.motionType);
			}
			return false;
		}

		// 射撃を終了する
		public virtual void EndCutinShot()
		{
			if (f_weaponSprite != null)
			{
				// Returns the weapon to its normal render target, position and collider, then
				// hides it.
				f_weaponSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
				f_weaponSprite.ResetPosition();
				f_weaponSprite.EnableCollider();
				f_weaponSprite.Hide();
			}
		}

		// マルチスキルのモードを設定する
		public void SetSkillMode(bool skillMode)
		{
			f_skillMode = skillMode;
		}

		// アニメーションプレイヤーを取得する
		public CharaAnimationPlayer GetAnimationPlayer()
		{
			return f_animPlayer;
		}

		// キャラクタIDを取得する
		public int GetCharacterID()
		{
			return f_characterID;
		}

		// カメラを揺らすカウント数を取得する
		public int GetCameraShakeCount()
		{
			return f_cameraShakeCount;
		}
		// カメラを揺らすカウント数をリセットする
		public void ResetCameraShakeCount()
		{
			f_cameraShakeCount = -1;
		}

		// パッシブスキルのターゲットタイプを追加する
		public void AddPassiveSkillTargetType(Define.TargetType targetType, int apMagnification)
		{
			// Keeps one entry per target type with the highest magnification: adding 10, then 30,
			// then 20 leaves 30.
			SkillTargetType found = f_skillTargetTypeInfos.Find(c => c.type == targetType);
			if (found == null)
			{
				found = new SkillTargetType();
				found.type = targetType;
				found.apMagnification = apMagnification;
				f_skillTargetTypeInfos.Add(found);
			}
			else
			{
				if (found.apMagnification < apMagnification)
				{
					found.apMagnification = apMagnification;
				}
			}
		}
		// ターゲットタイプを取得する
		public List<SkillTargetType> GetPassiveSkillTargetTypeInfos()
		{
			return f_skillTargetTypeInfos;
		}

		// ダメージ数値中か
		public bool IsDamageNumberPlaying()
		{
			// True while any pooled number is still animating.
			for (int i = 0; i < f_damageNumberSprites.Count; ++i)
			{
				if (f_damageNumberSprites[i].IsPlaying() == true)
				{
					return true;
				}
			}
			return false;
		}

		// 体格を取得する
		public Define.BodyType GetBodyType()
		{
			return f_bodyType;
		}

		// 属性を設定する
		public void SetAttribute(Define.Attribute attribute)
		{
			f_attribute = attribute;
		}

		// 攻撃力を設定する
		public void SetAttackPoint(int attackPoint)
		{
			f_attackPoint = attackPoint;
		}

		// 体力を設定する
		public void SetHitPoint(int hitPoint)
		{
			f_hitPoint = hitPoint;
		}
		public void SetHitPointMax(int maxHitPoint)
		{
			f_maxHitPoint = maxHitPoint;
		}

		// ダメージエフェクト中か
		public bool IsDamageEffectPlaying()
		{
			return (f_damageEffects.Count > 0);
		}

		// スキルカットインを設定する
		public static void SetSkillCutin(SkillCutin skillCutin)
		{
			// Static, so one cutin is shared by all characters.
			f_skillCutin = skillCutin;
		}

		// スキルカットインを取得する
		public static SkillCutin GetSkillCutin()
		{
			return f_skillCutin;
		}

		// 高速線演出を再生する
		public static void OpenSpeedLine(SpeedLineSprite.CloseOption closeOption = SpeedLineSprite.CloseOption.Auto)
		{
			// Uses the shared sprite created in OnAwake, so at least one character must have woken
			// first.
			f_speedLineSprite.Open(closeOption);
		}

		// ダメージSEの再生済みフラグをリセット
		public static void ResetSEPlay()
		{
			// Clears both static flags for every character at once.
			f_damageSEPlayed	= false;
			f_defeatSEPlayed	= false;
		}

		// ダメージ
		public static void PlayDamageSE(string soundName)
		{
			if (f_damageSEPlayed == false)
			{
				// The flag is set even when soundName is empty, so a silent hit still uses up the
				// single play until ResetSEPlay.
				f_damageSEPlayed = true;
				if (!string.IsNullOrEmpty(soundName))
				{
					Sound.GetInstance().effect.PlayOneShot(soundName);
				}
			}
		}
	}

}
