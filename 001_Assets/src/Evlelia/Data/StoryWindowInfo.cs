/*
 * Stores layout settings for a story window: an ID, two prefab names, width and height, a tail
 * range minimum and maximum, left and right tail offsets, and eighteen position ints. The scalar
 * CryptInts are built with no constructor argument, unlike the other records here, which pass 0.
 */
using UnityEngine;

namespace Evlelia
{
	public class StoryWindowInfo
	{
		CryptInt f_ID = new CryptInt();
		public int ID
		{
			set { f_ID.value = value; }
			get { return f_ID.value; }
		}
		
		/// <summary>
		/// Constructed with 2. It is getter-only, so callers fill the existing array rather than
		/// swapping it.
		/// </summary>
		CryptArray<CryptString, string> f_prefabNames = new CryptArray<CryptString, string>(2);
		public CryptArray<CryptString, string> prefabNames
		{
			get { return f_prefabNames; }
		}

		CryptInt f_windowWidth = new CryptInt();
		public int windowWidth
		{
			set { f_windowWidth.value = value; }
			get { return f_windowWidth.value; }
		}
		
		CryptInt f_windowHeight = new CryptInt();
		public int windowHeight
		{
			set { f_windowHeight.value = value; }
			get { return f_windowHeight.value; }
		}

		/// <summary>
		/// tailRangeMin and tailRangeMax are stored independently, and nothing here checks that the
		/// minimum is not above the maximum.
		/// </summary>
		CryptInt f_tailRangeMin = new CryptInt();
		public int tailRangeMin
		{
			set { f_tailRangeMin.value = value; }
			get { return f_tailRangeMin.value; }
		}
		
		CryptInt f_tailRangeMax = new CryptInt();
		public int tailRangeMax
		{
			set { f_tailRangeMax.value = value; }
			get { return f_tailRangeMax.value; }
		}
		
		CryptInt f_tailOffsetLeft = new CryptInt();
		public int tailOffsetLeft
		{
			set { f_tailOffsetLeft.value = value; }
			get { return f_tailOffsetLeft.value; }
		}
		
		CryptInt f_tailOffsetRight = new CryptInt();
		public int tailOffsetRight
		{
			set { f_tailOffsetRight.value = value; }
			get { return f_tailOffsetRight.value; }
		}
		
		/// <summary>
		/// A flat array constructed with 18. Any grouping of its entries comes from the code that
		/// fills and reads it.
		/// </summary>
		CryptArray<CryptInt, int> f_windowPositions = new CryptArray<CryptInt, int>(18);
		public CryptArray<CryptInt, int> windowPositions
		{
			get { return f_windowPositions; }
		}
	}
}
