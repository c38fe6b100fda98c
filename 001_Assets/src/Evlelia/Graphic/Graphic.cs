namespace Evlelia
{
	///<summary>
	///(ja)グラフィック：スプライトとカメラの管理
	///</summary>
	public class Graphic
	{
		private static Graphic f_instance;	// (ja)インスタンス

		public static Graphic GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new Graphic();
			}
			return f_instance;
		}
	}
}
