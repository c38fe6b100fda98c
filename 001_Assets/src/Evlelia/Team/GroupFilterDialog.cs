/*
 * Lets the player choose one group filter. Check marks show the current group, tapping a numbered
 * button moves both the check and the selection, and the decide and close buttons end the dialog.
 * InitParam has to set the starting group before OnLoaded draws the checks. OnClosed turns the
 * last decided button into EXIT_CODE_DECIDE or EXIT_CODE_CANCEL, and GetSelectGroup returns the
 * choice.
 */
using UnityEngine;
using System;

namespace Evlelia
{
	/// <summary>グループソート設定ダイアログ</summary>
	public class GroupFilterDialog : Dialog
	{
		/// <summary>終了コード</summary>
		public const int EXIT_CODE_DECIDE			= 0;
		public const int EXIT_CODE_CANCEL			= 1;

		/// <summary>メニュー番号リスト</summary>
		private const int MENU_DIALOG				= 0;

		/// <summary>ボタン名リスト</summary>
		private const string BUTTON_NAME_DECIDE		= "button_decided";
		private const string BUTTON_NAME_CANCEL		= "button_close";

		/// <summary>メニュー名一覧</summary>
		public static readonly string[]	MenuNames	=
		{
			"MenuPrefabs/formation/popup_sort1",
		};

		/// <summary>
		/// Group value g is drawn on "button_" + (g+2), so value 0 uses button_2 and value 1 uses
		/// button_3.
		/// </summary>
		private Define.Group				f_selectedGroup	= Define.Group.NONE;

		/// <summary>イベント開始後、初めての更新の直前に呼ばれます。</summary>
		protected override void OnReady()
		{
			base.OnReady();

			SetName( "GroupFilterDialog" );
			Load( 0 );
		}

		/// <summary>リソース読み込みを開始する直前に呼ばれます。</summary>
		/// <param name="groupNo">開始するロードグループ番号</param>
		protected override void OnLoad( int groupNo )
		{
			resourceLoader.LoadRsPrefab( MenuNames );
		}

		/// <summary>ロードが終了した直後に呼ばれます。</summary>
		/// <param name="groupNo">ロード終了したグループ番号</param>
		protected override void OnLoaded( int groupNo )
		{
			SetData( MenuNames, 0, true, true, true );

			// One button for each name in Define.Group; only the button of the current selection
			// shows its check.
			int		groupCount	= Enum.GetNames( typeof( Define.Group ) ).Length;
			for( int i = 0; i < groupCount; ++i )
			{
				if( ( (int)f_selectedGroup ) + 1 == i )
				{
					Show( MENU_DIALOG, "check", "button_" + ( i + 1 ) );
				}
				else
				{
					Hide( MENU_DIALOG, "check", "button_" + ( i + 1 ) );
				}
			}

			// Raises every part of the dialog by 512 so it draws above the screens underneath.
			f_menuSprites[ MENU_DIALOG ].IncrementDepthAll( 512 );
			SetDepth( 512, -1, null, null, false );

			Open( 0 );
		}

		/// <summary>メニュー展開が終了した直後に呼ばれます。</summary>
		/// <param name="groupNo">展開終了したメニューグループ番号</param>
		protected override void OnOpened( int groupNo )
		{
			EnableButton();
			Task.EnableBackKey( Task.BackKeyGroup.C );
		}

		/// <summary>ボタンが決定された時に呼ばれます。</summary>
		/// <param name="buttonName">決定されたボタン名</param>
		/// <param name="spriteIndex">決定されたメニューのインデックス</param>
		protected override void OnButtonDecided( string buttonName, int spriteIndex )
		{
			f_decidedButtonName	= buttonName;
			switch( buttonName )
			{
			case BUTTON_NAME_DECIDE:		// ソート決定
			case BUTTON_NAME_CANCEL:		// キャンセル
				Close();
				break;
			default:
				// The number after the last underscore selects the button. For example, "button_3"
				// gives button 2 and group 1. The check leaves the current group's button before
				// it moves to the tapped one.
				int	offset	= buttonName.LastIndexOf( "_" );
				if( offset >= 0 )
				{
					int		button	= int.Parse( buttonName.Substring( offset + 1 ) ) - 1;
					Hide( MENU_DIALOG, "check", "button_" + ( (int)f_selectedGroup + 1 + 1 ) );
					Show( MENU_DIALOG, "check", "button_" + ( button + 1 ) );
					f_selectedGroup	= (Define.Group)( button - 1 );
				}
				break;
			}
		}

		/// <summary>退場が指示された時に呼ばれます。</summary>
		/// <param name="groupNo">退場に指示されたメニューグループ番号</param>
		protected override void OnClosed( int groupNo )
		{
			// Every ending other than the decide button, including the back key, counts as cancel.
			// The code is set before base.OnClosed runs.
			if( f_decidedButtonName == BUTTON_NAME_DECIDE )
			{
				f_exitCode = EXIT_CODE_DECIDE;
			}
			else
			{
				f_exitCode = EXIT_CODE_CANCEL;
			}
			base.OnClosed( groupNo );
		}

		/// <summary>バックキーが押された時に呼ばれます。</summary>
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot( Constant.SE_CANCEL );
			f_decidedButtonName	= BUTTON_NAME_CANCEL;
			Close();
		}

		/// <summary>
		/// Must be called before the dialog loads, because OnLoaded reads this value to place the
		/// first check.
		/// </summary>
		public void InitParam( Define.Group group )
		{
			f_selectedGroup	= group;
		}

		public Define.Group GetSelectGroup()
		{
			return f_selectedGroup;
		}
	}
}
