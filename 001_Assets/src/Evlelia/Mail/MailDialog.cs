using System.Collections;

namespace Evlelia
{
	/// <summary>
	/// メールダイアログ
	/// </summary>
	public class MailDialog : Menu
	{
		/// <summary>
		/// 終了コード
		/// </summary>
		public const int EXIT_CODE_BACK = 0; // 戻るボタン
		public const int EXIT_CODE_RECEPTION = 1; // 受け取りボタン

		/// <summary>
		/// メニューセットインデックス
		/// </summary>
		private const int MENU_POP = 0;
		private const int MENU_NUM = 1;

		/// <summary>
		/// バックキーグループ
		/// </summary>
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.B;

		/// <summary>
		/// メニューファイル名
		/// </summary>	
		public static readonly string[] MenuNames = new string[]
			{
				"MenuPrefabs/mail/popup_mail_detail", 			// メールポップアップ
			};
		/// <summary>
		/// メールの情報
		/// </summary>
		private Mail.GetMailInfo f_getMailInfo = null;

				
		/// <summary>
		/// 準備
		/// </summary>
		protected override void OnReady()
		{
			SetBackKeyGroup(BACK_KEY_GROUP);
			// The back key stays off from here until OnOpened, so a back press while loading or
			// opening cannot end the dialog early.
			DisableBackKey(BACK_KEY_GROUP);
			SetName("MailDialog");
		}

		/// <summary>
		/// ロード
		/// </summary>
		protected override void OnLoaded(int groupNo)
		{
			// Init hides the title and body texts, and SetMailInfoInPrefab shows them again after
			// filling them, so it must run after Init.
			Init();

			//プレハブに情報を設定
			this.SetMailInfoInPrefab();
			//メニューを開く
			Open(MENU_POP);
			//ベースメニューを表示
			ShowBase();
		}

		/// <summary>
		/// オープン
		/// </summary>
		protected override void OnOpened(int groupNo)
		{
			//ボタンを有効化
			EnableButton();
			//バックキーを有効にする
			EnableBackKey(BACK_KEY_GROUP);
			//スクロールの有効化
			EnableScroll(MENU_POP, "scroll_view");
		}

		/// <summary>
		/// 最後に閉じた時の処理
		/// </summary>
		protected override void OnLastClosed()
		{
			// EndProcessing sets f_exitCode before Close, so the code reported here comes from the
			// button or back key that closed the dialog.
			Exit(f_exitCode);
		}

		/// <summary>
		/// ボタン決定時の処理
		/// </summary>
		/// <param name='buttonName'>
		/// 名前
		/// </param>
		/// <param name='spriteIndex'>
		/// インデックス
		/// </param>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Only sprite index 0 is handled. Other indices and unknown button names do nothing.
			switch(spriteIndex)
			{
			case 0:
				//ボタンによって処理を変更
				switch(buttonName)
				{
					//受け取りボタン
				case "button_reception":
					EndProcessing(EXIT_CODE_RECEPTION);
					break;

					//戻るボタン 
				case "button_close":
					EndProcessing(EXIT_CODE_BACK);
					break;
				}
				break;
			}
		}

		/// <summary>
		/// バックキー時の処理
		/// </summary>
		protected override void OnBackKey()
		{
			//戻る音鳴らす
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			EndProcessing(EXIT_CODE_BACK);
		}		

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
			//メニューデータを設定
			SetData(MenuNames);

			//深度を設定
			int depth = 356;
			
			//ポップアップ背景
			SetDepth(depth);
			//プレハブのトランスフォーム
			SetDepth(depth + 1,"transform");
			
			// ボックス
			SetDepth(depth + 2,"button_reception");
			// All these children share depth 358, above the transform at 357 and the background at
			// 356.
			SetDepth(depth + 2,"button_close");
			SetDepth(depth + 2,"scroll_view");
			SetDepth(depth + 2,"text");
			
			// 非表示
			Hide(MENU_POP,"text_mail_title");			// タイトル
			Hide(MENU_POP,"text_mail_main");			// 本文

			//ボタン音を設定
			SetButtonSound("button_close",MenuSprite.ButtonStatus.Decided,Constant.SE_CANCEL);
		}
		

		/// <summary>
		/// パラメータの初期化
		/// </summary>
		/// <param name='getMailInfo'>
		/// Get mail info.
		/// </param>
		public void InitParam(Mail.GetMailInfo getMailInfo)
		{
			//メールの情報を入れる
			f_getMailInfo = getMailInfo;

			//ロードを開始
			Load();
		}

		/// <summary>
		/// プレハブ内のメールととメール情報を表示する
		/// </summary>
		private void SetMailInfoInPrefab()
		{
			// 表示
			Show(MENU_POP,"mark"); // スタイル
			Show(MENU_POP,"text_mail_title"); // タイトル
			Show(MENU_POP,"text_mail_main"); // 本文
			
			// タイトル
			SetText(f_getMailInfo.title,MENU_POP,"text_mail_title");
			// 本文
			SetText(f_getMailInfo.detail,MENU_POP,"text_mail_main");

			// 見えない状態に設定
			Hide(MENU_POP,"icon");

			// アイコンのテクスチャが読み込めるまで待つ
			StartCoroutine("SetIconTexture");
		}
		

		/// <summary>
		/// 終了処理
		/// </summary>
		/// <param name="exitCode">戻り値</param>
		private void EndProcessing(int exitCode)
		{
			//ベースメニューを非表示
			HideBase();
			
			//終了コードを記録
			f_exitCode = exitCode;
			
			// ボタンを無効化
			DisableButton();

			//バックキーを無効にする
			DisableBackKey(BACK_KEY_GROUP);

			//スクロールの無効化
			DisableScroll(MENU_POP, "scroll_view");
			
			//メニューを閉じる
			Close(MENU_POP);

			// コルーチン止める
			StopCoroutine("SetIconTexture");
		}

		/// <summary>
		/// バックボタン押された場合ロック出来る形に
		/// </summary>
		public void DecedeBackButton()
		{
			// This lets a caller close the dialog from outside with the same effect as the close
			// button.
			EndProcessing(EXIT_CODE_BACK);
		}

		/// <summary>
		/// アイコンのテクスチャーを指定した画像に置き換えて
		/// テクスチャーのロードが完了するまでコルーチン
		/// </summary>
		/// <returns>The ico texture.</returns>
		IEnumerator SetIconTexture()
		{
			// This stays empty for attachment types not listed below, or when the item is not
			// found. The wait is then skipped.
			string changeSpriteName = string.Empty;

			switch (f_getMailInfo.type)
			{
				case Mail.ATTACH_TYPE_GOLD:
					changeSpriteName = Data.GetRewardIconInfo((int)Define.RewardType.Gold).mailPath;
					break;

				case Mail.ATTACH_TYPE_CHARA:
				changeSpriteName = Data.GetRewardIconInfo((int)Define.RewardType.Character).mailPath;
						break;

				case Mail.ATTACH_TYPE_COIN:
				changeSpriteName = Data.GetRewardIconInfo((int)Define.RewardType.Coin).mailPath;
					break;
				case Mail.ATTACH_TYPE_ITEM:
					//アイテムintが呼ばれた時
					ItemInfo _itemInfo = Data.GetItemInfo (f_getMailInfo.iconID);
					if(_itemInfo != null)
					{
						changeSpriteName = _itemInfo.iconFilePath;
					}
					break;

				case Mail.ATTACH_TYPE_STAMINA:
				changeSpriteName = Data.GetRewardIconInfo((int)Define.RewardType.Stamina).mailPath;
					break;
			}

			//アイコンのパスが空文字でなければ
			if (!string.IsNullOrEmpty(changeSpriteName))
			{
				//テクスチャーが読み込めるまで待つ
				while(!resource.ExistsRsTexture("Textures/" + changeSpriteName))yield return null;
			}

			//アイコンのテクスチャーを指定した画像に置き換え
			SetTexture("Textures/" + changeSpriteName,MENU_POP,"icon");

			// The icon was hidden in SetMailInfoInPrefab and is shown only after its texture is
			// set. The wait above only polls and never starts a load itself. EndProcessing stops
			// this coroutine if the dialog closes first.
			Show (MENU_POP, "icon");
		}	
	}
}
