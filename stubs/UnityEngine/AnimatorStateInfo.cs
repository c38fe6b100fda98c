// Stand-in for UnityEngine.AnimatorStateInfo: the state an Animator is in (its full-path and short name hashes, normalized time and length).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private int f_fullPathHash;
		private int f_shortNameHash;
		private float f_normalizedTime;
		private float f_length;
		private bool f_loop;

		internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, float length, bool loop)
		{
			f_fullPathHash = fullPathHash;
			f_shortNameHash = shortNameHash;
			f_normalizedTime = normalizedTime;
			f_length = length;
			f_loop = loop;
		}

		/// <summary>
		/// The hash of the state's full path ("Base Layer.Name"); 0 when the Animator is in no state.
		/// </summary>
		public int nameHash
		{
			get { return f_fullPathHash; }
		}

		public int fullPathHash
		{
			get { return f_fullPathHash; }
		}

		public int shortNameHash
		{
			get { return f_shortNameHash; }
		}

		/// <summary>
		/// Played part of the state: 0 at its start, 1 at its end (a looping state goes on counting).
		/// </summary>
		public float normalizedTime
		{
			get { return f_normalizedTime; }
		}

		public float length
		{
			get { return f_length; }
		}

		public bool loop
		{
			get { return f_loop; }
		}

		/// <summary>
		/// True if name is the state's full path ("Base Layer.Name") or its short name.
		/// </summary>
		public bool IsName(string name)
		{
			if (f_fullPathHash == 0 || name == null)
			{
				return false;
			}
			int hash = Animator.StringToHash(name);
			return hash == f_fullPathHash || hash == f_shortNameHash;
		}
	}
}
