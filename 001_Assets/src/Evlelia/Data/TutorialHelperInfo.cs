/*
 * Describes a tutorial helper character: a master character ID, a name ID, Japanese and English
 * names, and the ints code, isFriend, playerExp, levelcap and exp. Every value is held in a
 * CryptInt or CryptString behind a property, and each int starts at 0.
 */
using UnityEngine;

namespace Evlelia
{
	public class TutorialHelperInfo
	{
		CryptInt f_mstCharaId = new CryptInt(0);
		public int mstCharaId
		{
			set { f_mstCharaId.value = value; }
			get { return f_mstCharaId.value; }
		}

		CryptString f_nameID = new CryptString();
		public string nameID
		{
			set { f_nameID.value = value; }
			get { return f_nameID.value; }
		}
		
		CryptString f_nameOfJapanese = new CryptString();
		public string nameOfJapanese
		{
			set { f_nameOfJapanese.value = value; }
			get { return f_nameOfJapanese.value; }
		}

		/// <summary>
		/// Getter-only and always the Japanese name, so nameOfEnglish is reached only through its
		/// own property.
		/// </summary>
		public string name
		{
			get { return nameOfJapanese; }
		}
		
		CryptString f_nameOfEnglish = new CryptString();
		public string nameOfEnglish
		{
			set { f_nameOfEnglish.value = value; }
			get { return f_nameOfEnglish.value; }
		}

		CryptInt f_code = new CryptInt(0);
		public int code
		{
			set { f_code.value = value; }
			get { return f_code.value; }
		}	

		/// <summary>
		/// isFriend is an int rather than a bool. Any int can be stored, and the property does not
		/// reduce it to 0 or 1.
		/// </summary>
		CryptInt f_isFriend = new CryptInt(0);
		public int isFriend
		{
			set { f_isFriend.value = value; }
			get { return f_isFriend.value; }
		}	

		CryptInt f_playerExp = new CryptInt(0);
		public int playerExp
		{
			set { f_playerExp.value = value; }
			get { return f_playerExp.value; }
		}	

		CryptInt f_levelcap = new CryptInt(0);
		public int levelcap
		{
			set { f_levelcap.value = value; }
			get { return f_levelcap.value; }
		}	

		CryptInt f_exp = new CryptInt(0);
		public int exp
		{
			set { f_exp.value = value; }
			get { return f_exp.value; }
		}	
	}
}
