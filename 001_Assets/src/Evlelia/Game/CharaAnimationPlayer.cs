/*
 * Plays frame-counted keyframe animations on a character's child objects: position, rotation,
 * scale and alpha tracks, sprite swaps, visibility and per-frame string parameters. Init copies
 * data from the CharaAnimator and CharaSkillAnimator components on the same GameObject into
 * AnimInfo tables, splitting each frame's move entries into one list per property and recording
 * each frame's end frame. A Play overload picks one AnimInfo, applies its initial states and works
 * out where playback stops and which loop sections repeat. Update then advances one frame per
 * call, handling loop sections, whole-animation looping or chaining to a queued follow-up. Init
 * has to run before any Play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evlelia
{
	public class CharaAnimationPlayer : MonoBehaviour
	{
		/// <summary>
		/// Kind of animation queued to start when a non-looping animation finishes; None means
		/// playback just stops.
		/// </summary>
		public enum Type
		{
			None,
			Default,
			Skill
		}

		/// <summary>
		/// Selects which Transform property UpdateTransform writes for a track list.
		/// </summary>
		private enum TransMode
		{
			Position,
			Rotation,
			Scale
		}

		/// <summary>
		/// Indexed [skill data row, skill anim type] with 6 columns; created by Init only when a
		/// CharaSkillAnimator with skillData is present, otherwise it stays null.
		/// </summary>
		private AnimInfo[,] f_skillAnimInfos;

		/// <summary>
		/// Current frame; Update applies everything due at this frame and then adds one, and does
		/// nothing once the value exceeds f_maxFrameCount.
		/// </summary>
		private int             f_frameCount;
		/// <summary>
		/// Indexed [body type, anim type], one row per Define.BodyType name and 51 columns; rows
		/// whose animator data is missing stay null.
		/// </summary>
		private AnimInfo[,] f_animInfos = new AnimInfo[System.Enum.GetNames(typeof(Define.BodyType)).Length, 51];
		/// <summary>
		/// Last frame of the stretch now playing: the whole animation's end, or the end of the loop
		/// section currently repeating.
		/// </summary>
		private int             f_maxFrameCount = 0;
		/// <summary>
		/// -1 when the current animation has no loop-end marker; otherwise the frame where the
		/// first loop section ends, extended by any track starting on that frame.
		/// </summary>
		private int             f_loopEndFrameCount = 0;
		private bool            f_loop = true;
		/// <summary>
		/// End of the whole animation: the largest keyframe or track start-plus-duration found by
		/// Play.
		/// </summary>
		private int             f_originMaxFrameCount = 0;
		private AnimInfo   f_currentAnimInfo = null;
		private bool            f_paused = false;
		/// <summary>
		/// Body type index for default animations, or the row index into the skill tables for skill
		/// animations; Update uses it when chaining.
		/// </summary>
		private int             f_currentCategory;
		private Define.BodyType	f_currentBodyType;
		/// <summary>
		/// Num marks "no default animation", which is its value while a skill animation plays.
		/// </summary>
		private CharaAnimator.AnimType   f_currentAnimType = CharaAnimator.AnimType.Num;
		/// <summary>
		/// Num marks "no skill animation", which is its value while a default animation plays.
		/// </summary>
		private CharaSkillAnimator.AnimType	 f_currentSkillType = CharaSkillAnimator.AnimType.Num;
		/// <summary>
		/// Queued follow-up, set by the four-argument Play overloads after the base Play has reset
		/// it to None.
		/// </summary>
		private Type			f_nextType;
		private CharaAnimator.AnimType   f_nextAnimType;
		private CharaSkillAnimator.AnimType	 f_nextSkillType;
		/// <summary>
		/// Set true by the default-animation Play and cleared only when a non-looping animation
		/// ends with nothing queued; the skill Play leaves it as it is. Only
		/// IsAnimating(CharaAnimator.AnimType) reads it.
		/// </summary>
		private bool			f_playing = false;

		/// <summary>
		/// Effect objects registered through AddEffectObject; alpha tracks with no sprites of their
		/// own fade the SpriteRenderers of entries whose parentName matches the track's object
		/// name.
		/// </summary>
		private List<EffectData>	f_effectData		= new List<EffectData>();

		/// <summary>
		/// charaID of each skill data entry, in the same order as the rows of f_skillAnimInfos; the
		/// skill Play searches it to turn an ID into a row.
		/// </summary>
		private int[]			f_characterIDs						= null;

		/// <summary>
		/// Per anim type, the keyframe of the first frame showing the sprite "attack2", or -1 if
		/// none; one array serves all body types, so the first body type scanned that has a match
		/// sets the value.
		/// </summary>
		private int[]			f_numAttackFrames					= new int[51];

		/// <summary>
		/// Copy of the parameter strings of the latest keyframe reached, returned by GetParameters
		/// and thinned by ResetParameter.
		/// </summary>
		private string[]		f_parameters						= null;

		/// <summary>
		/// Repetitions completed so far of the loop section now playing.
		/// </summary>
		private byte 			f_loopCount 						= 0;
		/// <summary>
		/// Position in f_loopIndexes of the loop section now playing.
		/// </summary>
		private byte 			f_currentLoopIndex 					= 0;
		/// <summary>
		/// Maps each loop begin index to its repeat count, taken from the loopCount of the frame
		/// that opens the section.
		/// </summary>
		private Dictionary<sbyte, byte> f_maxLoopCounts 			= new Dictionary<sbyte, byte>();
		/// <summary>
		/// Loop begin indexes in frame order, so sections play in the order their opening frames
		/// appear.
		/// </summary>
		private List<sbyte> 	f_loopIndexes 						= new List<sbyte>();

		private void Awake()
		{
		}

		/// <summary>
		/// Builds the skill and default animation tables from the components' data; the data arrays
		/// are shared by reference, while the move lists and maxFrames arrays are built fresh for
		/// each cell.
		/// </summary>
		public void Init()
		{
			// Marks every anim type as having no attack frame before the scan below records the
			// first one found.
			for(int i = 0; i < f_numAttackFrames.Length; i++)
			{
				f_numAttackFrames[i] = -1;
			}


			CharaSkillAnimator skill = gameObject.GetComponent<CharaSkillAnimator>();
			if(skill != null && skill.skillData != null)
			{
				// Each skill data entry gets exactly 6 animation slots, matching the inner loop
				// below.
				f_skillAnimInfos = new AnimInfo[skill.skillData.Length, 6];
				f_characterIDs = new int[skill.skillData.Length];
				for(int skillIndex = 0; skillIndex < skill.skillData.Length; skillIndex++)
				{
					// A null skill entry leaves its row of cells null and its character ID at the
					// default 0.
					if(skill.skillData[skillIndex] == null)
					{
						continue;
					}

					f_characterIDs[skillIndex] = skill.skillData[skillIndex].charaID;

					for(int animTypeIndex = 0; animTypeIndex < 6; animTypeIndex++)
					{
						// Every slot gets an AnimInfo even when its data is missing, so Play finds
						// a non-null info whose null frameInfos makes Update return early.
						f_skillAnimInfos[skillIndex, animTypeIndex] = new AnimInfo();
						AnimInfo dstInfo = f_skillAnimInfos[skillIndex, animTypeIndex];

						if(skill.skillData[skillIndex].animationInfos != null)
						{
							// When the data holds fewer than 6 animation infos, the error is
							// logged for each missing slot and those slots stay empty.
							if(skill.skillData[skillIndex].animationInfos.Length <= animTypeIndex)
							{
								Debug.LogError("[ " + gameObject.name + " ] Shortage of Skill Animation.", gameObject);
								continue;
							}

							if(skill.skillData[skillIndex].animationInfos[animTypeIndex] == null)
							{
								continue;
							}

							dstInfo.initInfos = skill.skillData[skillIndex].animationInfos[animTypeIndex].initInfos;
							dstInfo.frameInfos = skill.skillData[skillIndex].animationInfos[animTypeIndex].frameInfos;

							if(dstInfo.frameInfos == null)
							{
								continue;
							}

							// maxFrames runs parallel to frameInfos: entry i is the last frame on
							// which frame i's tracks, and so its sprite animation, are active.
							dstInfo.maxFrames = new int[dstInfo.frameInfos.Length];

							for(int frameIndex = 0; frameIndex < dstInfo.frameInfos.Length; frameIndex++)
							{
								CharaAnimator.FrameInfo srcFrameInfo = dstInfo.frameInfos[frameIndex];

								if(srcFrameInfo.moveInfos == null)
								{
									continue;
								}

								// Starts at 0 for each frame entry, so a frame whose tracks are
								// all dropped gets a window ending at 0.
								int maxFrame = 0;
								for(int k = 0; k < srcFrameInfo.moveInfos.Length; k++)
								{
									CharaAnimator.FrameInfo.MoveInfo srcMoveInfo = srcFrameInfo.moveInfos[k];

									if(srcMoveInfo.positionUsed)
									{
										// A track is kept when it has a duration and really
										// changes, or when it has zero duration and equal
										// endpoints; a timed move with equal endpoints or an
										// instant move with different endpoints is dropped.
										// Example: positionTime 10 from (0,0,0) to (1,0,0) is
										// kept.
										if(srcMoveInfo.positionTime > 0 && srcMoveInfo.fromPosition != srcMoveInfo.toPosition ||
										   srcMoveInfo.positionTime == 0 && srcMoveInfo.fromPosition == srcMoveInfo.toPosition)
										{
											dstInfo.positionMoveInfos.Add(new CharaAnimationPlayer.MoveInfo());
											CharaAnimationPlayer.MoveInfo dstMoveInfo = dstInfo.positionMoveInfos[dstInfo.positionMoveInfos.Count - 1];

											// Assignment
											dstMoveInfo.startKeyFrame		= srcFrameInfo.keyFrame;
											// The frame entry's keyFrame becomes the track's start
											// frame; the track's target object comes from the move
											// entry itself.
											dstMoveInfo.gameObject			= srcMoveInfo.gameObject;
											dstMoveInfo.sv     				= srcMoveInfo.fromPosition;
											dstMoveInfo.ev     				= srcMoveInfo.toPosition;
											dstMoveInfo.targetFrameCount    = srcMoveInfo.positionTime;
											dstMoveInfo.animationCurve 		= srcMoveInfo.positionCurve;

											// Keep the maximum number of frames.
											if(maxFrame < dstMoveInfo.startKeyFrame + dstMoveInfo.targetFrameCount)
											{
												// Example: keyFrame 20 with positionTime 15 gives
												// maxFrame 35 for this frame entry.
												maxFrame = dstMoveInfo.startKeyFrame + dstMoveInfo.targetFrameCount;
											}
										}
									}

									if(srcMoveInfo.rotationUsed)
									{
										if(srcMoveInfo.rotationTime > 0 && srcMoveInfo.fromRotation != srcMoveInfo.toRotation ||
										   srcMoveInfo.rotationTime == 0 && srcMoveInfo.fromRotation == srcMoveInfo.toRotation)
										{
											dstInfo.rotationMoveInfos.Add(new CharaAnimationPlayer.MoveInfo());
											CharaAnimationPlayer.MoveInfo dstMoveInfo = dstInfo.rotationMoveInfos[dstInfo.rotationMoveInfos.Count - 1];
											
											// Assignment
											dstMoveInfo.startKeyFrame		= srcFrameInfo.keyFrame;
											dstMoveInfo.gameObject			= srcMoveInfo.gameObject;
											dstMoveInfo.sv     			= srcMoveInfo.fromRotation;
											dstMoveInfo.ev     			= srcMoveInfo.toRotation;
											dstMoveInfo.targetFrameCount    = srcMoveInfo.rotationTime;
											dstMoveInfo.animationCurve 		= srcMoveInfo.rotationCurve;
											
											// Keep the maximum number of frames.
											if(maxFrame < dstMoveInfo.targetFrameCount)
											{
												// This raises maxFrame to start plus duration, but
												// the test beside it compares the duration alone
												// with the current maxFrame.
												maxFrame = dstMoveInfo.startKeyFrame + dstMoveInfo.targetFrameCount;
											}
										}
									}

									if(srcMoveInfo.scaleUsed)
									{
										if(srcMoveInfo.scaleTime > 0 && srcMoveInfo.fromScale != srcMoveInfo.toScale ||
										   srcMoveInfo.scaleTime == 0 && srcMoveInfo.fromScale == srcMoveInfo.toScale)
										{
											dstInfo.scaleMoveInfos.Add(new CharaAnimationPlayer.MoveInfo());
											CharaAnimationPlayer.MoveInfo dstMoveInfo = dstInfo.scaleMoveInfos[dstInfo.scaleMoveInfos.Count - 1];
											
											// Assignment
											dstMoveInfo.startKeyFrame		= srcFrameInfo.keyFrame;
											dstMoveInfo.gameObject			= srcMoveInfo.gameObject;
											dstMoveInfo.sv     				= srcMoveInfo.fromScale;
											dstMoveInfo.ev     				= srcMoveInfo.toScale;
											dstMoveInfo.targetFrameCount    = srcMoveInfo.scaleTime;
											dstMoveInfo.animationCurve 		= srcMoveInfo.scaleCurve;
											
											// Keep the maximum number of frames.
											if(maxFrame < dstMoveInfo.targetFrameCount)
											{
												maxFrame = dstMoveInfo.startKeyFrame + dstMoveInfo.targetFrameCount;
											}
										}
									}

									// Alpha reuses the Vector3 fields: only x carries the alpha
									// value, while y and z stay zero.
									if(srcMoveInfo.alphaUsed)
									{
										if(srcMoveInfo.alphaTime > 0 && srcMoveInfo.fromAlpha != srcMoveInfo.toAlpha ||
										   srcMoveInfo.alphaTime == 0 && srcMoveInfo.fromAlpha == srcMoveInfo.toAlpha)
										{
											dstInfo.alphaMoveInfos.Add(new CharaAnimationPlayer.MoveInfo());
											CharaAnimationPlayer.MoveInfo dstMoveInfo = dstInfo.alphaMoveInfos[dstInfo.alphaMoveInfos.Count - 1];
											
											// Assignment
											dstMoveInfo.startKeyFrame		= srcFrameInfo.keyFrame;
											dstMoveInfo.gameObject			= srcMoveInfo.gameObject;
											dstMoveInfo.sv.x     			= srcMoveInfo.fromAlpha;
											dstMoveInfo.ev.x     			= srcMoveInfo.toAlpha;
											dstMoveInfo.targetFrameCount    = srcMoveInfo.alphaTime;
											dstMoveInfo.animationCurve 		= srcMoveInfo.alphaCurve;

											if(srcMoveInfo.sprites != null)
											{
												// The sprite list is copied into a new array, so the
												// track keeps its own array of the same sprite
												// references.
												dstMoveInfo.sprites = new tk2dSprite[srcMoveInfo.sprites.Length];

												srcMoveInfo.sprites.CopyTo(dstMoveInfo.sprites, 0);
											}

											// Keep the maximum number of frames.
											if(maxFrame < dstMoveInfo.targetFrameCount)
											{
												maxFrame = dstMoveInfo.startKeyFrame + dstMoveInfo.targetFrameCount;
											}
										}
									}
								}

								// Calculate and store maximum number of frames per frame information.
								dstInfo.maxFrames[frameIndex] = maxFrame;
							}
						}
					}
				}
			}
			
			CharaAnimator animator = gameObject.GetComponent<CharaAnimator>();
			if(animator != null)
			{
				// Default animations are read per body type from animator.data, which is indexed
				// by the body type number.
				for(int bodyType = 0; bodyType < System.Enum.GetNames(typeof(Define.BodyType)).Length; bodyType++)
				{
					// A missing data entry leaves the whole row of f_animInfos null, so Play for
					// that body type finds no animation and Update does nothing.
					if(animator.data == null || animator.data[bodyType] == null)
					{
						continue;
					}

				// Same conversion as for skills, with 51 anim type slots per body type.
				for(int animTypeIndex = 0; animTypeIndex < 51; animTypeIndex++)
				{
					f_animInfos[bodyType, animTypeIndex] = new AnimInfo();
					AnimInfo dstInfo = f_animInfos[bodyType, animTypeIndex];

					if(animator.data[bodyType].animationInfos != null)
					{
						if(animator.data[bodyType].animationInfos.Length <= animTypeIndex)
						{
							Debug.LogError("[ " + gameObject.name + " ] Shortage of Chara Animation.", gameObject);
							continue;
						}

						if(animator.data[bodyType].animationInfos[animTypeIndex] == null)
						{
							continue;
						}

						dstInfo.initInfos = animator.data[bodyType].animationInfos[animTypeIndex].initInfos;
						dstInfo.frameInfos = animator.data[bodyType].animationInfos[animTypeIndex].frameInfos;

						if(dstInfo.frameInfos == null)
						{
							continue;
						}

						dstInfo.maxFrames = new int[dstInfo.frameInfos.Length];

						for(int frameIndex = 0; frameIndex < dstInfo.frameInfos.Length; frameIndex++)
						{
							CharaAnimator.FrameInfo srcFrameInfo = animator.data[bodyType].animationInfos[animTypeIndex].frameInfos[frameIndex];

							// Remember the first key frame of the attack sprite.
							if(srcFrameInfo.spriteInfos != null)
							{
								// The attack frame scan runs before the moveInfos check, so frames
								// with sprites but no moves still count; the -1 test keeps only
								// the first match across all body types.
								for(int spriteIndex = 0; spriteIndex < srcFrameInfo.spriteInfos.Length; spriteIndex++)
								{
									if(srcFrameInfo.spriteInfos[spriteIndex].spriteName == "attack2" && f_numAttackFrames[animTypeIndex] == -1)
									{
										f_numAttackFrames[animTypeIndex] = srcFrameInfo.keyFrame;
										break;
									}
								}
							}

							if(srcFrameInfo.moveInfos == null)
							{
								continue;
							}

							int maxFrame = 0;
							for(int k = 0; k < srcFrameInfo.moveInfos.Length; k++)
							{
								CharaAnimator.FrameInfo.MoveInfo srcMoveInfo = srcFrameInfo.moveInfos[k];

								if(srcMoveInfo.positionUsed)
								{
									if(srcMoveInfo.positionTime > 0 && srcMoveInfo.fromPosition != srcMoveInfo.toPosition ||
									   srcMoveInfo.positionTime == 0 && srcMoveInfo.fromPosition == srcMoveInfo.toPosition)
									{
										dstInfo.positionMoveInfos.Add(new CharaAnimationPlayer.MoveInfo());
										CharaAnimationPlayer.MoveInfo dstMoveInfo = dstInfo.positionMoveInfos[dstInfo.positionMoveInfos.Count - 1];

										// Assignment
										dstMoveInfo.startKeyFrame		= srcFrameInfo.keyFrame;
										dstMoveInfo.gameObject			= srcMoveInfo.gameObject;
										dstMoveInfo.sv     				= srcMoveInfo.fromPosition;
										dstMoveInfo.ev     				= srcMoveInfo.toPosition;
										dstMoveInfo.targetFrameCount    = srcMoveInfo.positionTime;
										dstMoveInfo.animationCurve 		= srcMoveInfo.positionCurve;

										// Keep the maximum number of frames.
										if(maxFrame < dstMoveInfo.startKeyFrame + dstMoveInfo.targetFrameCount)
										{
											maxFrame = dstMoveInfo.startKeyFrame + dstMoveInfo.targetFrameCount;
										}
									}
								}

								if(srcMoveInfo.rotationUsed)
								{
									if(srcMoveInfo.rotationTime > 0 && srcMoveInfo.fromRotation != srcMoveInfo.toRotation ||
									   srcMoveInfo.rotationTime == 0 && srcMoveInfo.fromRotation == srcMoveInfo.toRotation)
									{
										dstInfo.rotationMoveInfos.Add(new CharaAnimationPlayer.MoveInfo());
										CharaAnimationPlayer.MoveInfo dstMoveInfo = dstInfo.rotationMoveInfos[dstInfo.rotationMoveInfos.Count - 1];
										
										// Assignment
										dstMoveInfo.startKeyFrame		= srcFrameInfo.keyFrame;
										dstMoveInfo.gameObject			= srcMoveInfo.gameObject;
										dstMoveInfo.sv     				= srcMoveInfo.fromRotation;
										dstMoveInfo.ev     				= srcMoveInfo.toRotation;
										dstMoveInfo.targetFrameCount    = srcMoveInfo.rotationTime;
										dstMoveInfo.animationCurve 		= srcMoveInfo.rotationCurve;
										
										// Keep the maximum number of frames.
										if(maxFrame < dstMoveInfo.targetFrameCount)
										{
											maxFrame = dstMoveInfo.startKeyFrame + dstMoveInfo.targetFrameCount;
										}
									}
								}

								if(srcMoveInfo.scaleUsed)
								{
									if(srcMoveInfo.scaleTime > 0 && srcMoveInfo.fromScale != srcMoveInfo.toScale ||
									   srcMoveInfo.scaleTime == 0 && srcMoveInfo.fromScale == srcMoveInfo.toScale)
									{
										dstInfo.scaleMoveInfos.Add(new CharaAnimationPlayer.MoveInfo());
										CharaAnimationPlayer.MoveInfo dstMoveInfo = dstInfo.scaleMoveInfos[dstInfo.scaleMoveInfos.Count - 1];
										
										// Assignment
										dstMoveInfo.startKeyFrame		= srcFrameInfo.keyFrame;
										dstMoveInfo.gameObject			= srcMoveInfo.gameObject;
										dstMoveInfo.sv     				= srcMoveInfo.fromScale;
										dstMoveInfo.ev     				= srcMoveInfo.toScale;
										dstMoveInfo.targetFrameCount    = srcMoveInfo.scaleTime;
										dstMoveInfo.animationCurve 		= srcMoveInfo.scaleCurve;
										
										// Keep the maximum number of frames.
										if(maxFrame < dstMoveInfo.targetFrameCount)
										{
											maxFrame = dstMoveInfo.startKeyFrame + dstMoveInfo.targetFrameCount;
										}
									}
								}

								if(srcMoveInfo.alphaUsed)
								{
									if(srcMoveInfo.alphaTime > 0 && srcMoveInfo.fromAlpha != srcMoveInfo.toAlpha ||
									   srcMoveInfo.alphaTime == 0 && srcMoveInfo.fromAlpha == srcMoveInfo.toAlpha)
									{
										dstInfo.alphaMoveInfos.Add(new CharaAnimationPlayer.MoveInfo());
										CharaAnimationPlayer.MoveInfo dstMoveInfo = dstInfo.alphaMoveInfos[dstInfo.alphaMoveInfos.Count - 1];
										
										// Assignment
										dstMoveInfo.startKeyFrame		= srcFrameInfo.keyFrame;
										dstMoveInfo.gameObject			= srcMoveInfo.gameObject;
										dstMoveInfo.sv.x     			= srcMoveInfo.fromAlpha;
										dstMoveInfo.ev.x     			= srcMoveInfo.toAlpha;
										dstMoveInfo.targetFrameCount    = srcMoveInfo.alphaTime;
										dstMoveInfo.animationCurve 		= srcMoveInfo.alphaCurve;

										if(srcMoveInfo.sprites != null)
										{
											dstMoveInfo.sprites = new tk2dSprite[srcMoveInfo.sprites.Length];
											srcMoveInfo.sprites.CopyTo(dstMoveInfo.sprites, 0);
										}

										// Keep the maximum number of frames.
										if(maxFrame < dstMoveInfo.targetFrameCount)
										{
											maxFrame = dstMoveInfo.startKeyFrame + dstMoveInfo.targetFrameCount;
										}
									}
								}
							}

							// Calculate and store maximum number of frames per frame information.
							dstInfo.maxFrames[frameIndex] = maxFrame;
						}
					}
				}
			}

			}
		}

		/// <summary>
		/// Runs one animation frame per Unity frame: purge dead effects, apply the tracks, then the
		/// keyframe actions and sprite animations, then advance the frame count and handle the end
		/// of a stretch.
		/// </summary>
		private void Update()
		{
			if(f_paused || f_currentAnimInfo == null ||
			   f_currentAnimInfo.frameInfos == null ||
			   f_frameCount > f_maxFrameCount)
			{
				return;
			}

			// Null entries go first so the second predicate never dereferences null; destroyed
			// effect objects compare equal to null in Unity and drop out in the next pass.
			f_effectData.RemoveAll(e => e == null);
			f_effectData.RemoveAll(e => e.effectObject == null);

			// Update transform.
			UpdateTransform(f_currentAnimInfo.positionMoveInfos, TransMode.Position);
			// Tracks are evaluated against f_frameCount before it is incremented, so a track
			// starting at frame 0 acts on the first Update after Play.
			UpdateTransform(f_currentAnimInfo.rotationMoveInfos, TransMode.Rotation);
			UpdateTransform(f_currentAnimInfo.scaleMoveInfos,    TransMode.Scale);

			// Update alpha.
			UpdateAlpha(f_currentAnimInfo.alphaMoveInfos);

			// Update frame.
			for(int i = 0; i < f_currentAnimInfo.frameInfos.Length; i++)
			{
				// Each frame entry is checked for two things: an exact keyframe hit, and whether
				// the current frame falls inside its sprite-animation window.
				CharaAnimator.FrameInfo currentFrameInfo = f_currentAnimInfo.frameInfos[i];

				// It is animating if it is the key frame.
				if(currentFrameInfo.keyFrame == f_frameCount)
				{
					// Keyframe actions fire only on an exact match, so SetFrame jumping past a
					// keyframe skips them, while loop rewinds fire them again.
					foreach (CharaAnimator.FrameInfo.SpriteInfo spriteInfo in currentFrameInfo.spriteInfos)
					{
						if (spriteInfo != null && spriteInfo.sprite != null && !string.IsNullOrEmpty(spriteInfo.spriteName))
						{
							spriteInfo.sprite.SetSprite(spriteInfo.spriteName);
							spriteInfo.sprite.CreateCollider();
						}
					}
					
					foreach (CharaAnimator.FrameInfo.VisibilityInfo visibilityInfo in currentFrameInfo.visibilityInfos)
					{
						if (visibilityInfo != null && visibilityInfo.gameObject != null)
						{
							visibilityInfo.gameObject.SetActive(visibilityInfo.visibility);
						}
					}

					// A keyframe without parameters clears them; otherwise the array is reused
					// when the length matches and reallocated when it does not, then overwritten
					// with a copy.
					if(currentFrameInfo.parameters == null)
					{
						f_parameters = null;
					}
					else
					{
						if(f_parameters == null ||
						   f_parameters.Length != currentFrameInfo.parameters.Length)
						{
							f_parameters = new string[currentFrameInfo.parameters.Length];
						}
						
						currentFrameInfo.parameters.CopyTo(f_parameters, 0);
					}
				}


				// Find out the target sprite.
				if(currentFrameInfo.keyFrame <= f_frameCount && f_frameCount <= f_currentAnimInfo.maxFrames[i] &&
				   currentFrameInfo.spriteInfos != null)
				{
					// The window runs from the keyframe through maxFrames[i] inclusive, and the
					// frame's sprites are animated only inside it.
					foreach(CharaAnimator.FrameInfo.SpriteInfo spriteInfo in currentFrameInfo.spriteInfos)
					{
						if(spriteInfo != null && spriteInfo.spriteNames.Length > 0)
						{
							float time = 0;

							int nowFrameCount = f_frameCount - currentFrameInfo.keyFrame;
							int maxFrameCount = f_currentAnimInfo.maxFrames[i] - currentFrameInfo.keyFrame;

							// Sprite animation
							if(spriteInfo.loopType == CharaAnimator.LoopType.None)
							{
								// With no loop type, time runs from 0 to 1 across the window.
								// Example: keyFrame 10 and maxFrames 30 give time 10/20 = 0.5 at
								// frame 20.
								if(nowFrameCount > maxFrameCount)
								{
									continue;
								}
							
								time = (float)nowFrameCount / maxFrameCount;
							}
							else
							{
								// Looping splits the window into loopCount + 1 segments of at
								// least one frame each. Example: a 20-frame window with loopCount
								// 3 gives 4 segments of 5 frames, and offset 12 falls in segment
								// 2.
								int loopCount = spriteInfo.loopCount + 1;
								int spriteCount = System.Math.Max(1, maxFrameCount / loopCount);
								int loopNumber  = nowFrameCount / spriteCount;

								// Past the last segment the sprite is left as it is.
								if(loopNumber >= loopCount)
								{
									continue;
								}

								if(spriteInfo.loopType == CharaAnimator.LoopType.Loop)
								{
									// Loop restarts time at 0 in each segment. Example: offset 12
									// with 5-frame segments gives (12 - 10) / 5 = 0.4.
									time = (float)(nowFrameCount - (nowFrameCount / spriteCount) * spriteCount) / spriteCount;
								}
								else
								{
									// Any other loop type runs even segments forward and odd
									// segments backward. Example: offset 7 with 5-frame segments
									// is segment 1 at 2, so time is (5 - 2) / 5 = 0.6.
									nowFrameCount -= spriteCount * loopNumber;
									if(loopNumber % 2 == 0)
									{
										time = (float)nowFrameCount / spriteCount;
									}
									else
									{
										time = (float)(spriteCount - nowFrameCount) / spriteCount;
									}
								}
							}

							// The curve maps time to a sprite index, which is floored, so the
							// curve's values must stay within spriteNames; the sprite and collider
							// are rebuilt only when the name changes.
							int spriteIndex = Mathf.FloorToInt(spriteInfo.animCurve.Evaluate(time));
							if(spriteInfo.sprite.GetSpriteName() != spriteInfo.spriteNames[spriteIndex])
							{
								spriteInfo.sprite.SetSprite(spriteInfo.spriteNames[spriteIndex]);
								spriteInfo.sprite.CreateCollider();
							}
						}
					}
				}
			}

			// Continuously update.
			f_frameCount++;

			// Execute when animation ends.
			if(f_frameCount > f_maxFrameCount)
			{
				// Repeat number of times.
				if(f_currentLoopIndex < f_loopIndexes.Count)
				{
					// Check whether it is completed or not.
					if(f_loopCount < f_maxLoopCounts[f_loopIndexes[f_currentLoopIndex]])
					{
						// When the loop section now playing has repeats left, the frames are
						// scanned: its begin frame rewinds f_frameCount, and its end frame counts
						// one repetition. If the section's count is 0, nothing here runs, so the
						// frame count stays past the end and later Updates return at once.
						foreach(CharaAnimator.FrameInfo info in f_currentAnimInfo.frameInfos)
						{
							if(info.loopBeginIndex == f_loopIndexes[f_currentLoopIndex])
							{
								f_frameCount = info.keyFrame;
							}

							if(info.loopEndIndex == f_loopIndexes[f_currentLoopIndex])
							{
								f_loopCount++;
								if(f_loopCount < f_maxLoopCounts[f_loopIndexes[f_currentLoopIndex]])
								{
									// While repeats remain, the stretch ends at the end frame plus
									// any track starting there. Example: with count 2, begin at
									// 10, end at 30 and a 5-frame move at 30, frames 10 to 35
									// replay once more.
									f_maxFrameCount = info.keyFrame;
									foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.positionMoveInfos)
									{
										if(moveInfo.startKeyFrame == info.keyFrame)
										{
											if(f_maxFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
											{
												f_maxFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
											}
										}
									}
									foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.rotationMoveInfos)
									{
										if(moveInfo.startKeyFrame == info.keyFrame)
										{
											if(f_maxFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
											{
												f_maxFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
											}
										}
									}
									foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.scaleMoveInfos)
									{
										if(moveInfo.startKeyFrame == info.keyFrame)
										{
											if(f_maxFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
											{
												f_maxFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
											}
										}
									}
									foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.alphaMoveInfos)
									{
										if(moveInfo.startKeyFrame == info.keyFrame)
										{
											if(f_maxFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
											{
												f_maxFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
											}
										}
									}
								}
								else
								{
									// The section is done, so playback moves on to the next
									// section, resuming at the keyframe after this end frame and
									// stopping at that section's end.
									f_currentLoopIndex++;
									if(f_currentLoopIndex < f_loopIndexes.Count)
									{
										f_loopCount = 0;
										for(int i = 0; i < f_currentAnimInfo.frameInfos.Length; i++)
										{
											// The i + 1 bound keeps the lookup in range; when the
											// end frame is the last entry, the frame count keeps
											// the value set by the begin frame above.
											if(i < f_currentAnimInfo.frameInfos.Length - 1 && f_currentAnimInfo.frameInfos[i] == info)
											{
												f_frameCount = f_currentAnimInfo.frameInfos[i + 1].keyFrame;
											}

											// The next section's end frame is found by matching
											// its loopEndIndex to the next begin index, so a
											// section's begin and end markers share one index
											// value.
											if(f_currentAnimInfo.frameInfos[i].loopEndIndex == f_loopIndexes[f_currentLoopIndex])
											{
													f_maxFrameCount = f_currentAnimInfo.frameInfos[i].keyFrame;
													foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.positionMoveInfos)
													{
														if(moveInfo.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
														{
															if(f_maxFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
															{
																f_maxFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
															}
														}
													}
													foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.rotationMoveInfos)
													{
														if(moveInfo.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
														{
															if(f_maxFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
															{
																f_maxFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
															}
														}
													}
													foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.scaleMoveInfos)
													{
														if(moveInfo.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
														{
															if(f_maxFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
															{
																f_maxFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
															}
														}
													}
													foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.alphaMoveInfos)
													{
														if(moveInfo.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
														{
															if(f_maxFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
															{
																f_maxFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
															}
														}
													}
											}
										}
									}
									else
									{
										// With no section left, the stretch reverts to the whole
										// animation's end, and playback runs on from the frame
										// count set by the begin-frame scan above.
										f_maxFrameCount = f_originMaxFrameCount;
									}
									// The break stops the scan once the section has been handed
									// over.
									break;
								}
							}
						}
					}
				}
				else
				{
					// Check whether looping is enabled.
					if(f_loop)
					{
						// Go back to first frame.
						f_frameCount        = 0;
						// With looping on, the whole animation restarts from frame 0 with its loop
						// bookkeeping reset, but f_maxLoopCounts and f_loopIndexes are kept from
						// Play.
						f_loopCount         = 0;
						f_currentLoopIndex	= 0;
						f_maxFrameCount     = f_originMaxFrameCount;

						// This mirrors Play: when the animation has loop markers, the first
						// stretch ends at the frame with the smallest loopEndIndex, extended by
						// the tracks starting there.
						if(f_loopEndFrameCount != -1)
						{
							int minLoopEndIndex = Int32.MaxValue;
							for (int i = 0; i < f_currentAnimInfo.frameInfos.Length; i++)
							{
								if (f_currentAnimInfo.frameInfos[i].loopEndIndex != -1 && 
								    f_currentAnimInfo.frameInfos[i].loopEndIndex < minLoopEndIndex)
								{
									minLoopEndIndex = f_currentAnimInfo.frameInfos[i].loopEndIndex;
									f_loopEndFrameCount = f_currentAnimInfo.frameInfos[i].keyFrame;
									foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.positionMoveInfos)
									{
										if(moveInfo.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
										{
											if(f_loopEndFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
											{
												f_loopEndFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
											}
										}
									}
									foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.rotationMoveInfos)
									{
										if(moveInfo.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
										{
											if(f_loopEndFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
											{
												f_loopEndFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
											}
										}
									}
									foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.scaleMoveInfos)
									{
										if(moveInfo.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
										{
											if(f_loopEndFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
											{
												f_loopEndFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
											}
										}
									}
									foreach(CharaAnimationPlayer.MoveInfo moveInfo in f_currentAnimInfo.alphaMoveInfos)
									{
										if(moveInfo.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
										{
											if(f_loopEndFrameCount < moveInfo.startKeyFrame + moveInfo.targetFrameCount)
											{
												f_loopEndFrameCount = moveInfo.startKeyFrame + moveInfo.targetFrameCount;
											}
										}
									}
								}
							}
							f_maxFrameCount = f_loopEndFrameCount;
						}
					}
					else
					{
						// Chained animations play with loop true, and Play clears f_nextType, so
						// the follow-up repeats until something else is played.
						if (f_nextType == Type.Default)
						{
							Play(f_currentBodyType, f_nextAnimType, true);
						}
						else if (f_nextType == Type.Skill)
						{
							// For a skill, the row index is turned back into its charaID, since
							// Play(int, ...) expects an ID; after a default animation, the body
							// type index in f_currentCategory is passed as the ID.
							Play(f_currentSkillType != CharaSkillAnimator.AnimType.Num ? f_characterIDs[f_currentCategory] : f_currentCategory, f_nextSkillType, true);
						}
						else
						{
							// With nothing queued, f_frameCount stays past the end, so IsAnimating
							// now returns false.
							f_playing = false;
						}
					}
				}
			}
		} // End of Update()

		/// <summary>
		/// Drops references to the shared data arrays and clears every table cell and the current
		/// animation.
		/// </summary>
		protected void OnDestroy()
		{
			for(int i = 0; i < f_animInfos.GetLength(0); i++)
			{
				for(int j = 0; j < f_animInfos.GetLength(1); j++)
				{
					if(f_animInfos[i, j] != null)
					{
						f_animInfos[i, j].initInfos  = null;
						f_animInfos[i, j].frameInfos = null;
					}

					f_animInfos[i, j] = null;
				}
			}

			if(f_skillAnimInfos != null)
			{
				for(int i = 0; i < f_skillAnimInfos.GetLength(0); i++)
				{
					for(int j = 0; j < f_skillAnimInfos.GetLength(1); j++)
					{
						if(f_skillAnimInfos[i, j] != null)
						{
							f_skillAnimInfos[i, j].initInfos  = null;
							f_skillAnimInfos[i, j].frameInfos = null;
						}

						f_skillAnimInfos[i, j] = null;
					}
				}
			}

			f_currentAnimInfo = null;
		}

		/// <summary>
		/// Each track either snaps to its end value on its start frame when it has zero duration,
		/// or starts interpolating; interpolating tracks write a value every frame until the last
		/// one. The state lives in the MoveInfo objects, which persist across Updates and across
		/// later Plays of the same animation.
		/// </summary>
		private void UpdateTransform(List<MoveInfo> moveInfos, TransMode transMode)
		{
			foreach(MoveInfo info in moveInfos)
			{
				// Tracks whose target object has been destroyed are skipped.
				if(info != null && info.gameObject == null)
				{
					continue;
				}
				
				// Set the starting frame.
				if(info.startKeyFrame == f_frameCount)
				{
					if(info.targetFrameCount == 0)
					{
						switch(transMode)
						{
						case TransMode.Position:
							info.gameObject.transform.localPosition = info.ev;
							break;
						case TransMode.Rotation:
							info.gameObject.transform.localRotation = Quaternion.Euler(info.ev);
							break;
						case TransMode.Scale:
							info.gameObject.transform.localScale = info.ev;
							break;
						}
					}
					else
					{
						// Resetting elapsedFrameCount here makes a track restart whenever a loop
						// rewinds to its start frame.
						info.processing = true;
						info.elapsedFrameCount = 0;
					}
				}
				
				if(info.processing)
				{
					// Example: targetFrameCount 10 with elapsedFrameCount 5 evaluates the curve at
					// 0.5; the value is written for elapsed 0 through 10, which is 11 frames in
					// all.
					float t = info.animationCurve.Evaluate(info.elapsedFrameCount / (float)info.targetFrameCount);
					// This is a straight blend of sv and ev; curve values outside 0..1 extrapolate
					// past the endpoints.
					Vector3 v = info.sv * (1.0f - t) + info.ev * t;
					
					switch(transMode)
					{
					case TransMode.Position:
						info.gameObject.transform.localPosition = v;
						break;
					case TransMode.Rotation:
						// Euler angles are blended one component at a time before conversion.
						// Example: 350 to 10 degrees passes through 180, not through 0.
						info.gameObject.transform.localRotation = Quaternion.Euler(v);
						break;
					case TransMode.Scale:
						info.gameObject.transform.localScale = v;
						break;
					}
					
					if(info.elapsedFrameCount >= info.targetFrameCount)
					{
						info.processing = false;
					}
					
					info.elapsedFrameCount++;
				}
			}
		}

		/// <summary>
		/// Uses the same start and duration handling as UpdateTransform but writes alpha: to the
		/// track's own tk2dSprites, or when it has none, to the cached SpriteRenderers of
		/// registered effects whose parentName equals the track object's name.
		/// </summary>
		private void UpdateAlpha(List<MoveInfo> moveInfos)
		{
			foreach(MoveInfo info in moveInfos)
			{
				if(info != null && info.gameObject == null)
				{
					continue;
				}
				
				// Set the starting frame.
				if(info.startKeyFrame == f_frameCount)
				{
					if(info.targetFrameCount == 0)
					{
						// The instant case sets alpha on every matching effect, whether its object
						// is active or not.
						if(info.sprites == null || info.sprites.Length == 0)
						{
							for(int i = 0; i < f_effectData.Count; ++i)
							{
								if(f_effectData[i].parentName == info.gameObject.name)
								{
									for(int j = 0; j < f_effectData[i].spriteRenderers.Count; ++j)
									{
										SpriteRenderer spriteRenderer = f_effectData[i].spriteRenderers[j];
										Color c = spriteRenderer.color;
										
										c.a = info.ev.x;
										
										spriteRenderer.color = c;
									}
								}
							}
						}
						else
						{
							foreach(tk2dSprite sprite in info.sprites)
							{
								Color color = sprite.color;
								color.a = info.ev.x;
								sprite.color = color;
							}
						}
					}
					else
					{
						info.processing = true;
						info.elapsedFrameCount = 0;
					}
				}
				
				if(info.processing)
				{
					float a = 0f;

					// Once elapsedFrameCount reaches the duration, the exact end alpha is written
					// instead of the curve's value, and the track stops.
					if(info.elapsedFrameCount >= info.targetFrameCount)
					{
						info.processing = false;

						a = info.ev.x;
					}
					else
					{
						float t = info.animationCurve.Evaluate(info.elapsedFrameCount / (float)info.targetFrameCount);
						Vector3 v = info.sv * (1.0f - t) + info.ev * t;
						
						a = v.x;
					}

					if(info.sprites == null || info.sprites.Length == 0)
					{
						for(int i = 0; i < f_effectData.Count; ++i)
						{
							// While fading, only effects whose object is active receive the new
							// alpha.
							if(f_effectData[i].parentName == info.gameObject.name && f_effectData[i].effectObject.activeSelf)
							{
								for(int j = 0; j < f_effectData[i].spriteRenderers.Count; ++j)
								{
									SpriteRenderer spriteRenderer = f_effectData[i].spriteRenderers[j];
									Color c = spriteRenderer.color;
									
									c.a = a;
									
									spriteRenderer.color = c;
								}
							}
						}
					}
					else
					{
						foreach(tk2dSprite sprite in info.sprites)
						{
							Color color = sprite.color;
							color.a = a;
							sprite.color = color;
						}
					}

					info.elapsedFrameCount++;
				}
			}
		}
		
		/// <summary>
		/// The base Play resets f_nextType to None, so the follow-up has to be stored after it.
		/// </summary>
		public void Play(Define.BodyType bodyType, CharaAnimator.AnimType animType, bool loop, CharaAnimator.AnimType nextAnimType)
		{
			Play(bodyType, animType, loop);
			// Num means no follow-up is queued.
			if (nextAnimType != CharaAnimator.AnimType.Num)
			{
				f_nextType      = Type.Default;
				f_nextAnimType  = nextAnimType;
			}
		}

		public void Play(Define.BodyType bodyType, CharaAnimator.AnimType animType, bool loop, CharaSkillAnimator.AnimType nextSkillType)
		{
			Play(bodyType, animType, loop);
			if (nextSkillType != CharaSkillAnimator.AnimType.Num)
			{
				f_nextType      = Type.Skill;
				f_nextSkillType = nextSkillType;
			}
		}

		/// <summary>
		/// Starts a default animation: resets frame and loop state, applies each object's initial
		/// state, then works out the whole animation's end, the loop sections and the first loop
		/// end.
		/// </summary>
		public void Play(Define.BodyType bodyType, CharaAnimator.AnimType animType, bool loop = true)
		{
			f_playing = true;

			f_frameCount        			= 0;
			// The anim type has to be below 51 to index the table; a missing row or cell gives a
			// null current animation, which Update ignores.
			f_currentAnimInfo   			= f_animInfos[(int)bodyType, (int)animType];
			f_loop              			= loop;
			f_nextType          			= Type.None;
			
			f_currentCategory   			= (int)bodyType;
			f_currentBodyType   			= bodyType;
			f_currentAnimType   			= animType;
			f_currentSkillType  			= CharaSkillAnimator.AnimType.Num;
			
			f_originMaxFrameCount		 	= 0;
			f_loopEndFrameCount 			= -1;
			f_currentLoopIndex				= 0;
			f_loopCount 					= 0;
			// Loop tables are rebuilt from the new animation's frames below.
			f_maxLoopCounts.Clear();
			f_loopIndexes.Clear();
			
			if (f_currentAnimInfo != null)
			{
				if (f_currentAnimInfo.initInfos != null)
				{
					// Initial states place each listed object at its start transform, sprite and
					// visibility before frame 0 plays.
					foreach(CharaAnimator.InitInfo info in f_currentAnimInfo.initInfos)
					{
						if (info.gameObject != null)
						{
							info.gameObject.transform.localPosition = info.position;
							info.gameObject.transform.localRotation = Quaternion.Euler(info.rotation);
							info.gameObject.transform.localScale    = info.scale;
							if (info.sprite != null && !string.IsNullOrEmpty(info.spriteName))
							{
								info.sprite.SetSprite(info.spriteName);
								info.sprite.CreateCollider();
							}
							info.gameObject.SetActive(info.visibility);
						}
					}
				}
				
				if (f_currentAnimInfo.frameInfos != null)
				{
					int minLoopEndIndex = Int32.MaxValue;
					// A single pass over the frames collects the end frame, the loop sections and
					// the first loop end.
					for (int i = 0; i < f_currentAnimInfo.frameInfos.Length; i++)
					{
						if (f_originMaxFrameCount < f_currentAnimInfo.frameInfos[i].keyFrame)
						{
							// Example: keyframes 0, 10 and 30 with a 12-frame position track
							// starting at 30 give an end of 42.
							f_originMaxFrameCount = f_currentAnimInfo.frameInfos[i].keyFrame;
						}

						// These track scans do not depend on i, so each pass gives the same
						// maximum end over all tracks.
						foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.positionMoveInfos)
						{
							if(f_originMaxFrameCount < info.startKeyFrame + info.targetFrameCount)
							{
								f_originMaxFrameCount = info.startKeyFrame + info.targetFrameCount;
							}
						}
						foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.rotationMoveInfos)
						{
							if(f_originMaxFrameCount < info.startKeyFrame + info.targetFrameCount)
							{
								f_originMaxFrameCount = info.startKeyFrame + info.targetFrameCount;
							}
						}
						foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.scaleMoveInfos)
						{
							if(f_originMaxFrameCount < info.startKeyFrame + info.targetFrameCount)
							{
								f_originMaxFrameCount = info.startKeyFrame + info.targetFrameCount;
							}
						}
						foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.alphaMoveInfos)
						{
							if(f_originMaxFrameCount < info.startKeyFrame + info.targetFrameCount)
							{
								f_originMaxFrameCount = info.startKeyFrame + info.targetFrameCount;
							}
						}

						if(f_currentAnimInfo.frameInfos[i].loopBeginIndex != -1)
						{
							// Insert into maximum number of loops.
							f_maxLoopCounts[f_currentAnimInfo.frameInfos[i].loopBeginIndex] = f_currentAnimInfo.frameInfos[i].loopCount;
							
							// A repeated begin index overwrites its count but is added to the list
							// again, so its section is visited again.
							f_loopIndexes.Add(f_currentAnimInfo.frameInfos[i].loopBeginIndex);
						}

						// The frame with the smallest loopEndIndex marks the first section's end.
						// Example: a marker at keyframe 30 with a 12-frame track starting there
						// ends the first stretch at 42.
						if (f_currentAnimInfo.frameInfos[i].loopEndIndex != -1 && 
						    f_currentAnimInfo.frameInfos[i].loopEndIndex < minLoopEndIndex)
						{
							minLoopEndIndex = f_currentAnimInfo.frameInfos[i].loopEndIndex;
							f_loopEndFrameCount = f_currentAnimInfo.frameInfos[i].keyFrame;

							foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.positionMoveInfos)
							{
								if(info.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
								{
									if(f_loopEndFrameCount < info.startKeyFrame + info.targetFrameCount)
									{
										f_loopEndFrameCount = info.startKeyFrame + info.targetFrameCount;
									}
								}
							}
							foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.rotationMoveInfos)
							{
								if(info.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
								{
									if(f_loopEndFrameCount < info.startKeyFrame + info.targetFrameCount)
									{
										f_loopEndFrameCount = info.startKeyFrame + info.targetFrameCount;
									}
								}
							}
							foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.scaleMoveInfos)
							{
								if(info.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
								{
									if(f_loopEndFrameCount < info.startKeyFrame + info.targetFrameCount)
									{
										f_loopEndFrameCount = info.startKeyFrame + info.targetFrameCount;
									}
								}
							}
							foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.alphaMoveInfos)
							{
								if(info.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
								{
									if(f_loopEndFrameCount < info.startKeyFrame + info.targetFrameCount)
									{
										f_loopEndFrameCount = info.startKeyFrame + info.targetFrameCount;
									}
								}
							}
						}
					}
				}
			}
			
			// Without loop markers, playback runs to the whole animation's end; otherwise it first
			// runs to the end of the first section.
			f_maxFrameCount = f_loopEndFrameCount == -1 ? f_originMaxFrameCount : f_loopEndFrameCount;
		}

		public void Play(int charaID, CharaSkillAnimator.AnimType skillType, bool loop, CharaAnimator.AnimType nextAnimType)
		{
			// The base skill Play resets f_nextType, so the follow-up is stored afterwards.
			Play(charaID, skillType, loop);
			if (nextAnimType != CharaAnimator.AnimType.Num)
			{
				f_nextType 		= Type.Default;
				f_nextAnimType 	= nextAnimType;
			}
		}

		public void Play(int charaID, CharaSkillAnimator.AnimType skillType, bool loop, CharaSkillAnimator.AnimType nextSkillType)
		{
			Play(charaID, skillType, loop);
			if (nextSkillType != CharaSkillAnimator.AnimType.Num)
			{
				f_nextType      = Type.Skill;
				f_nextSkillType = nextSkillType;
			}
		}

		/// <summary>
		/// Starts a skill animation with the same steps as the default Play; it needs Init to have
		/// created f_characterIDs and f_skillAnimInfos.
		/// </summary>
		public void Play(int charaID, CharaSkillAnimator.AnimType skillType, bool loop = true)
		{
			int index = 0;
			// An ID that matches no entry falls back to row 0.
			for(int i = 0; i < f_characterIDs.Length; i++)
			{
				if(f_characterIDs[i] == charaID)
				{
					index = i;
					break;
				}
			}

			f_frameCount        			= 0;
			// A null skill data row gives a null current animation, so Update does nothing.
			f_currentAnimInfo   			= f_skillAnimInfos[index, (int)skillType];
			f_loop              			= loop;
			f_nextType          			= Type.None;

			f_currentCategory   			= index;
			f_currentSkillType  			= skillType;
			// Setting the default anim type to Num makes IsAnimating(CharaAnimator.AnimType) false
			// while a skill plays.
			f_currentAnimType   			= CharaAnimator.AnimType.Num;

			f_originMaxFrameCount		 	= 0;
			f_loopEndFrameCount 			= -1;
			f_currentLoopIndex				= 0;
			f_loopCount 					= 0;
			f_maxLoopCounts.Clear();
			f_loopIndexes.Clear();
			
			if (f_currentAnimInfo != null)
			{
				if (f_currentAnimInfo.initInfos != null)
				{
					foreach(CharaAnimator.InitInfo info in f_currentAnimInfo.initInfos)
					{
						if (info.gameObject != null)
						{
							info.gameObject.transform.localPosition  = info.position;
							info.gameObject.transform.localRotation  = Quaternion.Euler(info.rotation);
							info.gameObject.transform.localScale     = info.scale;
							if (info.sprite != null && !string.IsNullOrEmpty(info.spriteName))
							{
								info.sprite.SetSprite(info.spriteName);
								info.sprite.CreateCollider();
							}
							info.gameObject.SetActive(info.visibility);
						}
					}
				}
				
				if (f_currentAnimInfo.frameInfos != null)
				{
					int minLoopEndIndex = Int32.MaxValue;
					for (int i = 0; i < f_currentAnimInfo.frameInfos.Length; i++)
					{
						if (f_originMaxFrameCount < f_currentAnimInfo.frameInfos[i].keyFrame)
						{
							f_originMaxFrameCount = f_currentAnimInfo.frameInfos[i].keyFrame;
						}

						foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.positionMoveInfos)
						{
							if(f_originMaxFrameCount < info.startKeyFrame + info.targetFrameCount)
							{
								f_originMaxFrameCount = info.startKeyFrame + info.targetFrameCount;
							}
						}
						foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.rotationMoveInfos)
						{
							if(f_originMaxFrameCount < info.startKeyFrame + info.targetFrameCount)
							{
								f_originMaxFrameCount = info.startKeyFrame + info.targetFrameCount;
							}
						}
						foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.scaleMoveInfos)
						{
							if(f_originMaxFrameCount < info.startKeyFrame + info.targetFrameCount)
							{
								f_originMaxFrameCount = info.startKeyFrame + info.targetFrameCount;
							}
						}
						foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.alphaMoveInfos)
						{
							if(f_originMaxFrameCount < info.startKeyFrame + info.targetFrameCount)
							{
								f_originMaxFrameCount = info.startKeyFrame + info.targetFrameCount;
							}
						}

						if(f_currentAnimInfo.frameInfos[i].loopBeginIndex != -1)
						{
							// Insert into maximum number of loops.
							f_maxLoopCounts[f_currentAnimInfo.frameInfos[i].loopBeginIndex] = f_currentAnimInfo.frameInfos[i].loopCount;
							
							f_loopIndexes.Add(f_currentAnimInfo.frameInfos[i].loopBeginIndex);
						}
						
						if (f_currentAnimInfo.frameInfos[i].loopEndIndex != -1 && 
						    f_currentAnimInfo.frameInfos[i].loopEndIndex < minLoopEndIndex)
						{
							minLoopEndIndex = f_currentAnimInfo.frameInfos[i].loopEndIndex;
							f_loopEndFrameCount = f_currentAnimInfo.frameInfos[i].keyFrame;

							foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.positionMoveInfos)
							{
								if(info.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
								{
									if(f_loopEndFrameCount < info.startKeyFrame + info.targetFrameCount)
									{
										f_loopEndFrameCount = info.startKeyFrame + info.targetFrameCount;
									}
								}
							}
							foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.rotationMoveInfos)
							{
								if(info.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
								{
									if(f_loopEndFrameCount < info.startKeyFrame + info.targetFrameCount)
									{
										f_loopEndFrameCount = info.startKeyFrame + info.targetFrameCount;
									}
								}
							}
							foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.scaleMoveInfos)
							{
								if(info.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
								{
									if(f_loopEndFrameCount < info.startKeyFrame + info.targetFrameCount)
									{
										f_loopEndFrameCount = info.startKeyFrame + info.targetFrameCount;
									}
								}
							}
							foreach(CharaAnimationPlayer.MoveInfo info in f_currentAnimInfo.alphaMoveInfos)
							{
								if(info.startKeyFrame == f_currentAnimInfo.frameInfos[i].keyFrame)
								{
									if(f_loopEndFrameCount < info.startKeyFrame + info.targetFrameCount)
									{
										f_loopEndFrameCount = info.startKeyFrame + info.targetFrameCount;
									}
								}
							}
						}
					}
				}
			}
			
			// Same choice of end frame as the default Play.
			f_maxFrameCount = f_loopEndFrameCount == -1 ? f_originMaxFrameCount : f_loopEndFrameCount;
		}

		/// <summary>
		/// True while the frame count is within the stretch now playing; pausing freezes it, and a
		/// finished non-looping animation leaves it at end + 1.
		/// </summary>
		public bool IsAnimating()
		{
			return f_frameCount <= f_maxFrameCount;
		}

		/// <summary>
		/// Also requires f_playing and a matching default anim type.
		/// </summary>
		public bool IsAnimating(CharaAnimator.AnimType animType)
		{
			if (IsAnimating() && f_currentAnimType == animType)
			{
				return f_playing;
			}

			return false;
		}

		/// <summary>
		/// Unlike the default-type check, this does not consult f_playing.
		/// </summary>
		public bool IsAnimating(CharaSkillAnimator.AnimType skillType)
		{
			if (IsAnimating() && f_currentSkillType == skillType)
			{
				return true;
			}
			
			return false;
		}

		public CharaAnimator.AnimType GetCurrentAnimType()
		{
			return f_currentAnimType;
		}

		public CharaSkillAnimator.AnimType GetCurrentSkillType()
		{
			return f_currentSkillType;
		}
		
		/// <summary>
		/// Update resumes from the frozen frame count.
		/// </summary>
		public void ResumeAnimation()
		{
			f_paused = false;
		}
		
		/// <summary>
		/// Update returns at once while paused, so the frame count and all tracks hold still.
		/// </summary>
		public void PauseAnimation()
		{
			f_paused = true;
		}
		
		/// <summary>
		/// Registers an effect once per object and caches the SpriteRenderers of its direct
		/// children only; children added later are not picked up.
		/// </summary>
		public void AddEffectObject(GameObject effectObject, string parentName)
		{
			if (effectObject != null && !string.IsNullOrEmpty(parentName))
			{
				bool alreadyAdded = false;
				foreach (EffectData e in f_effectData)
				{
					if (e.effectObject == effectObject)
					{
						alreadyAdded = true;
						break;
					}
				}
				if (!alreadyAdded)
				{
					EffectData effectData = new EffectData();
					effectData.effectObject = effectObject;
					effectData.parentName   = parentName;
					f_effectData.Add(effectData);
					foreach (Transform child in effectObject.transform)
					{
						SpriteRenderer spriteRenderer = child.gameObject.GetComponent<SpriteRenderer>();
						if (spriteRenderer != null)
						{
							effectData.spriteRenderers.Add(spriteRenderer);
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes every entry for the object; a null argument is ignored.
		/// </summary>
		public void RemoveEffectObject(GameObject effectObject)
		{
			if (effectObject != null)
			{
				f_effectData.RemoveAll(e => e.effectObject == effectObject);
			}
		}

		/// <summary>
		/// Returns the player's own array, so changes by the caller show up in later calls; null
		/// when no parameters are set.
		/// </summary>
		public string[] GetParameters()
		{
			return f_parameters;
		}

		/// <summary>
		/// A null argument clears all parameters; otherwise matching entries are nulled, and the
		/// array is dropped once all of them are null. Example: ["a","b"] reset with "a" gives
		/// [null,"b"], then "b" gives null.
		/// </summary>
		public void ResetParameter(string param = null)
		{
			if(param == null)
			{
				f_parameters = null;
			}
			else if(f_parameters != null)
			{
				for(int i = 0; i < f_parameters.Length; i++)
				{
					if(f_parameters[i] == param)
					{
						f_parameters[i] = null;
					}
				}
	
				int n = 0;
				for(int i = 0; i < f_parameters.Length; i++)
				{
					if(f_parameters[i] == null)
					{
						n++;
					}
				}
	
				if(n == f_parameters.Length)
				{
					f_parameters = null;
				}
			}
		}

		/// <summary>
		/// Accepts 0 through f_maxFrameCount inclusive and ignores other values; keyframe actions
		/// and track starts between the old and new frame are not replayed.
		/// </summary>
		public void SetFrame(int frameCount)
		{
			if(frameCount < 0 || frameCount > f_maxFrameCount)
			{
				return;
			}

			f_frameCount = frameCount;
		}

		public int GetFrame()
		{
			return f_frameCount;
		}

		/// <summary>
		/// Returns -1 when no "attack2" sprite was found for the type; the type must be below 51.
		/// </summary>
		public int GetNumOfAttackFrame(CharaAnimator.AnimType animType)
		{
			return f_numAttackFrames[(int)animType];
		}
		
		/// <summary>
		/// One interpolated track: sv and ev are the start and end values, and processing and
		/// elapsedFrameCount hold its progress between Updates.
		/// </summary>
		private class MoveInfo
		{
			public int startKeyFrame;
			public GameObject gameObject;
			public tk2dSprite[] sprites;
			public bool processing;
			public int targetFrameCount;
			public int elapsedFrameCount;
			public Vector3 sv = new Vector3();
			public Vector3 ev = new Vector3();
			/// <summary>
			/// Init replaces this curve with the data's curve on every track it builds.
			/// </summary>
			public AnimationCurve animationCurve = new AnimationCurve(
				new Keyframe(0.0f, 0.0f, 0.0f, 1.0f),
				new Keyframe(1.0f, 1.0f, 1.0f, 0.0f));
		}
		
		/// <summary>
		/// One playable animation: the shared data arrays, per-frame end frames, and the tracks
		/// split by property.
		/// </summary>
		private class AnimInfo
		{
			public CharaAnimator.InitInfo[] initInfos    = null;
			public CharaAnimator.FrameInfo[] frameInfos  = null;
			public int[] maxFrames = null;
			public byte[] numLoops = null;

			public List<MoveInfo> positionMoveInfos = new List<MoveInfo>();
			public List<MoveInfo> rotationMoveInfos = new List<MoveInfo>();
			public List<MoveInfo> scaleMoveInfos    = new List<MoveInfo>();
			public List<MoveInfo> alphaMoveInfos    = new List<MoveInfo>();
		}
		
		/// <summary>
		/// A registered effect object, the parent name that alpha tracks match against, and its
		/// cached child renderers.
		/// </summary>
		private class EffectData
		{
			public GameObject effectObject = null;
			public string parentName       = string.Empty;
			public List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
		}
	}
}
