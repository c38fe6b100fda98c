// Stand-in for UnityEngine.TextAsset: a .bytes, .txt or .xml file of the Resources folder (or a downloaded asset bundle): its bytes and its text (UTF-8).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private byte[] f_bytes;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			f_bytes = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			f_bytes = bytes;
		}

		public byte[] bytes
		{
			get { return f_bytes; }
		}

		/// <summary>
		/// The bytes as UTF-8 (without a byte order mark).
		/// </summary>
		public string text
		{
			get
			{
				string text = Encoding.UTF8.GetString(f_bytes);
				if (text.Length > 0 && text[0] == '\uFEFF')
				{
					text = text.Substring(1);
				}
				return text;
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
