/*
 * Describes a story character by ID and prefab name, plus a table of nine pose slots. Each slot
 * holds a sprite name and four effect position ints.
 */
using UnityEngine;

namespace Evlelia
{
	public class StoryCharacterInfo
	{
		public class PoseInfo
		{
			CryptString f_spriteName = new CryptString();
			public string spriteName
			{
				set { f_spriteName.value = value; }
				get { return f_spriteName.value; }
			}
			
			CryptArray<CryptInt, int> f_effectPositions = new CryptArray<CryptInt, int>(4);
			public CryptArray<CryptInt, int> effectPositions
			{
				get { return f_effectPositions; }
			}
		}
	
		CryptInt f_ID = new CryptInt(0);
		public int ID
		{
			set { f_ID.value = value; }
			get { return f_ID.value; }
		}

		CryptString f_prefabName = new CryptString();
		public string prefabName
		{
			set { f_prefabName.value = value; }
			get { return f_prefabName.value; }
		}

		/// <summary>
		/// new PoseInfo[9] holds nine null references. Each slot needs its own PoseInfo assigned
		/// through the returned array before its members are read.
		/// </summary>
		PoseInfo[] f_poseInfos = new PoseInfo[9];
		public PoseInfo[] poseInfos
		{
			get { return f_poseInfos; }
		}
	}
}
