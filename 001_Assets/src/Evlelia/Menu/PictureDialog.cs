/*
 * Shows a paged dialog in which each page pairs a text with an optional texture. InitParam appends
 * the page lists, and OnStart loads the prefab for the window type and each distinct texture, then
 * computes the last page index. OnLoaded shows page 0 and opens the dialog. The cursor buttons and
 * the back key move between pages, while the main button advances and, on the last page, makes the
 * decision and closes with EXIT_CODE_OK when AutoClose is set. UpdateButtonImage keeps the cursors
 * and the main button's sprite in step with the current page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Evlelia {
	/// <summary>
	/// 絵付きのめくれるダイアログ
	/// </summary>
	public class PictureDialog : Dialog {
		/// <summary>
		/// 表示タイプ
		/// </summary>
		public enum WindowType {
			/// <summary>
			/// 通常
			/// </summary>
			Normal,
			/// <summary>
			/// チュートリアル用
			/// </summary>
			Tutorial,
		}

		/// <summary>
		/// Both window types map to the same prefab path, so f_windowType changes only the index
		/// that is read.
		/// </summary>
		public static readonly string[] MenuNames = {
			"MenuPrefabs/tutorial/popup_tutorial_1",
			"MenuPrefabs/tutorial/popup_tutorial_1"
		};

		private const int MENU_DIALOG = 0;       // ダイアログ
		
		public const int EXIT_CODE_OK = 0;
		public const int EXIT_CODE_CLOSE = 1;
		private const int WINDOW_LINE_MAX_SMALL = 6; // 小サイズのウィンドウに収められる最大の行数
		private const int WINDOW_LINE_MAX_LARGE = 10; // 大サイズのウィンドウに収められる最大の行数
		private const string BUTTON_NAME_NEXT = "button_1";
		private const string BUTTON_NAME_LEFT = "button_cursor_l";
		private const string BUTTON_NAME_RIGHT = "button_cursor_r";

		private List<string> f_texts = new List<string>();
		private List<string> f_textureNames = new List<string>();
		private string f_iconName;
		
		private int f_depth = 1024;
		private WindowType f_windowType;
		private int f_pageNo = 0;
		/// <summary>
		/// This is the index of the last page, not a count of pages.
		/// </summary>
		private int f_numOfPages = 0;

		public PictureDialog(){}

		public void InitParam(List<string> texts, List<string> textureNames, int depth = 1024, WindowType windowType = WindowType.Normal)
		{
			// Entries are appended, so calling InitParam twice keeps the earlier pages.
			foreach (string text in texts) {
				f_texts.Add(text);
			}
			foreach (string textureName in textureNames) {
				f_textureNames.Add(textureName);
			}

			f_depth = depth;
			f_windowType = windowType;
		}

		protected override void OnReady() {
			base.OnReady();

			SetName("PictureDialog");
		}
		
		public override void OnStart() {
			base.OnStart();
			
			resourceLoader.LoadRsPrefab(MenuNames[(int)f_windowType]);
			
			// Duplicate names are dropped first, so each texture is requested once.
			List<string> loadedTextureNames = new List<string>();
			foreach (string textureName in f_textureNames) {
				if (!loadedTextureNames.Contains(textureName)) {
					loadedTextureNames.Add(textureName);
				}
			}
			foreach (string textureName in loadedTextureNames) {
				// Null or empty names are not loaded, and SetTexture also skips them, so such a
				// page keeps the texture shown before it.
				if (!string.IsNullOrEmpty(textureName)) {
					resourceLoader.LoadRsTexture("Textures/" + textureName);
				}
			}
			
			// The longer list's length minus one: 3 texts and 2 textures give 2, so the pages are
			// 0 to 2.
			f_numOfPages = (f_texts.Count > f_textureNames.Count ? f_texts.Count : f_textureNames.Count) - 1;
			
			Load(0);
		}
		
		protected override void OnLoaded(int groupNo) {
			SetData(MenuNames[(int)f_windowType], 0, true, true, true);
			
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 1);
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 2, BUTTON_NAME_NEXT);
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 2, BUTTON_NAME_LEFT);
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 2, BUTTON_NAME_RIGHT);
			
			// Both lists need an entry at page 0, because these lookups have none of the bounds
			// checks used by NextPage and PrevPage.
			SetText(f_texts[f_pageNo]);
			SetTexture(f_textureNames[f_pageNo]);
			
			UpdateButtonImage();

			Open(0);
		}

		protected override void OnOpen(int groupNo) {
			base.OnOpen(groupNo);
			
			Menu.f_baseSprite.SetDepth(f_depth);
		}
		
		protected override void OnClosed(int groupNo) {
			// Only the main button maps to a code, so a close with any other stored name keeps -1.
			switch(f_decidedButtonName) {
			case BUTTON_NAME_NEXT:
				f_exitCode = EXIT_CODE_OK;
				break;
			}
			
			base.OnClosed(groupNo);
		}
	
		protected override void OnButtonDecided(string buttonName, int spriteIndex) {
			f_decidedButtonName = buttonName;
			f_decidedButtonIndex = spriteIndex;
			
			switch (buttonName) {
			case BUTTON_NAME_NEXT:
				// On the last page the main button decides just as Dialog.OnButtonDecided does,
				// and on earlier pages it only turns the page.
				if (f_pageNo >= f_numOfPages) {
					f_menuDecided = true;
	
					DisableButton();
					Task.DisableBackKey(BackKeyGroup.C);
					
					if (f_decideOption == DecideOption.AutoClose) {
						Close(0);
					}
				} else {
					NextPage();
				}
				break;
			case BUTTON_NAME_LEFT:
				PrevPage();
				break;
			case BUTTON_NAME_RIGHT:
				NextPage();
				break;
			}
		}

		private void NextPage() {
			f_pageNo++;
			// The page is clamped to the last one. With 3 texts and 2 textures, page 2 shows text
			// 2 but keeps texture 1, because the bounds check skips the texture.
			if (f_pageNo >= f_numOfPages) {
				f_pageNo = f_numOfPages;
			}

			if (f_pageNo < f_texts.Count) {
				SetText(f_texts[f_pageNo]);
			}
			if (f_pageNo < f_textureNames.Count) {
				SetTexture(f_textureNames[f_pageNo]);
			}

			UpdateButtonImage();
		}
		
		private void PrevPage() {
			f_pageNo--;
			// The page is clamped at 0, so going back from the first page only refreshes it.
			if (f_pageNo < 0) {
				f_pageNo = 0;
			}

			if (f_pageNo < f_texts.Count) {
				SetText(f_texts[f_pageNo]);
			}
			if (f_pageNo < f_textureNames.Count) {
				SetTexture(f_textureNames[f_pageNo]);
			}

			UpdateButtonImage();
		}

		private void UpdateButtonImage() {
			if (f_pageNo == 0) {
				f_menuSprites[MENU_DIALOG].Hide(BUTTON_NAME_LEFT);
			} else {
				f_menuSprites[MENU_DIALOG].Show(BUTTON_NAME_LEFT);
			}
			
			// On the last page the right cursor is hidden and the main button shows the OK sprite,
			// and elsewhere it shows the next sprite.
			if (f_pageNo == f_numOfPages) {
				f_menuSprites[MENU_DIALOG].Hide(BUTTON_NAME_RIGHT);
				f_menuSprites[MENU_DIALOG].SetSprite("btn_ok", "1", BUTTON_NAME_NEXT);
			} else {
				f_menuSprites[MENU_DIALOG].Show(BUTTON_NAME_RIGHT);
				f_menuSprites[MENU_DIALOG].SetSprite("btn_next_small", "1", BUTTON_NAME_NEXT);
			}
		}

		protected override void OnBackKey() {
			// On page 0 the back key does nothing, and on later pages it turns back one page
			// instead of closing.
			if(f_pageNo >= 1) {
				sound.effect.PlayOneShot(Constant.SE_CANCEL);

				PrevPage();
				
				f_decidedButtonName = BUTTON_NAME_LEFT;
			}
		}

		/// <summary>
		/// テキストをセットする
		/// </summary>
		/// <param name="text">テキスト</param>
		public void SetText(string text) {
			if (f_menuSprites.Count > 0) {
				f_menuSprites[MENU_DIALOG].SetText(text, "text_1");
			}
		}

		/// <summary>
		/// テクスチャをセットする
		/// </summary>
		/// <param name="textureName">テクスチャの名前</param>
		public void SetTexture(string textureName) {
			if (f_menuSprites.Count > 0) {
				// A null or empty name leaves the current texture in place.
				if (!string.IsNullOrEmpty(textureName)) {
					f_menuSprites[MENU_DIALOG].SetTexture("Textures/" + textureName, "textures");
				}
			}
		}
	}
}
