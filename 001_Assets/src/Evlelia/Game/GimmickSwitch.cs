namespace Evlelia
{
	///<summary>
	///(ja)スイッチギミック：プレイヤーが触れると、設定されたギミックを作動させる
	///</summary>
	public abstract class GimmickSwitch : GimmickObject
	{
		///<summary>
		///(ja)作動させるギミックを設定する
		///</summary>
		public abstract void SetActivateGimmick(GimmickObject gimmickObject);
	}
}
