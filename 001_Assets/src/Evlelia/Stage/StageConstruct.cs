/*
 * Builds a 2D stage from a comma-separated layout text. CreateChipInfos turns each line into a
 * ChipInfo, sorts start, result, target and character chips into side lists, derives prefab paths,
 * and randomly swaps one gimmick per set group. Create, CreateNext or CreateResult parse the
 * layout and then switch to the load phase. From there OnUpdate loads prefabs and sprite
 * collections, builds sprites, colliders and gimmick components in CreateSprites, loads
 * gimmick-specific prefabs and enters the main phase. Everything hangs under one area object,
 * whose offset is also added to the reported start and result positions; the public methods drive
 * the gimmicks, the two walls and a fading border sprite, and DestroyStage releases the loaded
 * resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Evlelia
{
	/// <summary>
	/// Callers must wait until IsLoading is false after a Create call before using gimmicks,
	/// ceilings or splash lines, since those lists are filled only as the load phases finish.
	/// </summary>
	public class StageConstruct : Task
	{
		// ステージギミック名一覧
		private static readonly string[] GimmickNames = new string[]
		{
			"object_gimmick_rock01",// 落石
			"object_gimmick_rock02",// 転石
			"object_gimmick_bee01",	// ハチの巣
			"object_gimmick_bridge01",	// 橋（開始前、ギミック前、ギミック後）
			"object_gimmick_bridge02",	// 橋（開始前、ギミック前、ギミック後）
			"object_gimmick_bridge03",	// 橋（開始前、ギミック前、ギミック後）
			"object_gimmick_arrow01",	// 矢印aaa
			"object_gimmick_arrow02",	// 矢印bbb
			"object_gimmick_arrow03",	// 矢印ccc
			"object_gimmick_garakuta",	// 障害物
			"object_gimmick_switch02",	// アタッチメント起動スイッチ
			"object_gimmick_shield01",	// シールド
			"object_gimmick_wall01",	// シールド自動生成壁
			"object_gimmick_gunpowder",		// 火薬
			"object_gimmick_pitfall01",		// 落とし穴
			"object_gimmick_switch01",		// 落とし穴起動スイッチ
			"object_gimmick_cannon01",	// 砲弾
			"object_gimmick_castnet01",		// 投網
			"object_gimmick_rockfall01",	// 決められた位置から崩落する岩
			"object_gimmick_rockfall02",	// 決められた位置から崩落する岩
			"object_gimmick_footing01",	// 足場
			"object_gimmick_footing02",	// 足場（岩）
			"object_gimmick_bomb01",		// 爆発やつ
			"object_gimmick_bumper01",		// 反発
			"object_gimmick_bomb02",		// アニメーション爆発やつ
			"object_gimmick_bomb03",		// アニメーション爆発やつ
		};


		/// <summary>
		/// ステージギミックの型
		/// </summary>
		private static readonly System.Type[] GimmickTypes = new System.Type[]
		{
			typeof(GimmickFallRock),
			typeof(GimmickRollRock),
			typeof(GimmickHoneycomb),
			typeof(GimmickBridge),
			typeof(GimmickBridge),
			typeof(GimmickBridge),
			typeof(GimmickStraightArrow),
			typeof(GimmickCurveArrow),
			typeof(GimmickCurveArrow),
			typeof(GimmickFallObject),
			typeof(GimmickFallObjectSwitch),
			typeof(GimmickShield),
			typeof(GimmickStandWall),
			typeof(GimmickGunpowder),
			typeof(GimmickPitfall),
			typeof(GimmickPitfallSwitch),
			typeof(GimmickCannon),
			typeof(GimmickCastNet),
			typeof(GimmickCollapseRock),
			typeof(GimmickCollapseRock),
			typeof(GimmickStandMovement),
			typeof(GimmickStandWall),
			typeof(GimmickBomb),
			typeof(GimmickBumper),
			typeof(GimmickAnimationBomb),
			typeof(GimmickAnimationBomb),
		};

		/// <summary>
		/// Phases run in the order LOAD, LOAD_GIMMICK, MAIN; OnUpdate has no case for IDLE, so
		/// nothing runs in it.
		/// </summary>
		private const int PHASE_IDLE = 0;
		private const int PHASE_LOAD = 1;
		private const int PHASE_LOAD_GIMMICK = 2;
		private const int PHASE_MAIN = 3;
		private const int PHASE_SCROLL = 4;

		/// <summary>
		/// Slots of f_wallObjects; OBJECT_WALL_NUM sizes the array.
		/// </summary>
		private const int OBJECT_WALL_START = 0;
		private const int OBJECT_WALL_END = 1;
		private const int OBJECT_WALL_NUM = 2;
		
		/// <summary>
		/// Names given to generated objects: ground and ceiling colliders and splash lines in
		/// CreateSprites, the two walls in CreateChipInfos; GetWallObject matches the wall names.
		/// </summary>
		public static readonly string GROUND_NAME = "object_map";
		public static readonly string CEILING_NAME = "object_ceiling";
		public static readonly string WALL_START_NAME = "wall_start";
		public static readonly string WALL_END_NAME = "wall_end";
		public static readonly string SPLASH_LINE_NAME = "splash_line";

		/// <summary>
		/// Size of each wall BoxCollider; with the wall centred at local y 1000 it spans y 0 to
		/// 2000 of the area parent, 20 units wide and 100 deep.
		/// </summary>
		public static readonly Vector3 WALL_OBJECT_SCALE = new Vector3(20, 2000, 100);

		/// <summary>
		/// One stage number with its list of mob IDs, parsed from a chip's target field; values sit
		/// in CryptInt wrappers and are read and written through the properties.
		/// </summary>
		public class TargetData
		{
			private CryptInt				f_stageNo = new CryptInt();
			private CryptArray<CryptInt, int>	f_IDs = new CryptArray<CryptInt, int>(0);
			public int stageNo { get { return f_stageNo.value; } set { f_stageNo.value = value; } }
			public CryptArray<CryptInt, int> IDs { get { return f_IDs; } set { f_IDs = value; } }
		}
		/// <summary>
		/// One placed object from the layout text; most fields come straight from a line, filePath
		/// and gimmickIndex are derived by GetGimmickChipSetting, and sprite is set by
		/// CreateSprites.
		/// </summary>
		public class ChipInfo
		{
			/// <summary>
			/// Chip ID from the file, not the list position; SearchChipInfo, GetChipInfo,
			/// parentIndex and the sort after parsing all use it.
			/// </summary>
			public int					index;
			public string				prefabName;
			public float				positionX;
			public float				positionY;
			public float				positionZ;
			public float				rotationX;
			public float				rotationY;
			public float				rotationZ;
			public float				scaleX;
			public float				scaleY;
			public float				scaleZ;
			public string				collectionName;
			public string				spriteName;
			public string				parentObjectName;
			/// <summary>
			/// Chips sharing this value form a group in which one member is swapped to its
			/// gimmickPrefabName at random; null when the file holds NULL.
			/// </summary>
			public string				gimmickSetNumber;
			public string				gimmickPrefabName;
			/// <summary>
			/// Resource path of the prefab, derived from prefabName; the collection path is built
			/// separately from collectionName.
			/// </summary>
			public string				filePath;
			public StillSprite			sprite;
			public List<TargetData>		targetData = new List<TargetData>();
			/// <summary>
			/// Stays white when the colour field is NULL.
			/// </summary>
			public Color				color = Color.white;
			/// <summary>
			/// Index field of the parent chip, or -1 to stay directly under the area parent.
			/// </summary>
			public int					parentIndex = -1;
			/// <summary>
			/// Number taken from a trailing _XX on the prefab name, or -1 when there is none;
			/// handed to the gimmick component with SetIndex.
			/// </summary>
			public int					gimmickIndex = -1;
		};

		/// <summary>
		/// All chips of the current layout, sorted by index after parsing and rebuilt by each
		/// CreateChipInfos call.
		/// </summary>
		private List<ChipInfo>					f_areaChipInfos = new List<ChipInfo>();
		/// <summary>
		/// Chips whose prefab name starts with chara; they are also kept in f_areaChipInfos.
		/// </summary>
		private List<ChipInfo>					f_enemyChipInfos = new List<ChipInfo>();
		/// <summary>
		/// Root of every stage object; moving it moves the whole stage, and its local position is
		/// added to the start and result positions.
		/// </summary>
		private GameObject						f_areaParentObject;
		/// <summary>
		/// Width and height from the first line of the layout text.
		/// </summary>
		private Vector2							f_areaSize = new Vector2();
		private GameObject[]					f_wallObjects = new GameObject[OBJECT_WALL_NUM];
		/// <summary>
		/// Set from the object_null_start and object_null_result chips and never reset, so a layout
		/// without those chips keeps the previous values.
		/// </summary>
		private Vector3							f_initPosition = new Vector3();
		private Vector3							f_resultPosition = new Vector3();
		/// <summary>
		/// Gimmick components added by CreateSprites in chip order; most public gimmick methods
		/// loop over this list.
		/// </summary>
		private List<GimmickObject>				f_gimmickComponents = new List<GimmickObject>();
		/// <summary>
		/// Wave number used in the layout file name; CreateNext stores it, Create only reads it.
		/// </summary>
		private int								f_waveCount = 1;
		/// <summary>
		/// Chips whose prefab name starts with object_null_target.
		/// </summary>
		private List<ChipInfo>					f_targetNullChipInfos = new List<ChipInfo>();
		/// <summary>
		/// Collider objects found in ceiling chips by CreateSprites.
		/// </summary>
		private List<GameObject>				f_ceilingObjects = new List<GameObject>();
		/// <summary>
		/// The first collider object of each splash chip, registered by CreateSprites.
		/// </summary>
		private List<GameObject>				f_splashLineObjects = new List<GameObject>();
		/// <summary>
		/// Border line sprite shown by OpenWallLine and faded out by CloseWallSprite.
		/// </summary>
		private MenuSprite						f_wallSprite;
		/// <summary>
		/// Opened stays true while the closing fade runs; Closing keeps CloseWallLine from
		/// restarting the fade.
		/// </summary>
		private bool							f_wallLineOpened;
		private bool							f_wallLineClosing;

		/// <summary>
		/// Creates the area parent and a hidden border sprite once per task; the four empty
		/// ChipInfo entries have no prefab name, so every loop that skips empty names ignores them
		/// until CreateChipInfos clears them.
		/// </summary>
		public override void OnAwake()
		{
			SetName("StageConstruct");
			f_areaChipInfos.Add(new ChipInfo());
			f_areaChipInfos.Add(new ChipInfo());
			f_areaChipInfos.Add(new ChipInfo());
			f_areaChipInfos.Add(new ChipInfo());

			f_areaParentObject = new GameObject("AreaParent");
			f_areaParentObject.transform.localPosition = Vector3.zero;

			// 壁ライン
			f_wallSprite = graphic.AddMenuSprite(typeof(MenuSprite));
			f_wallSprite.SetData("MenuPrefabs/game/game_borderline");
			f_wallSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
			f_wallSprite.Hide();
		}
		
		public override void OnStart()
		{
		}

		/// <summary>
		/// Runs every frame and hands off to the handler of the current phase; phases without a
		/// case do nothing.
		/// </summary>
		public override void OnUpdate()
		{
			switch( GetPhase() )
			{
			// ロードフェイズ
			case PHASE_LOAD:		_Load();		break;
			case PHASE_LOAD_GIMMICK: _LoadGimmick(); break;

			// メインフェイズ
			case PHASE_MAIN:		_Main();		break;

			// スクロールフェイズ
			case PHASE_SCROLL:		_Scroll();		break;
			}
		}

		public override void OnDestroy()
		{
			// Destroying the parent also destroys the wall objects parented to it.
			GameObject.Destroy(f_areaParentObject);
		}

		/// <summary>
		/// The first frame of the phase queues every missing prefab and sprite collection; later
		/// frames only poll the loader and, once it is idle, build the sprites and move on to the
		/// gimmick load phase.
		/// </summary>
		private void _Load()
		{
			// ロード開始
			if( GetPhaseTime() == 0 )
			{
				// Paths already requested in this pass, so chips sharing a prefab or collection
				// queue it only once.
				List<string> names = new List<string>();

				// The operate effect is queued at most once, and only if it is not loaded yet and
				// at least one gimmick chip exists.
				bool exitEff_gimmickLoad = resource.ExistsRsPrefab("AnimPrefabs/game/eff_gimmick_operate");
				bool checked_effFlag = false;
				for( int i=0; i<f_areaChipInfos.Count; i++ )
				{
					// Chips without a prefab name, enemies, characters and null markers have no
					// prefab to load.
					if( string.IsNullOrEmpty(f_areaChipInfos[i].prefabName) == true )	continue;
					if( f_areaChipInfos[i].prefabName == "object_enemy" )	continue;
					if( f_areaChipInfos[i].prefabName.StartsWith("chara") == true )	continue;
					if( f_areaChipInfos[i].prefabName.StartsWith("object_null_") == true )	continue;

					// ロード済みならロードしない
					if( names.Contains(f_areaChipInfos[i].filePath) == false && resource.ExistsRsPrefab(f_areaChipInfos[i].filePath) == false )
					{
						names.Add(f_areaChipInfos[i].filePath);
						resourceLoader.LoadRsPrefab(f_areaChipInfos[i].filePath);
					}
					// A collection path is built for every chip but used only when collectionName
					// is set.
					string filePath = "SpriteCollections/game_object/" + f_areaChipInfos[i].collectionName;
					if( string.IsNullOrEmpty(f_areaChipInfos[i].collectionName) == false && names.Contains(filePath) == false && resource.ExistsRsSpriteCollection(filePath) == false )
					{
						// プレハブと同名のコレクションを読み込み
						names.Add(filePath);
						resourceLoader.LoadRsSpriteCollection(filePath);
					}

					if( exitEff_gimmickLoad == false && checked_effFlag == false && f_areaChipInfos[i].prefabName.StartsWith("object_gimmick") == true )
					{
						checked_effFlag = true;
					}
				}

				if( checked_effFlag == true )
				{
					resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_gimmick_operate");
				}
			}
			// ロード終了待ち
			else if( resourceLoader.IsLoading() == false )
			{
				// CreateSprites needs the prefabs loaded above and fills f_gimmickComponents,
				// which the next phase reads.
				CreateSprites();
				SetPhase(PHASE_LOAD_GIMMICK, false);
			}
		}

		/// <summary>
		/// Asks each gimmick component built by CreateSprites for the extra prefabs it needs,
		/// queues each name once on the first frame, and enters PHASE_MAIN once the loader is idle;
		/// a null array from a gimmick means it needs none.
		/// </summary>
		private void _LoadGimmick()
		{
			if( GetPhaseTime() == 0 )
			{
				List<string> names = new List<string>();

				for( int i=0; i<f_gimmickComponents.Count; i++ )
				{
					string[] gimmickPrefabNames = f_gimmickComponents[i].GetLoadPrefabNames();
					if( gimmickPrefabNames != null )
					{
						for( int j=0; j<gimmickPrefabNames.Length; j++ )
						{
							if( names.Contains(gimmickPrefabNames[j]) == false )
							{
								names.Add(gimmickPrefabNames[j]);
								resourceLoader.LoadRsPrefab(gimmickPrefabNames[j]);
							}
						}
					}
				}
			}
			else if( resourceLoader.IsLoading() == false )
			{
				SetPhase(PHASE_MAIN, false);
			}
		}

		private void _Main()
		{
			
		}

		private void _Scroll()
		{
			
		}

		/// <summary>
		/// Reads the layout text at once, so the text asset must already be available; sprites of
		/// the previous layout are removed first and all three chip lists are rebuilt. With wall
		/// set, start and end wall colliders are created under the area parent. A missing text
		/// leaves the lists empty and f_areaSize unchanged.
		/// </summary>
		private void CreateChipInfos(string fileName, bool wall = true)
		{
			// マップ情報
			AreaInfo areaInfo = Data.GetAreaInfo(Work.decidedAreaID);


			// チップ情報開放
			foreach(var info in f_areaChipInfos)
			{
				if(info.sprite != null) graphic.RemoveSprite(info.sprite);
			}
			f_areaChipInfos.Clear();
			f_enemyChipInfos.Clear();
			f_targetNullChipInfos.Clear();

			// テキストアセットを読み込む
			RsText chipMap = null;
			// For a cleared stage outside STANDBY the _c variant is tried first, e.g.
			// Texts/Stage/01203/01203401_1_c, falling back to the plain name when that asset is
			// absent.
			if(Work.game.GetStage().IsCleared() == true && Work.game.GetClearType() != Define.GameClearType.STANDBY)
			{
				// クリア済みかつスタンバイ中以外は _c版を読み込む
				chipMap = resource.GetRsText(fileName + "_c");
				// _cが無いなら通常版を読み込む
				if(chipMap == null) chipMap = resource.GetRsText(fileName);
			}
			else
			{
				// 通常版を読み込む
				chipMap = resource.GetRsText(fileName);
			}
			if(chipMap != null)
			{
				// マップサイズ
				string xy = chipMap.GetText(0);
				// The first line must read width,height, e.g. 3000,800 gives an area of 3000 by
				// 800; InvariantCulture keeps the dot as the decimal separator on every device
				// locale.
				int index = xy.IndexOf(",");
				float mapWidth = float.Parse(xy.Substring(0, index), CultureInfo.InvariantCulture);
				float mapHeight = float.Parse(xy.Substring(index + 1), CultureInfo.InvariantCulture);
				f_areaSize.x = mapWidth;
				f_areaSize.y = mapHeight;


				// チップ
				for(int i = 1;; i++)
				{
					// Lines are read from 1 until the first empty or null line, so a blank line
					// ends the chip list.
					string data = chipMap.GetText(i);
					if(string.IsNullOrEmpty(data)) break;

					// Fields are comma-separated, so no field may contain a comma, and the count
					// varies because some fields appear only depending on earlier values.
					string[] chip_data = data.Split(new char[]{ ',' });
					int chip_data_index = 0;

					ChipInfo p = new ChipInfo();

					// Field order: index, prefab name, position xyz, rotation xyz, scale xyz,
					// collection, sprite, target list, colour r or NULL with g, b, a only after a
					// real r, parent index, parent object name only when the parent index is not
					// -1, gimmick set number, replacement prefab name.
					p.index			= int.Parse(chip_data[chip_data_index++]);
					p.prefabName	= chip_data[chip_data_index++];

					p.positionX		= float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
					p.positionY		= float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
					p.positionZ		= float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
					p.rotationX		= float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
					p.rotationY		= float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
					p.rotationZ		= float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
					p.scaleX		= float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
					p.scaleY		= float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
					p.scaleZ		= float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);

					p.collectionName= chip_data[chip_data_index++];
					p.spriteName	= chip_data[chip_data_index++];

					// 村人の誘導敵判定先一覧
					if(chip_data[chip_data_index] != "NULL")
					{
						// Targets look like {12:3/4}{15:5:7}; splitting on } leaves an empty last
						// element, which the loop bound of Length - 1 skips.
						string[] targetDatas = chip_data[chip_data_index].Split(new char[]{ '}' });
						for(int j = 0; j < targetDatas.Length - 1; ++j)
						{
							// For {15:5:7} the brace is removed giving 15:5:7, find_index is 3,
							// and the rest after the first colon is 5:7, whose own colon sits at
							// 1, so sub_index is 1.
							string stageNo = targetDatas[j].Replace("{", string.Empty);
							int find_index = stageNo.IndexOf(":") + 1;
							int sub_index = stageNo.Remove(0, find_index).IndexOf(":");

							string[] mobIDs;
							TargetData newdata = new TargetData();
							// The stage number is the text before the first colon, 15 in the
							// example.
							newdata.stageNo = int.Parse(stageNo.Substring(0, find_index - 1));

							// With a second colon the middle value is skipped and only the IDs
							// after it are kept, 7 in the example; with one colon, as in 12:3/4,
							// the IDs are 3 and 4.
							if(sub_index >= 0)
							{
								// 包囲敵
								mobIDs = stageNo.Remove(0, find_index + sub_index + 1).Split(new char[]{ '/' });
							}
							else
							{
								// 先頭敵
								mobIDs = stageNo.Remove(0, find_index).Split(new char[]{ '/' });
							}
							// IDs are slash-separated and each must parse as an int.
							newdata.IDs = new CryptArray<CryptInt, int>(mobIDs.Length);
							for(int l = 0; l < mobIDs.Length; ++l)
							{
								newdata.IDs[l] = int.Parse(mobIDs[l]);
							}
							p.targetData.Add(newdata);
						}
					}
					// Steps past the target field whether or not it was NULL.
					chip_data_index++;

					string r = chip_data[chip_data_index++];
					if(r != "NULL")
					{
						// 色
						p.color.r = float.Parse(r, CultureInfo.InvariantCulture);
						p.color.g = float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
						p.color.b = float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
						p.color.a = float.Parse(chip_data[chip_data_index++], CultureInfo.InvariantCulture);
					}

					// 親インデックス
					p.parentIndex = int.Parse(chip_data[chip_data_index++]);

					//nullの場合はコリジョン用なので加工しない
					if(p.collectionName == "NULL")p.collectionName = null;

					//nullの場合はコリジョン用なので加工しない
					if(p.spriteName == "NULL")p.spriteName = null;

					if(p.parentIndex != -1)
					{
						// 親オブジェクトの名前も入っている
						p.parentObjectName = chip_data[chip_data_index++];
					}

					// 人数分ギミックがあった時にランダムに1つ残す様に（2016/01/18 ディレクター依頼）
					string gimmickSetNumber = chip_data[chip_data_index++];
					if(gimmickSetNumber != "NULL")
					{
						p.gimmickSetNumber = gimmickSetNumber;
					}

					// ランダム用の入れ替え先ギミック名
					string gimmickPrefabName = chip_data[chip_data_index++];
					if(gimmickPrefabName != "NULL")
					{
						p.gimmickPrefabName = gimmickPrefabName;
					}

					// Every chip goes into f_areaChipInfos; the branches below only add it to a
					// side list or record a position, and at most one of them applies.
					f_areaChipInfos.Add(p);

					// 人の場合
					if( p.prefabName.StartsWith("chara") == true )
					{
						f_enemyChipInfos.Add(p);
					}
					else if( p.prefabName == "object_null_start" )
					{
						f_initPosition.Set(p.positionX, p.positionY, p.positionZ);
					}
					else if( p.prefabName == "object_null_result" )
					{
						f_resultPosition.Set(p.positionX, p.positionY, p.positionZ);
					}
					else if( p.prefabName.StartsWith("object_null_target") == true )
					{
						f_targetNullChipInfos.Add(p);
					}
					// Derives filePath and strips a trailing _XX for every chip, characters and
					// null markers included; the method changes p in place and returns it.
					p = GetGimmickChipSetting( p, areaInfo );
					
				}


				// 壁の生成
				if(wall == true)
				{
					// The start wall stands 150 right of the start position as a trigger, the end
					// wall 100 left of the map width as a solid collider, both on layer 8; a start
					// x of 200 and a width of 3000 put them at x 350 and 2900. Each call creates
					// new objects in the two slots, and RemoveWall destroys the ones held there.
					f_wallObjects[OBJECT_WALL_START] = new GameObject();
					f_wallObjects[OBJECT_WALL_START].layer = 8;
					f_wallObjects[OBJECT_WALL_START].transform.parent = f_areaParentObject.transform;
					f_wallObjects[OBJECT_WALL_START].transform.localPosition = new Vector3(f_initPosition.x + 150, 1000, 0);
					f_wallObjects[OBJECT_WALL_START].name = WALL_START_NAME;
					var wallStartCollider = f_wallObjects[OBJECT_WALL_START].AddComponent<BoxCollider>();
					wallStartCollider.isTrigger = true;
					wallStartCollider.size = WALL_OBJECT_SCALE;

					f_wallObjects[OBJECT_WALL_END] = new GameObject();
					f_wallObjects[OBJECT_WALL_END].layer = 8;
					f_wallObjects[OBJECT_WALL_END].transform.parent = f_areaParentObject.transform;
					f_wallObjects[OBJECT_WALL_END].transform.localPosition = new Vector3(mapWidth - 100, 1000, 0);
					f_wallObjects[OBJECT_WALL_END].name = WALL_END_NAME;
					var wallEndCollider = f_wallObjects[OBJECT_WALL_END].AddComponent<BoxCollider>();
					wallEndCollider.size = WALL_OBJECT_SCALE;
				}
			}
	
			// Puts the list in index order; the subtraction compares correctly as long as index
			// differences fit in an int.
			f_areaChipInfos.Sort(delegate(ChipInfo a, ChipInfo b){
				return a.index - b.index;
			});


			// 人数分のギミックの中からランダムに選択する（2016/01/18 ディレクター依頼）
			List<string> arledySetGimmickNumbers = new List<string>();
			// For each set number met for the first time on a chip that also has a replacement
			// name, one member of the whole group, including members without a replacement name,
			// is picked with Random.Range, whose int upper bound is exclusive: a group of three
			// yields 0, 1 or 2. Only the picked chip takes its own gimmickPrefabName and gets a
			// new filePath; the others keep their names.
			for( int i = 0; i < f_areaChipInfos.Count; i++ )
			{
				if( string.IsNullOrEmpty( f_areaChipInfos[ i ].gimmickSetNumber ) == false &&
					string.IsNullOrEmpty( f_areaChipInfos[ i ].gimmickPrefabName ) == false &&
					arledySetGimmickNumbers.Contains( f_areaChipInfos[ i ].gimmickSetNumber ) == false )
				{
					arledySetGimmickNumbers.Add( f_areaChipInfos[ i ].gimmickSetNumber );
					var gimmickPrefabNames = f_areaChipInfos.FindAll( x => x.gimmickSetNumber == f_areaChipInfos[ i ].gimmickSetNumber );

					int rand = UnityEngine.Random.Range( 0, gimmickPrefabNames.Count );
					// Find by reference returns the same chip as gimmickPrefabNames[rand].
					var rndGimmick = f_areaChipInfos.Find( x => (object)x == (object)gimmickPrefabNames[ rand ] );
					rndGimmick.prefabName = gimmickPrefabNames[ rand ].gimmickPrefabName;
					// Re-derives filePath and strips any _XX of the new name; the side lists and
					// start position were filled earlier, so the swap leaves them as they are.
					rndGimmick = GetGimmickChipSetting( rndGimmick, areaInfo );
				}
			}
        }

		/// <summary>
		/// ギミック用ファイルパスを指定する
		/// </summary>
		/// <returns>The gimmick path.</returns>
		/// <param name="chip">Chip.</param>
		private ChipInfo GetGimmickChipSetting( ChipInfo chip, AreaInfo areaInfo )
		{
			//生成アイテムに_xxをつけないとインデックスの識別が出来なかったのでめちゃくちゃだけどこんなやり方にする
			int gimmickIndexPos = chip.prefabName.Length - 3;
			// A trailing underscore with two digits becomes gimmickIndex and is cut off:
			// object_gimmick_rock01_03 gives index 3 and the name object_gimmick_rock01, while
			// object_gimmick_rock01 ends in k01 and stays as it is. prefabName needs at least
			// three characters.
			string gimmickIndexID = chip.prefabName.Substring( gimmickIndexPos );
			int index = 0;
			if( gimmickIndexID.StartsWith("_") == true && int.TryParse(gimmickIndexID.Substring(1, 2), out index) == true )
			{
				chip.gimmickIndex = index;
				chip.prefabName = chip.prefabName.Substring( 0, chip.prefabName.Length - 3);	//_XX分消してしまう
			}
			// object_gimmickcommon also starts with object_gimmick, so it is tested inside this
			// branch to send it to the common folder.
			if( chip.prefabName.StartsWith( "object_gimmick" ) )
			{
				if( chip.prefabName.StartsWith( "object_gimmickcommon" ) )
					chip.filePath = "SpritePrefabs/game_object/common/" + chip.prefabName;
				else
				{
					// The folder number comes from the area info or, when that is -1, from the
					// play stage ID divided by 1000: 12034 gives 12 and the path
					// SpritePrefabs/game_object/12/object_gimmick_rock01.
					int pathNumber = areaInfo.gimmickPath;
					if( pathNumber == -1 )
						pathNumber = Work.playStageID / 1000;
					chip.filePath = "SpritePrefabs/game_object/" + pathNumber.ToString() + "/" + chip.prefabName;
				}
			}
			else if( chip.prefabName.StartsWith( "object_common" ) )
				chip.filePath = "SpritePrefabs/game_object/common/" + chip.prefabName;
			else
			{
				int pathNumber = areaInfo.gimmickPath;
				if( pathNumber == -1 )
					pathNumber = Work.playStageID / 1000;
				// Other names use the numbered folder only if the folder number appears anywhere
				// in the name as text, e.g. 12 in object_map_12_a; otherwise the file sits
				// directly under game_object.
				if( chip.prefabName.IndexOf( pathNumber.ToString() ) >= 0 )
					chip.filePath = "SpritePrefabs/game_object/" + pathNumber.ToString() + "/" + chip.prefabName;
				else
					chip.filePath = "SpritePrefabs/game_object/" + chip.prefabName;
			}
			return chip;
		}

		/// <summary>
		/// Runs once the layout's resources are loaded. It creates a sprite for each object_ chip
		/// that is not a null marker, attaches gimmick components, and adapts ground, ceiling and
		/// splash colliders. It then links switches to their gimmicks, applies parents and lowers
		/// the area parent by 320.
		/// </summary>
		private void CreateSprites()
		{
			f_ceilingObjects.Clear();
			f_gimmickComponents.Clear();
			f_splashLineObjects.Clear();
			for( int i=0; i<f_areaChipInfos.Count; i++ )
			{
				if( string.IsNullOrEmpty(f_areaChipInfos[i].prefabName) == true )	continue;
				if( f_areaChipInfos[i].prefabName.StartsWith("chara") == true )		continue;

				if( f_areaChipInfos[i].prefabName.StartsWith("object_") == false )		continue;
				if( f_areaChipInfos[i].prefabName.StartsWith("object_null_") == true )	continue;

				// スプライト
				f_areaChipInfos[i].sprite = graphic.AddSprite(typeof(StillSprite)) as StillSprite;
				f_areaChipInfos[i].sprite.SetData(f_areaChipInfos[i].filePath);
				f_areaChipInfos[i].sprite.SetParentGameObject(f_areaParentObject);
				f_areaChipInfos[i].sprite.SetPosition(f_areaChipInfos[i].positionX, f_areaChipInfos[i].positionY, f_areaChipInfos[i].positionZ);
				f_areaChipInfos[i].sprite.SetRotation(f_areaChipInfos[i].rotationX, f_areaChipInfos[i].rotationY, f_areaChipInfos[i].rotationZ);
				f_areaChipInfos[i].sprite.SetScale(f_areaChipInfos[i].scaleX, f_areaChipInfos[i].scaleY, f_areaChipInfos[i].scaleZ);
				f_areaChipInfos[i].sprite.SetColor(f_areaChipInfos[i].color);
				f_areaChipInfos[i].sprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);


				// A sprite name replaces the prefab's image; the collection is switched first only
				// when one is named, otherwise SetImage is called with the collection unchanged.
				if( string.IsNullOrEmpty(f_areaChipInfos[i].spriteName) == false )
				{
					// 差し替え
					if( string.IsNullOrEmpty(f_areaChipInfos[i].collectionName) == false )
						f_areaChipInfos[i].sprite.SetCollection("SpriteCollections/game_object/" + f_areaChipInfos[i].collectionName, f_areaChipInfos[i].spriteName);
					f_areaChipInfos[i].sprite.SetImage(f_areaChipInfos[i].spriteName);
				}


				// コンポーネント
				if( f_areaChipInfos[i].prefabName.StartsWith("object_gimmick") == true )
				{
					// The prefab name is reduced to a GimmickNames entry, and a matching type is
					// added to the first child of the sprite's GameObject, so that child must
					// exist.
					string gimmickName = ConvertPrefabNameToGimmickName(f_areaChipInfos[i].prefabName);
					System.Type componentType = GetGimmickType(gimmickName);
					if( componentType !=null )
					{
						// プレハブ名がギミック名の場合
						GimmickObject gimmickComponent = f_areaChipInfos[i].sprite.GetGameObject().transform.GetChild(0).gameObject.AddComponent(componentType) as GimmickObject;
						gimmickComponent.SetName(gimmickName);
						f_gimmickComponents.Add(gimmickComponent);

						// 設定したindexを引き継ぐ
						if( f_areaChipInfos[i].gimmickIndex != -1 )
						{
							gimmickComponent.SetIndex(f_areaChipInfos[i].gimmickIndex);
						}
					}
					// ギミックではない場合は地面？（1階層動かして_map_dがついてたら地面判定）
					else if( f_areaChipInfos[i].prefabName.IndexOf("_map_") >= 0 )
					{
						// chipの中に地面用のコライダーを設定をする
						Transform[] trans = f_areaChipInfos[i].sprite.GetGameObject().GetComponentsInChildren<Transform>();
						// Ground handling is reached only for object_gimmick names without a
						// matching gimmick type that contain _map_; each child with both a
						// collider and a Rigidbody is renamed, given depth and loses its
						// Rigidbody, which Unity removes at the end of the frame.
						foreach( Transform tran in trans )
						{
							if( tran.collider != null && tran.rigidbody != null )
							{
								// マップのコライダーを所持しているオブジェクトのみに設定
								tran.gameObject.name = GROUND_NAME;

								var colliderType = tran.gameObject.collider.GetType();
								if( colliderType == typeof(BoxCollider) )
								{
									// 3D的な当たりになるようにする
									BoxCollider boxCollider = tran.gameObject.collider as BoxCollider;
									// Box colliders get a depth of 100; mesh colliders are instead
									// stretched by 250 in local z scale here, and by 10 for
									// ceilings and splash lines.
									var sizeTemp = boxCollider.size;
									sizeTemp.z = 100.0f;
									boxCollider.size = sizeTemp;
								}
								// マップオブジェクト
								else if( colliderType == typeof(MeshCollider) )
								{
									// 3D的な当たりになるようにする
									tran.localScale += Vector3.forward * 250;
								}

								// 子供のRigidbodyを破壊
								Rigidbody childRigid = tran.gameObject.GetComponent<Rigidbody>();
								if( childRigid != null )
								{
									GameObject.Destroy(childRigid);
								}
							}
						}
					}
				}
				// 天井用？（_ceiling_がついてたら天井判定）
				else if( f_areaChipInfos[i].prefabName.IndexOf("_ceiling_") >= 0 )
				{
					// chipの中に天井用のコライダーを設定をする
					Transform[] trans = f_areaChipInfos[i].sprite.GetGameObject().GetComponentsInChildren<Transform>();
					// Ceilings apply only to non-gimmick names containing _ceiling_; unlike ground
					// objects, their collider objects are kept in f_ceilingObjects.
					foreach( Transform tran in trans )
					{
						if( tran.collider != null && tran.rigidbody != null )
						{
							// マップのコライダーを所持しているオブジェクトのみに設定
							tran.gameObject.name = CEILING_NAME;

							var colliderType = tran.gameObject.collider.GetType();
							if( colliderType == typeof(BoxCollider) )
							{
								// 3D的な当たりになるようにする
								BoxCollider boxCollider = tran.gameObject.collider as BoxCollider;
								var sizeTemp = boxCollider.size;
								sizeTemp.z = 100.0f;
								boxCollider.size = sizeTemp;
							}
							// マップオブジェクト
							else if( colliderType == typeof(MeshCollider) )
							{
								// 3D的な当たりになるようにする
								tran.localScale += Vector3.forward * 10.0f;
							}

							// 子供のRigidbodyを破壊
							Rigidbody childRigid = tran.gameObject.GetComponent<Rigidbody>();
							if( childRigid != null )
							{
								GameObject.Destroy(childRigid);
							}

							f_ceilingObjects.Add(tran.gameObject);
						}
					}
				}
				else if( f_areaChipInfos[i].prefabName == "object_common_splash" )
				{
					// chipの中にコライダーを設定をする
					Transform[] trans = f_areaChipInfos[i].sprite.GetGameObject().GetComponentsInChildren<Transform>();
					// Only the first child with a collider is used, through the break at the end;
					// it needs no Rigidbody and is made a trigger before its depth is set.
					foreach( Transform tran in trans )
					{
						// disabledオブジェクトが1つ含まれているため調整
						if( tran.collider != null )
						{
							// マップのコライダーを所持しているオブジェクトのみに設定
							tran.gameObject.name = SPLASH_LINE_NAME;

							// スプラインラインはトリガーに
							tran.gameObject.collider.isTrigger = true;

							var colliderType = tran.gameObject.collider.GetType();
							if( colliderType == typeof(BoxCollider) )
							{
								// 3D的な当たりになるようにする
								BoxCollider boxCollider = tran.gameObject.collider as BoxCollider;
								var sizeTemp = boxCollider.size;
								sizeTemp.z = 100.0f;
								boxCollider.size = sizeTemp;
							}
							// スプラッシュオブジェクト
							else if( colliderType == typeof(MeshCollider) )
							{
								// 3D的な当たりになるようにする
								tran.localScale += Vector3.forward * 10.0f;
							}

							// 子供のRigidbodyを破壊
							Rigidbody childRigid = tran.gameObject.GetComponent<Rigidbody>();
							if( childRigid != null )
							{
								GameObject.Destroy(childRigid);
							}

							f_splashLineObjects.Add(tran.gameObject);
							break;
						}
					}
				}
			}

			// ギミック、ギミック起動物のインデックスによる繋がり処理
			for( int gIndex=0; gIndex<f_gimmickComponents.Count; gIndex++ )
			{
				// For each switch, the first other gimmick with the same index is linked only when
				// the pair is FallObjectSwitch with FallObject or PitfallSwitch with Pitfall; a
				// same-index gimmick of another type is passed over and the search goes on.
				GimmickSwitch gSwitch = f_gimmickComponents[gIndex] as GimmickSwitch;
				// Unity's object bool test, false when the as cast gave null.
				if( gSwitch )
				{
					// スイッチにインデックスに繋がるオブジェクトをセットする
					int switchIndex = gSwitch.GetIndex();

					for( int actIndex=0; actIndex<f_gimmickComponents.Count; actIndex++ )
					{
						// 自分と同じならスルー
						if( gIndex == actIndex )
							continue;

						if( switchIndex == f_gimmickComponents[actIndex].GetIndex() )
						{
							if( gSwitch as GimmickFallObjectSwitch != null && f_gimmickComponents[actIndex] as GimmickFallObject != null )
							{
								gSwitch.SetActivateGimmick(f_gimmickComponents[actIndex]);
								break;
							}
							else if( gSwitch as GimmickPitfallSwitch != null && f_gimmickComponents[actIndex] as GimmickPitfall != null )
							{
								gSwitch.SetActivateGimmick(f_gimmickComponents[actIndex]);
								break;
							}
						}
					}
				}
			}

			// ペアレントの設定
			for( int i=0; i<f_areaChipInfos.Count; i++ )
			{
				// Parenting needs both sprites, so it runs after the creation loop; the parent is
				// found by chip index, and a name starting with object_ becomes a prefab path
				// before GetParts looks it up inside the parent sprite.
				if( f_areaChipInfos[i].sprite == null )
					continue;
				if( f_areaChipInfos[i].parentIndex == -1 )
					continue;

				ChipInfo parentChip = SearchChipInfo(f_areaChipInfos[i].parentIndex);
				if( parentChip == null || parentChip.sprite == null )
					continue;

				string parentObjectName = f_areaChipInfos[i].parentObjectName;
				if( parentObjectName.StartsWith("object_") == true )
				{
					parentObjectName = "SpritePrefabs/game_object/" + parentObjectName;
				}
				f_areaChipInfos[i].sprite.SetParentGameObject(parentChip.sprite.GetParts(parentObjectName));
			}

			// 座標調整
			var parentPos = f_areaParentObject.transform.localPosition;
			// Lowers the parent by 320 from where Create, CreateNext or CreateResult left it;
			// Create does not reset the position, so after Create this offset stacks on the
			// previous one.
			parentPos.y -= 320.0f;
			f_areaParentObject.transform.localPosition = parentPos;

			if( f_wallObjects[OBJECT_WALL_START] != null )
			{
				// The border sprite takes the start wall's world x and the start position y, which
				// already includes the lowered parent; with no start wall it keeps its place.
				f_wallSprite.SetPosition(f_wallObjects[OBJECT_WALL_START].transform.position.x, GetCharacterInitPosition().y, 0);
			}
		}

		/// <summary>
		/// チップから該当のものを検索する
		/// </summary>
		/// <param name="index">Index.</param>
		/// <returns>The chip info.</returns>
		private ChipInfo SearchChipInfo(int index)
		{
			// Linear search on the index field, returning the first match or null.
			for(int i = 0; i < f_areaChipInfos.Count; i++)
			{
				if(index == f_areaChipInfos[i].index)
				{
					return f_areaChipInfos[i];
				}
			}
			return null;
		}

		/// <summary>
		/// ギミック系のリストから該当のギミック名があるとき対象のtypeを渡す
		/// </summary>
		/// <returns>該当したtype</returns>
		private System.Type GetGimmickType(string gimmickName)
		{
			// GimmickNames and GimmickTypes are parallel arrays of 26 entries each, so entry i of
			// one matches entry i of the other and both must keep the same order; an unknown name
			// returns null and CreateSprites then adds no component.
			for(int i = 0; i < GimmickNames.Length; i++)
			{
				if(GimmickNames[i] == gimmickName)
				{
					return GimmickTypes[i];
				}
			}
			return null;
		}

		/// <summary>
		/// プレハブ名をギミック名に変換する
		/// </summary>
		private string ConvertPrefabNameToGimmickName(string prefabName)
		{
			// 「object_gimmick」までは固定
			int prefabLen = "object_gimmick".Length;
			// object_gimmick is 14 characters; by default the next five are dropped, for
			// object_gimmickcommon six: object_gimmickcommon_rock01 and object_gimmickabcde_rock01
			// both give object_gimmick_rock01.
			int offset = 5;
			if( prefabName.StartsWith( "object_gimmickcommon" ) )
				offset = "common".Length;
			return prefabName.Substring( 0, prefabLen ) + prefabName.Substring( prefabLen + offset );
		}
		
		#region 各異なる動作をするが必要なのでカバーしているメソッド

		/// <summary>
		/// トライ用の構造生成
		/// </summary>
		/// <param name="stageID">Stage ID.</param>
		public void Create(int stageID)
		{
			// Builds the layout path from the stage ID padded to eight digits: 1203401 becomes
			// Texts/Stage/01203/01203401_1 with the stored wave count, or _0 in STANDBY. Unlike
			// CreateNext, it reads f_waveCount without changing it and keeps the parent position.
			int waveCount = Work.game.GetClearType() == Define.GameClearType.STANDBY	? 0 : f_waveCount;
			CreateChipInfos( "Texts/Stage/" + string.Format("{0:D8}", stageID).Substring(0, 5) + "/" + string.Format("{0:D8}", stageID) + "_" + waveCount, true );

			SetPhase(PHASE_LOAD, false);
		}
		/// <summary>
		/// ステージ生成メソッド
		/// </summary>
		/// <param name="stageID">ステージごとの造り物を特定するためのID</param>
		/// <param name="offsetX">ステージ構造のオブジェクト生成するときのオフセット(x)</param>
		/// <param name="offsetY">ステージ構造のオブジェクト生成するときのオフセット(y)</param>
		public void CreateNext( int stageID, float offsetX = 0.0f, float offsetY = 0.0f, int waveCount = 1 )
		{
			// Places the area parent at the given offset before parsing, so all later positions
			// include it; the wave count is stored, forced to 0 in STANDBY, and used in the path
			// as in Create.
			f_areaParentObject.transform.localPosition = new Vector3( offsetX, offsetY, 0 );

			f_waveCount = Work.game.GetClearType() == Define.GameClearType.STANDBY	? 0 : waveCount;
			CreateChipInfos( "Texts/Stage/" + string.Format("{0:D8}", stageID).Substring(0, 5) + "/" + string.Format("{0:D8}", stageID) + "_" + f_waveCount, true );

			SetPhase(PHASE_LOAD, false);
		}

		/// <summary>
		/// 結果画面生成メソッド
		/// </summary>
		/// <param name="stageID">ステージごとの造り物を特定するためのID</param>
		public void CreateResult(int stageID)
		{
			// The result layout is shared by the whole area: stage 1203401 reads
			// Texts/Stage/01203/01203000_0, with the parent at the origin and no walls.
			f_areaParentObject.transform.localPosition = Vector3.zero;

			string areaIndex = string.Format("{0:D8}", stageID).Substring(0, 5);
			CreateChipInfos( "Texts/Stage/" + areaIndex + "/" + areaIndex + "000_0", false );

			SetPhase(PHASE_LOAD, false);
		}

		/// <summary>
		/// ステージ破棄メソッド
		/// </summary>
		public void DestroyStage(int stageID = 0)
		{
			// Removes every chip sprite, then unloads each chip's prefab and collection once per
			// chip without merging shared paths, plus the operate effect and the gimmick prefabs.
			// Only f_areaChipInfos is cleared here; the other lists and the wall objects stay
			// until the next build or RemoveWall.
			foreach( var chip in f_areaChipInfos )
				graphic.RemoveSprite( chip.sprite );

			for(int i = 0; i < f_areaChipInfos.Count; i++)
			{
				// Same filter as in _Load, so only chips whose resources may have been loaded are
				// unloaded.
				if( string.IsNullOrEmpty(f_areaChipInfos[i].prefabName) == true )		continue;
				if( f_areaChipInfos[i].prefabName == "object_enemy" )		continue;
				if( f_areaChipInfos[i].prefabName.StartsWith("chara") == true )			continue;
				if( f_areaChipInfos[i].prefabName.StartsWith("object_null_") == true )	continue;

				// プレハブはアンロード
				resource.UnloadRsPrefab(f_areaChipInfos[i].filePath);

				if( string.IsNullOrEmpty(f_areaChipInfos[i].collectionName) == false )
				{
					// プレハブと同名のコレクションをアンロード
					resource.UnloadRsSpriteCollection("SpriteCollections/game_object/" + f_areaChipInfos[i].collectionName);
				}
			}

			// 解除用のエフェクトを解放
			resource.UnloadRsPrefab("AnimPrefabs/game/eff_gimmick_operate");

			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				string[] gimmickPrefabNames = f_gimmickComponents[i].GetLoadPrefabNames();
				if( gimmickPrefabNames != null )
				{
					resource.UnloadRsPrefab(gimmickPrefabNames);
				}
			}
			f_areaChipInfos.Clear();

			HideWallLine();
		}

		/// <summary>
		/// 波数設定
		/// </summary>
		/// <param name="waveCount">波数</param>
		public void SetWaveCount( int waveCount )
		{
		}

		/// <summary>
		/// ロード中か？を判定
		/// </summary>
		/// <returns>負荷中ならtrueを返す</returns>
		public bool IsLoading()
		{
			// True only in the two load phases; before the first Create and after loading it is
			// false.
			return GetPhase() == PHASE_LOAD || GetPhase() == PHASE_LOAD_GIMMICK;
		}
		
		/// <summary>
		/// チップ情報取得
		/// </summary>
		/// <returns>The chip info.</returns>
		/// <param name="index">Index.</param>
		public ChipInfo GetChipInfo(int index)
		{
			// First chip with this index field, or null.
			return f_areaChipInfos.Find( x => x.index == index );
		}

		/// <summary>
		/// 敵拠点情報群取得
		/// </summary>
		/// <returns></returns>
		public List<ChipInfo> GetEnemyChipInfos()
		{
			// Returns the live list, which CreateChipInfos clears and refills in place.
			return f_enemyChipInfos;
		}

		/// <summary>
		/// 敵拠点情報取得(indexから検索する)
		/// </summary>
		/// <returns></returns>
		public ChipInfo GetEnemyChipInfo( int index )
		{
			return f_enemyChipInfos.Find(x => x.index == index);
		}

		/// <summary>
		/// ターゲットNullチップの情報を取得
		/// </summary>
		/// <returns>The target null chip info.</returns>
		public List<ChipInfo> GetTargetNullChipInfos()
		{
			// Live list, cleared and refilled in place by CreateChipInfos.
			return f_targetNullChipInfos;
		}

		/// <summary>
		/// キャラクター開始位置取得
		/// </summary>
		/// <returns>The intro position.</returns>
		public Vector3 GetCharacterInitPosition()
		{
			// A start chip at (200, 400, 0) with the parent at (0, -320, 0) gives (200, 80, 0).
			return f_initPosition + f_areaParentObject.transform.localPosition;
		}

		/// <summary>
		/// キャラクター結果位置取得
		/// </summary>
		/// <returns>The result position.</returns>
		public Vector3 GetCharacterResultPosition()
		{
			return f_resultPosition + f_areaParentObject.transform.localPosition;
		}

		/// <summary>
		/// 親オブジェクト取得
		/// </summary>
		/// <returns>The parent object.</returns>
		public GameObject GetParentObject()
		{
			return f_areaParentObject;
		}

		/// <summary>
		/// エリアサイズ取得
		/// </summary>
		/// <returns>The area size.</returns>
		public Vector2 GetAreaSize()
		{
			return f_areaSize;
		}

		/// <summary>
		/// 壁オブジェクトのコライダーの除去
		/// </summary>
		public void RemoveWall()
		{
			GameObject.Destroy(f_wallObjects[OBJECT_WALL_START]);
			GameObject.Destroy(f_wallObjects[OBJECT_WALL_END]);
		}
		
		/// <summary>
		/// ギミック発動フラグ抑制
		/// </summary>
		public void ResetGimmickTrigger()
		{
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				f_gimmickComponents[i].ResetTrigger();
			}
		}

		/// <summary>
		/// ギミック発動フラグ確認
		/// </summary>
		/// <returns>true ギミック発動中</returns>
		public bool IsGimmickActivated()
		{
			// True if any gimmick reports activated; false for an empty list.
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				if( f_gimmickComponents[i].IsActivated() == true )
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// 発動できるギミック取得
		/// </summary>
		/// <returns>The activate gimmick.</returns>
		public GimmickObject GetActivateGimmick()
		{
			// First gimmick in chip order that can activate, or null.
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				// 発動可能
				if( f_gimmickComponents[i].CanActivated() == true )
				{
					return f_gimmickComponents[i];
				}
			}
			return null;
		}

		/// <summary>
		/// ギミック当たり判定有効化
		/// </summary>
		public void EnableGimmick()
		{
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				f_gimmickComponents[i].EnableCollide();
			}
		}

		/// <summary>
		/// ギミック当たり判定無効化
		/// </summary>
		public void DisableGimmick()
		{
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				f_gimmickComponents[i].DisableCollide();
			}
		}

		/// <summary>
		/// ポジション設定
		/// </summary>
		/// <param name="positionX"></param>
		/// <param name="positionY"></param>
		public void SetPosition( float positionX, float positionY )
		{
			f_areaParentObject.transform.localPosition = new Vector3(positionX, positionY, 0.0f);
		}

		/// <summary>
		/// ポジション取得
		/// </summary>
		/// <returns>The position.</returns>
		public Vector3 GetPosition()
		{
			// Returns the world position while SetPosition writes the local one; the two agree as
			// long as the area parent has no parent of its own, and nothing in this class gives it
			// one.
			return f_areaParentObject.transform.position;
		}

		/// <summary>
		/// ギミック位置取得
		/// </summary>
		/// <returns>The gimmick position.</returns>
		public Vector3 GetGimmickPosition(int index = -1)
		{
			// Index -1 means the first gimmick; Vector3.zero comes back when the list is empty or
			// the index is not below Count.
			if( index == -1 )
			{
				if( f_gimmickComponents.Count > 0 )
				{
					return f_gimmickComponents[0].GetPosition();
				}
			}
			else
			{
				if( f_gimmickComponents.Count > index )
				{
					return f_gimmickComponents[index].GetPosition();
				}
			}
			return Vector3.zero;
		}

		/// <summary>
		/// 壁オブジェクト取得（名前のみで取得する：インスタンス用）
		/// </summary>
		/// <returns>The wall object.</returns>
		public GameObject GetWallObject(string wallName)
		{
			// Null for any other name or before the walls exist.
			if( wallName == WALL_START_NAME )
			{
				return f_wallObjects[OBJECT_WALL_START];
			}
			else if( wallName == WALL_END_NAME )
			{
				return f_wallObjects[OBJECT_WALL_END];
			}
			return null;
		}

		/// <summary>
		/// 壁位置取得
		/// </summary>
		/// <returns>The wall position.</returns>
		public Vector3 GetWallPosition(string wallName)
		{
			var wallObject = GetWallObject(wallName);
			// A missing wall gives Vector3.zero instead of null.
			if( wallObject == null )	return Vector3.zero;
			return wallObject.transform.position;
		}

		/// <summary>
		/// 天井オブジェクト取得
		/// </summary>
		/// <returns></returns>
		public List<GameObject> GetCeilingObjects()
		{
			// Live list, cleared and refilled by CreateSprites.
			return f_ceilingObjects;
		}

		/// <summary>
		/// ギミック取得
		/// </summary>
		/// <returns></returns>
		public List<GimmickObject> GetGimmickObjects()
		{
			return f_gimmickComponents;
		}

		/// <summary>
		/// ギミックのフォーカスをリセットする
		/// </summary>
		public void ResetGimmickFocusSprite()
		{
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				f_gimmickComponents[i].ResetFocus();
			}
		}

		/// <summary>
		/// ギミックのフォーカスをキャンセルする
		/// </summary>
		public void CancelGimmickFocusSprite()
		{
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				// Hides the focus only on gimmicks whose focus is not enabled; the others keep
				// theirs.
				if( f_gimmickComponents[i].IsFocusEnabled() == false )
				{
					f_gimmickComponents[i].HideFocus();
				}
			}
		}

		/// <summary>
		/// ギミックのフォーカスを表示する
		/// </summary>
		public void ShowGimmickFocusSprite()
		{
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				f_gimmickComponents[i].ShowFocus();
			}
		}

		/// <summary>
		/// ギミックのフォーカスを非表示にする
		/// </summary>
		public void HideGimmickFocusSprite()
		{
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				f_gimmickComponents[i].HideFocus();
			}
		}

		/// <summary>
		/// スプラッシュラインを取得
		/// </summary>
		/// <returns></returns>
		public List<GameObject> GetSplashLineObjects()
		{
			return f_splashLineObjects;
		}
		/// <summary>
		/// 指定したオブジェクトがスプラッシュラインか
		/// </summary>
		/// <param name="gameObject"></param>
		/// <returns></returns>
		public GameObject FindSlpashLineObject(GameObject gameObject)
		{
			// Returns the object itself when it is a registered splash line, otherwise null.
			return f_splashLineObjects.Find( x => x == gameObject );
		}

		/// <summary>
		/// エリアを表示する
		/// </summary>
		public void Show()
		{
			// Activating or deactivating the parent switches every stage object under it, the
			// walls included.
			f_areaParentObject.SetActive( true );
		}

		/// <summary>
		/// エリアを非表示にする
		/// </summary>
		public void Hide()
		{
			f_areaParentObject.SetActive(false);
		}

		/// <summary>
		/// ギミックのトリガーを操作する
		/// </summary>
		public void SetGimmickTrigger( bool trigger )
		{
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				f_gimmickComponents[i].SetTrigger(trigger);
			}
		}

		/// <summary>
		/// 壁のトリガーを操作する
		/// </summary>
		public void SetWallTrigger( bool trigger )
		{
			if( f_wallObjects[OBJECT_WALL_START] != null )
			{
				// Both walls carry the BoxCollider added in CreateChipInfos.
				f_wallObjects[OBJECT_WALL_START].collider.isTrigger = trigger;
			}
			if( f_wallObjects[OBJECT_WALL_END] != null )
			{
				f_wallObjects[OBJECT_WALL_END].collider.isTrigger = trigger;
			}
		}

		/// <summary>
		/// 壁のトリガーを戻す
		/// </summary>
		public void ResetWallTrigger()
		{
			// Restores the state from creation: the start wall is a trigger and the end wall is
			// solid.
			if( f_wallObjects[OBJECT_WALL_START] != null )
			{
				f_wallObjects[OBJECT_WALL_START].collider.isTrigger = true;
			}
			if( f_wallObjects[OBJECT_WALL_END] != null )
			{
				f_wallObjects[OBJECT_WALL_END].collider.isTrigger = false;
			}
		}

		/// <summary>
		/// バンパーギミックのコリジョンの状態をリセットするメソッド
		/// </summary>
		public void ResetBumperGimmick()
		{
			for( int i=0; i<f_gimmickComponents.Count; i++ )
			{
				// Only bumper gimmicks have collide info to reset; all others are skipped.
				GimmickBumper gimmickBumperComp = f_gimmickComponents[i] as GimmickBumper;
				if( gimmickBumperComp )
				{
					gimmickBumperComp.ResetCollideInfo();
				}
			}
		}

		/// <summary>
		/// Searches chips in index order and their target lists in file order, returning the first
		/// entry for the stage number or null.
		/// </summary>
		public TargetData GetTargetDataByStageNo(int stageNo)
		{
			for(int i = 0; i < f_areaChipInfos.Count; ++i)
			{
				for(int j = 0; j < f_areaChipInfos[i].targetData.Count; ++j)
				{
					if(f_areaChipInfos[i].targetData[j].stageNo == stageNo)
					{
						return f_areaChipInfos[i].targetData[j];
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// 描画外枠を表示する
		/// </summary>
		public void OpenWallLine()
		{
			// Fades the border in from alpha 0 to 1 with a duration argument of 8 and stops a
			// running close by its string name, so an earlier fade-out cannot hide the line after
			// it reopens.
			if( IsWallLineOpen() == false )
			{
				if( f_wallSprite != null )
				{
					f_wallSprite.Show();
					f_wallSprite.SetAlpha(0);
					f_wallSprite.MoveAlpha(1.0f, 8, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0);
				}
				StopCoroutine("CloseWallSprite");
				f_wallLineOpened = true;
				f_wallLineClosing = false;
			}
		}
		
		/// <summary>
		/// 描画外枠を非表示にする。
		/// </summary>
		public void CloseWallLine()
		{
			// Starts the fade-out only when open and not already closing; it is started by name so
			// the StopCoroutine calls with the same name can stop it.
			if( IsWallLineOpen() == true && f_wallLineClosing == false )
			{
				StopCoroutine("CloseWallSprite");
				StartCoroutine("CloseWallSprite");
			}
		}

		/// <summary>
		/// 描画外枠を非表示にする
		/// </summary>
		public void HideWallLine()
		{
			// Hides at once without fading, cancels any close and puts alpha back to 1;
			// DestroyStage calls it.
			f_wallLineOpened = false;
			f_wallLineClosing = false;

			StopCoroutine("CloseWallSprite");
			if( f_wallSprite != null )
			{
				f_wallSprite.SetAlpha(1.0f);
				f_wallSprite.Hide();
			}
		}
		
		/// <summary>
		/// 描画外枠の表示フラグ参照
		/// </summary>
		/// <returns></returns>
		public bool IsWallLineOpen()
		{
			// Stays true during the fade-out until the coroutine ends.
			return f_wallLineOpened;
		}

		/// <summary>
		/// Fades alpha to 0 with a duration of 5, checks IsAlphaMoving once per frame, then hides
		/// the sprite and clears both flags; with no sprite the flags clear on the first step.
		/// </summary>
		private IEnumerator CloseWallSprite()
		{
			f_wallLineClosing = true;
			if( f_wallSprite != null )
			{
				float wallLineTime = 5.0f;
				f_wallSprite.MoveAlpha(0.0f, (int)wallLineTime, Mathf.InterpolationMode.Add, Mathf.InterpolationLoopType.None, 0);
				while( f_wallSprite.IsAlphaMoving() == true )
				{
					yield return null;
				}

				f_wallSprite.Hide();
			}
			f_wallLineOpened = false;
			f_wallLineClosing = false;
		}
		
		#endregion

	}
}
