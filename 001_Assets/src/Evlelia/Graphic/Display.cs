namespace Evlelia
{
	///<summary>
	///(ja)画面：解像度と表示範囲の調整
	///</summary>
	public class Display
	{
		///<summary>(ja)画面の合わせ方</summary>
		public enum AdjustMode
		{
		}

		private static Display f_instance;	// (ja)インスタンス

		public static Display GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new Display();
			}
			return f_instance;
		}
	}
}
