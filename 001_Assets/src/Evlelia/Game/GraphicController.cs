namespace Evlelia
{
	///<summary>
	///(ja)描画の制御：描画先（Unity のレイヤー）の名前
	///</summary>
	public class GraphicController
	{
		public enum eRenderTarget
		{
			WORLDCAMERA = Define.RenderTarget.GAME_OBJECT_ATTACK,	// (ja)ゲーム（ステージのカメラ）
		}
	}
}
