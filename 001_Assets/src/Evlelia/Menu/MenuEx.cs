namespace Evlelia
{
	///<summary>
	///(ja)サーバーと通信するメニュー：ConnectEvent で API を送り、結果を OnConnectEventBegin / OnConnectEventEnded / OnConnectEventErrored で受ける
	///</summary>
	public class MenuEx : Menu
	{
		///<summary>(ja)通信を始めた時に呼ばれる</summary>
		protected virtual void OnConnectEventBegin(Network.ApiType apiType, Api.Base apiBase) { }

		///<summary>(ja)通信が成功して終わった時に呼ばれる</summary>
		protected virtual void OnConnectEventEnded(Network.ApiType apiType, Api.Base apiBase) { }

		///<summary>(ja)通信がエラーで終わった時に呼ばれる（エラーダイアログが閉じた後）</summary>
		protected virtual void OnConnectEventErrored(Network.ApiType apiType, Api.Base apiBase) { }

		///<summary>(ja)チュートリアルのページが終わった時に呼ばれる（チュートリアルはこの版に無いので、まだ呼ばれない）</summary>
		protected virtual void OnTutorialPageEnded(int tutorialID, int phaseNo) { }

		///<summary>(ja)チュートリアルの保存の通信が終わった時に呼ばれる（チュートリアルはこの版に無いので、まだ呼ばれない）</summary>
		protected virtual void OnTutorialSaveConnectEnded(int tutorialID) { }

		///<summary>
		///(ja)API をサーバーへ送る（通信はひとつずつ順番に）. 結果はこのメニューに通知される（終わる前に終了したメニューには通知しない）
		///</summary>
		public void ConnectEvent(Api.Base api)
		{
			Network.SetEvent(ConnectBegin, ConnectEnded, ConnectErrored);
			Network.RequestToServer(api);
			Network.SetEvent(null, null, null);
		}

		private void ConnectBegin(Network.ApiType apiType, Api.Base apiBase)
		{
			if (this != null && !IsExited())
			{
				OnConnectEventBegin(apiType, apiBase);
			}
		}

		private void ConnectEnded(Network.ApiType apiType, Api.Base apiBase)
		{
			if (this != null && !IsExited())
			{
				OnConnectEventEnded(apiType, apiBase);
			}
		}

		private void ConnectErrored(Network.ApiType apiType, Api.Base apiBase)
		{
			if (this != null && !IsExited())
			{
				OnConnectEventErrored(apiType, apiBase);
			}
		}
	}
}
