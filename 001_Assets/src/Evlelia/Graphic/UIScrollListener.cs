namespace Evlelia
{
	///<summary>
	///(ja)スクロールの項目のリスナー：NGUI の押す・離すを受けて、押されているかを記録する
	///</summary>
	public class UIScrollListener : Object
	{
		private bool f_pressed;		// (ja)押されている

		///<summary>
		///(ja)NGUI から送られる：押した・離した
		///</summary>
		private void OnPress(bool pressed)
		{
			f_pressed = pressed && enabled;
		}

		public bool IsPressed()
		{
			return f_pressed;
		}
	}
}
