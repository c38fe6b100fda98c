/*
 * Keeps skill animation data per character in skillData, matched by charaID rather than by
 * position, with each entry's animationInfos sized to this class's AnimType.Num. Create(int[])
 * does not touch the inherited data array.
 */
using UnityEngine;
using System;
using LitJson;

namespace Evlelia
{
	[ExecuteInEditMode]
	public class CharaSkillAnimator : CharaAnimator
	{
		/// <summary>
		/// Inside this class AnimType names this enum, so Num here is 6, not the base class's 51.
		/// </summary>
		public enum AnimType
		{
			Skill1			= 0,
			Skill2			= 1,
			Skill3			= 2,
			Cooperation1	= 3,
			Cooperation2	= 4,
			Cooperation3	= 5,
			
			Num,
		};
		
		[Serializable]
		public class SkillData : Data
		{
			public int				charaID;
		};
		
		[SerializeField]
		public SkillData[]			skillData;
		
		/// <summary>
		/// Rebuilds skillData in charaIDs order, taking for each ID the first existing entry with
		/// that charaID. Entries for unlisted IDs are dropped, and a repeated ID that matches one
		/// entry shares that object. Example: old IDs [7, 3] and charaIDs [3, 9] give [old entry
		/// for 3, new entry for 9].
		/// </summary>
		public void Create( int[] charaIDs )
		{
			// キャラの数分だけ個数を変更
			if ( skillData == null ) {
				skillData = new SkillData[charaIDs.Length];
			} else {
				SkillData[] newSkillData = new SkillData[charaIDs.Length];
				for ( int i = 0; i < charaIDs.Length; i++ ) {
					for ( int j = 0; j < skillData.Length; j++ ) {
						if ( skillData[j] != null && charaIDs[i] == skillData[j].charaID ) {
							newSkillData[i] = skillData[j];
							break;
						}
					}
				}
				skillData = newSkillData;
			}
	
			for ( int j = 0; j < charaIDs.Length; j++ ) {
				if ( skillData[j] == null ) {
					skillData[j] = new SkillData();
					skillData[j].charaID	= charaIDs[j];
				}
				if ( skillData[j].animationInfos == null ) {
					skillData[j].animationInfos = new AnimationInfo[(int)AnimType.Num];
				} else if ( skillData[j].animationInfos.Length != (int)AnimType.Num ) {
					AnimationInfo[] newAnimInfos = new AnimationInfo[(int)AnimType.Num];
					for ( int i = 0; i < (int)AnimType.Num; i++ ) {
						if ( i >= skillData[j].animationInfos.Length ) { break; }
						newAnimInfos[i] = skillData[j].animationInfos[i];
					}
					skillData[j].animationInfos = newAnimInfos;
				}
				
				for ( int i = 0; i < skillData[j].animationInfos.Length; i++ ) {
					if ( skillData[j].animationInfos[i] == null ) {
						skillData[j].animationInfos[i] = new AnimationInfo();
					}
				}
			}
		}
	}
}
