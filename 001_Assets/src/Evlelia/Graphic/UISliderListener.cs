/*
 * Detects slider moves by comparing the UISlider's current value with the value saved at the end
 * of the previous frame. The saved value is refreshed in OnLateUpdate, so a change reads true only
 * during the frame it happened.
 */
namespace Evlelia
{
	///<summary>
	///(ja)スライダーのリスナー：スライダーの値が前のフレームから変わったかを記録する
	///</summary>
	public class UISliderListener : Object
	{
		private UISlider f_slider;		// (ja)スライダー
		private float f_lastValue;		// (ja)前のフレームの値

		public override void OnAwake()
		{
			f_slider = GetComponent(typeof(UISlider)) as UISlider;
			if (f_slider != null)
			{
				f_lastValue = f_slider.value;
			}
		}

		public override void OnLateUpdate()
		{
			if (f_slider != null)
			{
				f_lastValue = f_slider.value;
			}
		}

		///<summary>
		///(ja)値が前のフレームから変わったか
		///</summary>
		public bool IsVolumeChanged()
		{
			return f_slider != null && f_slider.value != f_lastValue;
		}
	}
}
