/*
 * A scrollable grid of voice panels for picking the menu voice, run as an event of the Setting
 * popup. Panel 0 is a random entry with voice number -1; the rest are built from the menu voice
 * list, sorted by character group and then ID. Sprites and icons are filled in by the
 * LoadIconTexture coroutine. OnUpdate polls the panel sprites for taps, moves the highlight and
 * plays a preview through PlayVoice. Close works out whether the pick differs from the saved
 * voice. On decide with a change, LoadMenuCharacter saves it and loads the new assets before the
 * base close runs; otherwise the base close runs at once.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Evlelia
{
	public class VoiceMenu : Menu
	{
		/// <summary>
		/// Passed to Exit from OnClosed: decide when a button other than back was pressed, back
		/// otherwise.
		/// </summary>
		public const int EXIT_CODE_DECIDE = 0;
		public const int EXIT_CODE_BACK = 1;
	
		/// <summary>
		/// Indices into MenuFileNames, in the same order.
		/// </summary>
		private const int MENU_BG_TOP = 0;
		private const int MENU_BG_BOTTOM = 1;
		private const int MENU_BACK = 2;
		private const int MENU_DECIDE = 3;
		private const int MENU_SCROLL = 4;
		private const int MENU_NUM = 5;

		private static readonly string PANEL_FILE_NAME = "MenuPrefabs/setting/button_setting_icon";
		private static readonly string SCROLL_BAR_FILE_NAME = "MenuPrefabs/common/ui_scroll_bar";

		private static readonly Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.C;

		public static readonly string[] MenuFileNames =
		{
			"MenuPrefabs/setting/ui_setting_top",
			"MenuPrefabs/common/ui_common_bottom",
			"MenuPrefabs/common/button_back",
			"MenuPrefabs/common/button_decided",
			"MenuPrefabs/setting/ui_setting_voice_list_center",
		};

		/// <summary>
		/// Set in OnOpened and cleared in Close; OnUpdate ignores panel taps while it is false.
		/// </summary>
		private bool f_opened;
		private bool f_voiceChanged;

		/// <summary>
		/// Index 0 is the random entry and the rest follow the sorted voice list; list order also
		/// gives grid position.
		/// </summary>
		private List<PanelInfo> f_panelInfos = new List<PanelInfo>();
		private MenuSprite f_scrollBarSprite;
		private UIGrid f_uiGrid;
		/// <summary>
		/// Index into f_panelInfos of the highlighted panel; it starts on the panel whose voice
		/// number matches the saved menuVoiceNo.
		/// </summary>
		private CryptInt f_selectedPanelIndex = new CryptInt();

		/// <summary>
		/// Panels are separate MenuSprites, so their taps are polled here rather than arriving
		/// through OnButtonDecided.
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();

			if (f_opened == false)
			{
				return;
			}
			for (int i = 0; i < f_panelInfos.Count; i++)
			{
				if (f_panelInfos[i].menuSprite != null && f_panelInfos[i].menuSprite.IsButtonDecided())
				{
					// Highlights the tapped panel and then clears the highlight on the previous
					// selection.
					f_panelInfos[i].menuSprite.Show("panel");
					f_panelInfos[i].menuSprite.Show("check");
					if (f_panelInfos[f_selectedPanelIndex.value].menuSprite != null)
					{
						f_panelInfos[f_selectedPanelIndex.value].menuSprite.Hide("panel");
						f_panelInfos[f_selectedPanelIndex.value].menuSprite.Hide("check");
					}
					f_selectedPanelIndex.value = i;
					// Re-runs EnablePanel so the new selection is disabled and the old one can be
					// tapped again.
					EnablePanel();

					// A running preview is stopped before the new one starts, so only one preview
					// loads or plays at a time.
					StopCoroutine("PlayVoice");
					StartCoroutine("PlayVoice", i);
				}
			}
		}

		protected override void OnReady()
		{
			SetName("VoiceMenu");
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);
			Load(MENU_BG_TOP);
		}

		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuFileNames);
			resourceLoader.LoadRsPrefab(PANEL_FILE_NAME);
			resourceLoader.LoadRsPrefab(SCROLL_BAR_FILE_NAME);
		}

		protected override void OnLoaded(int groupNo)
		{
			// Progress is switched to manual while this menu loads icons itself; Close sets it
			// back to Auto.
			resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
			resourceLoader.CloseProgress();

			SetData(MenuFileNames);
			SetDepth(512);
			// Top and bottom bars at +5 and back/decide buttons at +6 stay above the panels, which
			// use +1 to +4.
			SetDepth(f_menuDepth+5, 0);
			SetDepth(f_menuDepth+5, 1);
			SetDepth(f_menuDepth+6, 2);
			SetDepth(f_menuDepth+6, 3);
			SetCorrectionMode(GraphicObject.CorrectionMode.Top, 0);
			SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, 1);
			SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, 2);
			SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, 3);
			
			// The grid component is disabled; CreatePanelSprite places panels using its maxPerLine
			// and cell sizes.
			f_uiGrid = GetGameObject(MENU_SCROLL, "grid").GetComponent<UIGrid>();
			f_uiGrid.enabled = false;

			// The scroll bar is its own sprite, placed at the scroll prefab's null_scroll_bar
			// marker and linked to scroll_view.
			f_scrollBarSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
			f_scrollBarSprite.SetData(SCROLL_BAR_FILE_NAME);
			f_scrollBarSprite.SetPosition(GetPosition(MENU_SCROLL, "null_scroll_bar"));
			SetScrollBarOfVertical("scroll_view", f_scrollBarSprite.GetGameObject("background"), MENU_SCROLL);
			f_scrollBarSprite.SetSliderDirection(MenuSprite.SliderDirection.TopToBottom, "slider_common");
			f_scrollBarSprite.SetDepth(f_menuDepth + 1);
			f_scrollBarSprite.SetSliderValue(0f, "slider_common");

			SetButtonSound(Constant.SE_CANCEL, MenuSprite.ButtonStatus.Decided, null, MENU_BACK);

			// Random entry: no character and voice number -1, so it is selected when the saved
			// menuVoiceNo is -1.
			f_panelInfos.Add(CreatePanelInfo(0, -1, string.Empty, -1));
			CreatePanelSprite(0);

			List<VoiceInfo> voiceInfos = Data.GetVoiceInfoOfMenuList();
			voiceInfos.Sort(CompareTo);
			for (int i = 0; i < voiceInfos.Count; i++)
			{
				CharacterInfo charaInfo = Data.GetCharacterInfo(voiceInfos[i].characterID);
				// The index passed is the count before Add, so it equals the panel's list
				// position.
				f_panelInfos.Add(CreatePanelInfo(f_panelInfos.Count, charaInfo.characterID, charaInfo.eachName, voiceInfos[i].voiceNo));
			}
			// Only the first and last sprites exist before opening; LoadIconTexture creates the
			// rest.
			CreatePanelSprite(f_panelInfos.Count-1);

			StartCoroutine("LoadIconTexture");
			Open(MENU_BG_TOP);
		}

		protected override void OnOpen(int groupNo)
		{
			base.OnOpen(groupNo);
			// Tells Setting this event has begun, which hides the Setting popup.
			f_onEventBegin(GetName());
			
			GetGameObject(MENU_SCROLL, "scroll_view").GetComponent<UIScrollView>().UpdateScrollbars();
		}

		protected override void OnOpened(int groupNo)
		{
			f_opened = true;
			EnableButton();
			EnablePanel();
			Task.EnableBackKey(BACK_KEY_GROUP);
		}

		protected override void OnClosed(int groupNo)
		{
			Exit(f_exitCode);
		}

		/// <summary>
		/// Any button other than back counts as decide.
		/// </summary>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			if (spriteIndex == MENU_BACK)
			{
				f_exitCode = EXIT_CODE_BACK;
			}
			else
			{
				f_exitCode = EXIT_CODE_DECIDE;
			}
			Close(MENU_BG_TOP);
		}

		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			f_exitCode = EXIT_CODE_BACK;
			Close(MENU_BG_TOP);
		}

		/// <summary>
		/// Also sets the selection when voiceNo matches the saved menuVoiceNo, so at most one later
		/// match wins.
		/// </summary>
		private PanelInfo CreatePanelInfo(int index, int charaID, string name, int voiceNo)
		{
			PanelInfo panelInfo = new PanelInfo();
			panelInfo.charaID = charaID;
			panelInfo.name = name;
			panelInfo.voiceNo = voiceNo;
			if (Work.deviceSaveData.menuVoiceNo == voiceNo)
			{
				f_selectedPanelIndex.value = index;
			}

			// exists becomes true when any character with this ID and a voiceNoOfGame other than
			// -1 has a server status; it stays false if none match.
			List<CharacterInfo> charaInfos = Data.GetCharacterInfos();
			for (int i = 0; i < charaInfos.Count; i++)
			{
				if (charaInfos[i].characterID == charaID && charaInfos[i].voiceNoOfGame != -1)
				{
					ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(charaInfos[i].ID);
					panelInfo.exists = (charaStatus != null);
					if (panelInfo.exists)
					{
						break;
					}
				}
			}

			return panelInfo;
		}

		/// <summary>
		/// Safe to call again: the sprite is built only once, and highlight, name text and button
		/// state are refreshed on each call.
		/// </summary>
		private void CreatePanelSprite(int index)
		{
			if (f_panelInfos[index].menuSprite == null)
			{
				f_panelInfos[index].menuSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
				f_panelInfos[index].menuSprite.SetData(PANEL_FILE_NAME);
				f_panelInfos[index].menuSprite.gameObject.name = "panel_" + index;

				f_panelInfos[index].menuSprite.SetParent(GetGameObject(MENU_SCROLL, "grid"));
				// Row-major layout, e.g. index 5 with maxPerLine 3, cellWidth 200 and cellHeight
				// 250 gives x = 2 × 200 = 400 and y = 1 × -250 = -250.
				f_panelInfos[index].menuSprite.SetPosition((index % f_uiGrid.maxPerLine) * f_uiGrid.cellWidth, (index / f_uiGrid.maxPerLine) * -f_uiGrid.cellHeight, 0);
				f_panelInfos[index].menuSprite.SetDepth(f_menuDepth+1);
				f_panelInfos[index].menuSprite.SetDepth(f_menuDepth+3, "panel");
				f_panelInfos[index].menuSprite.SetDepth(f_menuDepth+2, "check");
				f_panelInfos[index].menuSprite.SetDepth(f_menuDepth+4, "transform");
			}

			// Compares voice numbers rather than indices, so a panel sharing the selected voice
			// number is also highlighted.
			if (f_panelInfos[f_selectedPanelIndex.value].voiceNo == f_panelInfos[index].voiceNo)
			{
				f_panelInfos[index].menuSprite.Show("panel");
				f_panelInfos[index].menuSprite.Show("check");
			}
			else
			{
				f_panelInfos[index].menuSprite.Hide("panel");
				f_panelInfos[index].menuSprite.Hide("check");
			}

			if (f_panelInfos[index].exists)
			{
				f_panelInfos[index].menuSprite.Show("text_1");
				f_panelInfos[index].menuSprite.SetText(f_panelInfos[index].name, "text_1");
			}
			else
			{
				f_panelInfos[index].menuSprite.Hide("text_1");
			}

			// Uses the stored enabled flag, so sprites created after EnablePanel ran still get the
			// right button state.
			if (f_panelInfos[index].enabled)
			{
				f_panelInfos[index].menuSprite.EnableButton();
			}
			else
			{
				f_panelInfos[index].menuSprite.DisableButton();
			}
		}

		/// <summary>
		/// Orders by character group, then by character ID; ties return 0, and List.Sort does not
		/// keep the order of ties.
		/// </summary>
		private int CompareTo(VoiceInfo infoA, VoiceInfo infoB)
		{
			CharacterInfo charaInfoA = Data.GetCharacterInfo(infoA.characterID);
			CharacterInfo charaInfoB = Data.GetCharacterInfo(infoB.characterID);
			if (charaInfoA.group > charaInfoB.group)
			{
				return 1;
			}
			if (charaInfoA.group < charaInfoB.group)
			{
				return -1;
			}
			if (charaInfoA.ID > charaInfoB.ID)
			{
				return 1;
			}
			if (charaInfoA.ID < charaInfoB.ID)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Panels other than the selected one are enabled when they exist or are the random entry;
		/// all others, including the selection, are disabled.
		/// </summary>
		private void EnablePanel()
		{
			for (int i = 0; i < f_panelInfos.Count; i++)
			{
				if (i != f_selectedPanelIndex.value && (f_panelInfos[i].exists || f_panelInfos[i].voiceNo == -1))
				{
					if (f_panelInfos[i].menuSprite != null)
					{
						f_panelInfos[i].menuSprite.EnableButton();
					}
					f_panelInfos[i].enabled = true;
					continue;
				}
				if (f_panelInfos[i].menuSprite != null)
				{
					f_panelInfos[i].menuSprite.DisableButton();
				}
				f_panelInfos[i].enabled = false;
			}
		}

		private void DisablePanel()
		{
			for (int i = 0; i < f_panelInfos.Count; i++)
			{
				if (f_panelInfos[i].menuSprite != null)
				{
					f_panelInfos[i].menuSprite.DisableButton();
				}
				f_panelInfos[i].enabled = false;
			}
		}

		/// <summary>
		/// Handles one panel per pass; when a texture is not already held, it waits for the loader
		/// before applying it.
		/// </summary>
		private IEnumerator LoadIconTexture()
		{
			for (int i = 0; i < f_panelInfos.Count; i++)
			{
				CreatePanelSprite(i);
				string textureName = null;
				// The random entry uses the random mask, owned panels their voice icon, and panels
				// that do not exist an empty mask; an owned panel with no voice entry gets no
				// texture.
				if (f_panelInfos[i].voiceNo == -1)
				{
					textureName = "Textures/etc/chara_mask_random";
				}
				else if (f_panelInfos[i].exists)
				{
					VoiceInfo voiceInfo = Data.GetVoiceInfoOfMenuList().Find(x => x.voiceNo == f_panelInfos[i].voiceNo);
					if (voiceInfo != null)
					{
						textureName = "Textures/" + voiceInfo.iconFilePath;
					}
				}
				else
				{
					textureName = "Textures/etc/chara_mask_empty2";
				}
				if (textureName != null)
				{
					if (resource.ExistsRsTexture(textureName) == false)
					{
						resourceLoader.LoadRsTexture(textureName, this);
						while (resourceLoader.IsLoading())
						{
							yield return null;
						}
					}
					f_panelInfos[i].menuSprite.SetTexture(textureName, "textures_chara");
					f_panelInfos[i].menuSprite.Show("textures_chara");
					f_panelInfos[i].menuSprite.Hide("transform");
				}
			}
		}

		/// <summary>
		/// Started by Close on decide when the voice changed; base.Close runs only after both the
		/// menu voice and the icon finish loading.
		/// </summary>
		private IEnumerator LoadMenuCharacter(int groupNo)
		{
			Work.voice.menu.Stop();
			Work.voice.menu.Unload();
			
			Setting setting = GetParent().GetComponent<Setting>();
			int voiceNo = f_panelInfos[f_selectedPanelIndex.value].voiceNo;
			if (voiceNo == -1)
			{
				// ランダム.
				resourceLoader.LoadRsTexture("Textures/etc/chara_mask_random", setting);
			}
			else
			{
				VoiceInfo voiceInfo = Data.GetVoiceInfoOfMenuList().Find(x => x.voiceNo == voiceNo);
				resourceLoader.LoadRsTexture("Textures/" + voiceInfo.iconFilePath, setting);
			}
			
			Work.voice.menu.Load(Data.GetVoiceInfoOfMenuList(), voiceNo);
			// Saved here, after Close has already computed f_voiceChanged from the old value.
			Work.deviceSaveData.menuVoiceNo = voiceNo;
			Work.deviceSaveData.Save();
			
			while (Work.voice.menu.IsLoading() || resourceLoader.IsLoading())
			{
				yield return null;
			}
			
			base.Close(groupNo);
		}
		
		/// <summary>
		/// The random entry has no preview; otherwise the title voice is reloaded, played to the
		/// end and unloaded.
		/// </summary>
		private IEnumerator PlayVoice(int index)
		{
			if (f_panelInfos[index].voiceNo != -1)
			{
				Work.voice.title.Stop();
				Work.voice.title.Unload();
				Work.voice.title.Load(f_panelInfos[index].voiceNo);
				while (Work.voice.title.IsLoading())
				{
					yield return null;
				}
				Work.voice.title.Play();
				while (Work.voice.title.IsPlaying())
				{
					yield return null;
				}
				Work.voice.title.Unload();
			}
		}

		public override void SetEvent(EventCallback onEventBegin, EventCallback onEventEnded)
		{
			f_onEventBegin = onEventBegin;
			f_onEventEnded = onEventEnded;
		}

		/// <summary>
		/// Marks the menu closed, locks input and stops the previews and icon loading before
		/// choosing the close path.
		/// </summary>
		public override void Close(int groupNo = 0)
		{
			resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
			f_opened = false;
			// Computed before LoadMenuCharacter updates save data; a later change to that order
			// would make every decide look unchanged.
			f_voiceChanged = (f_panelInfos[f_selectedPanelIndex.value].voiceNo != Work.deviceSaveData.menuVoiceNo);
			Task.DisableBackKey(BACK_KEY_GROUP);
			DisableButton();
			DisablePanel();
			
			StopCoroutine("PlayVoice");
			StopCoroutine("LoadIconTexture");
			Work.voice.title.Stop();
			Work.voice.title.Unload();
			if (f_exitCode == EXIT_CODE_DECIDE && IsVoiceChange())
			{
				StartCoroutine("LoadMenuCharacter", groupNo);
			}
			else
			{
				base.Close(groupNo);
			}
		}

		public bool IsVoiceChange()
		{
			return f_voiceChanged;
		}

		/// <summary>
		/// Voice number -1 marks the random entry.
		/// </summary>
		class PanelInfo
		{
			public MenuSprite menuSprite;
			public int charaID;
			public string name = string.Empty;
			public bool exists;
			/// <summary>
			/// Mirrors the panel's button state, set by EnablePanel and DisablePanel.
			/// </summary>
			public bool enabled;
			private CryptInt f_voiceNo = new CryptInt();
			public int voiceNo
			{
				get
				{
					return f_voiceNo.value;
				}
				set
				{
					f_voiceNo.value = value;
				}
			}
		}
	}
}
