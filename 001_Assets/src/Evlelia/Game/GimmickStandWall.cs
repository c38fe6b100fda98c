namespace Evlelia
{
	///<summary>
	///(ja)壁の足場ギミック：動かない足場（壁）
	///</summary>
	public class GimmickStandWall : GimmickStand
	{
	}
}
