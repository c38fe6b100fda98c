/*
 * Shows the profile screen for one character. It collects every owned entry that shares the
 * selected characterID, sorts them, and fills the detail texts and bust-up image for the current
 * one. InitParam stores the ID and shortcut sprite and opens the screen; OnOpen runs Init, which
 * builds f_characterInfos and shows index 0 through SetDetail. SetDetail starts
 * LoadCharacterTexture, which polls until the texture exists and then shows the image.
 * EndProcessing stops that load and closes, and OnLastClosed reports the stored exit code.
 * SetCharacterTexture is public so ProfileCharacterDetail can push a texture into the same bust-up
 * sprite.
 */
namespace Evlelia
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;	

	/**
	 * プロフィールナビ画面
	 */
	public class ProfileDetail : Menu 
	{
		public const int EXIT_CODE_BACK       = 0;	// 終了コード【戻る】
		public const int EXIT_CODE_SHORT_CUT  = 1;	// 終了コード【ショートカット】
		/// <summary>
		/// Alias with the same value 1 as EXIT_CODE_SHORT_CUT.
		/// </summary>
		public const int EXIT_CODE_SHORTCUT = EXIT_CODE_SHORT_CUT;
		public const int EXIT_CODE_HOME       = 2;	// 終了コード【ホーム】
		/// <summary>
		/// Alias with the same value 2 as EXIT_CODE_HOME.
		/// </summary>
		public const int EXIT_CODE_END = EXIT_CODE_HOME;

		// メニュー
		private const int MENU_UI_BG        = 0;	// bgUI
		/// <summary>
		/// Indices into MenuNames, also used as the spriteIndex values OnButtonDecided switches on.
		/// </summary>
		private const int MENU_UI_DETAIL    = 1;	// 詳細UI
		private const int MENU_BUTTON_BACK  = 2;	// 戻るボタン
		private const int MENU_UI_NUM       = 3;	// UI総数

		// システムテキストID
		private const int SYSTEM_TEXT_ID_NAME = 201000;

		// バックキーグループ
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.B;

		// メニュー名
		public static readonly string[] MenuNames = new string[]
		{
			"MenuPrefabs/charalist/bg_charalist",							// bgUI
			"MenuPrefabs/charalist/ui_charalist_detail_center",				// 詳細UI
			"MenuPrefabs/common/button_back",								// 戻るボタン
		};

		// ショートカットメニュースプライト
		private MenuSprite f_shortCutMenuSprite;
		
		// キャラクター情報
		private int f_characterInfoIndex;
		/// <summary>
		/// Owned entries sharing the selected characterID, sorted by characterIDSortOrder and
		/// rebuilt on each Init.
		/// </summary>
		List< CharacterInfo > f_characterInfos = new List< CharacterInfo >();

		// キャラID
		int f_characterID = -1;
		
		//--------------------------------------------------------------
		// Unity系関数
		//--------------------------------------------------------------
		/**
         * 開始前に一度呼びされる。
         */
        protected override void OnReady()
        {
			SetBackKeyGroup( BACK_KEY_GROUP );
			Task.DisableBackKey( BACK_KEY_GROUP );
			
			SetName( "ProfileDetail" );
		}

        /**
		 * UI初期化準備完了後呼ばれる
		 */
		protected override void OnOpen( int groupNo ) 
		{
			Init();

		   	Work.home.SetFooterButton( new MenuSprite[]{ GetMenuSprite( MENU_BUTTON_BACK ) } );
			base.OnOpen( groupNo );	
		}
		
		/**
         * Open後実行
         */
        protected override void OnOpened(int groupNo)
        {
			EnableButton( TARGET_ALL_SPRITE );
			Task.EnableBackKey( BACK_KEY_GROUP );

			// f_shortCutMenuSprite comes from InitParam and is enabled together with this screen's
			// own buttons.
			f_shortCutMenuSprite.EnableButton();
		}

		/**
         * 全フィルターが消えた後に呼ばれる
         */
        protected override void OnLastClosed()
        {
			// Exit happens here, after the close started in EndProcessing has finished, not in
			// EndProcessing itself.
			Exit( f_exitCode ); 
		}

		/**
		 * メニューボタンが押された時に呼ばれる関数
		 * @param buttonName 親スプライト名
		 * @param SpriteIndex 親スプライトのインデックス
		 */
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			switch( spriteIndex )
			{
			case MENU_BUTTON_BACK:	// 戻る
				EndProcessing( EXIT_CODE_BACK );
				break;
			// Any button decided inside the detail UI advances the index, not only one matched by
			// name. The outgoing texture is unloaded first and the index then wraps, so 2 entries
			// at index 1 go to 0.
			case MENU_UI_DETAIL:	// 切替
			    resource.UnloadRsTexture( "Textures/" + f_characterInfos[ f_characterInfoIndex ].gachaFilePath, null );
				if( ++f_characterInfoIndex >= f_characterInfos.Count ) f_characterInfoIndex = 0;
				SetDetail(f_characterInfoIndex);
				break;
			}
		}

		/**
		 * バックキーが押された時呼ばれる	
		 */
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot( Constant.SE_CANCEL );
			EndProcessing( EXIT_CODE_BACK );
		}

		//--------------------------------------------------------------
		// 独自関数
		//--------------------------------------------------------------
		/**
		 * 初期化
		 */
		private void Init() 
		{
			SetData( MenuNames, 0, visibleMenu:true, visibleSprite:true, consumeMenu:true );
			// Uses the menu index 0 as the background's depth value as well.
			SetDepth( MENU_UI_BG, MENU_UI_BG );
			SetDepth( GetDepth( MENU_UI_DETAIL, MenuNames[ MENU_UI_DETAIL ] ) + 1 , MENU_UI_DETAIL, "profile" );
			SetDepth( GetDepth( MENU_UI_DETAIL, MenuNames[ MENU_UI_DETAIL ] ) + 1 , MENU_UI_DETAIL, "index" );
			
			f_characterInfos.Clear();
			// Scans the owned character list and keeps each entry whose characterID equals the
			// selected entry's, grouping different entries of the same character.
			List< ServerSaveData.CharaStatus > charaStatusList = Work.serverSaveData.GetCharaStatusList();
			CharacterInfo seletedChara = Data.GetCharacterInfo( f_characterID );
			for( int i = 0; i < charaStatusList.Count; ++i ) 
			{
				CharacterInfo currentChara = Data.GetCharacterInfo( charaStatusList[i].ID );
				if( seletedChara.characterID == currentChara.characterID )
				{
					f_characterInfos.Add( currentChara );
				}
			}
			// Sorts ascending by characterIDSortOrder; orders 3 and 5 give -2, so 3 comes first.
			f_characterInfos.Sort( delegate( CharacterInfo a, CharacterInfo b ) {
				return a.characterIDSortOrder - b.characterIDSortOrder;
			} );
			
			// The change button appears only when there is another entry to switch to.
			if( f_characterInfos.Count > 1 )	// 2人以上
			{
				Show( MENU_UI_DETAIL, "button_change" );
			}
			else
			{									// 1人
				Hide( MENU_UI_DETAIL, "button_change" );
			}
			
			// キャラクター表示
			SetDetail(0);
			SetButtonSound( MenuNames[ MENU_BUTTON_BACK ], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK ); 
		}

		private void SetDetail( int index )
		{
			Show( MENU_UI_DETAIL, "text_name" );
			Show( MENU_UI_DETAIL, "text_detail" );
			Show( MENU_UI_DETAIL, "text_profile_age" );
			Show( MENU_UI_DETAIL, "text_profile_constellation" );
			Show( MENU_UI_DETAIL, "text_profile_bloodtype" );
			Show( MENU_UI_DETAIL, "text_profile_affiliation" );
			Show( MENU_UI_DETAIL, "text_profile_class" );
			Show( MENU_UI_DETAIL, "text_profile_country" );
			// The bust-up stays hidden until LoadCharacterTexture finishes, so the previous
			// entry's image is not shown next to the new texts.
			Hide( MENU_UI_DETAIL, "charalist_bustup" );

			CharacterInfo characterInfo = f_characterInfos[ index ];
			// profileInfo is looked up only for a non-null entry; if either is null the
			// placeholder branch runs.
			ProfileInfo profileInfo = characterInfo == null ? null : Data.GetProfileInfo( characterInfo.characterID );
			if( characterInfo == null || profileInfo == null )
			{
				// Placeholder branch: every field is cleared and only the name line gets a fixed
				// message.
				SetText( string.Empty, MENU_UI_DETAIL, "text_detail" );
				// 存在しない場合の記載を直接入力
				SetText( "000 データが存在しません", MENU_UI_DETAIL, "text_name" );
				SetText( string.Empty, MENU_UI_DETAIL, "text_profile_age", "profile" );
				SetText( string.Empty, MENU_UI_DETAIL, "text_profile_constellation" );
				SetText( string.Empty, MENU_UI_DETAIL, "text_profile_bloodtype" );
				SetText( string.Empty, MENU_UI_DETAIL, "text_profile_class" );
				SetText( string.Empty, MENU_UI_DETAIL, "text_profile_affiliation" );
				SetText( string.Empty, MENU_UI_DETAIL, "text_profile_country" );
				SetText( string.Empty, MENU_UI_DETAIL, "text_name_ruby" );
			}
			else
			{
				SetText( profileInfo.detail, MENU_UI_DETAIL, "text_detail" );
				// The name line is the profile number, a space, then the character name.
				SetText( profileInfo.number + " "+ characterInfo.name, MENU_UI_DETAIL, "text_name" );
				SetText( profileInfo.age, MENU_UI_DETAIL, "text_profile_age", "profile" );
				SetText( profileInfo.constellation , MENU_UI_DETAIL, "text_profile_constellation" );
				SetText( profileInfo.bloodType,	MENU_UI_DETAIL, "text_profile_bloodtype" );
				SetText( profileInfo.classType, MENU_UI_DETAIL, "text_profile_class" );
				SetText( profileInfo.affiliation , MENU_UI_DETAIL, "text_profile_affiliation" );
				// The country field is filled from graduate.
				SetText( profileInfo.graduate, MENU_UI_DETAIL, "text_profile_country" );
				SetText( characterInfo.phoneticName,	MENU_UI_DETAIL, "text_name_ruby" );
			}

			// The bust-up sits one above the detail prefab, and the change button and transform2
			// sit two above, so they draw over the image.
			SetDepth( GetDepth( MENU_UI_DETAIL, MenuNames[ MENU_UI_DETAIL ] ) + 1 , MENU_UI_DETAIL, "charalist_bustup" );
			SetDepth( GetDepth( MENU_UI_DETAIL, MenuNames[ MENU_UI_DETAIL ] ) + 2 , MENU_UI_DETAIL, "button_change" );
			SetDepth( GetDepth( MENU_UI_DETAIL, MenuNames[ MENU_UI_DETAIL ] ) + 2 , MENU_UI_DETAIL, "transform2" );
			
			// Stops the previous load by name before starting one for index, so only the latest
			// selection reaches SetCharacterTexture.
			StopCoroutine( "LoadCharacterTexture" );
			StartCoroutine( "LoadCharacterTexture", index );
		}

		/**
		 * 初期化（詳細一覧）
		 * @param characterID キャラID
		 * @param shortCutMenuSprite ショートカットメニュースプライト
		 */
		public void InitParam( int characterID, MenuSprite shortCutMenuSprite )
		{
			f_characterID = characterID;
			f_shortCutMenuSprite = shortCutMenuSprite;
			Open( 0 );
		}


		/**
		 * 終了処理
		 * @param exitCode 終了コード
		 */
		public void	EndProcessing( int exitCode )
		{
			f_exitCode = exitCode;
			// Stops the pending load before closing, so no texture is applied during the close.
			StopCoroutine("LoadCharacterTexture");
			DisableButton( TARGET_ALL_SPRITE );
			Task.DisableBackKey( BACK_KEY_GROUP );	
			// Close leads to OnLastClosed, which calls Exit with f_exitCode.
			Close(0);
		}

		/**
		 * キャラ画像のロード
		 */
		IEnumerator LoadCharacterTexture( int index )
		{
			string textureName = "Textures/" + f_characterInfos[ index ].gachaFilePath;
			// Requests the load without first checking ExistsRsTexture, then yields one frame at a
			// time until the texture is resident.
			resourceLoader.LoadRsTexture( textureName, this );
			while( !resource.ExistsRsTexture( textureName ) )
			{
				yield return( null );
			}
			SetCharacterTexture( textureName );
			Show( MENU_UI_DETAIL, "charalist_bustup" );
		}

		/**
		 * キャラクター画像を設定
		 */
		public void SetCharacterTexture( string textureName )
		{
			// Sets the texture on child "1" under charalist_bustup in the detail UI; called from
			// here and from ProfileCharacterDetail.
			SetTexture( textureName, MENU_UI_DETAIL, "1", "charalist_bustup" );
		}
	}
}
