/*
 * Fills in the partial readers Voice declares, taking the title voice list and a character's game
 * voice from the master data.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)ボイス：マスターデータ（Data）から読むボイス情報。Data がビルドに入るまではこのファイルもビルドの外で、
	///(ja)その間はタイトルボイスとゲームボイスの情報がない（鳴らない）
	///</summary>
	public partial class Voice
	{
		static partial void ReadVoiceInfoOfTitleList(ref List<VoiceInfo> voiceInfos)
		{
			voiceInfos = Data.GetVoiceInfoOfTitleList();
		}

		static partial void ReadVoiceInfoOfCharacter(int characterID, ref VoiceInfo voiceInfo)
		{
			CharacterInfo characterInfo = Data.GetCharacterInfo(characterID);
			// A missing character or a voiceNoOfGame of -1 leaves voiceInfo as the caller passed
			// it, which GetVoiceInfoOfCharacter passes as null.
			if (characterInfo != null && characterInfo.voiceNoOfGame != -1)
			{
				voiceInfo = Data.GetVoiceInfoOfGame(characterInfo.voiceNoOfGame);
			}
		}
	}
}
