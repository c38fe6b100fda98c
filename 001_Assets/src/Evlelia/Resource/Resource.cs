namespace Evlelia
{
	///<summary>
	///(ja)リソース：読み込んだアセットの管理
	///</summary>
	public class Resource
	{
		private static Resource f_instance;	// (ja)インスタンス

		public static Resource GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new Resource();
			}
			return f_instance;
		}
	}
}
