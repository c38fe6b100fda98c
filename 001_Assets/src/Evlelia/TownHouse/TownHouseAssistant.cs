/*
 * Builds the list of characters a gacha can still hand out and draws from it. CalculateDrawbleList
 * fills the shared drawable list with each lineup character's remaining level-cap room.
 * GetDrawbleMax, GetProbabilityList and DrawGacha all read that list, and GetProbabilityList
 * relies on it being filled beforehand. DrawGacha picks a rarity with LotteryRarity, then picks a
 * character by weight within that rarity, and uses up one unit of that character's room per hit.
 * So one call never returns a character more times than its room allowed.
 */
using System;
using System.Collections.Generic;

namespace Evlelia
{
	/**
	 * 街の家の汎用処理
	 */
	public class TownHouseAssistant
	{
		/// <summary>
		/// One drawable lineup entry. Here levelcap holds how many more times the entry can be
		/// drawn, not the character's own cap; all four values are stored in CryptInt.
		/// </summary>
		public class DrawbleCharaInfo
		{
			private CryptInt f_ID = new CryptInt();
			private CryptInt f_levelcap = new CryptInt();
			private CryptInt f_rarity = new CryptInt();
			private CryptInt f_weight = new CryptInt();

			public DrawbleCharaInfo()
			{
			}

			public int ID
			{
				get{ return this.f_ID.value; }
				set{ this.f_ID.value = value; }
			}

			public int levelcap
			{
				get{ return this.f_levelcap.value; }
				set{ this.f_levelcap.value = value; }
			}

			public Define.Rarity rarity
			{
				get{ return (Define.Rarity)this.f_rarity.value; }
				set{ this.f_rarity.value = (int)value; }
			}

			public int weight
			{
				get{ return this.f_weight.value; }
				set{ this.f_weight.value = value; }
			}
		}

		/// <summary>
		/// Filled by CalculateDrawbleList and shrunk in place by DrawGacha as entries run out.
		/// </summary>
		private List<DrawbleCharaInfo> f_drawbleCharaInfoList = new List<DrawbleCharaInfo>();
		private int f_lastGachaID = -1;
		/// <summary>
		/// Scratch list reused by every GetDrawbleList call, so a list returned earlier is
		/// overwritten by the next call.
		/// </summary>
		private List<DrawbleCharaInfo> f_rarityCharaInfoList = new List<DrawbleCharaInfo>();

		/**
		 * ガチャに含まれるキャラのうち、レベルキャップが上限に達していないキャラをまとめる
		 */
		public void CalculateDrawbleList(int gachaID)
		{
			// Cleared up front, so a null lineup leaves the list empty.
			this.f_drawbleCharaInfoList.Clear();
			GachaLineupInfo gachaLineupInfo = Data.GetGachaLineupInfo(gachaID);
			CollectionLevelCapInfo collectionLevelCapInfo = Data.GetCollectionLevelCapInfo();
			int maxLevelCap= 0;
			int drawbleCount = 0;
			if (gachaLineupInfo != null)
			{
				foreach(GachaLineupInfo.ProbabilityInfo serverInfo in gachaLineupInfo.probabilityInfos)
				{
					// 未所持の場合もあるのでサーバから引っ張ってくる
					maxLevelCap = collectionLevelCapInfo.maxLevelCaps[(int)serverInfo.rarity];
					ServerSaveData.CharaStatus charaInfo = Work.serverSaveData.GetCharaStatus(serverInfo.charaID);
					if (charaInfo != null)
					{
						// Remaining room: a max cap of 5 with an owned cap of 3 gives 2 draws. An
						// unowned character gets the full max.
						drawbleCount = maxLevelCap - charaInfo.levelcap;
					}
					else
					{
						drawbleCount = maxLevelCap;
					}
					// Characters already at the max cap are left out entirely.
					if (drawbleCount <= 0)
					{
						continue;
					}
					DrawbleCharaInfo drawbleCharaInfo = new DrawbleCharaInfo();
					drawbleCharaInfo.ID = serverInfo.charaID;
					drawbleCharaInfo.levelcap = drawbleCount;
					drawbleCharaInfo.rarity = serverInfo.rarity;
					drawbleCharaInfo.weight = serverInfo.weight;

					this.f_drawbleCharaInfoList.Add(drawbleCharaInfo);
				}
			}
		}

		/**
		 * ガチャを引ける最大回数
		 */
		public int GetDrawbleMax(int gachaID)
		{
			// ガチャを引けられる最大数を計算
			this.CalculateDrawbleList(gachaID);

			GachaInfo gachaInfo = Data.GetGachaInfo(gachaID);
			bool randomRarityMoreThanOnce = false;
			// 最低保証ガチャかどうか
			if (gachaInfo != null)
			{
				if (gachaInfo.tenEnable == Define.PossibleDecision.POSSIBLE &&
			    	gachaInfo.moreThanOnceEnable == Define.PossibleDecision.IMPOSSIBLE)
				{
					randomRarityMoreThanOnce = true;
				}
			}

			// More than ten entries, each with at least one unit of room, always allow ten draws.
			// The exception is a gacha with ten-draw possible and moreThanOnceEnable impossible:
			// it offers ten only if some entry is SR or above, and one otherwise.
			if (this.f_drawbleCharaInfoList.Count > 10)
			{
				if (randomRarityMoreThanOnce)
				{
					// 残っているレアリティにSR以上が入っている場合だけ引ける
					foreach(DrawbleCharaInfo info in this.f_drawbleCharaInfoList)
					{
						if (info.rarity >= Define.Rarity.SR)
						{
							return 10;
						}
					}
					return 1;
				}
				else
				{
					return 10;
				}
			}
			else
			{
				// With ten or fewer entries, the total remaining room is the limit, capped at 10.
				// Rooms 3 and 4 give 7; rooms 6 and 5 give 10.
				int levelcapNum = 0;
				foreach(DrawbleCharaInfo info in this.f_drawbleCharaInfoList)
				{
					levelcapNum += info.levelcap;
				}
				if (levelcapNum >= 10)
				{
					levelcapNum = 10;
				}
				return levelcapNum;
			}
		}

		/**
		 * Probability[Rarity]から上に残されてないRarityは確率を0としたテーブルを取得する
		 */
		public List<float> GetProbabilityList(int gachaID)
		{
			List<float> probabilities = new List<float>();
			int levelCapNum = 0;

			GachaInfo gachaInfo = Data.GetGachaInfo(gachaID);

			// Five rarity slots. A non-negative probability is zeroed when no drawable entry of
			// that rarity is left; a negative value passes through unchanged.
			for(int i=0; i<5; ++i)
			{
				float probability = gachaInfo.probabilities[i];
				if (probability >= 0.0f)
				{
					List<DrawbleCharaInfo> drawbleCharaInfoList = this.GetDrawbleList((Define.Rarity)i);

					if (drawbleCharaInfoList.Count <= 0)
					{
						probability = 0.0f;
					}
				}
				probabilities.Add(probability);
			}
			return probabilities;
		}

		/**
		 * レアリティを抽選
		 */
		static public Define.Rarity LotteryRarity(List<float> probabilities)
		{
			int probabilityNum = probabilities.Count;
			float probabilitySum = 0.0f;
			for (int i=0; i<probabilityNum; ++i)
			{
				probabilitySum += probabilities[i];
			}
			// The sum and zero are passed to Random.NextFloat, and the drawn value replaces the
			// sum.
			probabilitySum = Random.NextFloat(probabilitySum, 0.0f);

			// どれに引っかかるか判定
			for (int i=0; i<probabilityNum; ++i)
			{
				// Subtracts each weight in turn until the value reaches zero or below. With [0.5,
				// 0.3, 0.2] and a draw of 0.6, the value goes 0.6 to 0.1 to -0.2, so index 1 is
				// returned.
				probabilitySum -= probabilities[i];

				if (probabilitySum <= 0.0f)
				{
					return (Define.Rarity)(i);
				}
			}
			// Reached only if no step brought the value to zero or below.
			return (Define.Rarity)(-1);
		}

		/**
		 * 指定レアリティのキャラリストを作る
		 * 不正防止のためレベルキャップが0以下のキャラは除く
		 */
		public List<DrawbleCharaInfo> GetDrawbleList(Define.Rarity rarity)
		{
			this.f_rarityCharaInfoList.Clear();
			foreach( DrawbleCharaInfo info in this.f_drawbleCharaInfoList )
			{
				// Besides the rarity match, entries with no room left are excluded.
				if (info.rarity == rarity && info.levelcap > 0)
				{
					this.f_rarityCharaInfoList.Add(info);
				}
			}
			return this.f_rarityCharaInfoList;
		}

		/**
		 * ガチャを引く
		 */
		public List<int> DrawGacha(int gachaID, int drawCount, bool confirmRarity)
		{
			// 引けるキャラの一覧を作る
			this.CalculateDrawbleList(gachaID);

			int rarity = 0;
			List<float> rarityProbabilities = this.GetProbabilityList(gachaID);
			List<int> gachaResult = new List<int>();

			List<DrawbleCharaInfo> rarityCharaList = null;

			Define.Rarity maxRarity = Define.Rarity.D;
			// 抽選に失敗した回数
			int failerTimes = 0;
			int maxTimesToFail = 3;
			// A retry decrements i so the same draw slot is attempted again.
			for(int i=0; i<drawCount; ++i)
			{
				// 最大値がSR未満なら10枚目はSR以上を保証する
				if (i == 9 && confirmRarity && maxRarity < Define.Rarity.SR)
				{
					rarityProbabilities[0] = 0.0f;
					rarityProbabilities[1] = 0.0f;
					rarityProbabilities[2] = 0.0f;
				}

				// 1つ目
				rarity = (int)TownHouseAssistant.LotteryRarity(rarityProbabilities);

				rarityCharaList = this.GetDrawbleList((Define.Rarity)rarity);

				// 該当するキャラがいないことがあるので、いなければやり直し
				if (rarityCharaList.Count == 0)
				{
					// 上に余ってなければ確率を0にしてやり直し
					if (rarityProbabilities[rarity] != 0.0f)
					{
						rarityProbabilities[rarity] = 0.0f;
						++failerTimes;
					}
					// 3回失敗したら、その回の抽選は諦める
					if (failerTimes < maxTimesToFail)
					{
						--i;
						continue;
					}
				}
				else
				{
					int weightSum = 0;
					foreach(DrawbleCharaInfo info in rarityCharaList)
					{
						weightSum += info.weight;
					}
					// Weighted pick. With weights [3, 1], a threshold of 2 picks the first entry
					// (2-3 < 0). A threshold of 3 gives 0 after the first entry, then -1, so it
					// picks the second.
					int weightThreshold = Random.NextInt(weightSum, 0);
					foreach(DrawbleCharaInfo drawbleCharaInfo in rarityCharaList)
					{
						weightThreshold -= drawbleCharaInfo.weight;
						if (weightThreshold < 0)
						{
							gachaResult.Add(drawbleCharaInfo.ID);

							if (maxRarity < drawbleCharaInfo.rarity)
							{
								maxRarity = drawbleCharaInfo.rarity;
							}

							// Uses one unit of the entry's room in the master list. At zero the
							// entry is removed, so later draws in this call cannot return it.
							DrawbleCharaInfo basicCharaInfo = this.f_drawbleCharaInfoList.Find(
								delegate(DrawbleCharaInfo c)
								{
									return c.ID == drawbleCharaInfo.ID;
								}
							);

							if (basicCharaInfo != null)
							{
								--basicCharaInfo.levelcap;
								if (basicCharaInfo.levelcap <= 0)
								{
									this.f_drawbleCharaInfoList.Remove(basicCharaInfo);
								}
							}
							break;
						}
					}
				}

			}
			return gachaResult;
		}
	}
}
