namespace Evlelia
{
	///<summary>
	///(ja)リソースのパス
	///</summary>
	public static class Url
	{
		public const string MENU_PATH = Constant._MENU_PREFABS_PATH_;	// (ja)メニュープレハブのパス
	}
}
