/*
 * Shows the paths given to InitParam as full-screen pictures, one after another. InitParam
 * requests every texture, starts WaitTexture for the first picture and opens the menu. Each tap
 * released after opening moves to the next picture, and a tap after the last one closes the
 * viewer, which stops the coroutine and exits. Once a picture is visible, WaitTexture hides the
 * parent detail, which also hides Collection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Evlelia
{
	/// <summary>コレクション詳細画面</summary>
	public class CollectionCharacterPicture : Menu
	{
		/// <summary>バックキーの有効設定グループ</summary>
		private const Task.BackKeyGroup BACK_KEY_GROUP	= Task.BackKeyGroup.E;

		/// <summary>メニュー番号リスト</summary>
		private const int MENU_CHARA					= 0;

		/// <summary>
		/// Replaced by the list passed to InitParam.
		/// </summary>
		private List<string>	f_filePaths				= new List<string>();
		private bool			f_opened				= false;
		private bool			f_touched				= false;
		private int				f_viewIndex				= 0;

		/// <summary>進行処理を行います。</summary>
		public override void OnUpdate()
		{
			base.OnUpdate();

			if( input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Began )
			{
				if( f_opened == true )
				{
					f_touched	= true;
				}
			}
			else if( input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.None ||
					 input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Ended ||
					 input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Canceled ||
					 input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Out )
			{
				if( f_touched == true )
				{
					f_touched = false;
					// Increments before checking, so with three pictures the third tap closes, and
					// with an empty list the first tap closes.
					if( ++f_viewIndex < f_filePaths.Count )
					{
						// Stops a load still waiting for the previous picture, so it cannot
						// overwrite the new one.
						StopCoroutine( "WaitTexture" );
						StartCoroutine( "WaitTexture", f_viewIndex );
					}
					else
					{
						Close();
					}
				}
			}
		}

		/// <summary>イベント開始後、初めての更新の直前に呼ばれます。</summary>
		protected override void OnReady()
		{
			SetName( "CollectionCharacterPicture" );

			SetBackKeyGroup( BACK_KEY_GROUP );
			Task.DisableBackKey( BACK_KEY_GROUP );
			SetData( "MenuPrefabs/collection/ui_collection_chara_gallery", 0, true, true, true );
			SetDepth( 512, -1, null, null, false );
		}

		/// <summary>展開開始が指示された時に呼ばれます。</summary>
		/// <param name="groupNo">開始されたメニューグループ番号</param>
		protected override void OnOpened( int groupNo )
		{
			Task.EnableBackKey( BACK_KEY_GROUP );

			EnableButton();

			f_opened = true;
		}

		/// <summary>メニューが収納された直後に呼ばれます。</summary>
		/// <param name="groupNo">格納終了したメニューグループ番号</param>
		protected override void OnClose( int groupNo )
		{
			StopCoroutine( "WaitTexture" );
			Exit();
		}

		/// <summary>バックキーが押された時に呼ばれます。</summary>
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot( Constant.SE_CANCEL );
			Task.DisableBackKey( BACK_KEY_GROUP );
			DisableButton();
			Close();
		}

		private IEnumerator WaitTexture( int index )
		{
			// Hides the image until its texture exists, then waits one more frame after showing it
			// before hiding the screens underneath.
			if( index < f_filePaths.Count )
			{
				Hide( MENU_CHARA, "1" );
				while( resource.ExistsRsTexture( f_filePaths[ index ] ) == false )
				{
					yield return null;
				}
				SetTexture( f_filePaths[ index ], MENU_CHARA, "1" );
				Show( MENU_CHARA, "1" );
				yield return null;
				CollectionCharacterDetail	detail	= GetParentTask() as CollectionCharacterDetail;
				detail.Hide();
			}
		}

		public void InitParam( int characterID, List<string> filePaths )
		{
			f_filePaths	= filePaths;

			for( int i = 0; i < f_filePaths.Count; ++i )
			{
				resourceLoader.LoadRsTexture( f_filePaths[ i ], this );
			}
			StartCoroutine( "WaitTexture", 0 );
			Open( 0 );
		}
	}
}
