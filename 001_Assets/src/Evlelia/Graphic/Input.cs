namespace Evlelia
{
	///<summary>
	///(ja)入力：タッチとキー
	///</summary>
	public class Input
	{
		private static Input f_instance;	// (ja)インスタンス

		public static Input GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new Input();
			}
			return f_instance;
		}
	}
}
