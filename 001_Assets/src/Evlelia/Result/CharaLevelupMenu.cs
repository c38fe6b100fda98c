/*
 * Shows a result-screen row of six character panels, each loaded from the same experience prefab,
 * plus a separate Next button. OnReady loads the panels, lays them out in a horizontal row and
 * creates the hidden Next button, whose NGUI events call back to this object. Callers fill each
 * panel with SetCharaLevel and SetExp, then call ShowNextButton. That starts tutorial 1 or shows
 * the button, and a tutorial page ending also shows it. Pressing Next closes the menu, and
 * OnClosed hides everything and records MENU_ITEM_NEXT.
 */
using UnityEngine;

namespace Evlelia
{
	public class CharaLevelupMenu : MenuEx
	{
		#region 定数
		private const int BUTTON_NEXT = 0;
		private const int BUTTON_NUM = 1;
		private const int TEAM_CHARA_MAX = 6;

		private const string MENU_FILE_NAME = "MenuPrefabs/game_result/ui_game_result_exp";

		public static readonly int MENU_ITEM_NEXT = 0;

		private static readonly string[] ButtonMenuNames =
		{
			"MenuPrefabs/common/button_next",
		};
		#endregion

		#region 変数
		private MenuSprite[] f_buttonSprites;
		/// <summary>
		/// Holds each panel's maximum from the three-argument SetExp so the two-argument overload
		/// can reuse it.
		/// </summary>
		private int[] f_maxExp = new int[TEAM_CHARA_MAX];
		private string[] f_menuFileNames;
		private int f_menuCount;
		#endregion

		#region Protected関数
		/// <summary>
		/// 準備
		/// </summary>
		protected override void OnReady()
		{
			SetName("CharaLevelupMenu");
			f_menuCount = TEAM_CHARA_MAX;

			f_menuFileNames = new string[f_menuCount];
			for (int i = 0; i < f_menuCount; ++i)
			{
				f_menuFileNames[i] = MENU_FILE_NAME;
			}
			// Init reads f_menuSprites, so it must run after SetData has been given the six file
			// names.
			SetData(f_menuFileNames, 0, true, true, true);
			Init();

			CreateNextButton();
		}

		protected override void OnOpen(int groupNo)
		{
			base.OnOpen(groupNo);
		}

		protected override void OnOpened(int groupNo)
		{
			EnableButton();
		}

		protected override void OnClosed(int groupNo)
		{
			// Hides the Next button and every panel, so the same instance shows nothing after
			// closing.
			f_buttonSprites[0].Hide();
			f_menuSprites[groupNo].Hide();
			for (int i = 0; i < f_menuCount; ++i)
			{
				f_menuSprites[i].Hide();
			}
			f_decidedMenuItem = MENU_ITEM_NEXT;
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			DisableButton();
		}

		protected override void OnButtonDecided(GameObject buttonObject)
		{
			GameObject buttonObj2 = buttonObject.transform.parent.gameObject;
			GameObject buttonObj1 = buttonObj2.transform.parent.gameObject;
			// The pressed object's grandparent is compared by name with "button_next", the name
			// CreateNextButton gives the button sprite.
			switch (buttonObj1.name)
			{
			case "button_next":
				Close(0);
				break;
			}
		}

		protected override void OnTutorialPageEnded(int tutorialID, int phaseNo)
		{
			f_buttonSprites[0].Show();
		}
		#endregion

		#region パブリック関数
		/// <summary>
		/// ポジション設定
		/// </summary>
		public void SetPosition(int index, float positionX, float positionY)
		{
			f_menuSprites[index].SetPosition(positionX, positionY, 0f);
		}

		/// <summary>
		/// Nextボタン表示
		/// </summary>
		public void ShowNextButton()
		{
			if( Work.serverSaveData.IsPlayableTutorialID(1) == true )
			{
				// While tutorial 1 is playable, the button stays hidden until OnTutorialPageEnded
				// shows it.
				SetTutorialID(1, 19, 1, true, true);
			}
			else
			{
				f_buttonSprites[0].Show();
			}
		}

		/// <summary>
		/// キャラレベル表示
		/// </summary>
		public void SetCharaLevel(int index, int level)
		{
			f_menuSprites[index].SetNumberValue(level, MenuSprite.AlignmentType.Right, false, "number_00_1", "level");
		}

		/// <summary>
		/// ゲージ表示
		/// </summary>
		public void SetExp(int index, int exp, int maxExp)
		{
			if (maxExp == -1)
			{
				// A maxExp of -1 treats exp as its own maximum, so 50 shows "50/50" with a full
				// gauge.
				maxExp = exp;
			}
			f_maxExp[index] = maxExp;
			if (exp > maxExp)
			{
				exp = maxExp;
			}
			string text = exp + "/" + maxExp;
			f_menuSprites[index].SetText(text, "text_exp");

			// The ratio is integer-divided before it becomes a float: 30 of 120 gives 25, used as
			// the foreground width at height 16. A maxExp of 0 gives a full width of 100.
			float ratio = (maxExp != 0) ? exp * 100 / maxExp : 100;
			f_menuSprites[index].SetSize((int)ratio, 16, "foreground");
		}

		/// <summary>
		/// ゲージ表示
		/// </summary>
		public void SetExp(int index, int exp)
		{
			// Uses the maximum stored for this index by the three-argument overload, which is 0
			// until that overload has run for it.
			int maxExp = f_maxExp[index];
			if (exp > maxExp)
			{
				exp = maxExp;
			}
			string text = exp + "/" + maxExp;
			f_menuSprites[index].SetText(text, "text_exp");

			float ratio = exp * 100 / maxExp;
			f_menuSprites[index].SetSize((int)ratio, 16, "foreground");
		}

		public void Hide(int index)
		{
			f_menuSprites[index].Hide();
		}
		#endregion

		#region Private関数
		/// <summary>
		/// Nextボタンを作成
		/// </summary>
		private void CreateNextButton()
		{
			// Nextボタン作成
			f_buttonSprites = new MenuSprite[BUTTON_NUM];
			for (int i = 0; i < BUTTON_NUM; ++i)
			{
				f_buttonSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite));
				f_buttonSprites[i].SetData(ButtonMenuNames[i]);
				f_buttonSprites[i].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, false);
				f_buttonSprites[i].SetName("button_next");
				f_buttonSprites[i].SetDepth(200, false);
				f_buttonSprites[i].Hide();
				GameObject buttonObject = f_buttonSprites[i].GetGameObject("button");
				// The button's NGUI event component reports presses to this object, which reach
				// OnButtonDecided(GameObject).
				NGUIButtonEvent buttonScript = buttonObject.AddComponent(typeof(NGUIButtonEvent)) as NGUIButtonEvent;
				buttonScript.SetCallbackObject(gameObject);
			}
		}

		/// <summary>
		/// 初期値化
		/// </summary>
		private void Init()
		{
			for (int i = 0; i < TEAM_CHARA_MAX; ++i)
			{
				Vector3 position;
				// Panels are spaced 180 apart, from x = -450 at i = 0 to x = 450 at i = 5, all at
				// y = -100.
				position.x = -450 + (180 * i);
				position.y = -100;
				position.z = 0;
				f_menuSprites[i].SetPosition(position);
				f_menuSprites[i].SetDepth(100, false);
			}
		}
		#endregion
	}
}
