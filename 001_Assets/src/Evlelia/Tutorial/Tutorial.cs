/*
 * Overlays tutorial explanations and pointing guides on the screen. SetTutorialID gathers the
 * master-data pages for a tutorial ID and phase. Each update then advances the pages by touch, by
 * the next button, or when a script page's StoryPlayer exits, and hides the window once
 * f_pageIndex reaches f_numPages. The tap, finger, swipe and arrow guides are sprites created on
 * first open and removed on close or destroy. Save posts the tutorial ID, and UpdateSave polls the
 * result: on success it notifies MenuEx, and on failure it has the requesting menu show the same
 * phase again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)チュートリアル：チュートリアルの説明（マスターデータのチュートリアル情報のページ）と、
	///(ja)タップ・スワイプ・矢印の案内を画面の上に出す. 見終わったチュートリアルはサーバーに保存する
	///</summary>
	public class Tutorial : Menu
	{
		private const string FILE_NAME_WINDOW = "MenuPrefabs/tutorial/popup_tutorial_1";	// (ja)説明のウィンドウ
		private const string FILE_NAME_TAP = "AnimPrefabs/tutorial/tutorial_tap";			// (ja)タップの案内
		private const string FILE_NAME_FINGER_LOW = "AnimPrefabs/tutorial/tutorial_finger_low";	// (ja)指（下から）の案内
		private const string FILE_NAME_SWIPE = "AnimPrefabs/tutorial/tutorial_swipe";		// (ja)スワイプの案内
		private const string FILE_NAME_ARROW = "MenuPrefabs/game/game_arrow";				// (ja)矢印
		private const int MENU_WINDOW = 0;
		private const string TEXT_NAME = "text_1";			// (ja)説明の文（_PictureDialog と同じウィンドウの部品）
		private const string BUTTON_NAME_NEXT = "button_1";	// (ja)次のページへ進むボタン（タッチで進めない時）
		private const int GACHA_ID_TUTORIAL = 21000101;		// (ja)チュートリアルのガチャ
		private const int SWIPE_TIME = 30;					// (ja)スワイプの案内が動く時間（フレーム）
		/// <summary>
		/// Example: depth 50 places a guide at z = -0.5.
		/// </summary>
		private const float DEPTH_TO_Z = 0.01f;				// (ja)描画深度 1 あたりの手前への距離

		private List<TutorialInfo> f_pageInfos = new List<TutorialInfo>();	// (ja)出しているページ
		private int f_tutorialID;
		private int f_phaseNo;
		private int f_numPages;
		private bool f_baseShown;
		private bool f_touchClosed;
		private int f_pageIndex;					// (ja)見ているページ（f_numPages 以上なら見終わった）
		private AnimationSprite f_tapSprite;
		private AnimationSprite f_fingerLowSprite;
		private AnimationSprite f_swipeSprite;
		private AnimationSprite f_arrowSprite;
		private Vector3 f_swipeFrom;
		private Vector3 f_swipeTo;
		private Api.TutorialSave f_apiTutorialSave;
		private StoryPlayer f_storyPlayer;			// (ja)スクリプトのあるページのストーリー
		private Menu f_menu;						// (ja)説明を出させたメニュー（見終わったら OnTutorialPageEnded を受ける）

		public override void OnAwake()
		{
			base.OnAwake();
			SetName("Tutorial");
			resource.LoadRsPrefab(FILE_NAME_WINDOW, this);
			// The window is registered hidden and stays that way until ShowPage shows a page.
			SetData(FILE_NAME_WINDOW, MENU_WINDOW, false, false);	// (ja)ページを出すまで隠す
			f_pageIndex = 0;
			f_numPages = 0;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			UpdatePage();
			UpdateSwipe();
			UpdateSave();
		}

		public override void OnDestroy()
		{
			CloseTap();
			CloseFingerLow();
			CloseSwipe();
			CloseArrow();
			base.OnDestroy();
		}

		//----- (ja)説明のページ -----

		///<summary>
		///(ja)チュートリアル tutorialID のフェーズ phaseNo の説明を numPages ページ出す.
		///(ja)baseShown なら後ろを暗くし、touchClosed ならタッチでページを進める. menu：出させたメニュー（Menu.SetTutorialID から）
		///</summary>
		public void SetTutorialID(int tutorialID, int phaseNo, int numPages, bool baseShown = false, bool touchClosed = false, Menu menu = null)
		{
			f_menu = menu;
			f_tutorialID = tutorialID;
			f_phaseNo = phaseNo;
			// The page count comes from the caller, not from the matching rows. For example,
			// numPages 3 with only two matching rows shows a blank third page, and numPages 1
			// never shows the second row.
			f_numPages = numPages;
			f_baseShown = baseShown;
			f_touchClosed = touchClosed;
			f_pageIndex = 0;
			f_pageInfos.Clear();
			List<TutorialInfo> tutorialInfos = Data.GetTutorialInfoList();
			// Matching pages keep the order of the master-data list.
			for (int i = 0; i < tutorialInfos.Count; i++)
			{
				if (tutorialInfos[i].ID == tutorialID && tutorialInfos[i].phase == phaseNo)
				{
					f_pageInfos.Add(tutorialInfos[i]);
				}
			}
			ShowPage();
		}

		///<summary>
		///(ja)次のフェーズの説明を出す（出させたメニューが見終わりを受ける）
		///</summary>
		public void NextPhase()
		{
			// A live menu receives the next phase through its own SetTutorialID. Otherwise this
			// task sets the phase itself, keeping the same page count and flags.
			if (f_menu != null && !f_menu.IsExited())
			{
				f_menu.SetTutorialID(f_tutorialID, f_phaseNo + 1, f_numPages, f_baseShown, f_touchClosed);
				return;
			}
			SetTutorialID(f_tutorialID, f_phaseNo + 1, f_numPages, f_baseShown, f_touchClosed);
		}

		///<summary>
		///(ja)説明を全て見終わったか
		///</summary>
		public bool IsEndPage()
		{
			// With numPages 0 this is true at once, so ShowPage only hides the window.
			return f_pageIndex >= f_numPages;
		}

		///<summary>
		///(ja)見ているページ（1 から）
		///</summary>
		public int GetNumOfPage()
		{
			// The value is one-based, and after the last page it returns numPages + 1.
			return f_pageIndex + 1;
		}

		///<summary>
		///(ja)後ろの暗幕を隠す
		///</summary>
		public new void HideBase()
		{
			// Clearing the flag keeps later pages of this phase from showing the base again.
			f_baseShown = false;
			base.HideBase();
		}

		private void UpdatePage()
		{
			// While a story plays, touches are ignored and only the story's exit moves to the next
			// page.
			if (f_storyPlayer != null)
			{
				// (ja)ストーリーが終わったら次のページへ
				if (f_storyPlayer.IsExited())
				{
					f_storyPlayer = null;
					f_pageIndex++;
					ShowPage();
				}
				return;
			}
			if (IsEndPage() || !f_touchClosed)
			{
				return;
			}
			// Only the Began state of touch 0 counts, so each press advances exactly one page.
			if (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began)
			{
				f_pageIndex++;
				ShowPage();
			}
		}

		///<summary>
		///(ja)今のページを出す（見終わったら隠す）
		///</summary>
		private void ShowPage()
		{
			if (IsEndPage())
			{
				Hide(MENU_WINDOW);
				// The base method is called here instead of HideBase, so f_baseShown survives into
				// the next phase.
				base.HideBase();
				return;
			}
			// Past the gathered rows, pageInfo is null and the page shows empty text.
			TutorialInfo pageInfo = (f_pageIndex < f_pageInfos.Count) ? f_pageInfos[f_pageIndex] : null;
			if (pageInfo != null && pageInfo.type == Define.TutorialType.Script)
			{
				// (ja)スクリプトのあるページはストーリーを再生する
				Hide(MENU_WINDOW);
				f_storyPlayer = AddTask(typeof(StoryPlayer)) as StoryPlayer;
				f_storyPlayer.InitParam(pageInfo.scriptFileName, pageInfo.scriptTextFileName);
				return;
			}
			SetText((pageInfo != null) ? pageInfo.text : string.Empty, MENU_WINDOW, TEXT_NAME);
			Show(MENU_WINDOW);
			if (f_touchClosed)
			{
				// Touch-advanced pages disable the button, so a tap on it cannot also advance
				// through OnButtonDecided.
				DisableButton(MENU_WINDOW, BUTTON_NAME_NEXT);
			}
			else
			{
				EnableButton(MENU_WINDOW, BUTTON_NAME_NEXT);
			}
			if (f_baseShown)
			{
				ShowBase();
			}
		}

		///<summary>
		///(ja)次へのボタンでページを進める（タッチで進めない説明）
		///</summary>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// The button advances only a button-driven page that is still within range and has no
			// story running.
			if (spriteIndex != MENU_WINDOW || buttonName != BUTTON_NAME_NEXT || IsEndPage() || f_touchClosed || f_storyPlayer != null)
			{
				return;
			}
			f_pageIndex++;
			ShowPage();
		}

		//----- (ja)案内 -----

		///<summary>
		///(ja)タップの案内を位置に出す（depth：描画深度）
		///</summary>
		public void OpenTap(Vector3 position, int depth)
		{
			f_tapSprite = OpenGuide(f_tapSprite, FILE_NAME_TAP, position, depth);
		}

		public void OpenTap(float x, float y, float z, int depth)
		{
			OpenTap(new Vector3(x, y, z), depth);
		}

		public void CloseTap()
		{
			f_tapSprite = CloseGuide(f_tapSprite);
		}

		///<summary>
		///(ja)指（下から指す）の案内を位置に出す
		///</summary>
		public void OpenFingerLow(Vector3 position, int depth)
		{
			f_fingerLowSprite = OpenGuide(f_fingerLowSprite, FILE_NAME_FINGER_LOW, position, depth);
		}

		public void CloseFingerLow()
		{
			f_fingerLowSprite = CloseGuide(f_fingerLowSprite);
		}

		///<summary>
		///(ja)スワイプの案内を出す：from から to へ繰り返し動く
		///</summary>
		public void OpenSwipe(Vector3 from, Vector3 to, int depth)
		{
			f_swipeFrom = from;
			f_swipeTo = to;
			f_swipeSprite = OpenGuide(f_swipeSprite, FILE_NAME_SWIPE, from, depth);
			// OpenGuide replaces the z value with one derived from depth. The swipe ends therefore
			// copy the sprite's z instead of the caller's.
			f_swipeFrom.z = f_swipeSprite.GetPosition().z;
			f_swipeTo.z = f_swipeFrom.z;
			f_swipeSprite.MovePosition(f_swipeTo, SWIPE_TIME);
		}

		public void CloseSwipe()
		{
			f_swipeSprite = CloseGuide(f_swipeSprite);
		}

		private void UpdateSwipe()
		{
			// When a move finishes, the sprite snaps back to the start and moves again, so the
			// 30-frame swipe repeats until CloseSwipe.
			if (f_swipeSprite != null && !f_swipeSprite.IsPositionMoving())
			{
				f_swipeSprite.SetPosition(f_swipeFrom);
				f_swipeSprite.MovePosition(f_swipeTo, SWIPE_TIME);
			}
		}

		///<summary>
		///(ja)矢印を位置に出す
		///</summary>
		public void OpenArrow(float x, float y, float z, int depth)
		{
			f_arrowSprite = OpenGuide(f_arrowSprite, FILE_NAME_ARROW, new Vector3(x, y, z), depth);
		}

		///<summary>
		///(ja)矢印の向き（度）
		///</summary>
		public void SetRotationArrow(float x, float y, float z)
		{
			if (f_arrowSprite != null)
			{
				f_arrowSprite.SetRotation(x, y, z);
			}
		}

		public void CloseArrow()
		{
			f_arrowSprite = CloseGuide(f_arrowSprite);
		}

		private AnimationSprite OpenGuide(AnimationSprite sprite, string fileName, Vector3 position, int depth)
		{
			// Reopening an existing guide only moves it and restarts its animation; a new sprite
			// is created only when none exists.
			if (sprite == null)
			{
				sprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				sprite.SetData(fileName);
				sprite.SetRenderTarget(Graphic.MENU_RENDER_TARGET, true);
			}
			// The caller's z is ignored here; depth alone decides how far forward the guide is
			// drawn.
			sprite.SetPosition(position.x, position.y, -depth * DEPTH_TO_Z);
			sprite.Show();
			sprite.PlayAnimation(null);
			return sprite;
		}

		private AnimationSprite CloseGuide(AnimationSprite sprite)
		{
			if (sprite != null)
			{
				graphic.RemoveSprite(sprite);
			}
			// Returning null lets each Close method clear its field in one statement. Closing
			// twice does nothing.
			return null;
		}

		//----- (ja)保存 -----

		///<summary>
		///(ja)見終わったチュートリアル（今のチュートリアル ID）をサーバーに保存する
		///</summary>
		public void Save()
		{
			// A new request replaces the reference, so UpdateSave only handles the newest save.
			f_apiTutorialSave = new Api.TutorialSave();
			f_apiTutorialSave.request.tutorialId = f_tutorialID;
			Network.RequestToServer(f_apiTutorialSave);
		}

		///<summary>
		///(ja)保存が成功したら、メニューに知らせる. 失敗したら（エラーダイアログが閉じた後）保存させたページをもう一度出す：
		///(ja)見終わるとメニューがまた保存する
		///</summary>
		private void UpdateSave()
		{
			// This waits while any connection is in progress, not only this save.
			if (f_apiTutorialSave == null || Network.IsConnecting())
			{
				return;
			}
			Api.TutorialSave api = f_apiTutorialSave;
			// The field is cleared before the result is read, so each result is handled once.
			f_apiTutorialSave = null;
			if (Network.IsSuccess(api))
			{
				MenuEx.NotifyTutorialSaveConnectEnded(api.request.tutorialId);
			}
			else if (f_menu != null && !f_menu.IsExited())
			{
				// With no live menu, a failed save is not retried.
				f_menu.SetTutorialID(f_tutorialID, f_phaseNo, f_numPages, f_baseShown, f_touchClosed);
			}
		}

		///<summary>
		///(ja)保存の通信中か
		///</summary>
		public bool IsConnecting()
		{
			return f_apiTutorialSave != null && Network.IsConnecting();
		}

		//----- (ja)里庵（ガチャ）のチュートリアル -----

		///<summary>
		///(ja)ガチャのチュートリアルで手に入れるキャラクター（チュートリアルのガチャを里庵と同じ抽選で 1 回引く）
		///</summary>
		public List<TownHouse.GetCharacterInfo> GetTouwnHouseCharacterInfoList()
		{
			List<TownHouse.GetCharacterInfo> characterInfos = new List<TownHouse.GetCharacterInfo>();
			// This draws one character from the tutorial gacha. Only ID is filled in each entry.
			List<int> charaIDs = new TownHouseAssistant().DrawGacha(GACHA_ID_TUTORIAL, 1, false);
			for (int i = 0; i < charaIDs.Count; i++)
			{
				TownHouse.GetCharacterInfo characterInfo = new TownHouse.GetCharacterInfo();
				characterInfo.ID = charaIDs[i];
				characterInfos.Add(characterInfo);
			}
			return characterInfos;
		}
	}
}
