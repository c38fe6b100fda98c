/*
 * Unity component holding an ID and serialized per-stage entries, each with a stage number, a flag
 * and an ID array.
 */
using UnityEngine;

namespace Evlelia {
	public class TargetID : MonoBehaviour {

		[System.Serializable]
		public class Info {
			private static readonly int INIT_ID_LENGTH = 1;
			public bool fix;

			[SerializeField] 
			public int stageNo = -1;
			public int[] IDs = new int[INIT_ID_LENGTH];
		}

		[SerializeField] 
		public int ID;

		// ステージのIDリストを保持
		public Info[] infos = new Info[1];
	}

}
