/*
 * Runs a player character's combination attack, recovery, pre-cutin asset loading, landing and
 * bounce handling, sprite and collider setup, and raycast collision checks during physics flight.
 * Each phase handler does one-shot setup when GetPhaseTime() is 0 and timed or polled work on
 * later calls. _Load fills f_combinationCharacters with this character plus any available
 * partners, and _CombinationSkill later sums that list's attack points and credits kills to every
 * entry. While the body is not kinematic, _Bound calls CheckCollide. CheckCollide predicts the
 * next position and calls CheckScreenOut, Raycast and RaycastGround, and these can disable
 * physics, bounce off walls or remove the character.
 */
using UnityEngine;

namespace Evlelia
{
	//--------------------------------------------------
	// ゲーム：キャラクター
	//--------------------------------------------------
	public partial class GameCharacter : BaseCharacter
	{
		//--------------------------------------------------
		// 合成技
		//--------------------------------------------------
		protected override void _CombinationSkill()
		{
			// The base handler runs first; at phase time 0 the combination is flagged and counted
			// on the game, and the bound power is reset.
			base._CombinationSkill();
			if( GetPhaseTime() == 0 )
			{
				f_combined		= true;
				Work.game.AddNumOfCombination();
				Work.game.ResetBoundPower();
			}
			else if( GetPhaseTime() == 30 )
			{
				// Damage is dealt once, at phase time 30, from the summed attack points of every
				// participant, including this character, which _Load adds first.
				int			sumPower		= 0;
				for( int i = 0; i < f_combinationCharacters.Count; ++i )
				{
					sumPower	+= f_combinationCharacters[i].GetAttackPoint();
				}
				// m stays 0 unless the critical roll hits: Random.Range(0, 100) on ints yields 0
				// to 99, so a probability of 25 succeeds on 25 of the 100 values.
				float	m	= 0;
				if( GetCriticalProbability(false) > 0 )
				{
					int	randomValue	= Random.Range( 0, 100 );
					if( randomValue < GetCriticalProbability(false) ) m = MAGNIFICATION_CRITICAL;
				}
				// Example: sumPower 1000, combination power 1.5, no critical, attribute revise 0.2
				// gives 1000 * 0.6 * 1.7 = 1020.
				float			power			= sumPower * 0.6f * ( f_combinationInfo.power + m + GetAttributeRevise( f_attribute ) );
				for( int i = 0; i < f_damageEnemies.Count; ++i )
				{
					if( !f_damageEnemies[i].IsFainted() )
					{
						// An enemy with a positive invalid count takes no damage, and its count is
						// reduced through the else branch (second argument true); at zero,
						// CheckDamageInvalid can still nullify the hit.
						if( f_damageEnemies[i].GetDamageInvalidCount() <= 0 )
						{
							if( f_damageEnemies[i].CheckDamageInvalid() )
							{
								f_damageEnemies[i].SubDamageInvalidCount( null, false );
							}
							else
							{
								// Example: power 1020 against defense 400 gives 1020 - 120 = 900,
								// then up to 10% random bonus, truncated, so 900 to 990; the
								// result never drops below 1, even when defense outweighs power.
								int			damage		= (int)( power - f_damageEnemies[i].GetDefensePoint() * 0.3f );
											damage		+= (int)( damage * Random.Range( 0.0f, 0.1f ) );
								if( damage < 1 ) damage = 1;
								// When Damage returns true, each combined character's defeat count
								// goes up, so one kill is credited to all participants.
								if( f_damageEnemies[i].Damage( damage, null, f_damageEnemies[i].GetPosition(), f_damageEnemies[i].GetPosition(), false, false, ref f_tempPoint, GetDamageSoundName(false) ) )
								{
									for( int j = 0; j < f_combinationCharacters.Count; ++j )
									{
										GameCharacter	character		= f_combinationCharacters[j] as GameCharacter;
										character.AddNumOfDefeatEnemy();
									}
								}
							}
						}
						else
						{
							f_damageEnemies[i].SubDamageInvalidCount( null, true );
						}
					}
				}
			}
			else if( GetPhaseTime() > 50 )
			{
				// After phase time passes 50, physics is restored (EnablePhysics only if paused,
				// then resumed) and the character returns to the fly phase with its phase time set
				// one past f_cameraZoomTime.
				Work.game.ResetCombinationSEPlay();
				if( IsPhysicsPausing() ) EnablePhysics();
				ResumePhysics();
				SetPhase( PHASE_FLY, false );
				SetPhaseTime( f_cameraZoomTime + 1 );
			}
		}

		//--------------------------------------------------
		// 回復
		//--------------------------------------------------
		protected override void _Recovery()
		{
			// At phase time 0 this clears all regeneration state and hides effect sprites 5 and 7;
			// sprite 7's data is also cleared.
			base._Recovery();
			if( GetPhaseTime() == 0 )
			{
				f_effectSprites[5].Hide();
				f_regenerateTurn			= 0;
				f_maxRegenerateTurn			= 0;
				f_regeneratePercentage		= 0;
				f_effectSprites[7].SetData( null );
				f_effectSprites[7].Hide();
			}
		}

		//--------------------------------------------------
		// ロード
		//--------------------------------------------------
		protected override void _Load()
		{
			// All loads are queued at phase time 0 in Manual progress mode; later calls poll
			// IsLoading and, once it is false, restore Auto mode and leave the phase.
			if( GetPhaseTime() == 0 )
			{
				f_combinationCharacters.Clear();
				resourceLoader.SetProgressMode( ResourceLoader.ProgressMode.Manual );
				// The cutin texture is queued only when it is not already held by the resource
				// manager.
				if( !resource.ExistsRsTexture( "Textures/" + f_info.cutinFilePath ) )
				{
					resourceLoader.LoadRsTexture( "Textures/" + f_info.cutinFilePath );
				}
				
				// スキル発動
				if( f_skillPhase.value == PHASE_SKILL )
				{
					// Helper characters do not queue the single-player cutin prefab here.
					if( !f_helper )
					{
						resourceLoader.LoadRsPrefab( "MenuPrefabs/game/game_cutin_player1" );
					}
					
					GameCharacter[]		characters					= Work.game.GetCharacters();
					int					effectNumber				= f_skillInfo.activeSkillEffectNumber;
					Define.ActiveSkill	activeSkill					= f_skillInfo.activeSkill;
					Define.BodyType		bodyType					= f_info.bodyType;
					// When the skill is Random and an index has been picked, effect number, skill
					// and body type are taken from that party member for the second loop, while
					// this loop loads the Random skill's own effects using this character's
					// values.
					if( f_skillInfo.activeSkill == Define.ActiveSkill.Random && f_randomActiveSkillIndex != -1 )
					{
						effectNumber							= characters[f_randomActiveSkillIndex].GetActiveSkillEffectNumber();
						activeSkill								= characters[f_randomActiveSkillIndex].GetActiveSkill();
						bodyType								= characters[f_randomActiveSkillIndex].GetBodyType();
						ActiveSkillInfo						skillInfo							= Data.GetActiveSkillInfo( f_skillInfo.activeSkill );
						for( int i = 0; i < skillInfo.effectPrefixPaths.Length; ++i )
						{
							if( !string.IsNullOrEmpty( skillInfo.effectPrefixPaths[i] ) )
							{
								string				prefabPath		= "AnimPrefabs/" + skillInfo.effectPrefixPaths[i];
								if( skillInfo.effectTypeNumbers[i] == -1 )
								{
									resourceLoader.LoadRsPrefab( prefabPath );
								}
								else
								{
									// Path example: type number 3 with effect number 2 appends
									// "4"; body type value 1 then appends "02". Effect numbers of
									// 0 or less add nothing. Non-Normal bodies also get the "01"
									// variant.
									prefabPath							= prefabPath + ( skillInfo.effectTypeNumbers[i] + ( f_skillInfo.activeSkillEffectNumber <= 0 ? 0 : f_skillInfo.activeSkillEffectNumber - 1 ) );
									resourceLoader.LoadRsPrefab( prefabPath + string.Format( "{0:D2}", (int)f_info.bodyType + 1 ) );
									if( f_info.bodyType != Define.BodyType.Normal )
									{
										resourceLoader.LoadRsPrefab( prefabPath + "01" );
									}
								}
							}
						}
					}
					
					// An effect number of 0 means no effect prefabs are loaded for the (possibly
					// substituted) skill.
					if( effectNumber != 0 )
					{
						ActiveSkillInfo				skillInfo							= Data.GetActiveSkillInfo( activeSkill );
						for( int i = 0; i < skillInfo.effectPrefixPaths.Length; ++i )
						{
							if( !string.IsNullOrEmpty( skillInfo.effectPrefixPaths[i] ) )
							{
								string				prefabPath							= "AnimPrefabs/" + skillInfo.effectPrefixPaths[i];
								if( skillInfo.effectTypeNumbers[i] == -1 )
								{
									resourceLoader.LoadRsPrefab( prefabPath );
								}
								else
								{
									prefabPath							= prefabPath + ( skillInfo.effectTypeNumbers[i] + ( effectNumber <= 0 ? 0 : effectNumber - 1 ) );
									resourceLoader.LoadRsPrefab( prefabPath + string.Format( "{0:D2}", (int)bodyType + 1 ) );
									if( bodyType != Define.BodyType.Normal )
									{
										resourceLoader.LoadRsPrefab( prefabPath + "01" );
									}
								}
							}
						}
					}
					
					// ドレイン攻撃
					if( activeSkill == Define.ActiveSkill.Siphon )
					{
						resourceLoader.LoadRsPrefab( "AnimPrefabs/game/eff_drain1" );
					}
				}
				// 合成発動
				else
				{
					// Combination branch: this character goes first, then the team's combination
					// IDs are searched for a combination listing this character. IDs are compared
					// by the first five characters of their decimal text against this character's
					// whole ID text.
					f_combinationCharacters.Add( this );
					ServerSaveData.TeamStatus		teamStatus		= Work.serverSaveData.GetTeamStatus( Work.selectedTeamNo );
					GameCharacter[]					characters		= Work.game.GetCharacters();
					for( int i = 0; i < teamStatus.combinationIDs.Count; ++i )
					{
						if( teamStatus.combinationIDs[i] != -1 )
						{
							CombinationInfo		combinationInfo		= Data.GetCombinationInfo( teamStatus.combinationIDs[i] );
							for( int j = 0; j < combinationInfo.characterIDs.Length; ++j )
							{
								if( combinationInfo.characterIDs[j] > 0 )
								{
									if( combinationInfo.characterIDs[j].ToString().Substring( 0, 5 ) == f_characterID.ToString() )
									{
										f_combinationInfo			= combinationInfo;
										// For each other slot of the matched combination, the
										// first party member whose ID prefix matches and who is
										// neither combining nor fainted is added, and its cutin
										// texture is queued if absent.
										for( int k = 0; k < combinationInfo.characterIDs.Length; ++k )
										{
											if( j != k && combinationInfo.characterIDs[k] > 0 )
											{
												string					id		= combinationInfo.characterIDs[k].ToString().Substring( 0, 5 );
												for( int l = 0; l < characters.Length; ++l )
												{
													if( id == characters[l].GetID().ToString().Substring( 0, 5 )
													&&  !characters[l].IsCombination()
													&&  !characters[l].IsFainted() )
													{
														if( !resource.ExistsRsTexture( "Textures/" + characters[l].GetInfo().cutinFilePath ) )
														{
															resourceLoader.LoadRsTexture( "Textures/" + characters[l].GetInfo().cutinFilePath );
														}
														f_combinationCharacters.Add( characters[l] );
														break;
													}
												}
											}
										}
									}
								}
								// The search stops at the first match that yields a partner. A
								// match that yields none still overwrites f_combinationInfo and
								// the search continues.
								if( 1 < f_combinationCharacters.Count ) break;
							}
							if( 1 < f_combinationCharacters.Count ) break;
						}
					}
					// The cutin prefab is chosen by participant count: three participants load
					// game_cutin_player3, and no partners leave game_cutin_player1.
					resourceLoader.LoadRsPrefab( "MenuPrefabs/game/game_cutin_player" + f_combinationCharacters.Count );
				}
				// The phase in effect before loading is saved so a helper can return to it after
				// loading.
				f_localLastPhase		= GetLastPhase();
			}
			else if( !resourceLoader.IsLoading() )
			{
				resourceLoader.SetProgressMode( ResourceLoader.ProgressMode.Auto );
				if( f_helper )
				{
					// Helpers switch to the saved phase and then directly to the cutin; other
					// characters go to the skill wait phase.
					SetPhase( f_localLastPhase, false );
					SetPhase( PHASE_CUTIN, false );
				}
				else
				{
					SetPhase( PHASE_SKILL_WAIT, false );
				}
			}
		}

		//--------------------------------------------------
		// バウンド時
		//--------------------------------------------------
		private void	_Bound()
		{
			// At phase time 0 the hit point sprite is hidden and the landing flag is cleared, so
			// the landing sound and effect play once per bound.
			if( GetPhaseTime() == 0 )
			{
				f_hitPointSprite.Hide();
				
				f_landEffectPlayed	= false;
			}
			
			// Ｙ方向の移動量が正の値の時はジャンプの再生を行う
			if( 0 < f_rigidbody.velocity.y )
			{
				if( IsMotioning( MotionType.Idle ) )
				{
					PlayMotion( MotionType.JumpBegin );
				}
				else if( IsMotioning( MotionType.Squat ) )
				{
					if( f_lastGroundPosition.y + JUMP_RETURN_HEIGHT < f_rigidbody.transform.position.y )
					{
						PlayMotion( MotionType.JumpBegin );
					}
				}
			}
			// Ｙ方向の移動量が０の時はジャンプの再生を終了する
			else if( !IsMotioning( MotionType.JumpEnd ) && !IsMotioning( MotionType.Squat ) )
			{
				// Any non-positive vertical speed switches to JumpEnd unless JumpEnd or Squat is
				// already playing.
				PlayMotion( MotionType.JumpEnd );
			}
			
			// 物理演算を一時停止している場合はキャラクターの移動はしないので、移動が終了しているかのチェックのみ
			if( f_rigidbody.isKinematic )
			{
				// 地面に着いたら待機モードに
				if( !f_landEffectPlayed )
				{
					sound.effect.PlayOneShot( Constant.SE_LANDING );
					f_landEffectPlayed	= true;
					f_effectSprites[5].Show();
					f_effectSprites[5].PlayAnimation( "Open" );
				}
				else if( !IsMotioning( f_weaponInfo.motionType ) )
				{
					f_shadowSprite.MoveScale( 1, 1, 1, SHADOW_TIME_SCALE, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0 );
					SetTrigger( true );
					f_effectSprites[0].SetAlpha( 1 );
					f_effectSprites[0].Hide();
					Idle();
				}
			}
			// 物理演算の停止が終了して移動中のみ位置のチェックを行う
			else if( !f_rigidbody.isKinematic )
			{
				// 移動終了位置が画面内かのチェックと移動方向のチェック
				CheckCollide();
			}
		}

		//--------------------------------------------------
		// スプライト作成後の処理
		//--------------------------------------------------
		protected override void CreateSprite()
		{
			// キャラクター情報の上書き
			f_info                          = Data.GetCharacterInfo( f_ID );

			// Stats are base values plus the cumulative level-up bonus for this character's growth
			// type, and hit points start full.
			CharacterLevelupInfo			levelupInfo			= Data.GetCharacterLevelupInfo( f_level.value );
			f_maxHitPoint					= f_info.hitPoint + levelupInfo.totalUpOffensiveHitPoints[(int)f_info.growthType];
			f_hitPoint						= f_maxHitPoint;
			f_attackPoint					= f_info.attackPoint + levelupInfo.totalUpOffensivePowers[(int)f_info.growthType];
			f_attribute						= f_info.attribute;
			f_trajectoryType				= f_info.trajectoryType;
			f_weaponInfo					= Data.GetWeaponInfo( f_info.weaponType );
			
			f_skillInfo						= Data.GetCharacterSkillInfo( f_ID );
			if( f_info.passiveSkill == Define.PassiveSkill.AttributeUp )
			{
				// For the AttributeUp passive, parameter 0 is the target type and parameter 1 the
				// amount.
				AddPassiveSkillTargetType( (Define.TargetType)f_info.passiveSkillParams[0], f_info.passiveSkillParams[1] );
			}
			
			// 体の生成
			string					spritePrefabPath			= "SpritePrefabs/game_chara/chara" + string.Format( "{0:D2}", (int)f_info.bodyType + 1 );
			// The body prefab index is the body type value plus one, two digits wide; value 0
			// loads chara01.
			f_sprite.SetData( spritePrefabPath );
			f_sprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true );
			GameObject				spriteObject				= f_sprite.GetGameObject( spritePrefabPath );
			f_animPlayer			= spriteObject.GetComponent<CharaAnimationPlayer>();
			f_animPlayer.Init();

			// 物理演算を当たり判定用の物に付加、判定組み込み
			f_rigidbody				= f_sprite.GetGameObject( "collider1" ).GetComponent<Rigidbody>();
			// The collider1 Rigidbody becomes the physics body, and its name prefix lets collision
			// and raycast code recognise it.
			f_rigidbody.gameObject.name = PREFIX_NAME + f_ID;

			// 当たり判定用物を削除
			GameObject				colliderTmp					= f_sprite.GetGameObject( "collider2" );
			// collider2 loses its Rigidbody and Collider, leaving collider1 as the body's only
			// collider.
			Object.Destroy( colliderTmp.rigidbody );
			Object.Destroy( colliderTmp.collider );

			// 当たり判定サイズの設定
			BoxCollider				boxCollider					= (BoxCollider)f_rigidbody.collider;
			// Centering at half height puts the box's bottom at the object origin: height 120
			// gives center y 60 and a box spanning 0 to 120.
			boxCollider.center				= new Vector3( 0, f_info.colliderHeight * 0.5f, 0 );
			boxCollider.size				= new Vector3( f_info.colliderWidth, f_info.colliderHeight, COLLIDER_DEPTH );
			SetTrigger( true );

			// 衝突イベントを付加
			CollisionEvent			evt							= f_rigidbody.gameObject.AddComponent<CollisionEvent>();
			evt.OnCollideBegin		+= OnCollideBegin;
			evt.OnColliding			+= OnColliding;
			evt.OnCollideObject		+= OnCollideObject;

			// 基本処理
			base.CreateSprite();
			
			// The shadow is parented to f_transformObject after the base call and placed at its
			// origin.
			f_shadowSprite.SetParentGameObject( f_transformObject );
			f_shadowSprite.SetPosition( 0, 0, 0 );

			// 攻撃エフェクトが設定されていたら
			if( f_weaponInfo != null && !string.IsNullOrEmpty( f_weaponInfo.attackEffectFilePath ) )
			{
				f_effectSprites[0].SetData( "AnimPrefabs/" + f_weaponInfo.attackEffectFilePath );
				
				f_effectSprites[0].SetParentGameObject( f_sprite.GetGameObject( f_weaponInfo.parentObjectName ) );
				f_effectSprites[0].SetPosition( 0, 0, 0 );
				f_effectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true );
				f_animPlayer.AddEffectObject( f_effectSprites[0].GetGameObject(), f_weaponInfo.parentObjectName );
			}
			// Effect 0 is hidden whether or not an attack effect was assigned.
			f_effectSprites[0].Hide();
			
			if( f_attackType == Define.AttackType.Melee )
			{
				// Melee characters use their own body as the target object; others get a thrown
				// weapon sprite attached at null_throw.
				f_targetObject					= f_rigidbody.gameObject;
			}
			else
			{
				f_weaponSprite					= graphic.AddSprite( typeof( GameWeaponSprite ), this ) as GameWeaponSprite;
				string					prefabPath			= "AnimPrefabs/" + f_weaponInfo.gameFilePath;
				f_weaponSprite.SetData( prefabPath );
				f_weaponSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true );
				f_weaponSprite.Hide();


				f_weaponSprite.SetParentGameObject( f_sprite.GetGameObject( "null_throw" ) );
				f_weaponSprite.SetPosition( 0, 0, 0 );

				GameObject				weaponObj			= f_weaponSprite.GetGameObject( prefabPath );
				weaponObj.name									= PREFIX_NAME + WEAPON_NAME;
				// The thrown weapon is a kinematic trigger, so it reports overlaps without being
				// pushed by physics, and it checks enemy names by Enemy.PREFIX_NAME.
				weaponObj.collider.isTrigger					= true;
				weaponObj.rigidbody.isKinematic					= true;
				f_targetObject									= f_weaponSprite.GetGameObject();
				f_weaponSprite.SetProperty( f_info.weaponProperty );
				f_weaponSprite.SetCheckPrefixName( Enemy.PREFIX_NAME );
				f_weaponSprite.SetType( f_info.weaponType );
			}
			
			// サブの武器ポジションに武器アセットを読み込む
			f_sprite.Show( "weapon" );
			// The weapon parts are shown while their sprite collections are assigned and hidden
			// again afterwards.
			f_sprite.Show( "weapon_sub" );
			// フィールドによって画像定義ファイルの上書きを行う
			if( ( Work.decidedAreaID == 13104011 || Work.game.GetStage().GetStageConstruct().GetSplashLineObjects().Count > 0 ) && !string.IsNullOrEmpty( f_info.gameBoatStageFilePath ) )
			{
				// Boat sprite collections are used in area 13104011 or on stages with splash
				// lines, but only when the character has a boat file path.
				f_sprite.SetCollection( "SpriteCollections/" + f_info.gameBoatStageFilePath, "wait1", "body" );
				f_sprite.SetCollection( "SpriteCollections/" + f_info.gameBoatStageFilePath, "weapon1", "weapon" );
				f_sprite.SetCollection( "SpriteCollections/" + f_info.gameBoatStageFilePath, "weapon1_sub1", "weapon_sub" );
			}
			else
			{
				f_sprite.SetCollection( "SpriteCollections/" + f_info.gameFilePath, "wait1", "body" );
				f_sprite.SetCollection( "SpriteCollections/" + f_info.gameFilePath, "weapon1", "weapon" );
				f_sprite.SetCollection( "SpriteCollections/" + f_info.gameFilePath, "weapon1_sub1", "weapon_sub" );
			}
			
			f_sprite.Hide( "weapon" );
			f_sprite.Hide( "weapon_sub" );

			// 表示を非表示に
			f_sprite.Hide();
			
			SetAttributeIcon( f_attribute );

			// Effect 5, the landing effect shown in _Bound, is attached to the body's transform at
			// z -1.
			f_effectSprites[5].SetParentGameObject( f_sprite.GetGameObject( "transform" ) );
			f_effectSprites[5].SetPosition( 0,0,-1 );

			// 武器オブジェクトの当たり判定を削除
			GameObject				damageJumpTextureObject	= f_sprite.GetGameObject( "weapon" );
			// The weapon part's collider and rigidbody are removed, so hits come only from the
			// body collider or the thrown weapon.
			Object.Destroy( damageJumpTextureObject.collider );
			Object.Destroy( damageJumpTextureObject.rigidbody );
		}

		//--------------------------------------------------
		// 属性アイコン設定
		//--------------------------------------------------
		public void										SetAttributeIcon( Define.Attribute attribute )
		{
			// The icon name is looked up by the attribute's integer value.
			f_hitPointSprite.ChangeSprite( MenuEx.AttributeIconNames[(int)attribute], "attribute" );
		}

		//--------------------------------------------------
		// 攻撃中かチェック
		//--------------------------------------------------
		public override bool		IsAttack()
		{
			// Flying, bouncing, attacking, shooting and skill phases all count as attacking.
			return	GetPhase() == PHASE_FLY ||
					GetPhase() == PHASE_BOUND ||
					GetPhase() == PHASE_ATTACK ||
					GetPhase() == PHASE_SHOT ||
					GetPhase() == PHASE_SKILL;
		}

		//--------------------------------------------------
		// 移動終了位置が画面内かのチェックと移動方向のチェック
		//--------------------------------------------------
		private void	CheckCollide()
		{
			// Ｙ値がマイナスで、画面外に出ていたら
			if( 0.0f > f_rigidbody.velocity.y &&
				GetPosition().y < 0.0f &&
				CheckScreenOut() )
			{
				// Falling below y 0 past a splash line or off screen has already removed the
				// character, so no further checks run.
				return;
			}
		
			// Checks run only while physics is enabled and not paused.
			if( IsPhysics() && !IsPhysicsPausing() )
			{
				// 移動量が無くなったら
				if( 0 == f_rigidbody.velocity.magnitude )
				{
					// A stopped body resting on ground ends physics. Otherwise it gets a unit
					// downward velocity so it keeps falling instead of stalling in the air.
					if( CheckGround() )
					{
						DisablePhysics();
						return;
					}
					else
					{
						f_rigidbody.velocity	= Vector3.down;
					}
				}
				
				// 武器モーションで戦闘中は動作しないように
				if( f_weaponInfo == null || ( f_weaponInfo != null && !IsMotioning( f_weaponInfo.motionType ) ) )
				{
					// Ｙ方向の移動量が正の値の時はジャンプの再生を行う
					if( 0 < f_rigidbody.velocity.y )
					{
						if( IsMotioning( MotionType.Idle ) )
						{
							PlayMotion( MotionType.JumpBegin );
						}
						else if( IsMotioning( MotionType.Squat ) )
						{
							if( f_lastGroundPosition.y + JUMP_RETURN_HEIGHT < f_rigidbody.transform.position.y )
							{
								PlayMotion( MotionType.JumpBegin );
							}
						}
					}
					// Ｙ方向の移動量が０の時はジャンプの再生を終了する
					else if( !IsMotioning( MotionType.JumpEnd ) && !IsMotioning( MotionType.Squat ) )
					{
						PlayMotion( MotionType.JumpEnd );
					}
				}
				
				// 物理演算を行い目的地にぶつかるかを算出し、ぶつかる場合は座標の移動をする。ぶつからないようだったら物理演算の停止を停止後の移動を行う。
				Vector3				characterPosition			= f_rigidbody.transform.position;
				// The position NEXT_POSITION_SECOND ahead is predicted under gravity, and the
				// horizontal rays are sized to reach it.
				Vector3				destPosition				= CalcPositionByVelocity( characterPosition, f_rigidbody.velocity, Physics.gravity, 1, NEXT_POSITION_SECOND );
				int					beforeDirectionSign			= 0.0f <= f_rigidbody.velocity.x ? 1 : -1;
				// Two pairs of horizontal rays are cast, one 10 units above the feet and one 10
				// units below the collider top. Each is half width plus predicted travel plus 5
				// long: half width 30 with 40 of travel gives 75.
				characterPosition.y								+= 10;
				if( 0 < f_rigidbody.velocity.x )
				{
					Raycast( characterPosition, Vector3.right, f_halfCollideSize.x + destPosition.x - characterPosition.x + 5 );
				}
				if( f_rigidbody.velocity.x < 0 )
				{
					// Raycast can reverse the horizontal velocity through BoundWall, so the
					// prediction is recomputed whenever the direction sign has flipped since it
					// was made.
					if( beforeDirectionSign != ( 0.0f <= f_rigidbody.velocity.x ? 1 : -1 ) )
					{
						destPosition			= CalcPositionByVelocity( characterPosition, f_rigidbody.velocity, Physics.gravity, 1, NEXT_POSITION_SECOND );
						beforeDirectionSign		= 0.0f <= f_rigidbody.velocity.x ? 1 : -1;
					}
					Raycast( characterPosition, Vector3.left, f_halfCollideSize.x + characterPosition.x - destPosition.x + 5 );
				}
				characterPosition.y								+= f_rigidbody.collider.bounds.size.y - 20;
				if( 0 < f_rigidbody.velocity.x )
				{
					if( beforeDirectionSign != ( 0.0f <= f_rigidbody.velocity.x ? 1 : -1 ) )
					{
						destPosition			= CalcPositionByVelocity( characterPosition, f_rigidbody.velocity, Physics.gravity, 1, NEXT_POSITION_SECOND );
						beforeDirectionSign		= 0.0f <= f_rigidbody.velocity.x ? 1 : -1;
					}
					Raycast( characterPosition, Vector3.right, f_halfCollideSize.x + destPosition.x - characterPosition.x + 5 );
				}
				if( f_rigidbody.velocity.x < 0 )
				{
					if( beforeDirectionSign != ( 0.0f <= f_rigidbody.velocity.x ? 1 : -1 ) )
					{
						destPosition			= CalcPositionByVelocity( characterPosition, f_rigidbody.velocity, Physics.gravity, 1, NEXT_POSITION_SECOND );
						beforeDirectionSign		= 0.0f <= f_rigidbody.velocity.x ? 1 : -1;
					}
					Raycast( characterPosition, Vector3.left, f_halfCollideSize.x + characterPosition.x - destPosition.x + 5 );
				}
				
				// 天井チェック
				if( 0 < f_rigidbody.velocity.y && IsTrigger() && 0 < Work.game.GetStage().GetStageConstruct().GetCeilingObjects().Count )
				{
					characterPosition						= f_rigidbody.transform.position;
					characterPosition.x						+= f_halfCollideSize.x;
					characterPosition.y						+= f_halfCollideSize.y * 2 - 10;
					RaycastHit			tmpHit;
					if( Physics.Raycast( characterPosition, Vector3.up, out tmpHit, destPosition.y - f_rigidbody.transform.position.y + 1 ) )
					{
						if( tmpHit.collider.gameObject.name.StartsWith( StageConstruct.CEILING_NAME ) )
						{
							SetTrigger( false );
						}
					}
					else
					{
						characterPosition.x						= f_rigidbody.transform.position.x - f_halfCollideSize.x;
						if( Physics.Raycast( characterPosition, Vector3.up, out tmpHit, destPosition.y - f_rigidbody.transform.position.y + 1 ) )
						{
							if( tmpHit.collider.gameObject.name.StartsWith( StageConstruct.CEILING_NAME ) )
							{
								SetTrigger( false );
							}
						}
					}
				}
				
				// 足場補正チェック
				if( f_rigidbody.velocity.y < 0 )
				{
					// Only a falling body checks ground at the predicted position.
					RaycastGround( destPosition );
				}
			}
		}

		//--------------------------------------------------
		// 画面外に出たかどうか
		//--------------------------------------------------
		private bool	CheckScreenOut()
		{
			// The character counts as out in three cases: at or below a fixed splash height in
			// area 13104011, at or below the highest splash line found by rays, or more than 10%
			// of the viewport below the camera's bottom edge.
			bool		screenOut		= false;
			Stage			stage			= Work.game.GetStage();
			if( Work.decidedAreaID == 13104011 )
			{
				float		splashHeight		= SPLASH_EFFECT_HEIGHT + stage.GetStageConstruct().GetPosition().y;
				if( GetPosition().y <= splashHeight )
				{
					screenOut		= true;
					// Effects and sounds are skipped while f_randomActiveSkill is set, and the
					// splash sound plays only once per f_splashSEPlayed.
					if( !f_randomActiveSkill )
					{
						f_effectSprites[9].SetData( "AnimPrefabs/game/eff_splash1" );
						f_effectSprites[9].SetPosition( GetPosition().x, splashHeight, LAYER_FRONT_EFFECT );
						if( !f_splashSEPlayed )
						{
							f_splashSEPlayed		= true;
							sound.effect.PlayOneShot( Constant.SE_SPLASH_WATER );
						}
					}
				}
			}
			else if( 0 < Work.game.GetStage().GetStageConstruct().GetSplashLineObjects().Count )
			{
				// スプラッシュエフェクトの縦のラインのチェック
				float			collisionTop					= -Mathf.Infinity;
				Vector3			tmpPosition						= GetPosition();
				tmpPosition.x									+= f_halfCollideSize.x;
				tmpPosition.y									+= f_info.colliderHeight + 10;
				// Four rays are cast: downward from 10 above the top at the right, upward from 10
				// below the feet, then both again shifted left by colliderWidth. The highest
				// splash-line top edge (center y plus half height) is kept.
				RaycastHit[]	tmpHitsResult					= Physics.RaycastAll( tmpPosition, Vector3.down, f_info.colliderHeight + SPLASH_CHECK_RAY_LENGTH );
				for( int i = 0; i < tmpHitsResult.Length; ++i )
				{
					if( tmpHitsResult[i].collider.gameObject.name == StageConstruct.SPLASH_LINE_NAME )
					{
						float	collideTopTmp	= tmpHitsResult[i].collider.gameObject.transform.position.y + tmpHitsResult[i].collider.bounds.size.y * 0.5f;
						if( collisionTop < collideTopTmp ) collisionTop			= collideTopTmp;
					}
				}

				tmpPosition.y									-= f_info.colliderHeight + 10 + 10;
				tmpHitsResult									= Physics.RaycastAll( tmpPosition, Vector3.up, f_info.colliderHeight + SPLASH_CHECK_RAY_LENGTH );
				for( int i = 0; i < tmpHitsResult.Length; ++i )
				{
					if( tmpHitsResult[i].collider.gameObject.name == StageConstruct.SPLASH_LINE_NAME )
					{
						float	collideTopTmp	= tmpHitsResult[i].collider.gameObject.transform.position.y + tmpHitsResult[i].collider.bounds.size.y * 0.5f;
						if( collisionTop < collideTopTmp ) collisionTop			= collideTopTmp;
					}
				}
				
				tmpPosition.x									-= f_info.colliderWidth;
				tmpPosition.y									+= f_info.colliderHeight + 10 + 10;
				tmpHitsResult									= Physics.RaycastAll( tmpPosition, Vector3.down, f_info.colliderHeight + SPLASH_CHECK_RAY_LENGTH );
				for( int i = 0; i < tmpHitsResult.Length; ++i )
				{
					if( tmpHitsResult[i].collider.gameObject.name == StageConstruct.SPLASH_LINE_NAME )
					{
						float	collideTopTmp	= tmpHitsResult[i].collider.gameObject.transform.position.y + tmpHitsResult[i].collider.bounds.size.y * 0.5f;
						if( collisionTop < collideTopTmp ) collisionTop			= collideTopTmp;
					}
				}

				tmpPosition.y									-= f_info.colliderHeight + 10 + 10;
				tmpHitsResult									= Physics.RaycastAll( tmpPosition, Vector3.up, f_info.colliderHeight + SPLASH_CHECK_RAY_LENGTH );
				for( int i = 0; i < tmpHitsResult.Length; ++i )
				{
					if( tmpHitsResult[i].collider.gameObject.name == StageConstruct.SPLASH_LINE_NAME )
					{
						float	collideTopTmp	= tmpHitsResult[i].collider.gameObject.transform.position.y + tmpHitsResult[i].collider.bounds.size.y * 0.5f;
						if( collisionTop < collideTopTmp ) collisionTop			= collideTopTmp;
					}
				}
				
				if( GetPosition().y <= collisionTop )
				{
					screenOut		= true;
					if( !f_randomActiveSkill )
					{
						f_effectSprites[9].SetData( "AnimPrefabs/game/eff_splash1" );
						f_effectSprites[9].SetPosition( GetPosition().x, collisionTop, LAYER_FRONT_EFFECT );
						if( !f_splashSEPlayed )
						{
							f_splashSEPlayed		= true;
							sound.effect.PlayOneShot( Constant.SE_SPLASH_WATER );
						}
					}
				}
				
			}
			
			
			if( !screenOut )
			{
				UnityEngine.Camera				menuCamera						= stage.GetStageCamera().GetCameraOfUnityEngine();
				// Viewport y below 0 is under the camera's bottom edge, so -0.1 allows a margin of
				// a tenth of the view height.
				Vector3				result							= menuCamera.WorldToViewportPoint( GetPosition() );

				// スクリーン外に出ているので、存在を消去
				if( result.y <= -0.1f )
				{
					screenOut		= true;
					if( !f_randomActiveSkill )
					{
						f_effectSprites[9].SetData( "AnimPrefabs/game/eff_smoke4" );
						f_effectSprites[9].SetPosition( GetPosition().x, -600, LAYER_FRONT_EFFECT );
						sound.effect.PlayOneShot( Constant.SE_FALLOUT );
					}
					
				}
			}
			
			// 画面外に出たチェック
			if( screenOut )
			{
				if( !f_randomActiveSkill )
				{
					f_effectSprites[9].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true );
					f_effectSprites[9].Show();
					f_effectSprites[9].PlayAnimation( "Open" );
				}
				
				f_skillGuideSprite.Hide();
				// Removal kills the character outright, disables its gauge and skill, and hides
				// it. It is set idle unless it is mid-skill.
				DamageDeadly();
				DisableHitPointGauge();
				DisableSkill();
				Hide();
				if( GetPhase() != PHASE_SKILL )
				{
					Idle();
				}
				return true;
			}
			
			return false;
		}

		//--------------------------------------------------
		// 光線チェック
		//--------------------------------------------------
		private void	Raycast( Vector3 startPosition, Vector3 direction, float length )
		{
			float		raycastDistance		= length;
			// A negative length, such as travel predicted opposite to the ray, is replaced by 1 so
			// the cast still runs.
			if( raycastDistance < 0 ) raycastDistance = 1;
			RaycastHit[]	hitsResult		= Physics.RaycastAll( startPosition, direction, raycastDistance );
			for( int i = 0; i < hitsResult.Length; ++i )
			{
				RaycastHit	hitResult	= hitsResult[i];
				// Hits on the character's own body are ignored.
				if( hitResult.collider.gameObject != f_rigidbody.gameObject )
				{
					// スルーではないコリジョンの場合
					if( !hitResult.collider.isTrigger )
					{
						// A solid collider that is hit is re-enabled.
						hitResult.collider.enabled							= true;

						// 地面の場合
						if(	hitResult.collider.gameObject.name.EndsWith( StageConstruct.GROUND_NAME ) ||
							hitResult.collider.gameObject.name.StartsWith( GimmickObject.GIMMICK_NAME_STAND ) )
						{
							// Touching ground or a standable gimmick makes the body solid. A squat
							// plays unless one is already playing, a weapon motion is active or
							// the phase is attack, and the landing position is recorded.
							SetTrigger( false );
							if( GetCurrentMotionType() != MotionType.Squat )
							{
								// 武器限定技じゃなければ
								if( f_weaponInfo == null || ( f_weaponInfo != null && !IsMotioning( f_weaponInfo.motionType ) ) )
								{
									// 着地時は着地中に移動開始し、同モーションの再生はしない
									if( GetPhase() != PHASE_ATTACK )
									{
										f_lastGroundPosition = f_rigidbody.transform.position;
										PlayMotion( MotionType.Squat );
									}
								}
							}
							
							// A slow body (speed truncated to 20 or less, or vertical speed under
							// 5) is checked for gimmicks and ground. It must be more than 50 past
							// the start wall or in the bound phase.
							if( ( int )Mathf.Abs( f_rigidbody.velocity.magnitude ) <= 20 || Mathf.Abs( f_rigidbody.velocity.y ) < 5 )
							{
								// 画面際だったら「画面内まで跳ねる」
								Vector3			wallPosition	= Work.game.GetStage().GetStageConstruct().GetWallPosition( StageConstruct.WALL_START_NAME );
								if( wallPosition.x + 50 < GetPosition().x - f_halfCollideSize.x || GetPhase() == PHASE_BOUND )
								{
									// ギミックの跳ね返りチェック
									CheckGimmick( hitResult.collider );
									
									// 足場補正チェック
									if( CheckGround() )
									{
										DisablePhysics();
									}
								}
							}
						}
						// 壁
						else if( (	hitResult.collider.gameObject.name == StageConstruct.WALL_START_NAME && f_rigidbody.velocity.x < 0 ) ||
									(	hitResult.collider.gameObject.name == StageConstruct.WALL_END_NAME && 0 < f_rigidbody.velocity.x ) )
						{
							BoundWall();
						}
						// 敵に当たっていたら跳ね返る
						else if( hitResult.collider.gameObject.name.StartsWith( Enemy.PREFIX_NAME ) )
						{
							SetTrigger( false );
						}
					}
					// スルー判定があるコリジョンで当たっていた場合は判定しない
					else
					{
						if( ( hitResult.collider.gameObject.name == StageConstruct.WALL_START_NAME && f_rigidbody.velocity.x < 0 ) ||	
						    ( hitResult.collider.gameObject.name == StageConstruct.WALL_END_NAME && 0 < f_rigidbody.velocity.x ) )
						{
							// Trigger colliders are ignored except walls, which still bounce a
							// body moving toward them.
							BoundWall();
						}
					}
				}
			}
			
			// 何処にも当たっていなかったら
			if(	hitsResult.Length == 0 )
			{
				// 自然落下防止
				if( f_rigidbody.velocity.magnitude < 10 )
				{
					// When nothing is hit and speed is under 10, a small downward force keeps the
					// body from hovering.
					f_rigidbody.AddForce( Vector3.down * 10 );
				}
			}
		}
	}
}
