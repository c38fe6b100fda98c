/*
 * Gives the close and close-finished phases extra names, mapped onto PHASE_CLOSE and PHASE_WAIT.
 */
namespace Evlelia
{
	///<summary>
	///(ja)ギミック：スイッチや落下物などのファイルが呼ぶフェーズ名（閉じる・閉じ終わり）
	///</summary>
	public abstract partial class GimmickObject
	{
		protected const int PHASE_CLOSED = PHASE_CLOSE;			// (ja)閉じる
		protected const int PHASE_CLOSED_END = PHASE_WAIT;		// (ja)閉じ終わり（待機）
	}
}
