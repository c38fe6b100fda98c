namespace Evlelia
{
	///<summary>
	///(ja)Tips：読み込み中に、ゲームのヒントのメニューをほかのメニューの上に出す
	///</summary>
	public class Tips : Task
	{
		public const string MENU_NAME = Constant._MENU_PREFABS_PATH_ + "common/popup_tips";	// (ja)Tips のメニュー

		private MenuSprite f_menuSprite;	// (ja)メニュースプライト
		private int f_depth;				// (ja)深度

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
		///(ja)メニューを出す（初めてならメニューを作る）
		///</summary>
		public void Show()
		{
			if (f_menuSprite == null)
			{
				f_menuSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
				f_menuSprite.SetData(MENU_NAME);
				f_menuSprite.SetDepth(f_depth, true);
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
