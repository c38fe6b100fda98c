/*
 * Holds the header that every response carries: a Status code, a status parameter string and a
 * numeric error code, each kept in a wrapper.
 */
namespace Evlelia
{
	public class Header
	{
		/// <summary>
		/// ステータス
		/// </summary>
		public enum Status
		{
			None = 0,               // なし
			Success = 1,            // 成功
			Error = -1,             // エラー
			ErrorVerify = -2,       // 整合性違反

			// 以下は通知など特殊なダイアログを表示する
			Maintenance = -3,       // メンテナンス
			VersionOlder = -4,      // バージョンオーバー
			AssetVersionOlder = -5, // アセットバージョンオーバー
			ServerDown = -99,       // サーバーダウン
		}

		/// <summary>
		/// The status is stored as an int and cast back on read, so an int with no matching member
		/// comes back as an unnamed Status value.
		/// </summary>
		private CryptInt f_status = new CryptInt((int)Status.None);
		public Status status
		{
			get { return (Status)f_status.value; }
			set { f_status.value = (int)value; }
		}

		private CryptString f_status_param = new CryptString();
		public string status_param
		{
			get { return f_status_param.value; }
			set { f_status_param.value = value; }
		}

		/// <summary>
		/// error_code starts at an explicit 0.
		/// </summary>
		private CryptInt f_error_code = new CryptInt(0);
		public int error_code
		{
			get { return f_error_code.value; }
			set { f_error_code.value = value; }
		}
	}
}
