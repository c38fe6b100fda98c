/*
 * Stores per-character animation data that can be edited and serialized. data holds one Data per
 * character, each Data holds one AnimationInfo per AnimType slot, and each AnimationInfo pairs
 * starting states for its objects (InitInfo) with keyframes (FrameInfo) that move, re-sprite or
 * show and hide objects. After Create runs, every data entry and every animationInfos slot is
 * non-null. The Copy methods give the copy arrays of its own, while GameObject, sprite and
 * AnimationCurve references stay shared with the source.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

namespace Evlelia
{
	[ExecuteInEditMode]
	public class CharaAnimator : MonoBehaviour
	{
		/// <summary>
		/// Values 0 to 50 are positions in each Data.animationInfos array, so renumbering one would
		/// move its stored animation to another slot. Num (51) is the array length Create enforces;
		/// the aliases after it reuse earlier values and do not change Num.
		/// </summary>
		public enum AnimType
		{
			Wait		= 0,
			ShotWait	= 1,
			Run			= 2,
			Squat		= 3,
			Jump1		= 4,
			Jump2		= 5,
			Damage1		= 6,
			Damage2		= 7,
			Melee1		= 8,
			Melee2		= 9,
			Melee3		= 10,
			Range1		= 11,
			Range2		= 12,
			Range3		= 13,
			Win			= 14,
			Lose		= 15,
			Range2Reverse = 16,
			Melee4		= 17,
			Melee5		= 18,
			Melee6		= 19,
			Range4		= 20,
			Range5		= 21,
			Range6		= 22,
			Melee7		= 23,
			Melee8		= 24,
			Melee9		= 25,
			Melee10		= 26,
			Melee11		= 27,
			Melee12		= 28,
			Range7		= 29,
			Range8		= 30,
			Range9		= 31,
			Range10		= 32,
			Range11		= 33,
			Range12		= 34,
			Melee13		= 35,
			Melee14		= 36,
			Melee15		= 37,
			Melee16		= 38,
			Melee17		= 39,
			Melee18		= 40,
			Melee19		= 41,
			Melee20		= 42,
			Melee21		= 43,
			Melee22		= 44,
			Melee23		= 45,
			Melee24		= 46,
			Range13		= 47,
			Range14		= 48,
			Range15		= 49,
			Range16		= 50,
			Num,
			Idle		= Wait,
			ShowWait	= ShotWait,
			JumpBegin	= Jump1,
			JumpEnd		= Jump2,

		};
		
		/// <summary>
		/// Stored as a byte in SpriteInfo.lType; None shares Once's value 0, the default of that
		/// field.
		/// </summary>
		public enum LoopType
		{
			Once,
			Loop,
			PingPong,
			None = Once,
		}
		
		[Serializable]
		public class InitInfo
		{
			public GameObject		gameObject		= null;
			public Vector3			position		= Vector3.zero;
			public Vector3			rotation		= Vector3.zero;
			public Vector3			scale			= Vector3.one;
			public tk2dSprite		sprite			= null;
			public string			spriteName		= null;
			public bool				visibility		= true;
			
			/// <summary>
			/// Field-by-field copy: the GameObject and sprite references end up shared, and a null
			/// argument throws.
			/// </summary>
			public void Copy( InitInfo orgInitInfo )
			{
				gameObject		= orgInitInfo.gameObject;
				position		= orgInitInfo.position;
				rotation		= orgInitInfo.rotation;
				scale			= orgInitInfo.scale;
				sprite			= orgInitInfo.sprite;
				spriteName		= orgInitInfo.spriteName;
				visibility		= orgInitInfo.visibility;
			}
		}
		
		// アニメーションの各フレーム
		[Serializable]
		public class FrameInfo
		{
			[SerializeField]
			public int						keyFrame			= 0;
			
			// Move用
			[Serializable]
			public class MoveInfo
			{
				public GameObject			gameObject			= null;
				public tk2dSprite[]			sprites				= null;
				public Vector3				fromPosition		= Vector3.zero;
				public Vector3				toPosition			= Vector3.zero;
				public bool					positionUsed		= false;
				public int					positionTime		= 0;
				/// <summary>
				/// Each default curve goes from value 0 at time 0 to value 1 at time 1 with slope 1
				/// at both ends, a straight ramp, and each field gets its own curve instance.
				/// </summary>
				public AnimationCurve		positionCurve		= new AnimationCurve( new Keyframe( 0.0F, 0.0F, 0.0F, 1.0F ), new Keyframe( 1.0F, 1.0F, 1.0F, 0.0F ) );
				public Vector3				fromRotation		= Vector3.zero;
				public Vector3				toRotation			= Vector3.zero;
				public bool					rotationUsed		= false;
				public int					rotationTime		= 0;
				public AnimationCurve		rotationCurve		= new AnimationCurve( new Keyframe( 0.0F, 0.0F, 0.0F, 1.0F ), new Keyframe( 1.0F, 1.0F, 1.0F, 0.0F ) );
				public Vector3				fromScale			= Vector3.one;
				public Vector3				toScale				= Vector3.one;
				public bool					scaleUsed			= false;
				public int					scaleTime			= 0;
				public AnimationCurve		scaleCurve			= new AnimationCurve( new Keyframe( 0.0F, 0.0F, 0.0F, 1.0F ), new Keyframe( 1.0F, 1.0F, 1.0F, 0.0F ) );
				public float				fromAlpha			= 1.0F;
				public float				toAlpha				= 1.0F;
				public bool					alphaUsed			= false;
				public int					alphaTime			= 0;
				public AnimationCurve		alphaCurve			= new AnimationCurve( new Keyframe( 0.0F, 0.0F, 0.0F, 1.0F ), new Keyframe( 1.0F, 1.0F, 1.0F, 0.0F ) );
				
				/// <summary>
				/// The sprites array is reused when its length matches the source and reallocated
				/// otherwise, then filled element by element, so the copy owns its array but shares
				/// the sprites. The four curves are assigned by reference, so editing a curve on
				/// the copy also changes the source.
				/// </summary>
				public void Copy( MoveInfo orgMoveInfo )
				{
					gameObject		= orgMoveInfo.gameObject;
					if ( orgMoveInfo.sprites == null ) {
						sprites = null;
					} else {
						if ( sprites == null || sprites.Length != orgMoveInfo.sprites.Length ) {
							sprites = new tk2dSprite[orgMoveInfo.sprites.Length];
						}
						orgMoveInfo.sprites.CopyTo( sprites, 0 );
					}
					positionUsed	= orgMoveInfo.positionUsed;
					fromPosition	= orgMoveInfo.fromPosition;
					toPosition		= orgMoveInfo.toPosition;
					positionTime	= orgMoveInfo.positionTime;
					positionCurve	= orgMoveInfo.positionCurve;
					rotationUsed	= orgMoveInfo.rotationUsed;
					fromRotation	= orgMoveInfo.fromRotation;
					toRotation		= orgMoveInfo.toRotation;
					rotationTime	= orgMoveInfo.rotationTime;
					rotationCurve	= orgMoveInfo.rotationCurve;
					scaleUsed		= orgMoveInfo.scaleUsed;
					fromScale		= orgMoveInfo.fromScale;
					toScale			= orgMoveInfo.toScale;
					scaleTime		= orgMoveInfo.scaleTime;
					scaleCurve		= orgMoveInfo.scaleCurve;
					alphaUsed		= orgMoveInfo.alphaUsed;
					fromAlpha		= orgMoveInfo.fromAlpha;
					toAlpha			= orgMoveInfo.toAlpha;
					alphaTime		= orgMoveInfo.alphaTime;
					alphaCurve		= orgMoveInfo.alphaCurve;
					
				}
			};
			public MoveInfo[]			moveInfos			= null;
			
			// sprite用
			[Serializable]
			public class SpriteInfo
			{
				public GameObject			gameObject			= null;
				public tk2dSprite			sprite				= null;
				public string				spriteName			= null;
				/// <summary>
				/// sNames, lType, lCnt and curve are the serialized fields; the properties below
				/// just forward to them.
				/// </summary>
				public string[]				sNames				= null;
				public byte					lType				= 0;
				public byte					lCnt				= 1;
				/// <summary>
				/// Default curve stays at 0 from time 0 to time 1.
				/// </summary>
				public AnimationCurve		curve				= new AnimationCurve( new Keyframe( 0.0F, 0.0F, 0.0F, 0.0F ), new Keyframe( 1.0F, 0.0F, 0.0F, 0.0F ) );
				
				public string[] spriteNames {
					get {
						return sNames;
					}
					set {
						sNames = value;
					}
				}

				public LoopType loopType {
					get {
						// A byte outside 0 to 2 casts to a LoopType with no named value, without
						// raising an error.
						return ( LoopType )lType;
					}
					set {
						lType = ( byte )value;
					}
				}

				public byte loopCount {
					get {
						return lCnt;
					}
					set {
						lCnt = value;
					}
				}

				public AnimationCurve animCurve {
					get {
						return curve;
					}
					set {
						curve = value;
					}
				}

				/// <summary>
				/// Same scheme as MoveInfo.Copy: spriteNames gets its own array, reused when the
				/// length matches, while sprite and animCurve stay shared with the source.
				/// </summary>
				public void Copy( SpriteInfo orgSpriteInfo )
				{
					gameObject		= orgSpriteInfo.gameObject;
					sprite			= orgSpriteInfo.sprite;
					spriteName		= orgSpriteInfo.spriteName;
					if ( orgSpriteInfo.spriteNames == null ) {
						spriteNames = null;
					} else {
						if ( spriteNames == null || spriteNames.Length != orgSpriteInfo.spriteNames.Length ) {
							spriteNames = new string[orgSpriteInfo.spriteNames.Length];
						}
						orgSpriteInfo.spriteNames.CopyTo( spriteNames, 0 );
					}
					loopType		= orgSpriteInfo.loopType;
					loopCount		= orgSpriteInfo.loopCount;
					animCurve		= orgSpriteInfo.animCurve;
				}
			};
			public SpriteInfo[]			spriteInfos			= null;
			
			// visibility用
			[Serializable]
			public class VisibilityInfo
			{
				public GameObject			gameObject			= null;
				public bool					visibility			= true;
				
				public void Copy( VisibilityInfo orgVisibilityInfo )
				{
					gameObject		= orgVisibilityInfo.gameObject;
					visibility		= orgVisibilityInfo.visibility;
				}
			};
			public VisibilityInfo[]		visibilityInfos		= null;
			
			public byte					loopCount			= 0;
			/// <summary>
			/// Defaults to a one-element array holding null, not an empty array.
			/// </summary>
			public string [] 			parameters			= new string [1] { null };
			public sbyte				loopBeginIndex		= -1;
			public sbyte				loopEndIndex		= -1;
			
			/// <summary>
			/// A null source leaves this frame unchanged. Whenever the source has them, the three
			/// info arrays are rebuilt with new elements, while parameters reuses its array when
			/// lengths match. A null element inside the source's moveInfos, spriteInfos or
			/// visibilityInfos makes that element's Copy throw.
			/// </summary>
			public void Copy( FrameInfo orgFrameInfo )
			{
				if ( orgFrameInfo != null ) {
					keyFrame		= orgFrameInfo.keyFrame;
					if ( orgFrameInfo.moveInfos != null ) {
						moveInfos = new MoveInfo[orgFrameInfo.moveInfos.Length];
						for ( int i = 0; i < orgFrameInfo.moveInfos.Length; i++ ) {
							moveInfos[i] = new MoveInfo();
							moveInfos[i].Copy( orgFrameInfo.moveInfos[i] );
						}
					} else {
						moveInfos = null;
					}
					if ( orgFrameInfo.spriteInfos != null ) {
						spriteInfos = new SpriteInfo[orgFrameInfo.spriteInfos.Length];
						for ( int i = 0; i < orgFrameInfo.spriteInfos.Length; i++ ) {
							spriteInfos[i] = new SpriteInfo();
							spriteInfos[i].Copy( orgFrameInfo.spriteInfos[i] );
						}
					} else {
						spriteInfos = null;
					}
					if ( orgFrameInfo.visibilityInfos != null ) {
						visibilityInfos = new VisibilityInfo[orgFrameInfo.visibilityInfos.Length];
						for ( int i = 0; i < orgFrameInfo.visibilityInfos.Length; i++ ) {
							visibilityInfos[i] = new VisibilityInfo();
							visibilityInfos[i].Copy( orgFrameInfo.visibilityInfos[i] );
						}
					} else {
						visibilityInfos = null;
					}
					if ( orgFrameInfo.parameters != null ) {
						if ( parameters == null || parameters.Length != orgFrameInfo.parameters.Length ) {
							parameters = new string [orgFrameInfo.parameters.Length];
						}
						orgFrameInfo.parameters.CopyTo( parameters, 0 );
					} else {
						parameters = null;
					}
					loopBeginIndex	= orgFrameInfo.loopBeginIndex;
					loopEndIndex	= orgFrameInfo.loopEndIndex;
					loopCount		= orgFrameInfo.loopCount;
				}
			}
		};		
		
		[Serializable]
		public class AnimationInfo
		{
			/// <summary>
			/// Starts as one null slot; AnimationInfo.Copy keeps null InitInfo slots null.
			/// </summary>
			public InitInfo[]		initInfos		= new InitInfo[1];
			public FrameInfo[]		frameInfos		= null;
			
			/// <summary>
			/// A null source changes nothing. Null InitInfo entries stay null in the copy, but a
			/// null FrameInfo entry becomes a default FrameInfo, because FrameInfo.Copy ignores a
			/// null source.
			/// </summary>
			public void Copy( AnimationInfo orgAnimInfo )
			{
				if ( orgAnimInfo != null ) {
					if ( orgAnimInfo.initInfos != null ) {
						initInfos = new InitInfo[orgAnimInfo.initInfos.Length];
						for ( int i = 0; i < initInfos.Length; i++ ) {
							if ( orgAnimInfo.initInfos[i] == null ) {
								continue;
							}
							initInfos[i] = new InitInfo();
							initInfos[i].Copy( orgAnimInfo.initInfos[i] );
						}
					} else {
						initInfos = null;
					}

					if ( orgAnimInfo.frameInfos != null ) {
						frameInfos = new FrameInfo[orgAnimInfo.frameInfos.Length];
						for ( int i = 0; i < orgAnimInfo.frameInfos.Length; i++ ) {
							frameInfos[i] = new FrameInfo();
							frameInfos[i].Copy( orgAnimInfo.frameInfos[i] );
						}
					} else {
						frameInfos = null;
					}
				}
			}
		};
		
		[Serializable]
		public class Data
		{
			public AnimationInfo[]	animationInfos;
			
			/// <summary>
			/// When the lengths match, the existing AnimationInfo objects are reused and
			/// overwritten. A null source entry leaves that slot's old contents in place, since
			/// AnimationInfo.Copy ignores null. A null orgData throws.
			/// </summary>
			public void Copy( Data orgData )
			{
				if ( orgData.animationInfos != null ) {
					if ( animationInfos == null || animationInfos.Length != orgData.animationInfos.Length ) {
						animationInfos = new AnimationInfo[orgData.animationInfos.Length];
					}
					for ( int i = 0; i < animationInfos.Length; i++ ) {
						if ( animationInfos[i] == null ) {
							animationInfos[i] = new AnimationInfo();
						}
						animationInfos[i].Copy( orgData.animationInfos[i] );
					}
				} else {
					animationInfos = null;
				}
			}
		};
		
		/// <summary>
		/// One entry per character, sized by Create.
		/// </summary>
		[SerializeField]
		public Data[] data;
		
		public int			categoryIndex			= 0;
		public int			animIndex				= 0;
		
		/// <summary>
		/// Resizes data to dataSize, keeping entries by position, then gives every entry an
		/// animationInfos array of exactly AnimType.Num slots, none null; the FrameInfo arrays
		/// inside are not touched. For example, 5 existing entries and dataSize 3 keep entries 0 to
		/// 2, while 2 entries and dataSize 3 keep both and add a new third. dataSize 0 leaves an
		/// empty array, and a negative size throws.
		/// </summary>
		public virtual void Create( int dataSize )
		{
			// キャラの数分だけ個数を変更
			if ( data == null ) {
				data = new Data[dataSize];
			} else if ( data.Length != dataSize ) {
				Data[] newData = new Data [dataSize];
				for ( int i = 0; i < dataSize; i++ ) {
					// The old array is shorter than the new size; the remaining slots stay null
					// and are filled below.
					if ( i >= data.Length ) { break; }
					newData[i]					= data[i];
				}
				data = newData;
			}
	
			for ( int j = 0; j < dataSize; j++ ) {
				if ( data[j] == null ) {
					data[j] = new Data();
				}
				if ( data[j].animationInfos == null ) {
					data[j].animationInfos = new AnimationInfo[(int)AnimType.Num];
				} else if ( data[j].animationInfos.Length != (int)AnimType.Num ) {
					AnimationInfo[] newAnimInfos = new AnimationInfo[(int)AnimType.Num];
					for ( int i = 0; i < (int)AnimType.Num; i++ ) {
						if ( i >= data[j].animationInfos.Length ) { break; }
						newAnimInfos[i] = data[j].animationInfos[i];
					}
					data[j].animationInfos = newAnimInfos;
				}
				
				for ( int i = 0; i < data[j].animationInfos.Length; i++ ) {
					if ( data[j].animationInfos[i] == null ) {
						data[j].animationInfos[i] = new AnimationInfo();
					}
				}
			}
		}
	}
}
