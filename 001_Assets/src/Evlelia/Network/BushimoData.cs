/*
 * Keeps login state for a bushimo ID. SetBushimoID and UpdateBushimoID end the connecting state
 * and, given a non-empty ID, mark the login and store the ID. ResetLogin clears all three values,
 * while CancelConnect clears only the connecting flag.
 */
using UnityEngine;

namespace Evlelia {
	public class BushimoData : Task {
		CryptBool		f_login = new CryptBool( false );		// ログインに成功し、bushimoIDの取得に成功した状態かどうか
		CryptBool		f_connecting = new CryptBool( false );	// ログインが通信中かどうか
		CryptString		f_bushimoID = default( CryptString );	// データベースにアクセスする「武士もキーID」

		public BushimoData() {
		}

		public override void OnAwake() {
			SetName( "BushimoData" );
		}

		public string GetBushimoID() {
			return f_bushimoID.value;
		}

		// ログイン中であればtrue
		public bool IsLogin() {
			return f_login.value;
		}

		public void Connect() {
		}

		// Bushimo情報を取得中ならば true
		public bool IsConnecting() {
			return f_connecting.value;
		}

		// 取得したbusimoIDを入力する
		public void SetBushimoID( string bushimoID ) {
			this.DebugPrint("____________set: " + bushimoID );
			f_connecting.value = false;
			// A null or empty ID still clears the connecting flag but keeps any earlier login and
			// ID, so an empty result does not log the user out.
			if ( !string.IsNullOrEmpty( bushimoID ) ) {
				f_login.value = true;
				f_bushimoID.value = bushimoID;
			}
		}

		// 取得したbusimoIDを入力する
		public void UpdateBushimoID( string bushimoID ) {
			this.DebugPrint("____________update: " + bushimoID );
			f_connecting.value = false;
			if ( !string.IsNullOrEmpty( bushimoID ) ) {
				f_login.value = true;
				f_bushimoID.value = bushimoID;
			}
		}

		// ログイン状態をリセットする
		public void ResetLogin() {
			this.DebugPrint("____________resetlogin" );
			f_connecting.value = false;
			f_login.value = false;
			// After a reset, GetBushimoID returns an empty string instead of the old ID.
			f_bushimoID.value = string.Empty;
		}

		// Bushiomo情報の取得を中断する
		public void CancelConnect() {
			this.DebugPrint("____________cancel" );
			// Login state and ID are kept, and only the connecting flag drops.
			f_connecting.value = false;
		}
	}
}
