/*
 * Fills the tip list from master data, shuffles it if asked, and resets the position so the next
 * Show starts at the first entry.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)Tips：マスターデータからヒントの一覧を作る
	///</summary>
	public partial class Tips
	{
		///<summary>
		///(ja)マスターデータのヒントから、出すヒントの一覧を作る（shuffled なら順番をばらばらにする）
		///</summary>
		public void CreateTipsList(bool shuffled)
		{
			f_tipsInfos.Clear();
			List<TipsInfo> tipsInfos = Data.GetTipsInfoList();
			if (tipsInfos != null)
			{
				f_tipsInfos.AddRange(tipsInfos);
			}
			if (shuffled)
			{
				// A Fisher–Yates style shuffle: walking down from the last slot, each slot swaps
				// with one picked from range 0 to i.
				for (int i = f_tipsInfos.Count - 1; i > 0; i--)
				{
					int j = Random.Range(0, i + 1);
					TipsInfo tipsInfo = f_tipsInfos[i];
					f_tipsInfos[i] = f_tipsInfos[j];
					f_tipsInfos[j] = tipsInfo;
				}
			}
			// The index is set to -1 so the first Show moves to index 0.
			f_tipsIndex = -1;
		}
	}
}
