using System.IO;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The save file through SaveData as the game writes and reads it: checksum kept, a damaged file refused.
	[Collection("engine")]
	public class SaveDataTests : System.IDisposable
	{
		private readonly string f_folder = Path.Combine(Path.GetTempPath(), "evlelia-save-" + System.Guid.NewGuid().ToString("N"));

		public SaveDataTests()
		{
			EngineLoop.Reset();
			EngineLoop.SetPersistentDataPath(f_folder);
		}

		public void Dispose()
		{
			EngineLoop.Reset();
		}

		[Fact]
		public void SavedLogLoadsBackAndADamagedFileIsRefused()
		{
			AssetBundleDownloadLogSaveData saveData = AssetBundleDownloadLogSaveData.CreateInstance();
			saveData.Init();
			saveData.AddFileInfo("stage_01", "a1b2");
			saveData.AddFileInfo("chara_07", "c3d4");
			Assert.True(saveData.Save());

			saveData.DeleteFileInfoAll();
			Assert.True(saveData.Load());
			Assert.Equal(2, saveData.GetFileInfos().Count);
			Assert.Equal("chara_07", saveData.GetFileInfos()[1].name);
			Assert.Equal("c3d4", saveData.GetFileInfos()[1].hashCode);

			string path = Path.Combine(f_folder, Evlelia.File.DOCUMENT_DIRECTORY_NAME, "GoldAolnWod.bin");
			byte[] bytes = System.IO.File.ReadAllBytes(path);
			bytes[9] ^= 0x20;
			System.IO.File.WriteAllBytes(path, bytes);
			saveData.DeleteFileInfoAll();
			Assert.False(saveData.Load());
		}
	}
}
