/*
 * Maps a string text ID to its Japanese and English strings, each held in a CryptString behind a
 * property.
 */
using UnityEngine;

namespace Evlelia
{
	public class TextInfo
	{
		CryptString f_ID = new CryptString();
		public string ID
		{
			set { f_ID.value = value; }
			get { return f_ID.value; }
		}
		
		CryptString f_textOfJapanese = new CryptString();
		public string textOfJapanese
		{
			set { f_textOfJapanese.value = value; }
			get { return f_textOfJapanese.value; }
		}

		/// <summary>
		/// text takes no language setting and always returns textOfJapanese. It has no setter, so
		/// writes go through textOfJapanese.
		/// </summary>
		public string text
		{
			get { return textOfJapanese; }
		}
		
		CryptString f_textOfEnglish = new CryptString();
		public string textOfEnglish
		{
			set { f_textOfEnglish.value = value; }
			get { return f_textOfEnglish.value; }
		}
	}
}
