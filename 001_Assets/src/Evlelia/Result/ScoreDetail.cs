/*
 * Builds and runs a popup that shows how a game's score breaks down. OnReady loads the popup
 * layout, sets its layer depths and creates a hidden back button. SetScore then writes the
 * formatted total and, through CreateTextSprites, fills a scrolling list with one row per score
 * type, an optional bonus row, and a vertical scroll bar. SetScore must run before the popup
 * opens, because the scroll bar sprite that OnOpen shows is only created there. Once opened, the
 * back key or the back button sets f_decidedMenuItem to BUTTON_BACK, and OnClosed hides every
 * sprite.
 */
#region Reference
using System;
using System.IO.Compression;
using System.Xml.Serialization;
using UnityEngine;
#endregion // Reference

namespace Evlelia
{
	/// <summary>
	/// スコア詳細
	/// </summary>
	public class ScoreDetail : MenuEx
	{
		//-----------------------------------
		// フィールド
		//-----------------------------------
		/// <summary> ボタン項目: 戻る</summary>
		private const int BUTTON_BACK 	= 0;

		/// <summary> ボタン数: 戻る</summary>
		private const int BUTTON_NUM	= 1;

		/// <summary> メニュー項目: 戻る</summary>
		public const int MENU_ITEM_BACK 		= 0;

		/// <summary> メニュー項目: 詳細部分</summary>
		private const int MENU_DETAIL 			= 0;

		/// <summary> スライドバー名</summary>
		private static readonly string SCROLL_BAR_NAME		= "MenuPrefabs/common/ui_scroll_bar";

		/// <summary> スクロール名</summary>
		private static readonly string SCROLL_NAME			= "scroll_view";

		/// <summary> メニューファイル名</summary>
		public static readonly string[]	MenuFileNames =
		{
			"MenuPrefabs/game_result/popup_game_result_5",
		};

		/// <summary> ボタンメニュー名一覧</summary>
		private static readonly string[] ButtonMenuNames =
		{
			"MenuPrefabs/common/button_back2",
		};

		/// <summary> テキストメニュー名一覧</summary>
		private static readonly string[] TextMenuNames =
		{
			"MenuPrefabs/game_result/result_text_score",
		};


		/// <summary> テキストスプライト群</summary>
		private MenuSprite[]	f_textSprites;

		/// <summary> ボタンスプライト群</summary>
		private MenuSprite[]	f_buttonSprites;

		/// <summary> スライドバースプライト</summary>
		private MenuSprite f_scrollBarSprite;

		/// <summary> スコア</summary>
		private long f_score = 0;

		/// <summary> バックキー押下可能かどうか</summary>
		private bool f_backKeyPushable = false;

		/// <summary> テキスト生成済みかどうか</summary>
		private bool f_makeText = false;

		//=====================================================================================
		// アプリケーション的な処理
		//=====================================================================================
		/// <summary>
		/// 初期化型.
		/// </summary>
		protected override void OnReady()
		{
			SetName("ScoreDetail");

			// このメニューのデータを設定
			SetData(MenuFileNames[MENU_DETAIL], MENU_DETAIL, true, true, true);

			// The scroll view, "transform1" and "score" are stacked one depth apart above the base
			// menu depth; the list rows use +1 and the back button uses +5, so the button draws
			// over the list.
			SetDepth(f_menuDepth + 1, MENU_DETAIL, SCROLL_NAME);
			SetDepth(f_menuDepth + 2, MENU_DETAIL, "transform1");
			SetDepth(f_menuDepth + 3, MENU_DETAIL, "score");

			// ボタンを作成
			CreateBackButton();
		}

		/// <summary>
		/// オープン開始.
		/// </summary>
		protected override void OnOpen(int groupNo)
		{
			// 親のを呼ぶ
			base.OnOpen(groupNo);

			// まず虚無
			f_decidedMenuItem	= -1;

			// f_scrollBarSprite is only assigned in CreateTextSprites, so SetScore must have been
			// called before the popup opens.
			f_scrollBarSprite.Show();

			// 先頭に寄せる
			RepositionScroll(SCROLL_NAME, false);
		}

		/// <summary>
		/// オープンしたかどうか.
		/// </summary>
		protected override void OnOpened(int groupNo)
		{
			// ★ボタンボックスコライダー有効、スライドバーコライダー有効
			EnableButton(-1);
			// CreateTextSprites leaves the scroll disabled, so scrolling only becomes possible
			// here, once the open has finished.
			EnableScroll(-1);

			// ★次へボタンを有効
			ShowNextButton(-1);

			// Back-key input is accepted only from this point until OnClosed clears the flag, so
			// presses during the opening are ignored.
			f_backKeyPushable = true;
			Task.EnableBackKey(f_backKeyGroup);
		}


		/// <summary>
		/// クローズしたかどうか.
		/// </summary>
		protected override void OnClosed(int groupNo)
		{
			f_backKeyPushable = false;

			f_scrollBarSprite.Hide();
			f_buttonSprites[BUTTON_BACK].Hide();

			// 本体も消す
			f_menuSprites[groupNo].Hide();
		}


		/// <summary>
		/// バックキー.
		/// </summary>
		protected override void OnBackKey()
		{
			// The flag also goes false once a button is decided, so a later back-key press cannot
			// record a second choice.
			if (f_backKeyPushable)
			{
				Task.DisableBackKey(f_backKeyGroup);
				// SE 再生
				sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1.0f, 1.0f, 0.0f);
				// 戻る
				f_decidedMenuItem = BUTTON_BACK;
			}
		}


		/// <summary>
		/// ボタンが決定されたときに呼ばれる
		/// 名前とスプライトインデックスをとる
		/// </summary>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// ★ボタンコライダー無効
			DisableButton();
		}


		/// <summary>
		/// ボタンが決定されたときに呼ばれる
		/// ボタンのゲームオブジェクトをとる
		/// </summary>
		protected override void OnButtonDecided(GameObject buttonObject)
		{
			// Goes up two levels from the pressed object and matches that parent's name against
			// "button_back", the name CreateBackButton gives the sprite.
			Task.DisableBackKey(f_backKeyGroup);

			// 親(PanelA)→親(スクロールボタンGO)→親(ボックスコライダー内領域GO)→親(スクロールボタン個別GO)
			GameObject p0_go = buttonObject.transform.parent.gameObject;
			GameObject p1_go = p0_go.transform.parent.gameObject;

			// ★ボタンコライダー無効
			DisableButton();

			// 決定フラグ		
			f_backKeyPushable = false;

			switch(p1_go.name)
			{
				// 戻る(一番上)
				case "button_back":
					f_decidedMenuItem = BUTTON_BACK;
					break;

				// Any other name leaves f_decidedMenuItem unchanged, although the buttons and the
				// back key are already disabled.
				default:
					break;
			}
		}

		//--------------------------------------------------
		// スコアリスト作成
		//--------------------------------------------------
		/// <summary>
		/// スコアをセット
		/// </summary>
		public void SetScore(int score)
		{
			// The int score widens to long, so GetScoreText can format it.
			f_score	= score;

			string sText = Data.GetSystemText("390021");	// "得点"
			sText = sText.Replace("{num}",  GetScoreText(f_score));

			// MENU_ITEM_BACK and MENU_DETAIL are both 0, so this writes into the detail popup.
			f_menuSprites[MENU_ITEM_BACK].SetText(sText, "text_score_1");

			// スコアリスト作成
			CreateTextSprites();
		}

		/// <summary>
		/// リザルトリストで表示する為の処理情報を作成
		/// </summary>
		private void CreateTextSprites()
		{
			// The loop casts each index to Define.ScoreType, which assumes the enum values run
			// from 0 to count-1. The array gets one extra slot, at index scoreTypeNum, for the
			// bonus row.
			int scoreTypeNum = System.Enum.GetNames(typeof(Define.ScoreType)).Length;

			// The array and the row sprites are created only on the first call. Later calls to
			// SetScore reuse them and overwrite their contents.
			if (!f_makeText)
			{
				f_textSprites = new MenuSprite[scoreTypeNum + 1];
			}

			int totalPoint = 0;
			for (int i = 0; i < scoreTypeNum; i++)
			{
				//得点情報受け取り
				ScoreInfo scoreInfo = Data.GetScoreInfo((Define.ScoreType)i);
				// Score types with no info get no row and add nothing to totalPoint.
				if (scoreInfo == null)
				{
					continue;
				}

				//合計点取得
				int getScorePoint = Work.game.GetNumOfScore((Define.ScoreType)i, false);
				totalPoint += getScorePoint;

				if (!f_makeText)
				{
					//メニュー作成
					f_textSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite));
				}
				//得点メニューをセット
				f_textSprites[i].SetData(TextMenuNames[0]);		//得点表示用メニュー
				f_textSprites[i].SetDepth(f_menuDepth + 1);
				f_textSprites[i].SetParent(f_menuSprites[MENU_DETAIL].GetParts("grid"));

				//得点名
				f_textSprites[i].SetText(scoreInfo.detailText, "text_1");

				//こんなに獲得
				int point = scoreInfo.point;
				// A point value of 0 is treated as 1 to avoid dividing by zero. Example: 300
				// points earned at 50 each gives a count of 6, and integer division drops any
				// remainder.
				if (point == 0)
				{
					point = 1;
				}

				int divPoint;
				divPoint = getScorePoint / point;

				if (scoreInfo.numShown)
				{
					string scoreText = Data.GetSystemText("390020");
					scoreText = scoreText.Replace("{num}", "" + divPoint);
					f_textSprites[i].SetText(scoreText, "text_2");
				}
				else
				{
					// Clearing the text keeps a reused row from showing an earlier count.
					f_textSprites[i].SetText("", "text_2");
				}

				//+
				f_textSprites[i].SetText("" + getScorePoint, "text_3");	//こんなに得点
			}

			//ボーナス点分を処理する
			if (totalPoint < f_score)
			{
				// Whatever the score types do not account for is shown as a bonus row. For
				// example, with f_score 1200 and row totals of 1000, the row shows 200.
				int bonusItemId = 15107011;
				ItemInfo itemInfo = Data.GetItemInfo(bonusItemId);

				if (f_textSprites[scoreTypeNum] == null)
				{
					//メニュー作成
					f_textSprites[scoreTypeNum] = graphic.AddMenuSprite(typeof(MenuSprite));
				}
				// The bonus row may have been hidden by an earlier call, so it is shown again
				// here.
				f_textSprites[scoreTypeNum].Show();
				//得点メニューをセット
				f_textSprites[scoreTypeNum].SetData(TextMenuNames[0]);		//得点表示用メニュー
				f_textSprites[scoreTypeNum].SetDepth(f_menuDepth + 1);
				f_textSprites[scoreTypeNum].SetParent(f_menuSprites[MENU_DETAIL].GetParts("grid"));

				//ボーナス名
				f_textSprites[scoreTypeNum].SetText(itemInfo.nameOfJapanese, "text_1");
				f_textSprites[scoreTypeNum].SetText("", "text_2");

				//+
				f_textSprites[scoreTypeNum].SetText("" + (f_score - totalPoint), "text_3");	//こんなに得点
			}
			else if (f_textSprites[scoreTypeNum] != null)
			{
				// When there is no bonus, an existing bonus row from an earlier call is hidden,
				// not destroyed.
				f_textSprites[scoreTypeNum].Hide();
			}

			// ★ボタンボックスコライダー有効、スライドバーコライダー有効
			EnableScroll(-1);

			//---------------------------------------
			// スライドバーテクスチャを作成
			//---------------------------------------
			if (!f_makeText)
			{
				// The scroll bar is created once, but it is repositioned and rebound to the scroll
				// view on every call.
				f_scrollBarSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
			}
			f_scrollBarSprite.SetData(SCROLL_BAR_NAME);
			f_scrollBarSprite.SetPosition(GetPosition(MENU_DETAIL, "null_scroll_bar"));

			// ★描画深さをセット
			f_scrollBarSprite.SetDepth(f_menuDepth + 1);

			// スクロールバーを取得
			SetScrollBarOfVertical(SCROLL_NAME, f_scrollBarSprite.GetGameObject("background"));

			// スライダーの向きをセット
			f_scrollBarSprite.SetSliderDirection(MenuSprite.SliderDirection.TopToBottom, "slider_common");

			// ★ボタンボックスコライダー無効、スライドバーコライダー無効
			DisableScroll(-1);

			// The flag is set only after every row and the scroll bar exist, so later calls take
			// the reuse path.
			f_makeText = true;
		}

		/// <summary>
		/// スコアを3桁区切りの文字列にする
		/// </summary>
		/// <returns>区切り済みのスコア文字列</returns>
		private string GetScoreText(long score)
		{
			string margin = string.Empty;
			string beforeText = string.Empty;
			string afterText = string.Empty;

			string text = string.Empty;

			//百万以上
			if (score > 999999L)
			{
				// Example: 1234567 becomes "1" + "234" + "567", giving "1,234,567". The lower
				// groups are zero-padded to three digits.
				margin = "" + score / 1000000L;
				beforeText = string.Format("{0:D3}", score % 1000000L / 1000L);
				afterText = string.Format("{0:D3}", score % 1000L);
				text = margin + "," + beforeText + "," + afterText;
			}
			//千以上
			else if (score > 999L)
			{
				// Example: 1005 becomes "1" and "005", giving "1,005". The leading group is not
				// padded.
				beforeText = "" + score % 1000000L / 1000L;
				afterText = string.Format("{0:D3}", score % 1000L);
				text = beforeText + "," + afterText;
			}
			else
			{
				afterText = "" + score % 1000L;
				text = afterText;
			}

			return text;
		}

		/// <summary>
		/// 戻るボタンスプライトを作成
		/// </summary>
		private void CreateBackButton()
		{
			// 戻るボタンだけはここで作る
			f_buttonSprites = new MenuSprite[BUTTON_NUM];

			for(int i=0; i<BUTTON_NUM; i++)
			{
				f_buttonSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite));
				f_buttonSprites[i].SetData(ButtonMenuNames[i]);

				// ボタンは共通メニュー内の戻るボタンのみ
				f_buttonSprites[i].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, false);
				// OnButtonDecided(GameObject) finds the button by this name.
				f_buttonSprites[i].SetName("button_back");

				// 描画深さをセット
				f_buttonSprites[i].SetDepth(f_menuDepth + 5);

				// 隠す
				f_buttonSprites[i].Hide();

				//--------------------------------------------
				// ボタンに対し、コンポーネントをつける
				//--------------------------------------------
				GameObject buttonboxFreeArea = f_buttonSprites[i].GetGameObject("button");

				// ボタン用コンポーネント
				NGUIButtonEvent nbe = buttonboxFreeArea.AddComponent(typeof(NGUIButtonEvent)) as NGUIButtonEvent;
				
				// コールバック先のオブジェクトをセット
				nbe.SetCallbackObject(this.gameObject);
			}
		}

		//--------------------------------------------------
		// ◆ 次へボタンを表示する
		//--------------------------------------------------
		public void ShowNextButton(int index = -1)
		{
			// The index is ignored; the single back button is always shown.
			f_buttonSprites[0].Show();
		}
	}
}
