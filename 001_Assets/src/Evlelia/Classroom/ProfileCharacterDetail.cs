/*
 * Shows a character detail screen opened from the profile screen, where the player can cycle
 * through a list of character entries; each entry's full texture is sent back to the ProfileDetail
 * that opened it. InitParam copies the list, stores the start index and the ProfileDetail, then
 * calls Open. OnOpen sets up the menu in Init before UpdateCharacterInfo starts the texture
 * coroutine. f_characterInfoIndex is the shared cursor read by the change button handler and by
 * LoadProfileCharacter. Buttons and the back key are disabled from OnReady until OnOpened, and
 * EndProcessing disables them again before exiting.
 */
namespace Evlelia
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;	

	/**
	 * キャラ詳細
	 */
	public class ProfileCharacterDetail : CharacterDetail 
	{
		public const int EXIT_CODE_BACK       = 0;	// 終了コード【戻る】
		public const int EXIT_CODE_PROFILE    = 1;	// 終了コード【プロフィールナビ】
		public const int EXIT_CODE_HOME       = 2;	// 終了コード【ホーム】
		public const int EXIT_CODE_SHORT_CUT  = 3;	// 終了コード【ショートカット】
		
		// メニュー
		private const int MENU_UI_MAIN        = 0;// メインUI
		/// <summary>
		/// MENU_UI_MAIN and MENU_BUTTON_BACK are indices into MenuNames and are also the
		/// spriteIndex values OnButtonDecided switches on.
		/// </summary>
		private const int MENU_BUTTON_BACK    = 1;// 戻るボタン
		
		// ボタン名
		private const string BUTTON_NAME_CHANGE         = "button_change";			// 切り替えボタン
	
		// レイヤー設定
		private const int MENU_CHARACTER_DEPTH = 40;

		// バックキーグループ
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.D;

		// メニュー名
		public static readonly string[] MenuNames = new string[] 
		{
			"MenuPrefabs/formation/ui_status_center",	// メインUI
			"MenuPrefabs/common/button_back",			// 戻るボタン
		};

		// キャラクター情報リスト
		private List< CharacterInfo > f_characterInfos = new List< CharacterInfo >();
		/// <summary>
		/// Position in f_characterInfos of the entry now displayed; it wraps to 0 after the last
		/// entry.
		/// </summary>
		private int f_characterInfoIndex;
		/// <summary>
		/// Receives the loaded texture in LoadProfileCharacter and is also passed to LoadRsTexture
		/// there.
		/// </summary>
		private ProfileDetail f_profileDetail;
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
			
			SetName( "ProfileCharacterDetail" );
		}

        /**
		 * UI初期化準備完了後呼ばれる
		 */
		protected override void OnOpen( int groupNo ) 
		{
			// Init needs f_characterInfos from InitParam to decide whether the change button is
			// shown, and it runs before the first UpdateCharacterInfo.
			Init();
			SetCharacterInfo();

			Work.home.SetFooterButton( new MenuSprite[]{ GetMenuSprite( MENU_BUTTON_BACK ) } );
			base.OnOpen( groupNo );	
		}

		/**
         * Open後実行
         */
        protected override void OnOpened(int groupNo)
        {
			Task.EnableBackKey( BACK_KEY_GROUP ); 
			EnableButton( TARGET_ALL_SPRITE );
		}

		/**
         * 閉じた後呼ばれる
         */
        protected override void OnClosed(int groupNo)
        {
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
			case MENU_UI_MAIN:		// メイン
				if( buttonName == BUTTON_NAME_CHANGE )
				{// 切り替えボタン
					// The outgoing entry's texture is unloaded before the index advances; with 3
					// entries at index 2 the increment gives 3, which wraps to 0.
					resource.UnloadRsTexture( "Textures/" + f_characterInfos[ f_characterInfoIndex ].gachaFilePath, null );
					if( ++f_characterInfoIndex >= f_characterInfos.Count ) f_characterInfoIndex = 0;
					SetCharacterID( f_characterInfos[ f_characterInfoIndex ].ID );
					UpdateCharacterInfo();
				}
				break;
			case MENU_BUTTON_BACK:	// 戻る
				EndProcessing( EXIT_CODE_BACK );	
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

		/**
		 * キャラ情報を更新する
		 */
		protected override void UpdateCharacterInfo()
		{
			base.UpdateCharacterInfo();

			// Stops any coroutine started by name as LoadCharacterTexture on this component, then
			// starts this class's own loader, which targets the ProfileDetail instead.
			StopCoroutine( "LoadCharacterTexture" );
			StartCoroutine( "LoadProfileCharacter" );
		}

		/**
		 * カード名を返す
		 */
		protected override string GetCardName( int index )
		{
			string result = "button_clothes_";
			// Index -1 yields the bare prefix "button_clothes_"; index 2 yields
			// "button_clothes_2".
			if( index != -1 ) result += index;
			return result;
		}

		//--------------------------------------------------------------
		// 独自関数
		//--------------------------------------------------------------
		/**
		 * 初期化
		 */
		private void Init()
		{
			SetDetailType( 3, GetCharacterID() );
			SetData( MenuNames, 0, visibleMenu:true, visibleSprite:true, consumeMenu:true );
			
			Hide( MENU_UI_MAIN, "possess_max" );
			Hide( MENU_UI_MAIN, "possess" );
			Hide( MENU_UI_MAIN, "b3" );
			Hide( MENU_UI_MAIN, "1", "charalist_bustup" );
			Hide( MENU_UI_MAIN, "button_scale" );
			Hide( MENU_UI_MAIN, "complete" );
			SetSpriteIndex( MENU_UI_MAIN );
			SetButtonSound( MenuNames[ MENU_BUTTON_BACK ], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK ); 

			// Moves the main UI down by LAYER_SPACE, then puts the change button two above that
			// new depth; the second call reads the depth already lowered, so the order matters.
			SetDepth( GetDepth( MENU_UI_MAIN ) - LAYER_SPACE, MENU_UI_MAIN );
			SetDepth( GetDepth( MENU_UI_MAIN ) + 2, MENU_UI_MAIN, BUTTON_NAME_CHANGE );

			// Cycling is offered only when there is more than one entry.
			if( f_characterInfos.Count > 1 ) Show( MENU_UI_MAIN, BUTTON_NAME_CHANGE );
			else Hide( MENU_UI_MAIN, BUTTON_NAME_CHANGE );
		}

		/**
		 * キャラ情報をセットする
		 */
		private void SetCharacterInfo()
		{
			UpdateCharacterInfo();
		}

		/**
		 * 終了処理
		 * @param exitCode 終了コード
		 */
		public void	EndProcessing( int exitCode )
		{
			// Exit is called directly here rather than after a close; OnClosed calls Exit with the
			// same stored code if a close happens.
			f_exitCode = exitCode;
			DisableButton( TARGET_ALL_SPRITE );
			Task.DisableBackKey( BACK_KEY_GROUP );	

			// Ends a pending texture wait, so it no longer calls SetCharacterTexture after exit.
			StopCoroutine( "LoadProfileCharacter" );

			Exit( f_exitCode ); 
		}

		/**
		 * キャラのテクスチャを読み込む
		 */
		private IEnumerator LoadProfileCharacter()
		{
			// Loads only when the texture is not already resident; the path is rebuilt from the
			// current index at every check, so it follows f_characterInfoIndex as it stands each
			// frame.
			if( !resource.ExistsRsTexture( "Textures/" + f_characterInfos[ f_characterInfoIndex ].gachaFilePath ) )
			{
				// プロフィール上にあるキャラクターをすぐ読み込む
				resourceLoader.LoadRsTexture( "Textures/" + f_characterInfos[ f_characterInfoIndex ].gachaFilePath, f_profileDetail );

				while( !resource.ExistsRsTexture( "Textures/" + f_characterInfos[ f_characterInfoIndex ].gachaFilePath ) )
				{
					yield return( null );
				}
			}
			// Passes the path to ProfileDetail, which applies it to its own bust-up sprite.
			f_profileDetail.SetCharacterTexture( "Textures/" + f_characterInfos[ f_characterInfoIndex ].gachaFilePath );
		}

		/** 
		 * 初期化（詳細表記）
		 * @param characterInfos キャラクター情報
		 * @param index キャラクターのインデックス
		 * @param profileDetail プロフィールナビ詳細
		 */
		public void InitParam( List< CharacterInfo > characterInfos, int index, ProfileDetail profileDetail )
		{
			// The character ID is set before Open so GetCharacterID in Init sees it; the list is
			// copied, so later changes to the caller's list do not affect cycling here.
			SetCharacterID( characterInfos[ index ].ID );
			f_characterInfos       = new List< CharacterInfo >( characterInfos );
			f_characterInfoIndex = index;
			f_profileDetail      = profileDetail;
			Open( 0 );
		}

		public int GetCharacterInfoIndex()
		{
			return f_characterInfoIndex;
		}
	}
}
