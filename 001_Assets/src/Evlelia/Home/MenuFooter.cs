/*
 * Footer menu built from one prefab, with up to three page buttons named button_formation_1 to
 * button_formation_3 inside a button_formation_set group. OnUpdate latches presses into
 * f_buttonDecides and OnLateUpdate clears them. IsPageButtonDecided therefore reports a press only
 * when called between the two in the same frame. The other methods show, enable or swap sprites on
 * the buttons by one-based page number.
 */
namespace Evlelia
{
	//------------------------------------------------------------------------------
	// クラス
	//------------------------------------------------------------------------------

	// フッターメニュー
	public class MenuFooter : MenuEx
	{
		//------------------------------------------------------------------------------
		// 定数
		//------------------------------------------------------------------------------
		
		// メニュー
		private const int MENU_FOOTER = 0;
		
		// メニュー名
		private static readonly string[] MenuNames = new string[]
		{
			"MenuPrefabs/common/ui_common_bottom",		// 下のフォーメーション切り替え
		};
		
		//------------------------------------------------------------------------------
		// 変数
		//------------------------------------------------------------------------------
		
		// ボタンが押されている状態か
		private bool[] f_buttonDecides = new bool[3];

		//------------------------------------------------------------------------------
		// イベント
		//------------------------------------------------------------------------------
		
		// 毎フレーム
		public override void OnUpdate()
		{
			base.OnUpdate();

			for(int i = 0; i < 3; i++)
			{
				// Array index i maps to the one-based button name, so i = 0 checks
				// button_formation_1.
				if(IsButtonDecided("button_formation_"+(i+1),MENU_FOOTER))
				{
					f_buttonDecides[i] = true;
				}
			}
		}

		public override void OnLateUpdate()
		{
			base.OnLateUpdate();
			
			// Clearing after the frame's updates keeps each press visible for that frame only;
			// without it, a single press would read as decided on every later frame.
			f_buttonDecides[0] = false;
			f_buttonDecides[1] = false;
			f_buttonDecides[2] = false;
		}
		
		// 準備
		protected override void OnReady()
		{
			SetName("MenuFooter");

			// メニュー設定
			SetData(MenuNames);

			// 補正デフォルト
			SetCorrectionMode(GraphicObject.CorrectionMode.Bottom);
			
			// 深度
			SetDepth(256);
			SetDepth(256,"button_formation_1");
			SetDepth(256,"button_formation_2");
			SetDepth(256,"button_formation_3");
		}
		
		
		// オープン
		protected override void OnOpened(int groupNo)
		{
			Show();
		}

		// クローズ
		protected override void OnClosed(int groupNo)
		{
			Hide();
		}

		//------------------------------------------------------------------------------

		// ページ数を元にページボタンを表示
		public void ShowPageButton(int pageMax)
		{
			// The group is shown every time, and buttons beyond pageMax are hidden: pageMax 2
			// shows buttons 1 and 2 and hides 3, while pageMax 0 shows the group with no buttons.
			Show(MENU_FOOTER,"button_formation_set");
			for(int i = 0; i < 3; i++)
			{
				// ページ分だけ表示
				if(i < pageMax)
				{
					Show(MENU_FOOTER,"button_formation_"+(i+1));
				}
				// 使ってないボタンは隠しておく
				else
				{
					Hide(MENU_FOOTER,"button_formation_"+(i+1));
				}
			}
			
		}
		
		//　ページボタンを非表示
		public void HidePageButton()
		{
			Hide(MENU_FOOTER,"button_formation_set");
		}
		
		// 指定ページのボタンが押されているか
		public bool IsPageButtonDecided(int pageNo)
		{
			// pageNo is one-based, so 1 reads index 0; a value outside 1 to 3 throws
			// IndexOutOfRangeException.
			return f_buttonDecides[pageNo-1];
		}
		
		// ページボタン有効
		public void EnablePageButton(int pageNo)
		{
			if(pageNo == -1)
			{
				// -1 applies to every button through the overload without arguments.
				EnableButton();
			}
			else
			{
				for(int i = 0; i < 3; i++)
				{
					EnableButton(MENU_FOOTER,"button_formation_"+pageNo);
				}
			}
		}

		// ページボタン無効
		public void DisablePageButton(int pageNo)
		{
			if(pageNo == -1)
			{
				DisableButton();
			}
			else
			{
				for(int i = 0; i < 3; i++)
				{
					DisableButton(MENU_FOOTER,"button_formation_"+pageNo);
				}
			}

		}
		
		// 指定ページ以外色をグレーにする
		public void ChangePageButtonColor(int pageNo)
		{
			for(int i = 0; i < 3; i++)
			{
				if(i+1 == pageNo)
				{
					// The matching page gets its _on sprite and the others the set sprite, so
					// pageNo 2 puts btn_formation_page_2_on on button 2; a pageNo outside 1 to 3
					// leaves all three on the set sprite.
					SetSprite("btn_formation_page_"+(i+1)+"_on",MENU_FOOTER,"1","button_formation_"+(i+1));
				}
				else
				{
					SetSprite("btn_formation_set_"+(i+1),MENU_FOOTER,"1","button_formation_"+(i+1));
				}
			}
		}
	}
}
