/*
 * Holds one voice entry: a voice number, per-platform asset versions, voice file names, a lottery
 * flag, an icon path and a character ID. Scalars sit in Crypt wrappers behind properties, while
 * the two arrays have setters, so they can be replaced.
 */
using UnityEngine;
using System;

namespace Evlelia
{
	public class VoiceInfo
	{
		CryptInt f_voiceNo = new CryptInt();
		public int voiceNo
		{
			set { f_voiceNo.value = value; }
			get { return f_voiceNo.value; }
		}

		/// <summary>
		/// Constructed with Enum.GetNames(typeof(Define.PlatformType)).Length, the number of names
		/// in that enum. For example, an enum with three names gives 3. Because of the setter, the
		/// instance and its size can be replaced.
		/// </summary>
		CryptArray<CryptInt, int> f_assetVersions = new CryptArray<CryptInt, int>(Enum.GetNames(typeof(Define.PlatformType)).Length);
		public CryptArray<CryptInt, int> assetVersions
		{
			set { f_assetVersions = value; }
			get { return f_assetVersions; }
		}

		/// <summary>
		/// Has no initializer, so it is null until the setter assigns an array. Reads before that
		/// return null.
		/// </summary>
		CryptArray<CryptString, string> f_voiceFileNames;
		public CryptArray<CryptString, string> voiceFileNames
		{
			set { f_voiceFileNames = value; }
			get { return f_voiceFileNames; }
		}

		/// <summary>
		/// Starts true, so lotteryIncluded reads true unless a caller sets it to false.
		/// </summary>
		CryptBool f_lotteryIncluded = new CryptBool(true);
		public bool lotteryIncluded
		{
			set { f_lotteryIncluded.value = value; }
			get { return f_lotteryIncluded.value; }
		}

		CryptString f_iconFilePath = new CryptString();
		public string iconFilePath
		{
			set { f_iconFilePath.value = value; }
			get { return f_iconFilePath.value; }
		}

		CryptInt f_characterID = new CryptInt();
		public int characterID
		{
			set { f_characterID.value = value; }
			get { return f_characterID.value; }
		}
	}
}
