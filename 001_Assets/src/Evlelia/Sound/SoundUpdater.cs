using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)サウンドの毎フレーム更新（Soundが音源のオブジェクトと一緒に作る）：フェードを進める
	///(ja)音は Time.timeScale に関係なく進むので、スケールしない経過時間を使う
	///</summary>
	public class SoundUpdater : MonoBehaviour
	{
		private void Update()
		{
			Sound.GetInstance().Update(Time.unscaledDeltaTime);
		}
	}
}
