using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)NGUI のボタンのクリックを、コールバック先（メニュー）の OnButtonDecided(GameObject) に届ける（このボタンの GameObject を渡す）
	///</summary>
	public class NGUIButtonEvent : Object
	{
		private GameObject f_callbackObject = null;	// (ja)コールバック先

		public void SetCallbackObject(GameObject callbackObject)
		{
			f_callbackObject = callbackObject;
		}

		///<summary>(ja)NGUI のクリック</summary>
		private void OnClick()
		{
			if (f_callbackObject != null)
			{
				f_callbackObject.SendMessage("OnButtonDecided", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
