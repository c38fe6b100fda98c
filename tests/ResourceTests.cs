/*
 * Drives the resource loader one frame at a time with EngineLoop.RunFrame, without running the
 * whole game. LoadingScreen and LoaderTask are screens that start a load on their first frame.
 * ResourceTests builds a Main object whose SystemConfig sets the loader settings each test varies.
 * The tests then check the busy frames, the progress events, the sheets read back through SheetEx
 * against the shipped .tsv files, and prefabs built from layout text files. The constructor and
 * Dispose reset the engine, and Dispose also unloads every sheet, so each test starts with nothing
 * loaded.
 */
using System.Collections.Generic;
using System.IO;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// A screen that loads files through the resource loader as the game's screens do, and records the progress events.
	public class LoadingScreen : Task
	{
		public string[] fileNames;
		public ResourceLoader.ProgressMode progressMode = ResourceLoader.ProgressMode.Manual;
		public List<string> events = new List<string>();
		public List<int> progresses = new List<int>();
		/// <summary>
		/// Counts the frames after the first one on which the loader was still busy.
		/// </summary>
		public int loadingFrames;
		/// <summary>
		/// Set on the first frame the loader is idle, so the completion steps run once.
		/// </summary>
		public bool loaded;

		public override void OnUpdate()
		{
			// Phase time 0 is the screen's first frame; the callbacks, mode and progress type are
			// set before LoadRsBinary so that the first progress events reach this screen.
			if (GetPhaseTime() == 0)
			{
				resourceLoader.SetEvent(OnProgressOpen, OnProgressUpdate, OnProgressClose, null, null, null);
				resourceLoader.SetProgressMode(progressMode);
				resourceLoader.SetProgressType(1);
				if (progressMode == ResourceLoader.ProgressMode.Manual)
				{
					// In Manual mode the screen opens the progress itself; in Auto mode the loader
					// decides when to open it.
					resourceLoader.OpenProgress();
				}
				resourceLoader.LoadRsBinary(fileNames);
			}
			else if (!loaded)
			{
				// Every busy frame returns early, so loaded is set on the first frame that
				// IsLoading is false.
				if (resourceLoader.IsLoading())
				{
					loadingFrames++;
					return;
				}
				loaded = true;
				events.Add("loaded");
				if (progressMode == ResourceLoader.ProgressMode.Manual)
				{
					// Closing only after the loaded event gives the event order open, loaded,
					// close.
					resourceLoader.CloseProgress();
				}
			}
		}

		public void OnProgressOpen(int progressType)
		{
			events.Add("open " + progressType);
		}

		public void OnProgressUpdate(int progressType, int progress)
		{
			progresses.Add(progress);
		}

		public void OnProgressClose(int progressType)
		{
			events.Add("close " + progressType);
		}
	}

	[Collection("engine")]
	public class ResourceTests : System.IDisposable
	{
		/// <summary>
		/// The seven sheets that every test loads and that Dispose unloads.
		/// </summary>
		private static readonly string[] SheetNames =
		{
			"Excels/data/area_info",
			"Excels/data/stage_info",
			"Excels/data/target_info",
			"Excels/data/item_info",
			"Excels/data/character_info",
			"Excels/data/player_exp_info",
			"Excels/text/text_system",
		};

		public ResourceTests()
		{
			EngineLoop.Reset();
		}

		public void Dispose()
		{
			foreach (string name in SheetNames)
			{
				Resource.GetInstance().UnloadRsBinary(name);
			}
			EngineLoop.Reset();
		}

		/// <summary>
		/// The SystemConfig on Main supplies the loader's limit on parallel files and its progress
		/// display and hide times; the screen is added to the same object.
		/// </summary>
		private static LoadingScreen StartScreen(int parallelFiles, int displayedTime, int delayHideTime)
		{
			GameObject root = new GameObject("Main");
			SystemConfig systemConfig = root.AddComponent<SystemConfig>();
			systemConfig.numOfResourceLoaderParallelReadingFiles = parallelFiles;
			systemConfig.resourceLoaderProgressDisplayedTime = displayedTime;
			systemConfig.resourceLoaderProgressDelayHideTime = delayHideTime;
			return root.AddComponent<LoadingScreen>();
		}

		[Fact]
		public void LoaderReadsAQueueLongerThanItsParallelLimitAndReportsTheProgress()
		{
			LoadingScreen screen = StartScreen(2, 10, 10);
			screen.fileNames = SheetNames;

			for (int i = 0; i < 10; i++)
			{
				EngineLoop.RunFrame();
			}

			// (ja) 7ファイルを2ファイルずつ：4フレームかけて読み、開いたプログレスに毎フレーム進み具合が届く
			Assert.True(screen.loaded);
			// Seven sheets read two at a time take four reads (2, 2, 2, 1), so the loader is busy
			// on four frames after the first.
			Assert.Equal(4, screen.loadingFrames);
			Assert.Equal(new List<string> { "open 1", "loaded", "close 1" }, screen.events);
			// Progress is the whole percent of files done, with the fraction cut off: 2/7 gives
			// 28, 4/7 gives 57, 6/7 gives 85 and 7/7 gives 100.
			Assert.Equal(new List<int> { 28, 57, 85, 100 }, screen.progresses);
			foreach (string name in SheetNames)
			{
				Assert.NotNull(Resource.GetInstance().GetRsBinary(name));
				Assert.NotEmpty(Resource.GetInstance().GetRsBinary(name).GetBuffer());
			}

			Resource.GetInstance().UnloadRsBinary(SheetNames[0]);
			// Unloading removes the sheet, so GetRsBinary now returns null.
			Assert.Null(Resource.GetInstance().GetRsBinary(SheetNames[0]));
		}

		[Fact]
		public void LoaderInAutoModeOpensTheProgressWhenLoadingLastsAndClosesItAfterwards()
		{
			// One file at a time makes loading last seven busy frames, long enough for Auto mode
			// to open the progress.
			LoadingScreen screen = StartScreen(1, 3, 2);
			screen.progressMode = ResourceLoader.ProgressMode.Auto;
			screen.fileNames = SheetNames;

			for (int i = 0; i < 15; i++)
			{
				EngineLoop.RunFrame();
			}

			Assert.True(screen.loaded);
			Assert.Equal(7, screen.loadingFrames);
			Assert.Equal(new List<string> { "open 1", "loaded", "close 1" }, screen.events);
			Assert.Equal(100, screen.progresses[screen.progresses.Count - 1]);
			for (int i = 1; i < screen.progresses.Count; i++)
			{
				// Progress must never go back, whatever the Auto timing does.
				Assert.True(screen.progresses[i - 1] <= screen.progresses[i]);
			}
		}

		///(ja) 出荷したテキスト形式のシート（見出し行のあと、1行1行、セルはタブ区切り）
		private static List<string[]> ReadShippedSheet(string name, out int numOfColumns)
		{
			string fileName = Path.Combine(Resources.rootPath, name + ".tsv");
			string[] lines = System.IO.File.ReadAllLines(fileName);
			// The header line sets the column count, and blank lines are skipped, so the list
			// indexes line up with the sheet's rows.
			numOfColumns = lines[0].Split('\t').Length;
			List<string[]> rows = new List<string[]>();
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].Length > 0)
				{
					rows.Add(lines[i].Split('\t'));
				}
			}
			return rows;
		}

		[Fact]
		public void ShippedSheetReadsBackThroughSheetExWithTheValuesOfItsCells()
		{
			LoadingScreen screen = StartScreen(3, 10, 10);
			screen.fileNames = SheetNames;
			for (int i = 0; i < 6; i++)
			{
				EngineLoop.RunFrame();
			}
			Assert.True(screen.loaded);

			foreach (string name in new string[] { "Excels/data/character_info", "Excels/data/stage_info", "Excels/text/text_system" })
			{
				int numOfColumns;
				List<string[]> rows = ReadShippedSheet(name, out numOfColumns);
				SheetEx sheet = new SheetEx();
				Assert.True(sheet.SetData(name));
				Assert.Equal(numOfColumns, sheet.GetMaxOfColumns());
				Assert.Equal(rows.Count, sheet.GetMaxOfRows());
				for (int row = 0; row < rows.Count; row++)
				{
					for (int column = 0; column < numOfColumns; column++)
					{
						// A row with fewer tabs than the header is padded with empty cells, which
						// SheetEx returns as empty strings.
						string cell = (column < rows[row].Length) ? rows[row][column] : string.Empty;
						Assert.Equal(cell, sheet.GetString(column, row));
						int number;
						// GetInteger is checked only for cells that parse as integers; other cells
						// follow the defaults checked below.
						if (int.TryParse(cell, out number))
						{
							Assert.Equal(number, sheet.GetInteger(column, row));
						}
					}
				}
			}

			// (ja) 数でないセル・空のセルは SheetEx の既定値（整数 -1、小数 0）
			SheetEx characters = new SheetEx();
			Assert.True(characters.SetData("Excels/data/character_info"));
			Assert.Equal(10001101, characters.GetInteger(0, 0));
			// Column 3 of row 0 holds text, so GetInteger gives -1 and GetFloat gives 0; column 30
			// is empty, and column 52 reads as 60.
			Assert.Equal("each_10001101", characters.GetString(3, 0));
			Assert.Equal(-1, characters.GetInteger(3, 0));
			Assert.Equal(0.0f, characters.GetFloat(3, 0));
			Assert.Equal(string.Empty, characters.GetString(30, 0));
			Assert.Equal(-1, characters.GetInteger(30, 0));
			Assert.Equal(60.0f, characters.GetFloat(52, 0));
		}

		[Fact]
		public void PrefabIsBuiltFromItsLayoutAndAPrefabWithoutOneIsABlankPlaceholder()
		{
			// A new temporary root holds the one layout file; Resources.rootPath points to it
			// until the finally block restores the old root and deletes the folder.
			string root = Path.Combine(Path.GetTempPath(), "evlelia-resources-" + System.Guid.NewGuid().ToString("N"));
			string oldRoot = Resources.rootPath;
			Directory.CreateDirectory(Path.Combine(root, "MenuPrefabs", "common"));
			// Each layout line gives a slash-separated path and the components to add, and "="
			// sets a label's text; the C# "\\n" writes a literal backslash-n, which comes back as
			// a real newline in the check below.
			System.IO.File.WriteAllLines(Path.Combine(root, "MenuPrefabs", "common", "ui_dialog_layout.prefab.txt"), new string[]
			{
				"# a dialog with a message and an OK button",
				"ui_dialog_layout UIPanel",
				"ui_dialog_layout/window/text_1 UILabel=Hello, ninja\\nacademy",
				"ui_dialog_layout/window/button_ok UIButton BoxCollider",
			});
			Resources.rootPath = root;
			try
			{
				LoaderTask task = new GameObject("Main").AddComponent<LoaderTask>();
				// The second prefab has no layout file, so it loads as an empty object with that
				// name.
				task.prefabNames = new string[] { "MenuPrefabs/common/ui_dialog_layout", "MenuPrefabs/common/plane_sprite" };
				for (int i = 0; i < 3; i++)
				{
					EngineLoop.RunFrame();
				}

				RsPrefab dialog = Resource.GetInstance().GetRsPrefab("MenuPrefabs/common/ui_dialog_layout");
				Assert.NotNull(dialog);
				GameObject prefab = dialog.GetGameObject();
				Assert.Equal("ui_dialog_layout", prefab.name);
				// The prefab itself stays inactive in the scene.
				Assert.False(prefab.activeInHierarchy);
				Assert.NotNull(prefab.GetComponent<UIPanel>());

				GameObject instance = UnityEngine.Object.Instantiate(prefab);
				Transform window = instance.transform.Find("window");
				Assert.Equal("Hello, ninja\nacademy", window.Find("text_1").GetComponent<UILabel>().text);
				Assert.NotNull(window.Find("button_ok").GetComponent<UIButton>());
				Assert.NotNull(window.Find("button_ok").GetComponent<BoxCollider>());

				RsPrefab blank = Resource.GetInstance().GetRsPrefab("MenuPrefabs/common/plane_sprite");
				Assert.Equal("plane_sprite", blank.GetGameObject().name);
				Assert.Equal(0, blank.GetGameObject().transform.childCount);

				// Each prefab is unloaded with the task that loaded it.
				Resource.GetInstance().UnloadRsPrefab("MenuPrefabs/common/ui_dialog_layout", task);
				Resource.GetInstance().UnloadRsPrefab("MenuPrefabs/common/plane_sprite", task);
				Assert.False(Resource.GetInstance().ExistsRsPrefab("MenuPrefabs/common/ui_dialog_layout"));
			}
			finally
			{
				Resources.rootPath = oldRoot;
				Directory.Delete(root, true);
			}
		}
	}

	/// A screen that loads its menu prefabs at its start.
	public class LoaderTask : Task
	{
		public string[] prefabNames;

		public override void OnUpdate()
		{
			if (GetPhaseTime() == 0)
			{
				// This runs only on the first frame, and the task is passed along with the prefab
				// names.
				resourceLoader.LoadRsPrefab(prefabNames, this);
			}
		}
	}
}
