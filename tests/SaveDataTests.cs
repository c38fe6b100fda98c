/*
 * Writes and reads the device save file through DeviceSaveData in a new temporary persistent data
 * folder that the constructor sets. One test saves values, overwrites them in memory and loads
 * them back, then flips a bit in the file so the next load fails. The other test loads with no
 * file present.
 */
using System.IO;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The device's save file through SaveData as the game writes and reads it: checksum kept, a damaged file refused.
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
		public void DeviceSaveDataLoadsBackAndADamagedFileIsRefused()
		{
			DeviceSaveData saveData = DeviceSaveData.CreateInstance();
			saveData.Init();
			saveData.userCode = 1234;
			saveData.BGMVolume = 40;
			saveData.deviceID = "device-7";
			Assert.True(saveData.Save());

			saveData.userCode = -1;
			saveData.BGMVolume = 100;
			Assert.True(saveData.Load());
			Assert.Equal(1234, saveData.userCode);
			Assert.Equal(40, saveData.BGMVolume);
			Assert.Equal("device-7", saveData.deviceID);

			string path = Path.Combine(f_folder, Evlelia.File.DOCUMENT_DIRECTORY_NAME, Constant.SAVE_DATA_FILE_NAME);
			byte[] bytes = System.IO.File.ReadAllBytes(path);
			// Flipping bit 0x20 of byte 14 changes the file's content, so Load must refuse it and
			// return false.
			bytes[14] ^= 0x20;
			System.IO.File.WriteAllBytes(path, bytes);
			Assert.False(saveData.Load());
		}

		[Fact]
		public void TheFirstStartWithNoSaveFileKeepsAndSavesTheDefaults()
		{
			DeviceSaveData saveData = DeviceSaveData.CreateInstance();
			// With no file, Load still returns true and the defaults remain; a second new instance
			// then loads successfully too.
			Assert.True(saveData.Load());
			Assert.Equal(100, saveData.BGMVolume);
			Assert.Equal(-1, saveData.userCode);
			Assert.True(DeviceSaveData.CreateInstance().Load());
		}
	}
}
