namespace Evlelia
{
	/// <summary>
	/// 暗号化された値の保持者（CryptArray が要素を読み書きするため）.
	/// </summary>
	public interface ICrypt<T>
	{
		T value { get; set; }
	}
}
