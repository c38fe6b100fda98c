/*
 * Runs a popup where the player picks one sort type, an ascending or descending order and any set
 * of filter flags, then leaves with decide or cancel. InitParam seeds the three settings. OnReady
 * starts the load, and OnLoaded builds the menu, draws the current state through the three Update
 * methods and opens in sort mode. Button presses change the fields and redraw. Decide, cancel and
 * the back key close the dialog, and OnClosed turns the last recorded button name into the exit
 * code that callers pair with the three getters.
 */
namespace Evlelia
{
	using UnityEngine;
	using System;
	
	using static Evlelia.TeamEdit;

	/*
	 * ソートダイアログ
	 */
	public class SortDialog : Dialog
	{
		public const int EXIT_CODE_DECIDE = 0;	// 終了コード【決定ボタン】
		public const int EXIT_CODE_CANCEL = 1;	// 終了コード【キャンセルボタン】

		// メニュー
		private const int MENU_DIALOG = 0;	// ダイアログ

		// 昇順・降順
		private const int ORDER_ASCENDING = 0;	// 昇順
		/// <summary>
		/// Values stored in f_orderType and returned by GetOrderType.
		/// </summary>
		private const int ORDER_DESCENDING = 1;	// 降順

		// ダイアログのモード
		private enum DialogMode
		{
			Sort = 0,	// ソート
			/// <summary>
			/// Sort shows the "sort" group and Filter shows the "filter" group; ChangeMode swaps
			/// them.
			/// </summary>
			Filter,		// フィルター
		};
		
		// ボタン名
		private const string BUTTON_NAME_DECIDE = "button_decided";	// 決定ボタン
		private const string BUTTON_NAME_CANCEL = "button_close";	// 取消ボタン
		private const string BUTTON_NAME_ASC = "button_asc";		// 昇順ボタン
		private const string BUTTON_NAME_DESC = "button_desc";		// 降順ボタン
		private const string BUTTON_NAME_CLEAR = "button_clear";	// クリアボタン
		/// <summary>
		/// Any other button name falls through to the numeric parsing in OnButtonDecided.
		/// </summary>
		private const string BUTTON_NAME_MODE = "button_index";		// モード切替ボタン

		// メニュー名
		public static readonly string[] MenuNames = new string[]
		{
			"MenuPrefabs/formation/popup_sort2"		// ダイアログ
		};

		// ソートボタンのスプライト名
		private static readonly string[] SortButtonSpriteNames = new string[]
		{
			"btn_sort_get_0", 	// SortType.GetOrder
			"btn_sort_num_0",	// SortType.Num
			"btn_sort_strength_0",	// SortType.Strength
			"btn_sort_class_0",	// SortType.Class
			"btn_sort_power_0",	// SortType.Physical
			"btn_sort_hp_0",	// SortType.Hp
			"btn_sort_rank_0",	// SortType.Rarerity
		};

		// フィルターボタンのスプライト名
		private static readonly string[] FilterButtonSpriteNames = new string[]
		{
			"btn_filter_stone_0",	// FilterType.RockPaperScissorsStone
			"btn_filter_scissors_0",	// FilterType.RockPaperScissorsScissors
			"btn_filter_paper_0",	// FilterType.RockPaperScissorsPaper
			"btn_filter_weapon_0",	// FilterType.WeaponTypeNormal
			"btn_filter_weapon_1",	// FilterType.WeaponTypeFire
			"btn_filter_weapon_2",	// FilterType.WeaponTypeAqua
			"btn_filter_weapon_3",	// FilterType.WeaponTypeLeaf
			"btn_filter_weapon_99",	// FilterType.WeaponTypeDivine
		};

		// ダイアログのモード
		private DialogMode f_dialogMode = DialogMode.Sort;

		// ソートの設定
		private SortType f_sortType;
		/// <summary>
		/// Descending is used when InitParam does not set an order.
		/// </summary>
		private int f_orderType = ORDER_DESCENDING;
		/// <summary>
		/// Bit set where bit n means FilterType n is selected; 0 means no filter.
		/// </summary>
		private int f_filterTypes;

		/**
		 * 開始前に一度呼びされる。
		 */
		protected override void OnReady()
		{
			base.OnReady();
			SetName( "SortDialog" );
			Load( 0 );
		}

		/**
		 * ロード時呼ばれる
		 */
		protected override void OnLoad( int groupNo )
		{
			// Loads the popup prefab that OnLoaded builds the menu from.
			resourceLoader.LoadRsPrefab( MenuNames, null );
		}
		
		/**
		 * ロードが終了した後呼ばれる	
		 */
		protected override void OnLoaded( int groupNo )
		{
			SetData( MenuNames, 0, visibleMenu:true, visibleSprite:true, consumeMenu:true );
			
			// These read f_sortType, f_orderType and f_filterTypes, so values from InitParam
			// appear only if it ran before this point.
			UpdateSortType();
			UpdateOrderType();
			UpdateFilterType();
			
			// Raises every element of the dialog, and the dialog itself, by 512 so it draws over
			// lower-depth menus.
			f_menuSprites[ MENU_DIALOG ].IncrementDepthAll( 512 );
			SetDepth( 512 );
			
			// Opens showing the sort group, matching f_dialogMode's initial Sort.
			Show( MENU_DIALOG, "sort" );
			Hide( MENU_DIALOG, "filter" );

			Open( 0 );
		}
		
		/**
		 * Open後実行
		 */
		protected override void OnOpened( int groupNo )
		{
			EnableButton( TARGET_ALL_SPRITE );
			Task.EnableBackKey( Task.BackKeyGroup.C );
		}
		
		/**
		 * メニューボタンが押された時に呼ばれる関数
		 */
		protected override void OnButtonDecided( string buttonName, int spriteIndex )
		{
			// Kept for OnClosed, which maps it to an exit code.
			f_decidedButtonName = buttonName;
			switch( buttonName )
			{
			case BUTTON_NAME_DECIDE:	// 決定ボタン
			case BUTTON_NAME_CANCEL:	// 取消ボタン
				Close( 0 );	
				break;
			case BUTTON_NAME_MODE:		// モード切替ボタン
				ChangeMode();			
				break;
			case BUTTON_NAME_ASC:		// 昇順ボタン
				f_orderType = ORDER_ASCENDING;
				UpdateOrderType();
				break;
			case BUTTON_NAME_DESC:		// 降順ボタン
				f_orderType = ORDER_DESCENDING;
				UpdateOrderType();
				break;
			case BUTTON_NAME_CLEAR:		// クリアボタン
				f_filterTypes = 0;
				UpdateFilterType();
				break;
			default:
				int index = buttonName.LastIndexOf( "_" );
				int order = -1;
				// Takes the number after the last underscore and subtracts 1. "button_3" gives 2,
				// which selects SortType 2 in sort mode or toggles FilterType 2 in filter mode; a
				// name with no underscore gives -1 and is ignored.
				if( index >= 0 ) order = Int32.Parse( buttonName.Substring( index + 1 ) ) - 1;		// ボタン名の最後に「_＋数値」とあるところから数値を取得
				if( order >= 0 )	// ソート・フィルターボタン
				{
					if( f_dialogMode == DialogMode.Sort )	//  ソート
					{
						// Redraws only on a real change; pressing the selected sort button again
						// keeps it selected.
						if( f_sortType != (SortType)order )
						{
							f_sortType = (SortType)order;
							UpdateSortType();
						}
					}
					else									// フィルター
					{
						// Filter buttons toggle: a set bit is cleared and a clear bit is set.
						if( CheckFilterType( (FilterType)order ) )
						{
							RemoveFilterType( (FilterType)order );
						}
						else
						{
							AddFilterType( (FilterType)order );
						}
						UpdateFilterType();
					}
				}
				break;
			}
		}

		/**
		 * 閉じた後呼ばれる
		 */
		protected override void OnClosed( int groupNo )
		{
			// 終了コード
			if( f_decidedButtonName == BUTTON_NAME_DECIDE ) f_exitCode = EXIT_CODE_DECIDE;
			else f_exitCode = EXIT_CODE_CANCEL;
			
			// f_exitCode is assigned before the base close handling runs.
			base.OnClosed( groupNo );
		}

		/**
		 * バックキーが押された時呼ばれる	
		 */
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot( Constant.SE_CANCEL );	
			// Counts as cancel, so OnClosed yields EXIT_CODE_CANCEL.
			f_decidedButtonName = BUTTON_NAME_CANCEL;
			Close( 0 );
		}

		/**
		 * フィルター用フラグ群にフラグを追加する
		 */
		private void AddFilterType( FilterType filterType )
		{
			// Sets the bit for the type; value 4 gives 1 << 4 = 16. The & 31 keeps the shift
			// within an int's 32 bits.
			f_filterTypes |= 1 << ( ( int )filterType & 31 );
		}

		/**
		 * フィルター用フラグ群からフラグを削除する
		 */
		private void RemoveFilterType( FilterType filterType )
		{
			// Clears only that type's bit and leaves the others as they are.
			f_filterTypes &= ~( 1 << ( ( int )filterType & 31 ) );
		}

		/**
		 * フィルター用フラグ群に指定フラグが立っているかチェックする
		 */
		private bool CheckFilterType( FilterType filterType )
		{
			// There is no explicit mask here, but C# masks an int shift count to its low 5 bits,
			// so this tests the same bit that Add and Remove use.
			return ( ( f_filterTypes & ( 1 << ( int )filterType ) ) != 0 );
		}

		/**
		 * ダイアログのモードを切り替える
		 */
		private void ChangeMode()
		{
			// Toggles the mode; the mode button shows "index2" in sort mode and "index1" in filter
			// mode.
			f_dialogMode = ( f_dialogMode == DialogMode.Sort ) ? DialogMode.Filter : DialogMode.Sort;
			
			if( f_dialogMode == DialogMode.Sort )
			{
				Show( MENU_DIALOG, "sort" );
				Hide( MENU_DIALOG, "filter" );
				SetSprite( "index2", MENU_DIALOG, "1", BUTTON_NAME_MODE );
			}
			else
			{
				Hide( MENU_DIALOG, "sort" );
				Show( MENU_DIALOG, "filter" );
				SetSprite( "index1", MENU_DIALOG, "1", BUTTON_NAME_MODE );
			}
		}

		/**
		 * ソートタイプを更新する
		 */
		private void UpdateSortType()
		{
			GameObject sortGroup = GetGameObject( MENU_DIALOG, "sort" );
			for( int i = 0; i < SortButtonSpriteNames.Length; ++i )
			{
				// Button i of the array is found as child "button_(i+1)" of the group, then its
				// child "1", which matches the 1-based suffix parsed in OnButtonDecided.
				GameObject sortButton = Evlelia.Object.FindChildObject( "1", Evlelia.Object.FindChildObject( "button_" + ( i + 1 ), sortGroup ) );
				UISprite sprite = sortButton.GetComponent< UISprite >();
				UIButton button = sortButton.transform.parent.GetComponent< UIButton >();
				// The selected type gets the "_on" suffix; normalSprite is set too so the
				// UIButton's normal state uses the same sprite.
				string spriteName = SortButtonSpriteNames[ i ] + ( f_sortType == ( SortType )i ? "_on" : string.Empty );
				sprite.spriteName = spriteName;
				if( button != null ) button.normalSprite = spriteName;
			}
		}

		/**
		 * 昇順・降順を更新する
		 */
		private void UpdateOrderType()
		{
			// Each order button gets "_on" only when f_orderType equals its own constant.
			SetSprite( "btn_sort_ascending_0" + ( f_orderType == ORDER_ASCENDING ? "_on" : string.Empty ), MENU_DIALOG, "1", BUTTON_NAME_ASC );
			SetSprite( "btn_sort_descending_0" + ( f_orderType == ORDER_DESCENDING ? "_on" : string.Empty ), MENU_DIALOG, "1", BUTTON_NAME_DESC );
		}

		/**
		 * フィルタータイプを更新する
		 */
		private void UpdateFilterType()
		{
			GameObject filterGroup = GetGameObject( MENU_DIALOG, "filter" );
			for( int i = 0; i < FilterButtonSpriteNames.Length; ++i )
			{
				GameObject filterButton = Evlelia.Object.FindChildObject( "1", Evlelia.Object.FindChildObject( "button_" + ( i + 1 ), filterGroup ) );
				UISprite sprite = filterButton.GetComponent< UISprite >();
				UIButton button = filterButton.transform.parent.GetComponent< UIButton >();
				// A filter button shows "_on" when its bit is set in f_filterTypes.
				string spriteName = FilterButtonSpriteNames[ i ] + ( CheckFilterType( (FilterType)i ) ? "_on" : string.Empty );
				sprite.spriteName = spriteName;
				if( button != null ) button.normalSprite = spriteName;
			}
		}

		/**
		 * パラメータを指定して初期化する
		 */
		public void InitParam( SortType sortType, int orderType, int filterTypes )
		{
			// An unset sort type is stored as GetOrder, so None never reaches f_sortType.
			if( sortType == SortType.None ) sortType = SortType.GetOrder;
			f_sortType = sortType;
			f_orderType = orderType;
			f_filterTypes = filterTypes;
		}
		
		/**
		 * ソートタイプを取得する
		 */
		public SortType GetSortType()
		{
			return f_sortType;
		}
		
		/**
		 * 昇順・降順を取得する
		 */
		public int GetOrderType()
		{
			return f_orderType;
		}
		
		/**
		 * フィルタータイプを取得する
		 */
		public int GetFilterTypes()
		{
			// Returns the bit set built by AddFilterType and RemoveFilterType, or 0 after clear.
			return f_filterTypes;
		}
	}
}
