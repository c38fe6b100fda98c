namespace Evlelia
{
	///<summary>
	///(ja)エリアの ID（特別な演出をするエリア）
	///</summary>
	public static class AreaCId
	{
		public const int Coliseum = 0;		// (ja)コロシアム（水に浸かるエリア）：このゲームのエリアには無い
	}
}
