/*
 * Holds a TextAsset read from Resources and gives out its raw bytes. GetBuffer returns null before
 * loading, after Unload or after a failed load.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)バイナリのリソース：.bytes ファイルの中身（マスターデータなど）
	///</summary>
	public class RsBinary : RsObject
	{
		///<summary>
		///(ja)バイト列を返す
		///</summary>
		public byte[] GetBuffer()
		{
			TextAsset textAsset = f_object as TextAsset;
			if (textAsset == null)
			{
				return null;
			}
			return textAsset.bytes;
		}

		public override bool Load(string fileName)
		{
			f_object = Resources.Load(fileName, typeof(TextAsset));
			return (f_object != null);
		}
	}
}
