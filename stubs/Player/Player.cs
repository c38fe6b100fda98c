// Stand-in for the Unity player: sets the engine's folders, starts the game server stand-in, builds the
// first scene's root object (SystemConfig and the root task), runs frames and a script of taps, and logs
// each task that starts and ends (and, through the server stand-in, each request it takes).
using System;
using System.Collections.Generic;
using System.IO;
using Evlelia.Stubs;
using UnityEngine;

namespace Evlelia.Player
{
	public class Player
	{
		private GameObject f_root;
		private Dictionary<Task, string> f_runningTasks = new Dictionary<Task, string>();
		private TextWriter f_out;

		public Player(TextWriter output)
		{
			// (ja)サーバーの代わりは自分のスレッドからリクエストを書くので、書くのは一度に一つ
			f_out = TextWriter.Synchronized(output);
			WebViewPlugin.output = f_out;
			GameServer.output = f_out;
		}

		public static int Main(string[] args)
		{
			string script = null;
			string responses = null;
			string data = null;
			string assets = null;
			string rootName = "Evlelia.Main";
			int frames = -1;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
				case "--script": script = args[i + 1]; break;
				case "--responses": responses = args[i + 1]; break;
				case "--frames": frames = int.Parse(args[i + 1]); break;
				case "--root": rootName = args[i + 1]; break;
				case "--data": data = args[i + 1]; break;
				case "--assets": assets = args[i + 1]; break;
				default:
					Console.Error.WriteLine("usage: Player [--script FILE] [--responses DIR] [--assets DIR] [--frames N] [--root TYPE] [--data DIR]");
					return 2;
				}
			}
			if (data == null)
			{
				data = Path.Combine(Path.GetTempPath(), "evlelia-player");
			}
			if (frames < 0)
			{
				frames = (script == null) ? 600 : 0;
			}

			EngineLoop.SetPersistentDataPath(data);
			GameServer server = GameServer.Start(responses, assets);
			Network.serverURL = server.url;
			Console.WriteLine("game server stand-in at " + server.url);
			try
			{
				Player player = new Player(Console.Out);
				if (!player.Start(rootName))
				{
					return 1;
				}
				if (script != null)
				{
					foreach (string line in System.IO.File.ReadAllLines(script))
					{
						if (EngineLoop.isQuitRequested)
						{
							break;
						}
						player.RunCommand(line.Trim());
					}
				}
				player.RunFrames(frames);
			}
			finally
			{
				server.Stop();
			}
			return 0;
		}

		///<summary>
		///The first scene's root object: SystemConfig and the root task, found by name.
		///</summary>
		public bool Start(string rootName)
		{
			Type rootType = typeof(Task).Assembly.GetType(rootName);
			if (rootType == null)
			{
				f_out.WriteLine("no root task " + rootName);
				return false;
			}
			f_root = new GameObject(rootType.Name);
			f_root.AddComponent<SystemConfig>();
			f_root.AddComponent(rootType);
			LogTasks();
			return true;
		}

		public void RunFrames(int count)
		{
			for (int i = 0; i < count && !EngineLoop.isQuitRequested; i++)
			{
				EngineLoop.RunFrame();
				LogTasks();
				if (EngineLoop.isQuitRequested)
				{
					f_out.WriteLine("[frame " + Time.frameCount + "] quit (Application.Quit)");
				}
			}
		}

		///<summary>
		///One script line: wait N, tap NAME, type TEXT, dump, touch X Y, drag X1 Y1 X2 Y2 N, key escape, slide NAME VALUE.
		///</summary>
		public void RunCommand(string line)
		{
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return;
			}
			string[] words = line.Split(new char[] { ' ' }, 2);
			string argument = (words.Length > 1) ? words[1] : string.Empty;
			switch (words[0])
			{
			case "wait":
				RunFrames(int.Parse(argument));
				break;
			case "tap":
				Tap(argument);
				break;
			case "type":
				Type(argument);
				break;
			case "dump":
				Dump();
				break;
			case "touch":
				Touch(argument.Split(' '));
				break;
			case "drag":
				Drag(argument.Split(' '));
				break;
			case "key":
				Key(argument);
				break;
			case "slide":
				Slide(argument.Split(' '));
				break;
			default:
				f_out.WriteLine("unknown command: " + line);
				break;
			}
		}

		///<summary>
		///The active objects on screen, in hierarchy order.
		///</summary>
		private static List<GameObject> GetActiveObjects()
		{
			List<GameObject> objects = new List<GameObject>();
			foreach (GameObject root in EngineLoop.GetRootObjects())
			{
				foreach (Transform child in root.GetComponentsInChildren<Transform>(false))
				{
					objects.Add(child.gameObject);
				}
			}
			return objects;
		}

		///<summary>
		///The object's name after its parent's, as a script names it.
		///</summary>
		private static string GetShortPath(GameObject target)
		{
			Transform parent = target.transform.parent;
			return (parent != null) ? parent.name + "/" + target.name : target.name;
		}

		private static bool IsButton(GameObject target)
		{
			return target.GetComponent<Collider>() != null && (target.GetComponent<UIButton>() != null || target.GetComponent<UIButtonMessage>() != null || target.GetComponent<UIEventTrigger>() != null || target.GetComponent("UIButtonListener") != null);
		}

		///<summary>
		///NGUI's press and click on the active button of that name (NAME#N: the N-th of that name that a touch can hit).
		///</summary>
		private void Tap(string name)
		{
			// (ja)NAME#N：その名前の N 番目のボタン（同じ名前のパネルが並ぶ時）
			int number = 1;
			string buttonName = name;
			int mark = name.LastIndexOf('#');
			if (mark > 0)
			{
				number = int.Parse(name.Substring(mark + 1));
				buttonName = name.Substring(0, mark);
			}
			foreach (GameObject target in GetActiveObjects())
			{
				if ((target.name == buttonName || GetShortPath(target) == buttonName) && IsButton(target) && UICamera.FindTouchTarget(target) != null && --number == 0 && UICamera.Tap(target))
				{
					f_out.WriteLine("tap " + name);
					return;
				}
			}
			f_out.WriteLine("tap: nothing on screen matches " + name);
		}

		///<summary>
		///A finger down at screen point (X, Y) (pixels of the 640x1136 screen) for one frame, then up.
		///</summary>
		private void Touch(string[] values)
		{
			Vector2 point = new Vector2(float.Parse(values[0]), float.Parse(values[1]));
			SetFinger(point, TouchPhase.Began);
			SetFinger(point, TouchPhase.Ended);
			UnityEngine.Input.SetTouches(null);
			f_out.WriteLine("touch " + values[0] + " " + values[1]);
		}

		///<summary>
		///A finger down at the first point, moved to the second over N frames, then up. Started on a menu's collider, NGUI
		///presses that object for the drag's length (OnPress(true), OnDrag each move, OnPress(false); no click).
		///</summary>
		private void Drag(string[] values)
		{
			Vector2 from = new Vector2(float.Parse(values[0]), float.Parse(values[1]));
			Vector2 to = new Vector2(float.Parse(values[2]), float.Parse(values[3]));
			int frames = Math.Max(1, int.Parse(values[4]));
			// (ja)メニューのカメラからのレイで、メニューのレイヤーの当たったものを押す（ゲームが触れたものを探すのと同じ）
			UICamera.Press(UICamera.Raycast(Graphic.GetInstance().GetMenuCamera(), from, 1 << Graphic.MENU_RENDER_TARGET), from);
			SetFinger(from, TouchPhase.Began);
			for (int i = 1; i <= frames; i++)
			{
				Vector2 point = from + (to - from) * ((float)i / frames);
				UICamera.Drag(point);
				SetFinger(point, TouchPhase.Moved);
			}
			UICamera.Release();
			SetFinger(to, TouchPhase.Ended);
			UnityEngine.Input.SetTouches(null);
			f_out.WriteLine("drag " + string.Join(" ", values));
		}

		///<summary>
		///One finger at the point in this phase, for one frame.
		///</summary>
		private void SetFinger(Vector2 point, TouchPhase phase)
		{
			UnityEngine.Touch touch = new UnityEngine.Touch();
			touch.position = point;
			touch.phase = phase;
			UnityEngine.Input.SetTouches(new UnityEngine.Touch[] { touch });
			RunFrames(1);
		}

		///<summary>
		///The slider under the active object of that name moved to VALUE (0 to 1), as NGUI's drag of its thumb sets it.
		///</summary>
		private void Slide(string[] values)
		{
			foreach (GameObject target in GetActiveObjects())
			{
				UISlider slider = (target.name == values[0] || GetShortPath(target) == values[0]) ? target.GetComponentInChildren<UISlider>() : null;
				if (slider != null)
				{
					slider.value = float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
					RunFrames(1);
					f_out.WriteLine("slide " + string.Join(" ", values));
					return;
				}
			}
			f_out.WriteLine("slide: no slider on screen matches " + values[0]);
		}

		///<summary>
		///A key: escape is Android's back key.
		///</summary>
		private void Key(string name)
		{
			if (name != "escape")
			{
				f_out.WriteLine("key: unknown key " + name);
				return;
			}
			UnityEngine.Input.PressKey(KeyCode.Escape);
			RunFrames(1);
			f_out.WriteLine("key " + name);
		}

		///<summary>
		///Text into the open keyboard.
		///</summary>
		private void Type(string text)
		{
			f_out.WriteLine(TouchScreenKeyboard.Type(text) ? "type " + text : "type: no keyboard is open");
		}

		///<summary>
		///Each active object that has a label or is a button, with the label's text.
		///</summary>
		private void Dump()
		{
			int count = 0;
			foreach (GameObject target in GetActiveObjects())
			{
				UILabel label = target.GetComponent<UILabel>();
				bool button = IsButton(target);
				if (label != null || button)
				{
					f_out.WriteLine("  " + (button ? "[button] " : string.Empty) + GetShortPath(target) + ((label != null) ? " \"" + label.text + "\"" : string.Empty));
					count++;
				}
			}
			if (count == 0)
			{
				f_out.WriteLine("dump: nothing on screen");
			}
		}

		///<summary>
		///Logs the tasks that started or ended since the last call.
		///</summary>
		private void LogTasks()
		{
			List<Task> ended = new List<Task>();
			foreach (KeyValuePair<Task, string> running in f_runningTasks)
			{
				if (running.Key == null)
				{
					ended.Add(running.Key);
					f_out.WriteLine("[frame " + Time.frameCount + "] end " + running.Value + " (exit " + running.Key.GetExitCode() + ")");
				}
			}
			foreach (Task task in ended)
			{
				f_runningTasks.Remove(task);
			}
			if (f_root == null)
			{
				return;
			}
			foreach (Task task in f_root.GetComponentsInChildren<Task>(true))
			{
				if (!f_runningTasks.ContainsKey(task))
				{
					f_runningTasks.Add(task, task.GetType().Name);
					f_out.WriteLine("[frame " + Time.frameCount + "] start " + task.GetType().Name);
				}
			}
		}
	}
}
