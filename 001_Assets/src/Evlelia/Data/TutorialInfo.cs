/*
 * Describes one tutorial page: ID, phase and page numbers, a TutorialType, script, script text and
 * sound file names, a text ID with Japanese and English text, dialog icon and texture names, and
 * whether a reward is present. Values are held in Crypt wrappers behind properties. The enum
 * properties store int casts with no range check.
 */
using UnityEngine;

namespace Evlelia
{
	public class TutorialInfo
	{
		CryptInt f_ID = new CryptInt(0);
		public int ID
		{
			set { f_ID.value = value; }
			get { return f_ID.value; }
		}

		/// <summary>
		/// phase and page are plain ints. No ordering between them or across records is enforced
		/// here.
		/// </summary>
		CryptInt f_phase = new CryptInt(0);
		public int phase
		{
			set { f_phase.value = value; }
			get { return f_phase.value; }
		}

		CryptInt f_page = new CryptInt(0);
		public int page
		{
			set { f_page.value = value; }
			get { return f_page.value; }
		}

		CryptInt f_type = new CryptInt(0);
		public Define.TutorialType type
		{
			set { f_type.value = (int)value; }
			get { return (Define.TutorialType)f_type.value; }
		}

		CryptString f_scriptFileName = new CryptString();
		public string scriptFileName
		{
			set { f_scriptFileName.value = value; }
			get { return f_scriptFileName.value; }
		}

		CryptString f_scriptTextFileName = new CryptString();
		public string scriptTextFileName
		{
			set { f_scriptTextFileName.value = value; }
			get { return f_scriptTextFileName.value; }
		}

		CryptString f_soundFileName = new CryptString();
		public string soundFileName
		{
			set { f_soundFileName.value = value; }
			get { return f_soundFileName.value; }
		}

		CryptString f_textID = new CryptString();
		public string textID
		{
			set { f_textID.value = value; }
			get { return f_textID.value; }
		}
		
		/// <summary>
		/// text always returns textOfJapanese and has no setter, so page text is written through
		/// textOfJapanese.
		/// </summary>
		CryptString f_text = new CryptString();
		public string text
		{
			get { return textOfJapanese; }
		}

		CryptString f_textOfJapanese = new CryptString();
		public string textOfJapanese
		{
			set { f_textOfJapanese.value = value; }
			get { return f_textOfJapanese.value; }
		}

		CryptString f_textOfEnglish = new CryptString();
		public string textOfEnglish
		{
			set { f_textOfEnglish.value = value; }
			get { return f_textOfEnglish.value; }
		}

		CryptString f_dialogIconName = new CryptString();
		public string dialogIconName
		{
			set { f_dialogIconName.value = value; }
			get { return f_dialogIconName.value; }
		}

		CryptString f_textureName = new CryptString();
		public string textureName
		{
			set { f_textureName.value = value; }
			get { return f_textureName.value; }
		}

		/// <summary>
		/// Stores Define.PresenceOrAbsence as an int that starts at 0, so an unset record reads
		/// back as (Define.PresenceOrAbsence)0.
		/// </summary>
		CryptInt f_rewardPresence = new CryptInt(0);
		public Define.PresenceOrAbsence rewardPresence
		{
			set { f_rewardPresence.value = (int)value; }
			get { return (Define.PresenceOrAbsence)f_rewardPresence.value; }
		}
	}
}
