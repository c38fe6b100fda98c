/*
 * Reads the master data the way Main does, then checks lookups against values from the shipped
 * sheets. The constructor resets the engine. Each test calls ReadAll, which sets up the
 * banned-word filter and runs engine frames until Data finishes reading. Dispose deletes the Data
 * instance and resets again, so no table read by one test is seen by the next. The class runs in
 * the "engine" collection, so its tests never overlap others that drive the same static engine.
 */
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The master data (Data) read from the shipped sheets as the start (Main) reads it, then looked up as the screens do.
	[Collection("engine")]
	public class DataTests : System.IDisposable
	{
		public DataTests()
		{
			EngineLoop.Reset();
		}

		public void Dispose()
		{
			Data.DeleteInstance();
			EngineLoop.Reset();
		}

		/// As Main: the banned-word filter first (Data reads its tables into it), then Data.ReadAll, frames until read.
		private static void ReadAll()
		{
			Work.bannedWord = new NintamaBannedWord();
			Work.bannedWord.InitParam(10, false, 0, true, true, false, false, false, false, false, false, false, false, false, false, 20124, 29081);
			Data.ReadAll();
			// ReadAll only starts the read. IsReading is therefore already true here, and the loop
			// below runs frames until it clears.
			Assert.True(Data.IsReading());
			// The 600-frame cap keeps a stalled read from hanging the test; the assert after the
			// loop then fails instead.
			for (int i = 0; i < 600 && Data.IsReading(); i++)
			{
				EngineLoop.RunFrame();
			}
			Assert.False(Data.IsReading());
		}

		[Fact]
		public void SystemTextsAreTheSheetsTexts()
		{
			ReadAll();
			Assert.Equal("なし", Data.GetSystemText("102030"));
			Assert.Equal("火", Data.GetSystemText("300503"));
			Assert.Equal("コイン{num}枚", Data.GetSystemText("101010"));
		}

		[Fact]
		public void CharacterInfoIsTheSheetsRow()
		{
			ReadAll();
			CharacterInfo rantaro = Data.GetCharacterInfo(10001101);
			Assert.NotNull(rantaro);
			Assert.Equal(10001, rantaro.characterID);
			Assert.Equal("乱太郎", rantaro.name);
			Assert.Equal(Define.WeaponType.ThrowingKnife, rantaro.weaponType);
			Assert.Equal(Define.Rarity.Common, rantaro.rarity);
			Assert.Equal(Define.Attribute.Type1, rantaro.attribute);
			Assert.Equal(100, rantaro.attackPoint);
			Assert.Equal(300, rantaro.hitPoint);

			CharacterInfo kirimaru = Data.GetCharacterInfo(10002104);
			Assert.Equal("きり丸", kirimaru.name);
			Assert.Equal(Define.WeaponType.Kunai, kirimaru.weaponType);
			Assert.Equal(Define.Attribute.Type2, kirimaru.attribute);
			Assert.Null(Data.GetCharacterInfo(99999999));
		}

		[Fact]
		public void StagesOfTheFirstAreaAreTheSheetsRows()
		{
			ReadAll();
			int[] stageIDs = { 13101101, 13101102, 13101103 };
			int[] staminas = { 6, 7, 8 };
			int[] waves = { 4, 3, 3 };
			int[] coins = { 50, 100, 150 };
			for (int stageNo = 1; stageNo <= 3; stageNo++)
			{
				StageInfo stageInfo = Data.GetStageInfo(13101011, stageNo);
				Assert.NotNull(stageInfo);
				Assert.Equal(stageIDs[stageNo - 1], stageInfo.ID);
				Assert.Equal(staminas[stageNo - 1], stageInfo.useStamina);
				Assert.Equal(waves[stageNo - 1], stageInfo.numWaves);
				Assert.Equal(coins[stageNo - 1], stageInfo.coin);
				Assert.Same(stageInfo, Data.GetStageInfo(stageIDs[stageNo - 1]));
			}
			// A stage number past the area's last stage gives null.
			Assert.Null(Data.GetStageInfo(13101011, 4));
		}

		[Fact]
		public void PlayerLevelFollowsTheTotalExps()
		{
			ReadAll();
			// The level follows total-experience thresholds. 99 exp is still level 1, 100 reaches
			// level 2, and 300 reaches level 3. At 495000 the table stops at 100, and any larger
			// total stays at 100.
			Assert.Equal(1, Data.GetPlayerLevel(0));
			Assert.Equal(1, Data.GetPlayerLevel(99));
			Assert.Equal(2, Data.GetPlayerLevel(100));
			Assert.Equal(3, Data.GetPlayerLevel(300));
			Assert.Equal(99, Data.GetPlayerLevel(494999));
			Assert.Equal(100, Data.GetPlayerLevel(495000));
			Assert.Equal(100, Data.GetPlayerLevel(1000000000));
		}

		[Fact]
		public void CharacterLevelFollowsTheExpsOfTheRarity()
		{
			ReadAll();
			// The second argument picks the rarity's table. With 0, level 2 starts at 20 exp and
			// level 3 at 60. With 1, level 2 starts at 30 and level 3 at 90.
			Assert.Equal(1, Data.GetCharacterLevel(19, 0));
			Assert.Equal(2, Data.GetCharacterLevel(20, 0));
			Assert.Equal(2, Data.GetCharacterLevel(59, 0));
			Assert.Equal(3, Data.GetCharacterLevel(60, 0));
			Assert.Equal(1, Data.GetCharacterLevel(29, 1));
			Assert.Equal(2, Data.GetCharacterLevel(30, 1));
			Assert.Equal(3, Data.GetCharacterLevel(90, 1));
		}

		[Fact]
		public void NamesAreCheckedWithTheBannedWordSheets()
		{
			ReadAll();
			// CheckWord returns true when a word is rejected, and GetErrorType then tells which
			// rule caught it: a banned word, digits only, too long (the eleven-character name), or
			// a banned character. Plain names in kana or kanji pass.
			Assert.False(Work.bannedWord.CheckWord("らんたろう"));
			Assert.False(Work.bannedWord.CheckWord("乱太郎"));
			Assert.True(Work.bannedWord.CheckWord("ばか"));
			Assert.Equal(BannedWord.ERROR_BANNED_WORD, Work.bannedWord.GetErrorType());
			Assert.True(Work.bannedWord.CheckWord("12345"));
			Assert.Equal(BannedWord.ERROR_NUMBER_ONLY, Work.bannedWord.GetErrorType());
			Assert.True(Work.bannedWord.CheckWord("らんたろうらんたろうら"));
			Assert.Equal(BannedWord.ERROR_LENGTH_OVER, Work.bannedWord.GetErrorType());
			Assert.True(Work.bannedWord.CheckWord("★"));
			Assert.Equal(BannedWord.ERROR_BANNED_STRING, Work.bannedWord.GetErrorType());
		}
	}
}
