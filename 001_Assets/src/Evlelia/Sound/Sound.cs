namespace Evlelia
{
	///<summary>
	///(ja)サウンド：効果音・ストリーム・ボイス
	///</summary>
	public class Sound
	{
		private static Sound f_instance;	// (ja)インスタンス

		public static Sound GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new Sound();
			}
			return f_instance;
		}
	}
}
