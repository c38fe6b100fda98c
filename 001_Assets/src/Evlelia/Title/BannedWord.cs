/*
 * Checks a proposed name against length limits, an allowed-character list, an optional Shift_JIS
 * kanji range and a banned-word list. Both tables are read from sheets. Banned words are stored
 * after the same Convert normalisation that CheckWord applies to the name, so full-width letters
 * and digits match their half-width forms. CheckWord stores the converted word, then GetError runs
 * the checks in a fixed order. The first failure becomes the error type that GetErrorType reports
 * until the next call.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)禁止ワード：名前に使えない言葉・文字を調べる（マスターデータの禁止ワード表と使える文字の表で）
	///</summary>
	public class BannedWord
	{
		public const int ERROR_NONE = 0;				// (ja)エラーなし
		public const int ERROR_BANNED_STRING = 1;		// (ja)使えない文字
		public const int ERROR_BANNED_WORD = 2;			// (ja)禁止ワード
		public const int ERROR_NUMBER_ONLY = 3;			// (ja)数字のみ
		public const int ERROR_NULL_STRING = 8;			// (ja)文字なし
		public const int ERROR_LENGTH_OVER = 15;		// (ja)文字数超過
		private const int SHIFT_JIS_CODE_PAGE = 932;	// (ja)JIS の順を調べる文字コード（Shift_JIS）

		///<summary>(ja)エラーの種類（GetErrorType の値）の名前</summary>
		public static class FilteringError
		{
			public const int None = ERROR_NONE;
			public const int BannedString = ERROR_BANNED_STRING;
			public const int BannedWord = ERROR_BANNED_WORD;
			public const int LoneNumber = ERROR_NUMBER_ONLY;
			public const int NullString = ERROR_NULL_STRING;
			public const int LengthOver = ERROR_LENGTH_OVER;
		}

		///<summary>(ja)数字（半角と全角）</summary>
		protected static readonly string[] SearchNumber = new string[]
		{
			"0", "1", "2", "3", "4", "5", "6", "7", "8", "9",
			"０", "１", "２", "３", "４", "５", "６", "７", "８", "９",
		};

		protected string f_convertWord = string.Empty;		// (ja)調べている言葉（前後の空白を除き、全角英数を半角に）
		private List<string> f_bannedWords = new List<string>();	// (ja)禁止ワード
		private string f_availableCharacters = string.Empty;	// (ja)使える文字（空なら全ての文字）
		private int f_maxLength = 10;						// (ja)最大文字数
		private int f_minLength = 0;						// (ja)最小文字数
		private bool f_spaceAllowed;						// (ja)空白を使えるか
		private bool f_bannedWordChecked = true;			// (ja)禁止ワードを調べるか
		private bool f_availableCharacterChecked = true;	// (ja)使える文字かを調べるか
		/// <summary>
		/// These are compared as Shift_JIS values: both are cast to char and encoded, and a
		/// character missing from the list passes if its own value lies between theirs.
		/// </summary>
		private int f_kanjiFirst = -1;						// (ja)使える漢字の、JIS の順で最初と最後の文字（-1：漢字を使えない）
		private int f_kanjiLast = -1;
		private int f_errorType = ERROR_NONE;
		private static System.Text.Encoding f_shiftJis;		// (ja)JIS の順を調べる文字コード

		///<summary>
		///(ja)設定：最大文字数、空白を使えるか、最小文字数、禁止ワードを調べるか、使える文字を調べるか、
		///(ja)（このゲームでは使わない 10 の設定）、使える漢字の JIS の順で最初と最後の文字（亜 と 熙 なら第一・第二水準）
		///</summary>
		public void InitParam(int maxLength, bool spaceAllowed, int minLength, bool bannedWordChecked, bool availableCharacterChecked,
			bool option1, bool option2, bool option3, bool option4, bool option5, bool option6, bool option7, bool option8, bool option9, bool option10,
			int kanjiFirst, int kanjiLast)
		{
			f_maxLength = maxLength;
			f_spaceAllowed = spaceAllowed;
			f_minLength = minLength;
			f_bannedWordChecked = bannedWordChecked;
			f_availableCharacterChecked = availableCharacterChecked;
			f_kanjiFirst = kanjiFirst;
			f_kanjiLast = kanjiLast;
		}

		///<summary>
		///(ja)使える文字の表を読む（1 列目の各行の文字）
		///</summary>
		public void ReadExcelAvailableCharacter(SheetEx sheet)
		{
			System.Text.StringBuilder characters = new System.Text.StringBuilder();
			for (int i = 0; i < sheet.GetMaxOfRows(); i++)
			{
				// Cells are concatenated, so a cell holding several characters allows each of
				// them.
				characters.Append(sheet.GetString(0, i));
			}
			f_availableCharacters = characters.ToString();
		}

		///<summary>
		///(ja)禁止ワードの表を読む（1 列目の各行の言葉）
		///</summary>
		public void ReadBannedWord(SheetEx sheet)
		{
			f_bannedWords.Clear();
			for (int i = 0; i < sheet.GetMaxOfRows(); i++)
			{
				string word = sheet.GetString(0, i);
				// Empty cells are skipped. Each word is stored converted, so it is matched in the
				// same form as the checked name by an ordinal, case-sensitive Contains.
				if (!string.IsNullOrEmpty(word))
				{
					f_bannedWords.Add(Convert(word));
				}
			}
		}

		///<summary>
		///(ja)言葉を調べる：使えなければ true（理由は GetErrorType）、使えれば false
		///</summary>
		public bool CheckWord(string word)
		{
			// This must come first, because every check in GetError reads f_convertWord rather
			// than its argument.
			f_convertWord = Convert(word);
			f_errorType = GetError(word);
			return f_errorType != ERROR_NONE;
		}

		///<summary>
		///(ja)最後に調べた言葉のエラーの種類（ERROR_～）
		///</summary>
		public int GetErrorType()
		{
			return f_errorType;
		}

		///<summary>
		///(ja)数字だけの言葉か
		///</summary>
		protected virtual bool CheckNumberOnly(string word)
		{
			if (f_convertWord.Length == 0)
			{
				return false;
			}
			// Only half-width digits are tested, which also covers full-width ones because Convert
			// has already made them half-width; "１２３" becomes "123" and counts as number only.
			for (int i = 0; i < f_convertWord.Length; i++)
			{
				if (f_convertWord[i] < '0' || f_convertWord[i] > '9')
				{
					return false;
				}
			}
			return true;
		}

		private int GetError(string word)
		{
			// The first failure wins. With a maximum of 10, "12345678901" gives ERROR_LENGTH_OVER
			// rather than ERROR_NUMBER_ONLY. Length counts UTF-16 chars of the converted word.
			if (f_convertWord.Length == 0 || f_convertWord.Length < f_minLength)
			{
				return ERROR_NULL_STRING;
			}
			if (f_convertWord.Length > f_maxLength)
			{
				return ERROR_LENGTH_OVER;
			}
			for (int i = 0; i < f_convertWord.Length; i++)
			{
				if (!IsAvailableCharacter(f_convertWord[i]))
				{
					return ERROR_BANNED_STRING;
				}
			}
			if (CheckNumberOnly(word))
			{
				return ERROR_NUMBER_ONLY;
			}
			if (f_bannedWordChecked)
			{
				for (int i = 0; i < f_bannedWords.Count; i++)
				{
					if (f_convertWord.Contains(f_bannedWords[i]))
					{
						return ERROR_BANNED_WORD;
					}
				}
			}
			return ERROR_NONE;
		}

		private bool IsAvailableCharacter(char character)
		{
			// A space is decided by f_spaceAllowed alone, before the list or kanji range is
			// consulted; an inner full-width space arrives here already converted.
			if (character == ' ')
			{
				return f_spaceAllowed;
			}
			if (!f_availableCharacterChecked || f_availableCharacters.Length == 0 || f_availableCharacters.IndexOf(character) >= 0)
			{
				return true;
			}
			if (f_kanjiFirst < 0)
			{
				return false;
			}
			int code = GetJisOrder(character);
			return code >= GetJisOrder((char)f_kanjiFirst) && code <= GetJisOrder((char)f_kanjiLast);
		}

		///<summary>
		///(ja)文字の JIS の順（Shift_JIS の 2 バイトの値. 2 バイトでなければ -1）
		///</summary>
		private static int GetJisOrder(char character)
		{
			if (f_shiftJis == null)
			{
				// Code page 932 needs the code-pages provider registered on some .NET runtimes;
				// the encoding is built once and kept in a static field.
				System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
				// The exception fallback makes characters that Shift_JIS cannot encode throw, and
				// the catch below turns that into -1.
				f_shiftJis = System.Text.Encoding.GetEncoding(SHIFT_JIS_CODE_PAGE, System.Text.EncoderFallback.ExceptionFallback, System.Text.DecoderFallback.ExceptionFallback);
			}
			try
			{
				byte[] bytes = f_shiftJis.GetBytes(new char[] { character });
				// The two bytes are joined high byte first, so 0x88 and 0x9F give 0x889F;
				// single-byte characters such as half-width letters give -1.
				return (bytes.Length == 2) ? (bytes[0] << 8) | bytes[1] : -1;
			}
			catch (System.Text.EncoderFallbackException)
			{
				return -1;
			}
		}

		///<summary>
		///(ja)調べる形にする：前後の空白を除き、全角の英数字と空白を半角に
		///</summary>
		private static string Convert(string word)
		{
			if (word == null)
			{
				return string.Empty;
			}
			char[] characters = word.Trim().ToCharArray();
			for (int i = 0; i < characters.Length; i++)
			{
				if (characters[i] >= '！' && characters[i] <= '～')
				{
					// Shifts U+FF01–U+FF5E down to U+0021–U+007E, so 'Ａ' becomes 'A' and '１'
					// becomes '1'.
					characters[i] = (char)(characters[i] - '！' + '!');
				}
				else if (characters[i] == '　')
				{
					characters[i] = ' ';
				}
			}
			return new string(characters).Trim();
		}
	}
}
