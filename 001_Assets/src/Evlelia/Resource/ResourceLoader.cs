namespace Evlelia
{
	///<summary>
	///(ja)リソースローダー：アセットの順次読み込み
	///</summary>
	public class ResourceLoader
	{
		private static ResourceLoader f_instance;	// (ja)インスタンス

		public static ResourceLoader GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new ResourceLoader();
			}
			return f_instance;
		}
	}
}
