/*
 * Checks the menu framework's dialogs against the game's own layouts by running engine frames by
 * hand. DialogParentScreen loads the dialog prefab, opens dialogs with CreateEvent then InitParam,
 * and logs each task that begins and each task that ends with its exit code. The tests open a
 * dialog, wait until a named button can be touched, tap it or press Escape, run a few frames, and
 * compare that log. Each test starts from a reset engine, a swapped resources root and every back
 * key group enabled, and Dispose puts the same back, since this state is static and shared across
 * tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// A screen as the game's screens open their dialogs: it loads the dialog's prefab with its own (as TownHouse does),
	/// then CreateEvent and InitParam; when the dialog ends, OnEventEnded gets its task name and the screen reads the
	/// dialog's exit code.
	public class DialogParentScreen : MenuEx
	{
		/// <summary>
		/// Each entry is the task name and the exit code read at its end, in the order the dialogs
		/// ended.
		/// </summary>
		public List<string> ended = new List<string>();
		public MoneyFinalizeDialog moneyFinalizeDialog;
		public OKDialog okDialog;
		public YesNoDialog yesNoDialog;
		/// <summary>
		/// Names of tasks whose begin event arrived, checked by the OKDialog test.
		/// </summary>
		public List<string> begun = new List<string>();
		/// <summary>
		/// Set by OnLoaded; OpenParent runs frames until it turns true.
		/// </summary>
		public bool loaded;

		protected override void OnReady()
		{
			SetName("DialogParentScreen");
			Load(0);
		}

		protected override void OnLoad(int groupNo)
		{
			// Only MoneyFinalizeDialog's prefab names are requested, passing this screen.
			resourceLoader.LoadRsPrefab(MoneyFinalizeDialog.MenuNames, this);
		}

		protected override void OnLoaded(int groupNo)
		{
			loaded = true;
		}

		public void OpenMoneyFinalizeDialog(int dialogType, string text, string money)
		{
			// The field is overwritten on each open, so with two dialogs of one kind open it holds
			// the newest.
			moneyFinalizeDialog = CreateEvent(typeof(MoneyFinalizeDialog)) as MoneyFinalizeDialog;
			moneyFinalizeDialog.InitParam(dialogType, text, money);
		}

		public void OpenOKDialog(string text)
		{
			okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
			okDialog.InitParam(text, null, 1024, OKDialog.WindowSize.Auto);
		}

		public void OpenYesNoDialog(string text)
		{
			yesNoDialog = (YesNoDialog)CreateEvent(typeof(YesNoDialog));
			yesNoDialog.InitParam(text, null, 1024, YesNoDialog.WindowSize.Auto);
		}

		protected override void OnEventBegin(string taskName)
		{
			begun.Add(taskName);
		}

		protected override void OnEventEnded(string taskName)
		{
			// The exit code is read from the field for that dialog kind, so it is the most
			// recently opened one's; other task names are not recorded.
			switch (taskName)
			{
			case "OKDialog":
				ended.Add(taskName + ":" + okDialog.GetExitCode());
				break;
			case "YesNoDialog":
				ended.Add(taskName + ":" + yesNoDialog.GetExitCode());
				break;
			case "MoneyFinalizeDialog":
				ended.Add(taskName + ":" + moneyFinalizeDialog.GetExitCode());
				break;
			}
		}
	}

	/// The menu framework (Menu, MenuEx, the back key of Task) through the first-commit dialogs, with the game's own
	/// dialog layouts (001_Assets/Resources/MenuPrefabs).
	[Collection("engine")]
	public class MenuTests : IDisposable
	{
		private const int FRAMES_MAX = 60;

		private string f_oldRoot;

		/// <summary>
		/// xUnit builds a new instance for each test, so this setup runs before every test; all
		/// back key groups are enabled because a test that disables one would otherwise leave it
		/// off for the next.
		/// </summary>
		public MenuTests()
		{
			EngineLoop.Reset();
			f_oldRoot = Resources.rootPath;
			Resources.rootPath = FindResourcesFolder();
			new GameObject("SystemConfig").AddComponent<SystemConfig>();
			EnableAllBackKeys();
		}

		/// <summary>
		/// Restores the saved resources root, unloads what the layouts loaded, and turns back keys
		/// on again so a dialog that disabled its group does not affect the next test.
		/// </summary>
		public void Dispose()
		{
			EngineLoop.Reset();
			Resources.UnloadUnusedAssets();
			Resources.rootPath = f_oldRoot;
			EnableAllBackKeys();
		}

		/// The game's own Resources folder (the dialogs' layouts are there).
		private static string FindResourcesFolder()
		{
			// Climbs from the test binary's folder toward the file system root, taking the first
			// Resources folder that holds MenuPrefabs/common, and throws when no ancestor has one.
			DirectoryInfo directory = new DirectoryInfo(AppContext.BaseDirectory);
			while (directory != null)
			{
				string path = Path.Combine(directory.FullName, "001_Assets", "Resources");
				if (Directory.Exists(Path.Combine(path, "MenuPrefabs", "common")))
				{
					return path;
				}
				directory = directory.Parent;
			}
			throw new DirectoryNotFoundException("001_Assets/Resources");
		}

		private static void EnableAllBackKeys()
		{
			foreach (Task.BackKeyGroup backKeyGroup in Enum.GetValues(typeof(Task.BackKeyGroup)))
			{
				Task.EnableBackKey(backKeyGroup);
			}
		}

		private static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				EngineLoop.RunFrame();
			}
		}

		/// The screen, once its prefabs are loaded.
		private static DialogParentScreen OpenParent()
		{
			DialogParentScreen parent = new GameObject("DialogParentScreen").AddComponent<DialogParentScreen>();
			// At most FRAMES_MAX frames; the assert fails the test rather than letting it go on
			// with unloaded prefabs.
			for (int i = 0; i < FRAMES_MAX && !parent.loaded; i++)
			{
				EngineLoop.RunFrame();
			}
			Assert.True(parent.loaded);
			return parent;
		}

		/// Runs frames until the button of that name can be touched (the dialog has opened and enabled its buttons).
		private static GameObject WaitForButton(string buttonName)
		{
			// The check comes before each frame, so a button already touchable is returned without
			// running a frame; a non-null touch target is taken as the sign that a tap will land.
			for (int i = 0; i < FRAMES_MAX; i++)
			{
				GameObject button = GameObject.Find(buttonName);
				if (button != null && UICamera.FindTouchTarget(button) != null)
				{
					return button;
				}
				EngineLoop.RunFrame();
			}
			throw new Exception(buttonName + " is not touchable after " + FRAMES_MAX + " frames");
		}

		[Fact]
		public void DialogShowsItsTextsAndItsButtonEndsItWithTheExitCodeTheParentReads()
		{
			DialogParentScreen parent = OpenParent();
			parent.OpenMoneyFinalizeDialog(MoneyFinalizeDialog.DIALOG_TYPE_OK, "Purchased.", "120");

			GameObject okButton = WaitForButton("button_ok");
			Assert.Contains("Purchased.", GameObject.Find("text_1").GetComponent<UILabel>().text);
			Assert.Contains("120", GameObject.Find("text_2").GetComponent<UILabel>().text);
			// (ja)お知らせでは「はい」「いいえ」は隠れる
			Assert.Null(GameObject.Find("button_yes"));
			Assert.Null(GameObject.Find("button_no"));

			// Tap reports whether the tap reached the button; the three frames let the dialog
			// close and the parent's OnEventEnded run.
			Assert.True(UICamera.Tap(okButton));
			RunFrames(3);

			Assert.Equal(new[] { "MoneyFinalizeDialog:" + MoneyFinalizeDialog.EXIT_CODE_OK }, parent.ended);
			Assert.True(parent.moneyFinalizeDialog.IsExited());
			Assert.Null(GameObject.Find("button_ok"));
			Assert.False(parent.IsExited());
		}

		[Fact]
		public void YesAndNoAreTwoExitCodes()
		{
			DialogParentScreen parent = OpenParent();

			parent.OpenMoneyFinalizeDialog(MoneyFinalizeDialog.DIALOG_TYPE_YES_NO, "Buy?", "120");
			Assert.Null(GameObject.Find("button_ok"));
			Assert.True(UICamera.Tap(WaitForButton("button_yes")));
			RunFrames(3);

			// The second dialog is opened only after the first has ended, so the field and the log
			// follow one dialog at a time.
			parent.OpenMoneyFinalizeDialog(MoneyFinalizeDialog.DIALOG_TYPE_YES_NO, "Buy?", "120");
			Assert.True(UICamera.Tap(WaitForButton("button_no")));
			RunFrames(3);

			Assert.Equal(new[] { "MoneyFinalizeDialog:" + MoneyFinalizeDialog.EXIT_CODE_YES, "MoneyFinalizeDialog:" + MoneyFinalizeDialog.EXIT_CODE_NO }, parent.ended);
		}

		[Fact]
		public void ButtonsCannotBeTouchedBeforeTheDialogHasOpened()
		{
			DialogParentScreen parent = OpenParent();
			parent.OpenMoneyFinalizeDialog(MoneyFinalizeDialog.DIALOG_TYPE_YES_NO, "Buy?", "120");

			// (ja)読み込み（次のフレーム）の前は何も無く、開いている間はボタンが無効
			Assert.Null(GameObject.Find("button_yes"));
			RunFrames(1);
			GameObject yesButton = GameObject.Find("button_yes");
			Assert.NotNull(yesButton);
			// Found but not yet touchable: the tap is refused while the dialog is still opening.
			Assert.False(UICamera.Tap(yesButton));

			Assert.True(UICamera.Tap(WaitForButton("button_yes")));
			RunFrames(3);
			Assert.Equal(new[] { "MoneyFinalizeDialog:" + MoneyFinalizeDialog.EXIT_CODE_YES }, parent.ended);
		}

		[Fact]
		public void BackKeyClosesTheDialogWhoseBackKeyGroupIsEnabled()
		{
			DialogParentScreen parent = OpenParent();
			parent.OpenMoneyFinalizeDialog(MoneyFinalizeDialog.DIALOG_TYPE_YES_NO, "Buy?", "120");
			WaitForButton("button_no");

			// Escape is fed to the engine's input; which dialog acts on it depends on the enabled
			// back key groups.
			UnityEngine.Input.PressKey(KeyCode.Escape);
			RunFrames(3);

			// (ja)質問のバックキーは「いいえ」
			Assert.Equal(new[] { "MoneyFinalizeDialog:" + MoneyFinalizeDialog.EXIT_CODE_NO }, parent.ended);
			Assert.True(parent.moneyFinalizeDialog.IsExited());
			// (ja)閉じる時、ダイアログは自分のグループ（D）を無効にする
			Assert.False(Task.CheckBackKeyEnabled(Task.BackKeyGroup.D));
		}

		[Fact]
		public void BackKeyDoesNotCloseTheDialogWhoseBackKeyGroupIsDisabled()
		{
			DialogParentScreen parent = OpenParent();
			parent.OpenMoneyFinalizeDialog(MoneyFinalizeDialog.DIALOG_TYPE_OK, "Purchased.", "120");
			WaitForButton("button_ok");
			// Group D is the one this dialog's back key answers to, as the closing test shows;
			// with it off, Escape must do nothing.
			Task.DisableBackKey(Task.BackKeyGroup.D);

			UnityEngine.Input.PressKey(KeyCode.Escape);
			RunFrames(3);

			Assert.Empty(parent.ended);
			Assert.False(parent.moneyFinalizeDialog.IsExited());
			Assert.NotNull(GameObject.Find("button_ok"));

			Task.EnableBackKey(Task.BackKeyGroup.D);
			UnityEngine.Input.PressKey(KeyCode.Escape);
			RunFrames(3);

			// The OK kind ends with EXIT_CODE_OK from the back key, unlike the yes/no kind, which
			// ends with EXIT_CODE_NO.
			Assert.Equal(new[] { "MoneyFinalizeDialog:" + MoneyFinalizeDialog.EXIT_CODE_OK }, parent.ended);
		}

		[Fact]
		public void BackKeyReachesOnlyTheNewestOpenDialog()
		{
			DialogParentScreen parent = OpenParent();
			parent.OpenMoneyFinalizeDialog(MoneyFinalizeDialog.DIALOG_TYPE_OK, "First", "1");
			WaitForButton("button_ok");
			// Kept aside because opening the second dialog overwrites the parent's field.
			MoneyFinalizeDialog first = parent.moneyFinalizeDialog;
			parent.OpenMoneyFinalizeDialog(MoneyFinalizeDialog.DIALOG_TYPE_YES_NO, "Second", "2");
			WaitForButton("button_no");

			UnityEngine.Input.PressKey(KeyCode.Escape);
			RunFrames(3);

			Assert.Equal(new[] { "MoneyFinalizeDialog:" + MoneyFinalizeDialog.EXIT_CODE_NO }, parent.ended);
			Assert.False(first.IsExited());
		}

		[Fact]
		public void OKDialogShowsItsTextAndItsOKButtonEndsItWithExitCodeOK()
		{
			DialogParentScreen parent = OpenParent();
			parent.OpenOKDialog("The mail was received.");

			GameObject okButton = WaitForButton("button_ok");
			// The begin event has already arrived once the button is touchable, before any tap.
			Assert.Equal(new[] { "OKDialog" }, parent.begun);
			Assert.Contains("The mail was received.", GameObject.Find("text_dialog").GetComponent<UILabel>().text);
			// (ja)閉じるボタンはダイアログが隠す
			Assert.Null(GameObject.Find("button_close"));

			Assert.True(UICamera.Tap(okButton));
			RunFrames(3);

			Assert.Equal(new[] { "OKDialog:" + OKDialog.EXIT_CODE_OK }, parent.ended);
			Assert.True(parent.okDialog.IsExited());
			Assert.Null(GameObject.Find("button_ok"));
			Assert.False(parent.IsExited());
		}

		[Fact]
		public void YesNoDialogGivesYesAndNoAsTwoExitCodes()
		{
			DialogParentScreen parent = OpenParent();

			parent.OpenYesNoDialog("Return to the title?");
			Assert.True(UICamera.Tap(WaitForButton("button_yes")));
			RunFrames(3);
			Assert.Equal(new[] { "YesNoDialog:" + YesNoDialog.EXIT_CODE_YES }, parent.ended);

			parent.OpenYesNoDialog("Return to the title?");
			Assert.True(UICamera.Tap(WaitForButton("button_no")));
			RunFrames(3);
			Assert.Equal(new[] { "YesNoDialog:" + YesNoDialog.EXIT_CODE_YES, "YesNoDialog:" + YesNoDialog.EXIT_CODE_NO }, parent.ended);
			// Without this the two entries above could match even if yes and no shared one code.
			Assert.NotEqual(YesNoDialog.EXIT_CODE_YES, YesNoDialog.EXIT_CODE_NO);
		}

		[Fact]
		public void BackKeyClosesTheOKDialogAndGivesTheScreenItsBackKeyGroupBack()
		{
			DialogParentScreen parent = OpenParent();
			parent.OpenOKDialog("Back key");
			WaitForButton("button_ok");
			// (ja)ダイアログの間は画面のグループ（A）は止まり、ダイアログのグループ（C）だけが効く
			Assert.False(Task.CheckBackKeyEnabled(Task.BackKeyGroup.A));
			Assert.True(Task.CheckBackKeyEnabled(Task.BackKeyGroup.C));

			UnityEngine.Input.PressKey(KeyCode.Escape);
			RunFrames(3);

			// The back key ends OKDialog with EXIT_CODE_CLOSE, not the OK button's EXIT_CODE_OK.
			Assert.Equal(new[] { "OKDialog:" + OKDialog.EXIT_CODE_CLOSE }, parent.ended);
			Assert.True(parent.okDialog.IsExited());
			// (ja)閉じたら、開く前に有効だったグループは元に戻る
			Assert.True(Task.CheckBackKeyEnabled(Task.BackKeyGroup.A));
		}

		[Fact]
		public void BackKeyDoesNotCloseTheOKDialogWhileItsGroupIsDisabled()
		{
			DialogParentScreen parent = OpenParent();
			parent.OpenOKDialog("Back key");
			WaitForButton("button_ok");
			// Group C is the one this dialog responds to while open.
			Task.DisableBackKey(Task.BackKeyGroup.C);

			UnityEngine.Input.PressKey(KeyCode.Escape);
			RunFrames(3);

			Assert.Empty(parent.ended);
			Assert.False(parent.okDialog.IsExited());
			Assert.NotNull(GameObject.Find("button_ok"));

			Task.EnableBackKey(Task.BackKeyGroup.C);
			UnityEngine.Input.PressKey(KeyCode.Escape);
			RunFrames(3);

			Assert.Equal(new[] { "OKDialog:" + OKDialog.EXIT_CODE_CLOSE }, parent.ended);
		}
	}
}
