/*
 * A settings popup for push notifications and BGM, sound-effect and voice volumes. Slider moves
 * change the live master volumes at once, but device save data is written only when the decide
 * button is pressed. Closing or the back key restores the saved volumes instead. Lifetime runs
 * OnReady, OnLoad, OnLoaded (Init, Open), OnOpened, then OnClose and OnClosed. The change button
 * opens a VoiceMenu event. OnEventBegin hides this popup while that event runs, and OnEventEnded
 * shows it again and refreshes the character icon.
 */
using UnityEngine;
using Evlelia;

namespace Evlelia
{
	public class Setting : Menu
	{
		private const int MENU_UI = 0;
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.B;

		/// <summary>
		/// Sample voice played when the voice slider is released, so the new volume can be heard.
		/// </summary>
		private static readonly string VoiceName = "Sounds/voice/10001/voice_10001_title";

		/// <summary>
		/// These working copies are read from device save data when the object is built, and are
		/// written back only by button_decided.
		/// </summary>
		private bool f_push = Work.deviceSaveData.push;
		private int f_BGMVolume = Work.deviceSaveData.BGMVolume;
		private int f_SEVolume = Work.deviceSaveData.SEVolume;
		private int f_voiceVolume = Work.deviceSaveData.voiceVolume;

		private string f_decidedButtonName;
		private bool f_SEChanging;
		private bool f_voiceChanging;
		/// <summary>
		/// Stays false until OnOpened, so slider changes made while the popup is still being set up
		/// do not queue a sample sound.
		/// </summary>
		private bool f_changeable;

		private static readonly string[] MenuNames =
		{
			"MenuPrefabs/setting/popup_setting",
		};

		/// <summary>
		/// Back key stays disabled until OnOpened; the prefab and sample voice are requested before
		/// Load starts the OnLoad/OnLoaded chain.
		/// </summary>
		protected override void OnReady()
		{
			f_changeable = false;
			SetName("Setting");
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);
			resourceLoader.LoadRsPrefab(MenuNames);
			resourceLoader.LoadRsSound(VoiceName);
			Load(MENU_UI);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// With no touch, or while GetPhaseTime() is under 10, both pending flags are cleared
			// so that no sample plays.
			if (input.touchPanel.GetTouchStatus() == TouchPanel.TouchStatus.None ||
			    GetPhaseTime() < 10)
			{
				f_SEChanging = false;
				f_voiceChanging = false;
				return;
			}
			// The sample plays once, on the touch that ends a drag that moved the slider; the flag
			// is cleared first so it does not repeat.
			if (f_SEChanging && input.touchPanel.GetTouchStatus() == TouchPanel.TouchStatus.Ended)
			{
				f_SEChanging = false;
				sound.effect.PlayOneShot(Constant.SE_DECISION1);
			}
			if (f_voiceChanging && input.touchPanel.GetTouchStatus() == TouchPanel.TouchStatus.Ended)
			{
				f_voiceChanging = false;
				sound.voice.Play(VoiceName, 0, false, 0, 1f, 1f, 0f, Sound.Effect.Channel.G);
			}
		}

		/// <summary>
		/// Loads the icon that SetVoiceCharacterIcon will apply in Init: the random mask for
		/// menuVoiceNo -1, otherwise the matching voice's icon, or nothing if no entry matches.
		/// </summary>
		protected override void OnLoad(int groupNo)
		{
			if (Work.deviceSaveData.menuVoiceNo == -1)
			{
				resourceLoader.LoadRsTexture("Textures/etc/chara_mask_random");
			}
			else
			{
				VoiceInfo voiceInfo = Data.GetVoiceInfoOfMenuList().Find(x => x.voiceNo == Work.deviceSaveData.menuVoiceNo);
				if (voiceInfo != null)
				{
					resourceLoader.LoadRsTexture("Textures/" + voiceInfo.iconFilePath);
				}
			}
		}

		protected override void OnLoaded(int groupNo)
		{
			Init();
			Open(MENU_UI);
			ShowBase();
		}

		/// <summary>
		/// The pending flags are cleared before f_changeable is set, so opening never triggers a
		/// sample.
		/// </summary>
		protected override void OnOpened(int groupNo)
		{
			Task.EnableBackKey(BACK_KEY_GROUP);
			f_voiceChanging = false;
			f_SEChanging = false;
			EnableButton();
			f_changeable = true;
		}

		/// <summary>
		/// Puts the live master volumes back to the saved values, dropping any slider preview.
		/// </summary>
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			sound.stream.SetMasterVolume(Work.deviceSaveData.BGMVolume / 100f);
			sound.effect.SetMasterVolume(Work.deviceSaveData.SEVolume / 100f);
			sound.voice.SetMasterVolume(Work.deviceSaveData.voiceVolume / 100f);
			DisableButton();
			Close(MENU_UI);
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			f_decidedButtonName = buttonName;
			switch (f_decidedButtonName)
			{
				case "button_push":
					// Only the local copy and the button sprite change here; the setting is saved
					// on decide.
					f_push = !f_push;
					f_menuSprites[MENU_UI].SetSprite(f_push ? "btn_setting_on" : "btn_setting_off", "1", "button_push");
					break;
				// Copies all four working values into save data and saves before closing.
				case "button_decided":
					Task.DisableBackKey(BACK_KEY_GROUP);
					Work.deviceSaveData.push = f_push;
					Work.deviceSaveData.BGMVolume = f_BGMVolume;
					Work.deviceSaveData.SEVolume = f_SEVolume;
					Work.deviceSaveData.voiceVolume = f_voiceVolume;
					Work.deviceSaveData.Save();
					DisableButton();
					Close(MENU_UI);
					break;
				// Same volume restore as OnBackKey, so previews made with the sliders are
				// discarded.
				case "button_close":
					Task.DisableBackKey(BACK_KEY_GROUP);
					sound.stream.SetMasterVolume(Work.deviceSaveData.BGMVolume / 100f);
					sound.effect.SetMasterVolume(Work.deviceSaveData.SEVolume / 100f);
					sound.voice.SetMasterVolume(Work.deviceSaveData.voiceVolume / 100f);
					DisableButton();
					Close(MENU_UI);
					break;
				// Stops the sample voice on channel G and locks this popup's input; OnEventEnded
				// re-enables it when VoiceMenu finishes.
				case "button_change":
					sound.voice.Stop(Sound.Effect.Channel.G);
					Task.DisableBackKey(BACK_KEY_GROUP);
					DisableButton();
					CreateEvent(typeof(VoiceMenu));
					break;
			}
		}

		protected override void OnSliderChanging(string sliderName, int spriteIndex)
		{
			switch (spriteIndex)
			{
				case MENU_UI:
					switch (sliderName)
					{
						case "slider_bgm":
							// Slider value 0 to 1 becomes an int percentage by truncation, e.g.
							// 0.756 gives 75, and 75 / 100f gives a master volume of 0.75.
							f_BGMVolume = (int)(f_menuSprites[MENU_UI].GetSliderValue("slider_bgm")*100);
							sound.stream.SetMasterVolume(f_BGMVolume / 100f);
							break;
						case "slider_se":
							f_SEVolume = (int)(f_menuSprites[MENU_UI].GetSliderValue("slider_se")*100);
							sound.effect.SetMasterVolume(f_SEVolume / 100f);
							// Flags a sample for OnUpdate to play when the touch ends.
							if (f_changeable)
							{
								f_SEChanging = true;
							}
							break;
						case "slider_voice":
							f_voiceVolume = (int)(f_menuSprites[MENU_UI].GetSliderValue("slider_voice")*100);
							sound.voice.SetMasterVolume(f_voiceVolume / 100f);
							if (f_changeable)
							{
								f_voiceChanging = true;
							}
							break;
					}
					break;
			}
		}

		protected override void OnEventBegin(string taskName)
		{
			if (taskName == "VoiceMenu")
			{
				Hide();
			}
		}

		/// <summary>
		/// VoiceMenu may have saved a new menuVoiceNo, so the icon is re-applied from save data.
		/// </summary>
		protected override void OnEventEnded(string taskName)
		{
			if (taskName == "VoiceMenu")
			{
				Task.EnableBackKey(BACK_KEY_GROUP);
				EnableButton();
				Show();
				SetVoiceCharacterIcon();
			}
		}

		/// <summary>
		/// Reads the saved flag, so push is turned off here only if it was saved off.
		/// </summary>
		protected override void OnClose(int groupNo)
		{
			HideBase();
			base.OnClose(groupNo);
			if (Work.deviceSaveData.push == false)
			{
				Notification.Cancel();
			}
		}

		protected override void OnClosed(int groupNo)
		{
			Exit();
		}

		/// <summary>
		/// Controls are drawn one above f_menuDepth so they sit over the popup body, then the
		/// widgets are set from the working values.
		/// </summary>
		private void Init()
		{
			f_changeable = false;
			SetData(MenuNames, MENU_UI);
			SetDepth(512);
			f_menuSprites[MENU_UI].SetDepth(f_menuDepth+1, "button_decided");
			f_menuSprites[MENU_UI].SetDepth(f_menuDepth+1, "button_close");
			f_menuSprites[MENU_UI].SetDepth(f_menuDepth+1, "button_push");
			f_menuSprites[MENU_UI].SetDepth(f_menuDepth + 1, "button_change");
			f_menuSprites[MENU_UI].SetDepth(f_menuDepth + 1, "slider_bgm");
			f_menuSprites[MENU_UI].SetDepth(f_menuDepth + 1, "slider_se");
			f_menuSprites[MENU_UI].SetDepth(f_menuDepth + 1, "slider_voice");

			// The sliders take the saved percentages back as 0 to 1 values, e.g. 60 becomes 0.6.
			f_menuSprites[MENU_UI].SetSprite(f_push ? "btn_setting_on" : "btn_setting_off", "1", "button_push");
			f_menuSprites[MENU_UI].SetSliderValue(f_BGMVolume / 100f, "slider_bgm");
			f_menuSprites[MENU_UI].SetSliderValue(f_SEVolume / 100f, "slider_se");
			f_menuSprites[MENU_UI].SetSliderValue(f_voiceVolume / 100f, "slider_voice");
			f_menuSprites[MENU_UI].SetButtonSound(Constant.SE_CANCEL, MenuSprite.ButtonStatus.Decided, "button_close");
			f_SEChanging = false;
			f_voiceChanging = false;
			f_changeable = false;

			SetVoiceCharacterIcon();
		}

		/// <summary>
		/// Mirrors OnLoad's choice of texture; if no voice entry matches menuVoiceNo, the current
		/// texture is left unchanged.
		/// </summary>
		private void SetVoiceCharacterIcon()
		{
			if (Work.deviceSaveData.menuVoiceNo == -1)
			{
				SetTexture("Textures/etc/chara_mask_random", MENU_UI, "textures");
			}
			else
			{
				VoiceInfo voiceInfo = Data.GetVoiceInfoOfMenuList().Find(x => x.voiceNo == Work.deviceSaveData.menuVoiceNo);
				if (voiceInfo != null)
				{
					SetTexture("Textures/" + voiceInfo.iconFilePath, MENU_UI, "textures");
				}
			}
		}
	}
}
