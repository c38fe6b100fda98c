/*
 * Holds a text resource as a list of lines, split on CR, LF or a CRLF pair. Load fills the list
 * from a resource path, and GetText fills it from f_object when the list is still empty, then
 * indexes it.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

namespace Evlelia
{
	public class RsText : RsObject
	{
		public List<string> f_textList = new List<string>();

		/// <summary>
		/// 構築.
		/// </summary>
		public RsText()
		{
		}

		/// <summary>
		/// テキスト取得.
		/// </summary>
		public string GetText(int lineNo)
		{
			if (f_textList.Count == 0)
			{
				// 未設定.
				TextAsset textAsset = (TextAsset)f_object;
				if (textAsset != null)
				{
					string text = textAsset.text;
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < text.Length; i++)
					{
						if ((text[i] == '\r') || (text[i] == '\n'))
						{
							f_textList.Add(sb.ToString());
							sb.Remove(0, sb.Length);
			
							// Skips the LF of a CRLF pair so it does not make an empty line; an LF
							// followed by a CR still counts as two breaks.
							if ((text[i] == '\r') && (i + 1 < text.Length) && (text[i + 1] == '\n'))
							{
								i++;
							}
						}
						else
						{
							sb.Append(text[i]);
						}
					}
					// The text after the last break is always added, so "a" plus a newline gives
					// two lines, the second empty, and empty text gives one empty line.
					f_textList.Add(sb.ToString());
				}
			}

			if ((lineNo >= 0) && (lineNo < f_textList.Count))
			{
				return f_textList[lineNo];
			}

			// Out-of-range line numbers, negative ones included, return null.
			return null;
		}

		/// <summary>
		/// ロード.
		/// </summary>
		public override bool Load(string fileName)
		{
			// Lines are appended, so loading twice keeps the earlier lines ahead of the new ones.
			TextAsset textAsset = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
			if (textAsset != null)
			{
				string text = textAsset.text;
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < text.Length; i++)
				{
					if ((text[i] == '\r') || (text[i] == '\n'))
					{
						f_textList.Add(sb.ToString());
						sb.Remove(0, sb.Length);
		
						if ((text[i] == '\r') && (i + 1 < text.Length) && (text[i + 1] == '\n'))
						{
							i++;
						}
					}
					else
					{
						sb.Append(text[i]);
					}
				}
				f_textList.Add(sb.ToString());

				return true;
			}
			return false;
		}

		/// <summary>
		/// アンロード.
		/// </summary>
		public override void Unload()
		{
			base.Unload ();

			f_textList = null;
		}
	}
}
