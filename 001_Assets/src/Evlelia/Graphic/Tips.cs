/*
 * A system-paused task that shows loading tips in a popup menu, created on the first Show and
 * reused after that. Each Show steps to the next tip in the list built by CreateTipsList, wrapping
 * round to the start. A depth set before the menu exists is applied when the menu is made.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)Tips：読み込み中に、ゲームのヒント（タイトルと本文）のメニューをほかのメニューの上に出す
	///</summary>
	public partial class Tips : Task
	{
		public const string MENU_NAME = Constant._MENU_PREFABS_PATH_ + "common/popup_tips";	// (ja)Tips のメニュー
		private const string TEXT_TITLE = "text_title";		// (ja)タイトルのテキスト
		private const string TEXT_BODY = "text_body";		// (ja)本文のテキスト

		private MenuSprite f_menuSprite;								// (ja)メニュースプライト
		private List<TipsInfo> f_tipsInfos = new List<TipsInfo>();		// (ja)出すヒント（CreateTipsList で作る）
		private int f_tipsIndex = -1;									// (ja)出しているヒント
		private int f_depth;											// (ja)深度

		public override void OnAwake()
		{
			SetName("Tips");
			SetPauseGroup(PauseGroup.System);
		}

		public void SetDepth(int depth)
		{
			f_depth = depth;
			if (f_menuSprite != null)
			{
				f_menuSprite.SetDepth(depth, true);
			}
		}

		///<summary>
		///(ja)次のヒントを出す（初めてならメニューを作る）
		///</summary>
		public void Show()
		{
			if (f_menuSprite == null)
			{
				f_menuSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
				f_menuSprite.SetData(MENU_NAME);
				// The depth is stored in f_depth by SetDepth even before the menu exists, and it
				// is applied here.
				f_menuSprite.SetDepth(f_depth, true);
			}
			if (f_tipsInfos.Count > 0)
			{
				// The index wraps: with three tips it runs 0, 1, 2, 0. With an empty list the menu
				// keeps whatever text it already had.
				f_tipsIndex = (f_tipsIndex + 1) % f_tipsInfos.Count;
				f_menuSprite.SetText(f_tipsInfos[f_tipsIndex].titleText, TEXT_TITLE);
				f_menuSprite.SetText(f_tipsInfos[f_tipsIndex].bodyText, TEXT_BODY);
			}
			f_menuSprite.Show();
		}

		public void Hide()
		{
			if (f_menuSprite != null)
			{
				f_menuSprite.Hide();
			}
		}
	}
}
