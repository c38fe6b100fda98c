/*
 * Shows every character from the data tables as a paged grid of ten icon buttons, sorted by
 * collection number; owned characters can be selected and unowned ones show an empty mask. OnReady
 * sorts the list and starts loading. OnLoaded builds the menus and shows page 0 while the
 * LoadIconTexture coroutine streams icon textures in, and OnOpened turns input on. Pages change
 * through the arrow buttons, a held arrow with auto-repeat, or a horizontal swipe tracked in
 * OnUpdate, and every route goes through SetPage. Picking an icon opens CollectionCharacterDetail
 * as a child event; its exit code, or back or home here, decides the code that OnLastClosed passes
 * to Exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Evlelia
{
	/// <summary>コレクショメニュー</summary>
	public class Collection : MenuEx
	{
		/// <summary>終了コード</summary>
		public const int EXIT_CODE_CLASS_ROOM		= 0;
		/// <summary>
		/// Alias with the same value as EXIT_CODE_CLASS_ROOM.
		/// </summary>
		public const int EXIT_CODE_CLASSROOM = EXIT_CODE_CLASS_ROOM;
		public const int EXIT_CODE_HOME				= 1;

		/// <summary>メニュー番号リスト</summary>
		private const int MENU_TOP					= 0;
		/// <summary>
		/// Each index picks the entry of MenuNames at the same position, so the indices and that
		/// list must stay in the same order.
		/// </summary>
		private const int MENU_BOTTOM				= 1;
		private const int MENU_LIST					= 2;
		private const int MENU_PREV					= 3;
		private const int MENU_NEXT					= 4;
		private const int MENU_BACK					= 5;
		private const int MENU_HOME					= 6;

		private const Task.BackKeyGroup BACK_KEY_GROUP	= Task.BackKeyGroup.A;

		/// <summary>
		/// OnLastClosed compares f_decidedButtonName with these two strings to choose the exit
		/// code; OnBackKey writes BUTTON_NAME_BACK directly.
		/// </summary>
		private const string BUTTON_NAME_BACK		= "MenuPrefabs/common/button_back";
		private const string BUTTON_NAME_HOME		= "MenuPrefabs/common/button_home";

		/// <summary>一ページに表示するメニューの数</summary>
		private static readonly int		PANEL_MAX			= 10;
		/// <summary>指を離した時にページスライドさせる位置</summary>
		private static readonly int		PAGE_SLIDE_POSITION	= 70;
		/// <summary>上下部分をスライド範囲外とする高さ</summary>
		private static readonly float	COVER_HEIGHT		= 70.0f;

		/// <summary>メニュー名一覧</summary>
		private static readonly string[]	MenuNames		=
		{
			"MenuPrefabs/collection/ui_collection_top",
			"MenuPrefabs/collection/ui_collection_bottom",
			"MenuPrefabs/collection/ui_collection_list_center",
			"MenuPrefabs/common/button_cursor_l",
			"MenuPrefabs/common/button_cursor_r",
			"MenuPrefabs/common/button_back",
			"MenuPrefabs/common/button_home",
		};

		/// <summary>
		/// Name and sprite index of the last decided button. OnClose wipes out from that button's
		/// part when the index is not -1, and OnLastClosed maps the name to an exit code.
		/// </summary>
		private string				f_decidedButtonName			= null;
		private int					f_decidedButtonIndex		= -1;
		/// <summary>
		/// Starts at -1 so that the first SetPage(0) counts as a page change and sets the textures
		/// and the page-number text.
		/// </summary>
		private int					f_pageNo					= -1;
		private int					f_pageMax					= 0;
		private List<CharacterInfo>	f_characterInfos			= null;
		/// <summary>
		/// Non-null only while a detail child event is open; during that time no swipe can start
		/// and Show reveals only part of the menu.
		/// </summary>
		private CollectionCharacterDetail	f_characterDetail	= null;
		/// <summary>
		/// Counts update frames since the current touch began; OnUpdate checks for a swipe only
		/// while this is small.
		/// </summary>
		private int					f_touchTime					= -1;
		/// <summary>
		/// Frames an arrow button has been held, which drives the auto-repeat in OnUpdate.
		/// </summary>
		private int					f_pressTime					= 0;
		private Vector3				f_touchPosition				= Vector3.zero;
		/// <summary>
		/// Set when a touch begins inside the swipeable band, and cleared once a swipe turns a page
		/// or an arrow is pressed, so one touch turns at most one page by swiping.
		/// </summary>
		private bool				f_touched					= false;
		/// <summary>
		/// Records which of the ten slots are enabled on the current page, so slots disabled during
		/// a swipe can be enabled again when the touch ends.
		/// </summary>
		private bool[]				f_buttonEnables				= new bool[ PANEL_MAX ];
		/// <summary>
		/// Set by SetPage when the page changed while an icon button was pressed.
		/// </summary>
		private bool				f_pageChanged				= false;

		/// <summary>進行処理を行います。</summary>
		public override void OnUpdate()
		{
			base.OnUpdate();

			// A new touch resets both counters. It becomes a swipe candidate only when no detail
			// is open and its y lies more than COVER_HEIGHT inside both the top and the bottom of
			// the display range, which keeps the header and footer bars out.
			if( input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Began )
			{
				f_pressTime		= 0;
				f_touchTime		= 0;
				if( f_characterDetail == null )
				{
					f_touchPosition = input.touchPanel.GetTouchPosition( 0 );
					if( display.GetRangeTop() - COVER_HEIGHT > f_touchPosition.y && display.GetRangeBottom() + COVER_HEIGHT < f_touchPosition.y )
					{
						f_touched	= true;
					}
				}
			}
			else if( input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Moved ||
					 input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Stationary ||
					 input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Ended )
			{
				if( f_touched == true )
				{
					// Because of the post-increment, positions are compared while the counter is 0
					// to 10, so a swipe must travel 70 units within about 11 frames. The diff is
					// start x minus current x, so dragging left from x=300 to x=220 gives 80 and
					// shows the next page; dragging right shows the previous page.
					if( f_touchTime++ <= 10 )
					{
						float diff	= f_touchPosition.x - input.touchPanel.GetTouchPosition( 0 ).x;
						if( diff > PAGE_SLIDE_POSITION )
						{
							SetPage( f_pageNo + 1 );
							f_touched	= false;
						}
						else if( diff < -PAGE_SLIDE_POSITION )
						{
							SetPage( f_pageNo - 1 );
							f_touched	= false;
						}
					}
				}
			}
			// When the finger lifts after a page change, every slot that SetPage marked enabled is
			// enabled again. SetPage had disabled any slot pressed during the change, so releasing
			// a swipe does not select the character that just appeared under the finger.
			if( input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Ended && f_pageChanged )
			{
				f_pageChanged	= false;
				for( int i = 0; i < PANEL_MAX; ++i )
				{
					if( f_buttonEnables[ i ] == true )
					{
						EnableButton( MENU_LIST, "button_" + ( i + 1 ) );
					}
				}
			}

			// Holding either arrow cancels any swipe and counts held frames, using the sprite's
			// Touched or Downed status rather than the touch panel.
			if( f_menuSprites[ MENU_PREV ].GetButtonStatus() == MenuSprite.ButtonStatus.Touched ||
				f_menuSprites[ MENU_PREV ].GetButtonStatus() == MenuSprite.ButtonStatus.Downed )
			{
				f_touched	= false;
				f_pressTime++;
			}
			else if( f_menuSprites[ MENU_NEXT ].GetButtonStatus() == MenuSprite.ButtonStatus.Touched ||
					 f_menuSprites[ MENU_NEXT ].GetButtonStatus() == MenuSprite.ButtonStatus.Downed )
			{
				f_touched	= false;
				f_pressTime++;
			}
			if( f_pressTime > 0 )
			{
				// Auto-repeat stops once the touch is released or lost.
				if( input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.None ||
					input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Ended ||
					input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Canceled ||
					input.touchPanel.GetTouchStatus( 0 ) == TouchPanel.TouchStatus.Out )
				{
					f_pressTime = 0;
				}
				else
				{
					bool	isPage	= false;
					// Repeat timing: one page at counts 15 and 30, then one page at every even
					// count from 36 on. A long hold therefore speeds up from every 15 frames to
					// every 2.
					if( f_pressTime < 35 )
					{
						if( f_pressTime % 15 == 0 )
						{
							isPage	= true;
						}
					}
					else if( f_pressTime % 2 == 0 )
					{
						isPage	= true;
					}
					if( isPage == true )
					{
						// Goes to the previous page only when the left arrow is Touched, and
						// otherwise to the next page.
						SetPage( ( f_menuSprites[ MENU_PREV ].GetButtonStatus() == MenuSprite.ButtonStatus.Touched )
								 ? f_pageNo - 1 : f_pageNo + 1 );
					}
				}
			}
		}

		/// <summary>イベント開始後、初めての更新の直前に呼ばれます。</summary>
		protected override void OnReady()
		{
			SetName( "Collection" );
			// Copies the table so that sorting reorders only this list.
			f_characterInfos	= new List<CharacterInfo>( Data.GetCharacterInfos() );
			// Page count, for example 23 characters give 22/10+1 = 3 and 20 give 2. With 0
			// characters the result is 1, because integer division truncates -1/10 to 0.
			f_pageMax			= ( f_characterInfos.Count - 1 ) / PANEL_MAX + 1;
			// Sorts by ascending collectionNo. This order fixes which character each slot index on
			// each page refers to.
			f_characterInfos.Sort( delegate( CharacterInfo a, CharacterInfo b )
			{
				return a.collectionNo - b.collectionNo;
			} );

			SetBackKeyGroup( BACK_KEY_GROUP );
			// The back key stays off until OnOpened, so it cannot close the menu while loading.
			Task.DisableBackKey( BACK_KEY_GROUP );
			Load( 0 );
		}

		/// <summary>リソース読み込みを開始する直前に呼ばれます。</summary>
		/// <param name="groupNo">開始するロードグループ番号</param>
		protected override void OnLoad( int groupNo )
		{
			// メニュー
			resourceLoader.LoadRsPrefab( MenuNames, null );
			// The gallery prefab and the detail menus are loaded together with this menu; the
			// child events build their menus from these paths.
			resourceLoader.LoadRsPrefab( "MenuPrefabs/collection/ui_collection_chara_gallery", null );
			// キャラ詳細
			resourceLoader.LoadRsPrefab( CollectionCharacterDetail.MenuNames, null );
			// キャラ画像
			resourceLoader.LoadRsPrefab( "DependencyPrefabs/formation/FormationMenuTextures", null );
		}

		/// <summary>ロードが終了した直後に呼ばれます。</summary>
		/// <param name="groupNo">ロード終了したグループ番号</param>
		protected override void OnLoaded( int groupNo )
		{
			SetData( MenuNames, 0, true, true, true );
			// The top and bottom bars sit at 256 and back and home at 257. The arrows and slot
			// parts are placed relative to f_menuDepth, so each slot's transform part is above its
			// panel and the panel is above its button.
			SetDepth( 256, MENU_TOP, null, null, false );
			SetDepth( 256, MENU_BOTTOM, null, null, false );
			SetDepth( 257, MENU_BACK, null, null, false );
			SetDepth( 257, MENU_HOME, null, null, false );
			SetDepth( f_menuDepth + 1, MENU_NEXT, null, null, false );
			SetDepth( f_menuDepth + 1, MENU_PREV, null, null, false );
			for( int i = 0; i < PANEL_MAX; ++i )
			{
				string	buttonName	= "button_" + ( i + 1 );
				SetDepth( f_menuDepth+1, MENU_LIST, buttonName, null, false );
				SetDepth( f_menuDepth+5, MENU_LIST, "transform", buttonName, false );
				SetDepth( f_menuDepth+2, MENU_LIST, "panel", buttonName, false );
			}
			SetCorrectionMode( GraphicObject.CorrectionMode.Top, MENU_TOP );
			SetCorrectionMode( GraphicObject.CorrectionMode.Bottom, MENU_BOTTOM );
			SetCorrectionMode( GraphicObject.CorrectionMode.Bottom, MENU_BACK );
			SetCorrectionMode( GraphicObject.CorrectionMode.Top, MENU_HOME );
			SetButtonSound( MenuNames[ MENU_BACK ], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BACK );

			// Footer text: in the system text, "num" becomes the number of owned characters and
			// "max" becomes the size of the list.
			string	countText	= Data.ReplaceString( Data.GetSystemText( "207001" ), "num", "" + Work.serverSaveData.GetCharaStatusList().Count );
			SetText( Data.ReplaceString( countText, "max", "" + f_characterInfos.Count ),
					 MENU_BOTTOM, "text_2" );

			Work.wipe.WipeIn( 20 );

			Open( 0 );
			// Runs before icon loading starts, so slots whose textures are not loaded yet show
			// their "transform" part until LoadIconTexture fills them in.
			SetPage( 0 );

			// キャラアイコンをまとめて読み込む
			StartCoroutine( "LoadIconTexture" );

			// Buttons stay disabled until OnOpened.
			DisableButton();
		}

		/// <summary>メニュー展開が終了した直後に呼ばれます。</summary>
		/// <param name="groupNo">展開終了したメニューグループ番号</param>
		protected override void OnOpened( int groupNo )
		{
			resourceLoader.SetProgressMode( ResourceLoader.ProgressMode.Manual );
			resourceLoader.CloseProgress();

			EnableButton();
			Task.EnableBackKey( BACK_KEY_GROUP );

			// Runs SetPage again on the same page. Textures and page text stay as they are, but
			// visibility and enabling are applied again after the EnableButton call above, so
			// unowned and unused slots are disabled again.
			SetPage( f_pageNo );
		}

		/// <summary>メニューが収納された直後に呼ばれます。</summary>
		/// <param name="groupNo">格納終了したメニューグループ番号</param>
		protected override void OnClose( int groupNo )
		{
			base.OnClose( groupNo );

			Task.DisableBackKey( BACK_KEY_GROUP );
			DisableButton();

			GameObject	button	= null;
			// The back key sets the index to -1, so in that case the wipe-out gets no button
			// object.
			if( f_decidedButtonIndex > -1 )
			{
				button = f_menuSprites[ f_decidedButtonIndex ].GetParts( "button", f_decidedButtonName );
			}
			Work.wipe.WipeOut( button );
		}

		/// <summary>最後のメニューが収納された直後に呼ばれます。</summary>
		protected override void OnLastClosed()
		{
			resourceLoader.SetProgressMode( ResourceLoader.ProgressMode.Auto );

			int	exitCode	= -1;
			// Any name other than the two constants leaves the exit code at -1.
			switch( f_decidedButtonName )
			{
			case BUTTON_NAME_BACK:
				exitCode	= EXIT_CODE_CLASS_ROOM;
				break;
			case BUTTON_NAME_HOME:
				exitCode	= EXIT_CODE_HOME;
				break;
			}
			Exit( exitCode );
		}

		/// <summary>下層のイベントがFadeInで始まる直前に呼ばれます。</summary>
		/// <param name="taskName">開始されるイベント名</param>
		protected override void OnEventBegin( string taskName )
		{
			Task.DisableBackKey( BACK_KEY_GROUP );
			DisableButton();
			// Drops any pending swipe while the detail covers the grid.
			f_touched = false;
			for( int i = 0; i < PANEL_MAX; ++i )
			{
				Hide( MENU_LIST, "button_" + ( i + 1 ) );
			}
			Hide( MENU_LIST, "plane" );
			Hide( MENU_PREV );
			Hide( MENU_NEXT );
			Hide( MENU_BACK );
			Hide( MENU_HOME );
			Hide( MENU_BOTTOM, "transform" );
			Hide( MENU_BOTTOM, "text" );
		}

		/// <summary>下層のイベントがFadeOutし、終了した直後に呼ばれます。</summary>
		/// <param name="taskName">終了したイベント名</param>
		protected override void OnEventEnded( string taskName )
		{
			// A home exit from the detail closes this menu as if home had been pressed here; any
			// other exit hands control back to the grid.
			if( f_characterDetail.GetExitCode() == CollectionCharacterDetail.EXIT_CODE_HOME )
			{
				f_decidedButtonName	= BUTTON_NAME_HOME;
				f_decidedButtonIndex = MENU_HOME;
				Close( 0 );
			}
			else
			{
				Task.EnableBackKey( BACK_KEY_GROUP );
				EnableButton();
			}
			// Restores the parts hidden in OnEventBegin. SetPage then shows the arrows and slot
			// buttons again, which this list does not cover.
			Show( MENU_LIST, "plane" );
			Show( MENU_BACK );
			Show( MENU_HOME );
			Show( MENU_BOTTOM, "transform" );
			Show( MENU_BOTTOM, "text" );
			SetPage( f_pageNo );

			// Cleared last; Show and OnUpdate treat null as meaning no detail is open.
			f_characterDetail = null;
		}

		/// <summary>ボタンが決定された時に呼ばれます。</summary>
		/// <param name="buttonObject">決定されたボタンに関連付けられたオブジェクト</param>
		protected override void OnButtonDecided( GameObject buttonObject ) {}

		/// <summary>ボタンが決定された時に呼ばれます。</summary>
		/// <param name="buttonName">決定されたボタン名</param>
		/// <param name="spriteIndex">決定されたメニューのインデックス</param>
		protected override void OnButtonDecided( string buttonName, int spriteIndex )
		{
			f_decidedButtonName	 = buttonName;
			f_decidedButtonIndex = spriteIndex;
			switch( spriteIndex )
			{
			case MENU_BACK:
			case MENU_HOME:
				Close( 0 );
				break;
			case MENU_NEXT:
				SetPage( f_pageNo + 1 );
				break;
			case MENU_PREV:
				SetPage( f_pageNo - 1 );
				break;
			case MENU_LIST:
				// Slot "button_N" refers to sorted index N-1 + page*10. For example, "button_3" on
				// page 2 (counting from 0) gives 2 + 20 = 22.
				int	index	= int.Parse( buttonName.Replace( "button_", "" ) ) - 1;
				f_characterDetail = CreateEvent( typeof( CollectionCharacterDetail ) ) as CollectionCharacterDetail;
				f_characterDetail.InitParam( f_characterInfos[ index + f_pageNo * PANEL_MAX ] );
				break;
			}
		}

		/// <summary>バックキーが押された時に呼ばれます。</summary>
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot( Constant.SE_CANCEL );
			f_decidedButtonName	 = BUTTON_NAME_BACK;
			f_decidedButtonIndex = -1;
			Close();
		}

		/// <summary>ページ番号設定</summary>
		/// <param name="pageNo">ページ番号</param>
		private void SetPage( int pageNo )
		{
			// Requests outside the range, such as going back from page 0 or forward from the last
			// page, are ignored and f_pageNo stays unchanged.
			if( pageNo < 0 || pageNo >= f_pageMax )
			{
				return;
			}
			Show( MENU_NEXT );
			Show( MENU_PREV );
			// An arrow at the edge is hidden and reset to Normal, and the auto-repeat count is
			// cleared, so holding an arrow stops at the first or last page.
			if( pageNo == 0 )
			{
				Hide( MENU_PREV );
				f_menuSprites[ MENU_PREV ].SetButtonStatus( MenuSprite.ButtonStatus.Normal );
				f_pressTime = 0;
			}
			int	idOffset	= pageNo * PANEL_MAX;
			int button_max		= PANEL_MAX;

			if( pageNo == f_pageMax - 1 )
			{
				Hide( MENU_NEXT );
				f_menuSprites[ MENU_NEXT ].SetButtonStatus( MenuSprite.ButtonStatus.Normal );
				f_pressTime	= 0;
				// Number of slots used on the last page. With 23 characters, 22 % 10 + 1 = 3, so
				// button_4 to button_10 are hidden and disabled; a full last page of 20 gives 10.
				button_max	= ( ( f_characterInfos.Count - 1 ) % PANEL_MAX ) + 1;
				for( int i = button_max; i < PANEL_MAX; ++i )
				{
					string	buttonName	= "button_" + ( i + 1 );
					Hide( MENU_LIST, buttonName );
					f_menuSprites[ MENU_LIST ].SetButtonStatus( MenuSprite.ButtonStatus.Normal, buttonName );
					DisableButton( MENU_LIST, buttonName );
					f_buttonEnables[ i ] = false;
				}
			}

			for( int i = 0; i < button_max; ++i )
			{
				string	buttonName	= "button_" + ( i + 1 );
				Show( MENU_LIST, buttonName );
				string	filePath;
				// キャライラストがない場合は空の画像を表示
				if( Work.serverSaveData.GetCharaStatus( f_characterInfos[ i + idOffset ].ID ) == null )
				{
					// An unowned character shows the empty mask with no panel and a disabled
					// button.
					filePath	= "Textures/etc/chara_mask_empty2";
					Hide( MENU_LIST, "panel", buttonName );
					f_menuSprites[ MENU_LIST ].SetButtonStatus( MenuSprite.ButtonStatus.Normal, buttonName );
					DisableButton( MENU_LIST, buttonName );
					f_buttonEnables[ i ] = false;
				}
				else
				{
					filePath	= "Textures/" + f_characterInfos[ i + idOffset ].iconFilePath;
					// 限界突破なら表示
					if( f_characterInfos[ i + idOffset ].upgradeID > 0 )
					{
						Show( MENU_LIST, "panel", buttonName );
					}
					else
					{
						Hide( MENU_LIST, "panel", buttonName );
					}
					if( f_menuSprites[ MENU_LIST ].GetButtonStatus( buttonName ) == MenuSprite.ButtonStatus.Downed ||
						f_menuSprites[ MENU_LIST ].GetButtonStatus( buttonName ) == MenuSprite.ButtonStatus.Touched )
					{
						// A slot that is still held when the page changes is reset and disabled.
						// f_pageChanged tells OnUpdate to enable it again when the touch ends.
						f_pageChanged	= true;
						f_menuSprites[ MENU_LIST ].SetButtonStatus( MenuSprite.ButtonStatus.Normal, buttonName );
						DisableButton( MENU_LIST, buttonName );
					}
					else
					{
						EnableButton( MENU_LIST, buttonName );
					}
					f_buttonEnables[ i ] = true;
				}
				// The number label uses four digits, for example collectionNo 7 becomes "0007".
				SetText( Data.ReplaceString( Data.GetSystemText( "207010" ), "num", string.Format( "{0:D4}", f_characterInfos[ i + idOffset ].collectionNo ) ), MENU_LIST, "text_1", buttonName );

				// ここで画像設定
				if( resource.ExistsRsTexture( filePath ) == true )
				{
					// The texture is assigned only on a real page change; when the same page is
					// refreshed, an earlier call or LoadIconTexture has already set it.
					if( f_pageNo != pageNo )
					{
						SetTexture( filePath, MENU_LIST, "textures_chara", buttonName );
					}
					Show( MENU_LIST, "textures_chara", buttonName );
					Hide( MENU_LIST, "transform", buttonName );
				}
				else
				{
					Hide( MENU_LIST, "textures_chara", buttonName );
					Show( MENU_LIST, "transform", buttonName );
				}
			}

			if( f_pageNo != pageNo )
			{
				// Page text, for example the second of three pages puts 2 in "num" and 3 in "max".
				string	text	= Data.ReplaceString( Data.GetSystemText( "207000" ), "num", "" + ( pageNo + 1 ) );
				SetText( Data.ReplaceString( text, "max", "" + f_pageMax ), MENU_BOTTOM, "text_1" );
			}

			// Updated only at the end, so every comparison above still sees the previous page.
			f_pageNo = pageNo;
		}

		/// <summary>
		/// Loads each icon in sorted order, one at a time, yielding every frame until that texture
		/// exists. After each one, if the character is on the page shown at that moment, its slot
		/// is filled; for example, i = 23 is on page 2 in button_4. A page change during loading is
		/// therefore followed.
		/// </summary>
		private IEnumerator LoadIconTexture()
		{
			for( int i = 0; i < f_characterInfos.Count; ++i )
			{
				string	textureName	= string.Empty;
				// キャライラストがない場合は空の画像を表示
				if( Work.serverSaveData.GetCharaStatus( f_characterInfos[ i ].ID ) == null )
				{
					textureName	= "Textures/etc/chara_mask_empty2";
				}
				else
				{
					textureName	= "Textures/" + f_characterInfos[ i ].iconFilePath;
				}
				if( resource.ExistsRsTexture( textureName ) == false )
				{
					resourceLoader.LoadRsTexture( textureName, this );
					while( resource.ExistsRsTexture( textureName ) == false )
					{
						yield return null;
					}
				}
				int		index	= f_pageNo * PANEL_MAX;
				if( index <= i && i < index + PANEL_MAX )
				{
					string	buttonName	= "button_" + ( ( i % PANEL_MAX ) + 1 );
					SetTexture( textureName, MENU_LIST, "textures_chara", buttonName );
					Show( MENU_LIST, "textures_chara", buttonName );
					Hide( MENU_LIST, "transform", buttonName );
				}
			}
		}

		/// <summary>メニューを表示状態にします。</summary>
		public override void Show()
		{
			// While a detail is open, only the top, bottom and list menus are shown; OnEventEnded
			// and SetPage bring back the arrows, back and home.
			if( f_characterDetail == null )
			{
				base.Show();
			}
			else
			{
				Show( MENU_TOP );
				Show( MENU_BOTTOM );
				Show( MENU_LIST );
			}
		}
	}
}
