/*
 * Holds an AudioClip read from Resources by name; Sound plays only clips held this way.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)サウンドのリソース：オーディオクリップ
	///</summary>
	public class RsSound : RsObject
	{
		public AudioClip GetAudioClip()
		{
			return f_object as AudioClip;
		}

		public override bool Load(string fileName)
		{
			f_object = Resources.Load(fileName, typeof(AudioClip));
			return (f_object != null);
		}
	}
}
