/*
 * Exercises the graphic layer through small Task screens that load prefabs written as text
 * layouts. The GraphicTests constructor resets the engine, writes the menu and effect layouts as
 * .prefab.txt files under a fresh temp folder, points Resources.rootPath at that folder, and adds
 * a SystemConfig. Dispose clears touches, resets the engine, unloads assets, restores the old root
 * and deletes the folder. Each test adds one screen component and drives it with frames, UICamera
 * taps, the keyboard, or Input touches. It then checks what the screen recorded or what the
 * sprites hold.
 */
using System.Collections.Generic;
using System.IO;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// A menu screen as the game's screens are: it loads its menu prefab, shows it through a MenuSprite and
	/// reads the buttons each frame.
	public class MenuScreen : Task
	{
		/// <summary>
		/// This path serves both as the prefab resource name and, with ".prefab.txt" added, as the
		/// file the test constructor writes.
		/// </summary>
		public const string MENU_NAME = "MenuPrefabs/graphic_test/ui_graphic_test";

		public MenuSprite menuSprite;
		public List<string> decided = new List<string>();
		public List<string> callbacks = new List<string>();

		public override void OnAwake()
		{
			SetName("MenuScreen");
			// LoadRsPrefab comes before SetData, which builds the sprite from the prefab of the
			// same name.
			resource.LoadRsPrefab(MENU_NAME, this);
			menuSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
			menuSprite.SetData(MENU_NAME);
			// Only button_ok gets a callback. button_cancel is seen only by polling
			// IsButtonDecided, so the tap tests can tell the two paths apart.
			menuSprite.SetButtonCallback(OnDecided, "button_ok");
			menuSprite.PlayAnimation("Open", true, null, null);
		}

		public override void OnUpdate()
		{
			// Each decided button is recorded with its frame number, so a test can check that a
			// tap is reported in exactly one frame.
			foreach (string buttonName in new string[] { "button_ok", "button_cancel" })
			{
				if (menuSprite.IsButtonDecided(buttonName))
				{
					decided.Add(Time.frameCount + ":" + buttonName);
				}
			}
		}

		private void OnDecided(GameObject buttonObject)
		{
			callbacks.Add(buttonObject.name);
		}
	}

	/// A screen that plays an effect as the battle does: the effect sprite is removed when its animation has ended.
	public class EffectScreen : Task
	{
		public const string EFFECT_NAME = "AnimPrefabs/graphic_test/eff_graphic_test";

		public AnimationSprite effectSprite;
		public int playedFrames;
		public bool removed;

		public override void OnAwake()
		{
			resource.LoadRsPrefab(EFFECT_NAME, this);
			effectSprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
			effectSprite.SetData(EFFECT_NAME);
			effectSprite.SetPosition(10.0f, 20.0f, 0.0f);
			effectSprite.PlayAnimation("Open");
		}

		public override void OnUpdate()
		{
			// Once removed, effectSprite is gone, so later updates must not touch it.
			if (removed)
			{
				return;
			}
			if (effectSprite.IsAnimating())
			{
				// playedFrames counts the updates while the animation was still running, so it
				// roughly matches the Open state's length.
				playedFrames++;
			}
			else
			{
				// The sprite is removed on the first update where IsAnimating is false. After that
				// the test sees the sprite compare equal to null.
				graphic.RemoveSprite(effectSprite);
				removed = true;
			}
		}
	}

	/// The root task as Main is: it makes the wipe.
	public class WipeScreen : Task
	{
		public Wipe wipe;

		public override void OnAwake()
		{
			// AddTask returns a Task; the cast gives the Wipe that the test drives.
			wipe = AddTask(typeof(Wipe)) as Wipe;
		}
	}

	/// A name entry as the profile screens do it: the keyboard opens, and the name is read once it closes.
	public class NameEntryScreen : Task
	{
		public string enteredName;

		public override void OnUpdate()
		{
			// Phase time 0 is the first update, so the keyboard opens once with empty text and a
			// limit of 10 characters.
			if (GetPhaseTime() == 0)
			{
				input.keyboard.Open(string.Empty, 10, false, false);
			}
			else if (enteredName == null && !input.keyboard.IsOpen())
			{
				enteredName = input.keyboard.GetText();
			}
		}
	}

	/// A screen that follows the first finger, as the battle's drag does.
	public class TouchScreen : Task
	{
		public List<string> statuses = new List<string>();

		public override void OnUpdate()
		{
			// Finger 0 is read every frame, even with no touch. Its status then reads None while
			// the point keeps the last position.
			TouchPanel.TouchStatus status = input.touchPanel.GetTouchStatus(0);
			Vector2 point = input.touchPanel.GetTouchPoint(0);
			statuses.Add(status + " " + point.x + "," + point.y);
		}
	}

	[Collection("engine")]
	public class GraphicTests : System.IDisposable
	{
		// (ja)メニューのプレハブ：ボタン2つ（NGUI のボタンと当たり判定は子の "1"）、テキスト、3桁の数字
		private static readonly string[] MenuLayout =
		{
			"ui_graphic_test UIPanel Animator AnimationListener",
			"ui_graphic_test/button_ok",
			"ui_graphic_test/button_ok/1 UISprite UIButton BoxCollider",
			"ui_graphic_test/button_ok/1/label UILabel=OK",
			"ui_graphic_test/button_cancel",
			"ui_graphic_test/button_cancel/1 UISprite UIButton BoxCollider",
			"ui_graphic_test/text_title UILabel=Title",
			"ui_graphic_test/number_00_3",
			"ui_graphic_test/number_00_3/0 UISprite",
			"ui_graphic_test/number_00_3/1 UISprite",
			"ui_graphic_test/number_00_3/2 UISprite",
		};

		// (ja)エフェクトのプレハブ：アニメーターと、画像を差し替えるパーツ
		private static readonly string[] EffectLayout =
		{
			"eff_graphic_test Animator",
			"eff_graphic_test/1 SpriteRenderer",
		};

		/// <summary>
		/// Holds the root in use before this test, so Dispose can put it back.
		/// </summary>
		private string f_oldRoot;
		/// <summary>
		/// A GUID makes the folder unique to each test instance, so folders from other runs never
		/// collide with it.
		/// </summary>
		private string f_root;

		public GraphicTests()
		{
			EngineLoop.Reset();
			f_oldRoot = Resources.rootPath;
			f_root = Path.Combine(Path.GetTempPath(), "evlelia-graphic-tests-" + System.Guid.NewGuid().ToString("N"));
			// The resource name keeps its slashes, so the file lands in nested folders, which
			// CreateDirectory makes first.
			string fileName = Path.Combine(f_root, MenuScreen.MENU_NAME + ".prefab.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(fileName));
			System.IO.File.WriteAllLines(fileName, MenuLayout);
			fileName = Path.Combine(f_root, EffectScreen.EFFECT_NAME + ".prefab.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(fileName));
			System.IO.File.WriteAllLines(fileName, EffectLayout);
			Resources.rootPath = f_root;
			// A SystemConfig object is put into the freshly reset scene before any screen is
			// added.
			new GameObject("SystemConfig").AddComponent<SystemConfig>();
		}

		public void Dispose()
		{
			// Touches are cleared first, so a finger left by one test never reaches the next.
			UnityEngine.Input.SetTouches(null);
			EngineLoop.Reset();
			Resources.UnloadUnusedAssets();
			Resources.rootPath = f_oldRoot;
			// The temp folder is deleted last, after assets are unloaded and the old root
			// restored.
			Directory.Delete(f_root, true);
		}

		private static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				EngineLoop.RunFrame();
			}
		}

		private static MenuScreen OpenMenu()
		{
			MenuScreen screen = new GameObject("MenuScreen").AddComponent<MenuScreen>();
			// One frame gives the menu time to start its Open animation before the test inspects
			// it.
			RunFrames(1);
			return screen;
		}

		private static GameObject FindPart(MenuSprite menuSprite, string path)
		{
			// Parts are looked up under the prefab instance that MenuSprite holds by name. A wrong
			// path makes Find return null, and reading .gameObject on it then throws.
			return menuSprite.GetGameObject(MenuScreen.MENU_NAME).transform.Find(path).gameObject;
		}

		[Fact]
		public void SetDataRegistersTheButtonsTextsAndNumbersOfThePrefab()
		{
			MenuScreen screen = OpenMenu();
			MenuSprite menuSprite = screen.menuSprite;

			List<MenuSprite.ButtonInfo> buttonInfos = menuSprite.GetButtonInfoAll();
			// The two entries come from the layout's buttons in file order. buttonObject is the
			// named part, and uiButtonObject is its child "1", which holds the UIButton.
			Assert.Equal(2, buttonInfos.Count);
			Assert.Equal("button_ok", buttonInfos[0].buttonObject.name);
			Assert.Equal("1", buttonInfos[0].uiButtonObject.name);
			Assert.True(menuSprite.IsButtonEnabled("button_ok"));
			Assert.Equal(MenuSprite.ButtonStatus.Normal, menuSprite.GetButtonStatus("button_ok"));
			Assert.NotNull(menuSprite.GetParts("text_title"));
			Assert.NotNull(menuSprite.GetParts("number_00_3"));
			// (ja)数字は登録した時に 0 を表示する：1桁目だけ表示
			Assert.True(FindPart(menuSprite, "number_00_3/0").activeSelf);
			Assert.False(FindPart(menuSprite, "number_00_3/1").activeSelf);
			// (ja)メニューの描画先（メニューのカメラのレイヤー）
			Assert.Equal(Graphic.MENU_RENDER_TARGET, FindPart(menuSprite, "button_ok/1").layer);
		}

		[Fact]
		public void SetTextAndSetNumberValueChangeWhatTheLabelsHold()
		{
			MenuScreen screen = OpenMenu();
			MenuSprite menuSprite = screen.menuSprite;

			menuSprite.SetText("Hello", "text_title");
			// SetText wraps the text in a colour tag, white by default. SetTextColor is called
			// before SetText, and the next SetText then carries the red tag.
			Assert.Equal("[FFFFFF]Hello[-]", FindPart(menuSprite, "text_title").GetComponent<UILabel>().text);

			menuSprite.SetTextColor(new Color(1.0f, 0.0f, 0.0f), "text_title");
			menuSprite.SetText("Red", "text_title");
			Assert.Equal("[FF0000]Red[-]", FindPart(menuSprite, "text_title").GetComponent<UILabel>().text);

			// Right-aligned, 47 puts 7 in part 0 and 4 in part 1 and hides the unused part 2. Each
			// digit's sprite is "number_3_" plus the digit.
			menuSprite.SetNumberValue(47, MenuSprite.AlignmentType.Right, false, "number_00_3");
			Assert.Equal("number_3_7", FindPart(menuSprite, "number_00_3/0").GetComponent<UISprite>().spriteName);
			Assert.Equal("number_3_4", FindPart(menuSprite, "number_00_3/1").GetComponent<UISprite>().spriteName);
			Assert.False(FindPart(menuSprite, "number_00_3/2").activeSelf);

			// When the value needs more digits than the three parts, the third part reads 9.
			menuSprite.SetNumberValue(5000, MenuSprite.AlignmentType.Right, false, "number_00_3");
			Assert.Equal("number_3_9", FindPart(menuSprite, "number_00_3/2").GetComponent<UISprite>().spriteName);
		}

		[Fact]
		public void ATapOnARegisteredButtonIsItsDecidedStatusForOneFrame()
		{
			MenuScreen screen = OpenMenu();
			MenuSprite menuSprite = screen.menuSprite;

			// The tap takes effect at once, with no frame run: the status is already Decided and
			// the callback has already run.
			Assert.True(UICamera.Tap(FindPart(menuSprite, "button_ok")));
			int tapFrame = Time.frameCount;
			Assert.Equal(MenuSprite.ButtonStatus.Decided, menuSprite.GetButtonStatus("button_ok"));
			Assert.Equal(new[] { "button_ok" }, screen.callbacks);

			RunFrames(3);
			// After three frames, decided holds only the tap's frame. The Decided state lasted one
			// frame and then went back to Normal.
			Assert.Equal(new[] { tapFrame + ":button_ok" }, screen.decided);
			Assert.Equal(MenuSprite.ButtonStatus.Normal, menuSprite.GetButtonStatus("button_ok"));
			Assert.False(menuSprite.IsButtonDecided("button_cancel"));
		}

		[Fact]
		public void ADisabledOrHiddenButtonIgnoresTheTap()
		{
			MenuScreen screen = OpenMenu();
			MenuSprite menuSprite = screen.menuSprite;

			menuSprite.DisableButton("button_ok");
			Assert.False(menuSprite.IsButtonEnabled("button_ok"));
			UICamera.Tap(FindPart(menuSprite, "button_ok"));
			menuSprite.Hide("button_cancel");
			// A hidden button refuses the tap outright. For the disabled button only the absence
			// of any decide or callback is checked.
			Assert.False(UICamera.Tap(FindPart(menuSprite, "button_cancel")));
			RunFrames(2);
			Assert.Empty(screen.decided);
			Assert.Empty(screen.callbacks);

			menuSprite.EnableButton("button_ok");
			// Hide with no name hides the whole menu, so even the re-enabled button refuses taps
			// until Show.
			menuSprite.Hide();
			Assert.False(UICamera.Tap(FindPart(menuSprite, "button_ok")));
			RunFrames(1);
			Assert.Empty(screen.decided);

			menuSprite.Show();
			Assert.True(UICamera.Tap(FindPart(menuSprite, "button_ok")));
			RunFrames(1);
			Assert.Single(screen.decided);
		}

		[Fact]
		public void MovesAndAlphaChangesTakeTheirFrames()
		{
			MenuScreen screen = OpenMenu();
			MenuSprite menuSprite = screen.menuSprite;

			// The move runs linearly over 10 frames, so x is halfway (50 of 100) after 5 and
			// exactly at the target after 10. The alpha change takes 4 frames, so it has finished
			// and reached the labels by frame 5.
			menuSprite.MovePosition(100.0f, 50.0f, 0.0f, 10, Evlelia.Mathf.InterpolationMode.Linear);
			menuSprite.MoveAlpha(0.0f, 4, Evlelia.Mathf.InterpolationMode.Sub);
			RunFrames(5);
			Assert.Equal(50.0f, menuSprite.GetPosition().x, 3);
			Assert.True(menuSprite.IsPositionMoving());
			Assert.False(menuSprite.IsAlphaMoving());
			Assert.Equal(0.0f, FindPart(menuSprite, "text_title").GetComponent<UILabel>().color.a, 3);
			RunFrames(5);
			Assert.False(menuSprite.IsPositionMoving());
			Assert.Equal(new Vector3(100.0f, 50.0f, 0.0f), menuSprite.transform.localPosition);
		}

		[Fact]
		public void FadeOutEndsAfterItsFramesAndLeavesTheScreenBlank()
		{
			WipeScreen screen = new GameObject("WipeScreen").AddComponent<WipeScreen>();
			Wipe wipe = screen.wipe;
			Assert.Equal(Wipe.PlayMode.Normal, wipe.GetPlayMode());

			// FadeOut(15) plays exactly 15 frames; the 100-frame cap only guards the loop. It ends
			// Blank with Out as the last mode, and FadeIn then returns the wipe to Normal.
			wipe.FadeOut(15);
			int frames = 0;
			while (wipe.IsPlaying() && frames < 100)
			{
				RunFrames(1);
				frames++;
			}
			Assert.Equal(15, frames);
			Assert.Equal(Wipe.PlayMode.Blank, wipe.GetPlayMode());
			Assert.Equal(Wipe.PlayMode.Out, wipe.GetLastPlayMode());

			wipe.FadeIn(5);
			Assert.True(wipe.IsPlaying());
			RunFrames(5);
			Assert.False(wipe.IsPlaying());
			Assert.Equal(Wipe.PlayMode.Normal, wipe.GetPlayMode());
		}

		[Fact]
		public void AnEffectAnimatesForItsStateLengthAndIsThenRemoved()
		{
			EffectScreen screen = new GameObject("EffectScreen").AddComponent<EffectScreen>();
			AnimationSprite effectSprite = screen.effectSprite;
			Assert.Equal(new Vector3(10.0f, 20.0f, 0.0f), effectSprite.transform.localPosition);
			Assert.Same(screen, effectSprite.GetOwner());
			RunFrames(10);
			// The hash of "Base Layer.Open" names the Open state together with its layer. The
			// effect is still in that state at frame 10.
			Assert.True(effectSprite.IsAnimating(Animator.StringToHash("Base Layer.Open")));
			RunFrames(100);
			Assert.True(screen.removed);
			// The range allows a few frames either way around the Open state's length. The removed
			// sprite then compares equal to null through Unity's destroyed-object check.
			Assert.InRange(screen.playedFrames, 55, 62);
			Assert.True(effectSprite == null);
		}

		[Fact]
		public void AMenuOpenedWithItsDataAnimatesFromTheNextFrame()
		{
			MenuScreen screen = OpenMenu();
			MenuSprite menuSprite = screen.menuSprite;
			Assert.True(menuSprite.IsAnimating());
			Assert.True(menuSprite.IsAnimating(Animator.StringToHash("Base Layer.Open")));
			RunFrames(70);
			Assert.False(menuSprite.IsAnimating());
		}

		[Fact]
		public void TheKeyboardGivesTheTypedTextCutToItsLength()
		{
			NameEntryScreen screen = new GameObject("NameEntryScreen").AddComponent<NameEntryScreen>();
			// The first frame opens the keyboard. On the second it is still open, so no name is
			// read yet.
			RunFrames(2);
			Assert.Null(screen.enteredName);
			// Type returns true because the keyboard is open. The typed text is cut to the ten
			// characters given to Open.
			Assert.True(TouchScreenKeyboard.Type("Hanako Yamada"));
			RunFrames(1);
			Assert.Equal("Hanako Yam", screen.enteredName);
		}

		[Fact]
		public void TheTouchPanelFollowsTheFingerFrameByFrame()
		{
			TouchScreen screen = new GameObject("TouchScreen").AddComponent<TouchScreen>();
			// This frame, before any touch, gives statuses[0], whose status is None; its point is
			// not checked.
			RunFrames(1);
			UnityEngine.Input.SetTouches(new[] { NewTouch(TouchPhase.Began, 100.0f, 200.0f) });
			RunFrames(1);
			UnityEngine.Input.SetTouches(new[] { NewTouch(TouchPhase.Moved, 120.0f, 200.0f) });
			RunFrames(1);
			UnityEngine.Input.SetTouches(new[] { NewTouch(TouchPhase.Ended, 120.0f, 210.0f) });
			RunFrames(1);
			// With no touch set, the status falls back to None while the point stays at the last
			// touch, 120,210.
			UnityEngine.Input.SetTouches(null);
			RunFrames(1);
			Assert.StartsWith("None ", screen.statuses[0]);
			Assert.Equal(new[] { "Began 100,200", "Moved 120,200", "Ended 120,210", "None 120,210" }, screen.statuses.GetRange(1, 4));
		}

		private static Touch NewTouch(TouchPhase phase, float x, float y)
		{
			// Only the phase and position are set; every other field keeps its default.
			Touch touch = new Touch();
			touch.phase = phase;
			touch.position = new Vector2(x, y);
			return touch;
		}
	}
}
