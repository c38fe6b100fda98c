/*
 * Shows one character's details for the collection. Collection opens it through InitParam, which
 * sets the character, works out which full pictures may be viewed, and opens the menu. Pressing
 * the main menu opens CollectionCharacterPicture with that picture list; back and home exit with
 * codes that Collection reads in its OnEventEnded. Hide also hides the parent Collection, and
 * OnEventEnded shows both again when the picture viewer ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia
{
	/// <summary>キャラクター詳細画面</summary>
	public class CollectionCharacterDetail : CharacterDetail
	{
		/// <summary>終了コード</summary>
		public const int EXIT_CODE_BACK				= 0;
		public const int EXIT_CODE_HOME				= 1;

		/// <summary>バックキーの有効設定グループ</summary>
		private const Task.BackKeyGroup BACK_KEY_GROUP	= Task.BackKeyGroup.D;

		/// <summary>メニュー番号リスト</summary>
		private const int MENU_MAIN					= 0;
		private const int MENU_BACK					= 1;
		private const int MENU_HOME					= 2;

		/// <summary>メニュー名一覧</summary>
		public static readonly string[]	MenuNames		=
		{
			"MenuPrefabs/formation/ui_status_center",
			"MenuPrefabs/common/button_back",
			"MenuPrefabs/common/button_home",
		};

		private CollectionCharacterPicture	f_characterPicture	= null;
		/// <summary>
		/// Texture paths for the picture viewer; the same list object is passed to it rather than a
		/// copy.
		/// </summary>
		private List<string>				f_filePaths			= new List<string>();

		/// <summary>イベント開始後、初めての更新の直前に呼ばれます。</summary>
		protected override void OnReady()
		{
			SetName( "CollectionCharacterDetail" );

			SetBackKeyGroup( BACK_KEY_GROUP );
			Task.DisableBackKey( BACK_KEY_GROUP );

			SetData( MenuNames, 0, true, true, true );
			DisableButton();

			// Indices 1 and 2 are MENU_BACK and MENU_HOME.
			SetDepth( 257, 1, null, null, false );
			SetDepth( 257, 2, null, null, false );
			SetCorrectionMode( GraphicObject.CorrectionMode.Bottom, 1 );
			SetCorrectionMode( GraphicObject.CorrectionMode.Top, 2 );

			SetSpriteIndex( 0 );

		}

		/// <summary>展開開始が指示された時に呼ばれます。</summary>
		/// <param name="groupNo">開始されたメニューグループ番号</param>
		protected override void OnOpened( int groupNo )
		{
			Task.EnableBackKey( BACK_KEY_GROUP );

			EnableButton();
		}

		/// <summary>下層のイベントがFadeInで始まる直前に呼ばれます。</summary>
		/// <param name="taskName">開始されるイベント名</param>
		protected override void OnEventBegin( string taskName )
		{
			Task.DisableBackKey( BACK_KEY_GROUP );
			DisableButton();
		}

		/// <summary>下層のイベントがFadeOutし、終了した直後に呼ばれます。</summary>
		/// <param name="taskName">終了したイベント名</param>
		protected override void OnEventEnded( string taskName )
		{
			Task.EnableBackKey( BACK_KEY_GROUP );
			EnableButton();

			Collection	collection	= GetParentTask() as Collection;
			// The parent Collection's detail field is still set here, so its Show reveals only the
			// top, bottom and list menus.
			collection.Show();
			Show();
			f_characterPicture	= null;
		}

		/// <summary>ボタンが決定された時に呼ばれます。</summary>
		/// <param name="buttonName">決定されたボタン名</param>
		/// <param name="spriteIndex">決定されたメニューのインデックス</param>
		protected override void OnButtonDecided( string buttonName, int spriteIndex )
		{
			Task.DisableBackKey( BACK_KEY_GROUP );
			DisableButton();

			switch( spriteIndex )
			{
			case MENU_BACK:				// 戻る
				Exit( EXIT_CODE_BACK );
				break;
			case MENU_HOME:				// ホーム
				Exit( EXIT_CODE_HOME );
				break;
			case MENU_MAIN:				// イラスト
				f_characterPicture	= CreateEvent( typeof( CollectionCharacterPicture ) ) as CollectionCharacterPicture;
				f_characterPicture.InitParam( GetCharacterID(), f_filePaths );
				break;
			}
		}

		/// <summary>バックキーが押された時に呼ばれます。</summary>
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot( Constant.SE_CANCEL );
			Task.DisableBackKey( BACK_KEY_GROUP );
			DisableButton();
			Exit( EXIT_CODE_BACK );
		}

		public void InitParam( CharacterInfo characterInfo )
		{
			SetCharacterID( characterInfo.ID );
			SetDetailType( 0, characterInfo.ID );

			UpdateCharacterInfo();

			ServerSaveData.CharaStatus	status	= Work.serverSaveData.GetCharaStatus( characterInfo.ID );

			// キャラ全身絵
			if( !string.IsNullOrEmpty( characterInfo.wholeBodyFilePath ) )
			{
				// The whole-body picture is unlocked only when the character's level cap has
				// reached the collection maximum for its rarity. Otherwise the scale button shows
				// its off sprite and is marked invalid.
				if( status.levelcap >= Data.GetCollectionLevelCapInfo().maxLevelCaps[ (int)characterInfo.rarity ] )
				{
					f_filePaths.Add( "Textures/" + characterInfo.wholeBodyFilePath );
				}
				else
				{
					// キャラを見えなくする
					SetSprite( "button_scale_off", MENU_MAIN, "1", "button_scale", true );
					f_menuSprites[ MENU_MAIN ].SetButtonStatus( MenuSprite.ButtonStatus.Invalided, "button_scale" );
				}
			}
			else
			{
				Hide( MENU_MAIN, "button_scale" );
			}

			// キャラ全体絵
			bool					skip	= false;
			List<CharacterInfo>		all		= Data.GetCharacterInfos();
			// An event picture is added only if every other character whose eventFilePaths contain
			// the same path is owned; a non-empty path that no other character shares is always
			// added. For example, if A and B share a path and B is not owned, A's detail leaves
			// that picture out.
			for( int i = 0; i < characterInfo.eventFilePaths.Length; ++i )
			{
				if( !string.IsNullOrEmpty( characterInfo.eventFilePaths[ i ] ) )
				{
					List<CharacterInfo>	match	= new List<CharacterInfo>();
					for( int j = 0; j < all.Count; ++j )
					{
						if( all[ j ] != characterInfo )
						{
							for( int k = 0; k < all[ j ].eventFilePaths.Length; ++k )
							{
								if( characterInfo.eventFilePaths[ i ] == all[ j ].eventFilePaths[ k ] )
								{
									match.Add( all[ j ] );
									break;
								}
							}
						}
					}

					bool	resultFlag	= true;
					for( int j = 0; j < match.Count; ++j )
					{
						if( Work.serverSaveData.GetCharaStatus( match[ j ].ID ) == null )
						{
							resultFlag	= false;
							break;
						}
					}
					if( resultFlag == true )
					{
						skip	= true;
						f_filePaths.Add( "Textures/" + characterInfo.eventFilePaths[ i ] );
					}
				}
			}
			// 全体絵あったら「1」
			if( skip == true )
			{
				// Any event picture that was added switches the scale button to its on sprite and
				// Normal, even when the whole-body branch above had made it off and invalid.
				Show( MENU_MAIN, "complete" );
				Show( MENU_MAIN, "button_scale" );
				SetSprite( "button_scale_on", MENU_MAIN, "1", "button_scale", true );
				f_menuSprites[ MENU_MAIN ].SetButtonStatus( MenuSprite.ButtonStatus.Normal, "button_scale" );
			}
			else
			{
				Hide( MENU_MAIN, "complete" );
			}
			// Opens only after the picture list and sprites are ready.
			Open( 0 );
		}

		/// <summary>メニューを隠し状態にします。</summary>
		public override void Hide()
		{
			// Hiding the detail also hides the Collection underneath. The picture viewer calls
			// this once its first image is on screen.
			base.Hide();
			Collection	collection	= GetParentTask() as Collection;
			collection.Hide();
		}
	}
}
