/*
 * Shows a web page inside a framed menu. InitParam picks a type, copies that type's prefab paths
 * into f_menuNames and starts loading; OnLoad and OnLoaded then load and lay out the frame.
 * OnOpened creates the WebView task, fits it to the frame for the type and loads the URL that
 * GetUrl chooses. Close and OK buttons and the device back key all hide the web view and close the
 * centre menu, and OnLastClosed then exits. Connecting on resume is switched off while the view is
 * up; OnClose restores it and sends a resume request if OnResume ran meanwhile.
 */
namespace Evlelia
{
	public class NintamaWebView : MenuEx
	{
		#region 定数
		
		// Webウィンドウのタイプ
		public const int TYPE_LIST_UP			= 0;	// 一覧
		public const int TYPE_TERMS_OF_SERVICE	= 1;	// 利用規約
		public const int TYPE_TASCK				= 2;	// 特定商法取引法
		public const int TYPE_USER_POLICY		= 3;	// 利用契約
		public const int TYPE_RIGHTS_EXPRESSION	= 4;	// 権利表記
		public const int TYPE_CREDIT			= 5;	// 権利者マーク一覧
		public const int TYPE_SETTLEMENT		= 6;	// 決済
		public const int TYPE_INFOMATION		= 7;	// お知らせ
		public const int TYPE_INFOMATION_STARTUP	= 8;	// 起動時に表示する用のお知らせ　※ウィンドウの大きさが違う＆戻るボタンがある
		public const int TYPE_HELP				= 9;	// ヘルプ
		public const int TYPE_MAINTENANCE		= 10;	// メンテナンス
		public const int TYPE_TRADE_LAW			= 11;	// 決裁法による表示

		// メニューリソースファイル名
		public static readonly string[] MenuNames =
		{
			"MenuPrefabs/web/ui_web_center",
			"MenuPrefabs/web/ui_web_top"
		};
		
		// メニューリソースファイル名
		public static readonly string[] InformationMenuNames =
		{
			"MenuPrefabs/web/ui_infomation_center",
			"MenuPrefabs/web/ui_infomation_top"
		};
		
		// メニューリソースファイル名
		public static readonly string[] InformationOfStartupMenuNames =
		{
			"MenuPrefabs/web/ui_infomation_center",
			"MenuPrefabs/web/ui_infomation_top",
			"MenuPrefabs/web/ui_infomation_bottom"
		};
		
		// メニューリソースファイル名
		public static readonly string[] HelpMenuNames =
		{
			"MenuPrefabs/web/ui_help_center",
			"MenuPrefabs/web/ui_help_top"
		};
		
		// メニューリソースファイル名
		public static readonly string[] TownHouseMenuNames =
		{
			"MenuPrefabs/web/ui_townhouse_list_center",
			"MenuPrefabs/web/ui_townhouse_list_top"
		};
		
		// メニューリソースファイル名
		public static readonly string[] MaintenanceMenuNames =
		{
			"MenuPrefabs/web/popup_maintenance"	
		};
		
		// メニューID
		private const int MENU_UI_CENTER	= 0;	// UIメニューCENTERのID
		private const int MENU_UI_TOP		= 1;	// UIメニューTOPのID
		private const int MENU_UI_BOTTOM	= 2;	// UIメニューBOTTOMのID
		/// <summary>
		/// Sizes f_menuNames; the prefab lists have one to three entries, and any slot InitParam
		/// does not fill stays null.
		/// </summary>
		private const int MENU_NUM			= 3;	// メニューIDの登録数
		#endregion
		
		#region プロパティ
		/// <summary>
		/// Hides the base constant; this group is registered in OnReady and enabled only in
		/// OnOpened.
		/// </summary>
		new private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.I;
		#endregion
		
		#region メンバー変数
		private WebView f_webView;					// WebWiew
		/// <summary>
		/// Whether connecting on resume was on before this view turned it off; OnClose restores it
		/// only in that case.
		/// </summary>
		private bool f_resumeConnectEnabled;
		/// <summary>
		/// Set by OnResume; in OnClose it triggers a server resume request.
		/// </summary>
		private bool f_suspended;
		
		/// <summary>
		/// -1 until InitParam sets it.
		/// </summary>
		private int f_type = -1;					// IF から指定される Web ウィンドウのタイプ
		private string[] f_menuNames = new string[MENU_NUM];	// 使用するメニューリソースファイル名（UIによって異なるため代入）
		private int f_depth = 1024;					// 深度
		private int f_renderTarget = -1;			// レンダーターゲット

		/// <summary>
		/// Toggled by the bottom "button_push" and read by callers through GetNotSeeTodayChecked.
		/// </summary>
		private bool f_notSeeTodayChecked = false;				// チェックしているかのフラグ
		#endregion

		#region 更新
		public override void OnUpdate()
		{
			base.OnUpdate();

			// 戻るボタンの表示
			if (f_type == TYPE_INFOMATION || f_type == TYPE_INFOMATION_STARTUP) {

				// For information types, this is checked every frame, so the back button appears
				// exactly while the web view has history.
				if (f_webView != null) {
					if (f_webView.CanGoBack()) {
						Show(MENU_UI_TOP, "button_back", null);
					}
					else {
						Hide(MENU_UI_TOP, "button_back", null);
					}
				}
			}
		}
		#endregion

		#region オーバーライド
		protected override void OnReady()
		{
			// 接続待機を無効化 (WebView.Open()はモーダルに開くため、復帰中に実行されてはまずい)
			f_resumeConnectEnabled = Network.IsConnectWhenResuming();
			// The prior setting is read first, so OnClose can restore it only if it was on.
			Network.DisableConnectWhenResuming();

			// BackKeyGroup 登録
			SetBackKeyGroup(BACK_KEY_GROUP);

			// backKeyGroup を外部から使用するため、ここで初期化 
			Task.DisableBackKey( BACK_KEY_GROUP );

			SetName("NintamaWebView");
		}
		
		protected override void OnLoad(int groupNo)
		{
			// Loads whatever InitParam placed in f_menuNames; InitParam must run first, since it
			// is what calls Load.
			resourceLoader.LoadRsPrefab(f_menuNames);
		}
		
		protected override void OnLoaded(int groupNo)
		{
			SetData(f_menuNames, MENU_UI_CENTER, true, true, true);
			
			// 深度の設定
			SetDepth(f_depth, -1);
			
			// UIをオープンさせる
			this.Open(MENU_UI_CENTER);
			
			// 下画面を上へ設定
			SetCorrectionMode ( GraphicObject.CorrectionMode.Top, MENU_UI_TOP);
			SetCorrectionMode ( GraphicObject.CorrectionMode.Bottom, MENU_UI_BOTTOM);

			// DepthParts で出てくる項目＞Menuの設定
			SetDepth(f_depth+2, MENU_UI_TOP);
			SetDepth(f_depth + 2, MENU_UI_TOP, "button_close");
			SetDepth(f_depth+1, 0, "bg");

			SetDepth(f_depth+2, MENU_UI_BOTTOM, null, null, true);
			SetSprite("btn_setting_off", MENU_UI_BOTTOM, "1", null, true);	// 「今日は表示しない」チェックボタンのスプライト

			SetButtonSound("button_close", MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, 1);	// ボタンを押した時のSE

			// レンダーターゲットが指定されている場合はセット
			if (f_renderTarget != -1)
			{
				// -1 means no render target was given to InitParam.
				SetRenderTarget(f_renderTarget, true, -1);
			}

			// お知らせの場合は戻るボタンを表示(最初は無効化しておく）
			if (f_type == TYPE_INFOMATION || f_type == TYPE_INFOMATION_STARTUP)
			{
				SetDepth(f_depth+2, MENU_UI_TOP, "button_back");
				// Stays hidden until OnUpdate finds history to go back to.
				Hide(MENU_UI_TOP, "button_back"); 
			}
		}
		
		public override void OnResume()
		{
			// Only sets a flag; the server request is put off until OnClose.
			f_suspended = true;
		}
		
		protected override void OnOpened(int groupNo)
		{
			EnableButton( );

			Task.EnableBackKey( Task.BackKeyGroup.I );

			// Webウィンドウ登録タスクを作ってオープンさせる
			f_webView = this.AddTask(typeof(WebView)) as WebView;
			
			// 画面サイズの差分を吸収するため
			switch ( f_type )
			{
			case TYPE_INFOMATION:
			case TYPE_HELP:
			case TYPE_LIST_UP:
				// Sized for a 640-high layout, with half the extra height added above and below.
				// For example, a display height of 800 gives 80, so the rectangle is -454,-304 to
				// 454,400.
				float differenceHelp = ( display.GetHeight( ) - 640f ) / 2f;
				f_webView.ArrangeScreen(-454, -224 - (int)differenceHelp, 454,  320 + (int)differenceHelp, display.GetScreenScale());
			break;
			case TYPE_INFOMATION_STARTUP:
				float difference = ( display.GetHeight( ) - 640f ) / 2f;
				// The same as the information case, but the top edge is 234 instead of 320.
				f_webView.ArrangeScreen(-454, -224 - (int)difference, 454,  234 + (int)difference, display.GetScreenScale());
			break;
			case TYPE_MAINTENANCE:
				// The maintenance popup has a fixed rectangle and also shows the base sprite at
				// f_depth, which OnClose hides again.
				f_webView.ArrangeScreen(-298, -186, 298,  186, display.GetScreenScale());
				Menu.f_baseSprite.SetDepth(f_depth);
				ShowBase();
			break;
			default:
				float differenceDefault = ( display.GetHeight( ) - 640f ) / 2f;
				f_webView.ArrangeScreen(-454, -320 - (int)differenceDefault, 454,  320 + (int)differenceDefault, display.GetScreenScale());
				break;
				
			}

			// ビューのみを可視状態にする
			f_webView.SetVisibility(true);

			// URL指定
			f_webView.SetURL(this.GetUrl());
			
			// タイトル表示
			Show(MENU_UI_TOP, "title");
		}
		
		protected override void OnLastClosed()
		{
			// The task ends once the last of its menus has closed.
			Exit();
		}
		
		
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// spriteIndex is the menu ID, so the same button name can mean different things in
			// different menus.
			switch (spriteIndex)
			{
			case MENU_UI_TOP:
				switch ( buttonName )
				{
				case "button_close":
					DisableButton( );		// ボタンを押せなくする（連続して二度反応しないように）
				
					// WebViewを不可視状態にする
					f_webView.SetVisibility(false);
					
					// UIを閉じる
					this.Close(MENU_UI_CENTER);
					break;
				case "button_back":
					// 戻るボタン
					f_webView.GoBack();
					break;
				}
				break;
			case MENU_UI_CENTER:
				// Buttons in the centre menu act only for the maintenance popup.
				if ( f_type == TYPE_MAINTENANCE )
				{
					switch ( buttonName )
					{
					case "button_close":
					case "button_ok":
						{
							DisableButton();		// ボタンを押せなくする（連続して二度反応しないように）
							
							// WebViewを不可視状態にする
							f_webView.SetVisibility(false);
							
							// UIを閉じる
							this.Close(MENU_UI_CENTER);
						}
						break;
					}
				}
				break;
			case MENU_UI_BOTTOM:
				if ( buttonName == "button_push")
				{
					// Flips the checkbox state and swaps its sprite to match.
					f_notSeeTodayChecked = !f_notSeeTodayChecked; 	
					SetSprite(f_notSeeTodayChecked ? "btn_setting_on" : "btn_setting_off", MENU_UI_BOTTOM, "1", null, true);	// 「今日は表示しない」チェックボタンのスプライト
				}
				break;			
			}
		}
		
		// 端末の戻るボタン押下
		protected override void OnBackKey () 
		{
			//　SEを鳴らす
			sound.effect.PlayOneShot(Constant.SE_CANCEL);

			// Buttons and the back key group are both turned off, so a second press cannot hide
			// and close twice.
			DisableButton( );		// ボタンを押せなくする（連続して二度反応しないように）
			
			// BackKey 無効化
			Task.DisableBackKey( Task.BackKeyGroup.I );
			
			// WebViewを不可視状態にする
			f_webView.SetVisibility(false);
			
			// UIを閉じる
			this.Close(MENU_UI_CENTER);
		}
		
		
		// 閉じる
		protected override void OnClose(int groupNo)
		{
			// Undoes the ShowBase done in OnOpened for the maintenance type.
			if ( f_type == NintamaWebView.TYPE_MAINTENANCE )
			{
				HideBase();
			}
			base.OnClose(groupNo);

			// Restored only when it was on before OnReady turned it off.
			if (f_resumeConnectEnabled)
			{
				// 接続待機を戻す
				Network.EnableConnectWhenResuming();

				// 復帰時にサーバ接続するか
				if (f_suspended)
				{
					Network.RequestToServerResuming();
				}
			}
		}
		#endregion

		#region パブリック関数
		// ウィンドウのタイプを指定
		public void InitParam(int type, int depth = 1024, int renderTarget = -1)
		{
			// Must run before the menu loads; it ends by calling Load, which leads to OnLoad and
			// OnLoaded.
			f_type = type;
			f_depth = depth;
			f_renderTarget = renderTarget;
			
			switch(f_type)
			{
			case TYPE_INFOMATION:
				{
					for (int i = 0, cnt = InformationMenuNames.Length ; i < cnt ; i++)
					{
						f_menuNames[i] = InformationMenuNames[i];
					}
				}
				break;
			case TYPE_INFOMATION_STARTUP:
				{
					for (int i = 0, cnt = InformationOfStartupMenuNames.Length ; i < cnt ; i++)
					{
						f_menuNames[i] = InformationOfStartupMenuNames[i];
					}
				}
				break;
			case TYPE_HELP:
				{
					for (int i = 0, cnt = HelpMenuNames.Length ; i < cnt ; i++)
					{
						f_menuNames[i] = HelpMenuNames[i];
					}
				}
				break;
			case TYPE_LIST_UP:
				{
					for (int i = 0, cnt = TownHouseMenuNames.Length ; i < cnt ; i++)
					{
						f_menuNames[i] = TownHouseMenuNames[i];
					}
				}
				break;
			case TYPE_MAINTENANCE:
				{
					// Maintenance uses only the centre slot.
					f_menuNames[0] = MaintenanceMenuNames[0];
				}
				break;
			default:
				{
					// MENU_NUM - 1 = 2, which equals MenuNames.Length, so only the centre and top
					// slots are filled.
					for (int i = 0 ; i < MENU_NUM-1 ; i++)
					{
						f_menuNames[i] = MenuNames[i];
					}
				}
				break;
			}


			this.Load(MENU_UI_CENTER);
		}
		#endregion

		#region プライベート関数
		private string GetUrl()
		{
            string url = string.Empty;

            // TYPE_TASCK and TYPE_SETTLEMENT share the Settlement URL, and both information types
            // share the Information URL. A type with no case, including -1, gets an empty string.
            switch ( f_type )
            {
			case TYPE_LIST_UP:
				url = Network.GetWebviewURL( Network.WebviewType.GachaList );
				break;
            case TYPE_TERMS_OF_SERVICE:
                url = Network.GetWebviewURL( Network.WebviewType.Policy );
                break;
            case TYPE_TASCK:
                url = Network.GetWebviewURL( Network.WebviewType.Settlement );
                break;
            case TYPE_USER_POLICY:
                url = Network.GetWebviewURL( Network.WebviewType.Privacy );
                break;
            case TYPE_RIGHTS_EXPRESSION:
                url = Network.GetWebviewURL( Network.WebviewType.Copyright );
                break;
            case TYPE_CREDIT:
                url = Network.GetWebviewURL( Network.WebviewType.Credit );
                break;
			case TYPE_SETTLEMENT:
                url = Network.GetWebviewURL( Network.WebviewType.Settlement );
                break;
			case TYPE_INFOMATION:
				url = Network.GetWebviewURL( Network.WebviewType.Information );
				break;
			case TYPE_INFOMATION_STARTUP:
				url = Network.GetWebviewURL( Network.WebviewType.Information );
				break;
			case TYPE_HELP:
				url = Network.GetWebviewURL( Network.WebviewType.Help );
				break;
			case TYPE_MAINTENANCE:
				url = Network.GetWebviewURL( Network.WebviewType.Maintenance );
				break;
			case TYPE_TRADE_LAW:
				url = Network.GetWebviewURL( Network.WebviewType.TradeLaw );
				break;
			}
			return url;
		}
		
		// 「次回起動時から表示しない（１日間非表示）」のチェック状態を取得
		public bool GetNotSeeTodayChecked()
		{
			return f_notSeeTodayChecked;
		}
		#endregion
		
	}
}
