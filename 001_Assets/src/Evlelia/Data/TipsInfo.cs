/*
 * Holds one tip as a title and a body, each given as a text ID and a text string, with all four in
 * CryptString fields. Each ID and its text are set independently, so nothing here keeps a text in
 * step with its ID.
 */
using UnityEngine;

namespace Evlelia
{
	public class TipsInfo
	{
		CryptString f_titleTextID = new CryptString();
		public string titleTextID
		{
			set { f_titleTextID.value = value; }
			get { return f_titleTextID.value; }
		}

		CryptString f_titleText = new CryptString();
		public string titleText
		{
			set { f_titleText.value = value; }
			get { return f_titleText.value; }
		}

		CryptString f_bodyTextID = new CryptString();
		public string bodyTextID
		{
			set { f_bodyTextID.value = value; }
			get { return f_bodyTextID.value; }
		}
		
		CryptString f_bodyText = new CryptString();
		public string bodyText
		{
			set { f_bodyText.value = value; }
			get { return f_bodyText.value; }
		}
	}
}
