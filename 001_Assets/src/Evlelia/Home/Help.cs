/*
 * Runs a three-level help browser: a page of main-category buttons, a page of sub-category buttons
 * for the chosen main category, and a detail popup. The popup is either text only or waits for an
 * image prefab to load first. Init turns the help table into grouped text lists and sizes one pool
 * of reusable buttons. SetMainCategory and SetSubCategory relabel, show or hide that same pool.
 * f_selectedCategory holds the current level; OnButtonDecided moves one level down on a category
 * button and one level up on the back button. Scroll state saved in Init is restored by
 * ResetScroll on each page change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Evlelia;

namespace Evlelia
{
    /// <summary>
    /// Sprite indices in f_menuSprites follow the order of names passed to SetData in Init, so the
    /// MENU_ constants below depend on that order.
    /// </summary>
    public class Help : MenuEx
    {
        //======================================================================
        // 定数.
        //======================================================================
        private enum Category
        {
            /// <summary>
            /// Only Main, Sub and Detail are ever assigned by this class; None is never set.
            /// </summary>
            None = 0 ,

            Main,
            Sub,
            Detail,
        }

        /// <summary>
        /// One help row from the table: the sub-category label, its detail text and an optional
        /// prefab name; a null or empty prefab name makes the detail popup text only.
        /// </summary>
        private class HelpSubCategoryInfo : System.Object
        {
            public string subCategoryString ;
            public string detailString ;
            public string prefabName ;
        }

        
        /// <summary>
        /// One main category with its sub-category rows in table order; its position in
        /// f_helpStringInfoList equals its button position on the main page.
        /// </summary>
        private class HelpStringInfo : System.Object
        {
            public string mainCategoryString ;
            public List<HelpSubCategoryInfo> subCategory = new List<HelpSubCategoryInfo>();
        }
        
        //--------------------------------------
        public const float SCROLL_WIDTH = 168.0f;
        public const float SCROLL_WIDTH_DIFF = 10.0f;
        //--------------------------------------
        private static readonly string ScrollName = "scroll_view";
        private static readonly string ScrollBarName = "MenuPrefabs/common/ui_scroll_bar";
        //--------------------------------------
        private static readonly string[] MenuNames =  new string[]
        {
            "MenuPrefabs/help/ui_help" ,
            
            "MenuPrefabs/help/popup_help_detail_1" ,
            "MenuPrefabs/help/popup_help_detail_2" ,

            "MenuPrefabs/common/button_back" ,
        } ;
        //--------------------------------------
        const int          MENU_BG      = 0;
        /// <summary>
        /// Indices into f_menuSprites that match the first four entries of MenuNames; MENU_BUTTON
        /// is the first pooled category button, so pool slot k sits at sprite index 4 + k.
        /// </summary>
        const int MENU_DETAIL_PIC = 1;
        const int MENU_DETAIL_NON = 2;
        const int MENU_BACK = 3;
        const  int         MENU_BUTTON  = 4;
        //--------------------------------------
        const string BUTTON_NAME_BACK = "MenuPrefabs/common/button_back";
        /// <summary>
        /// Names compared in OnButtonDecided; the category name is also the prefab used for every
        /// slot in the button pool.
        /// </summary>
        const string BUTTON_NAME_CATEGORY = "MenuPrefabs/help/button_help_text";
        //---------------------------------------
        private static readonly string[] ButtonMenuNames =  new string[]
        {
            "MenuPrefabs/help/button_help_text"
        } ;
        //--------------------------------------
        string   f_decidedButtonName     = null ;
        /// <summary>
        /// Size of the button pool, set in Init to the larger of the main-category count and the
        /// largest sub-category count.
        /// </summary>
        int      f_numOfMaxButton = 0;
        //--------------------------------------
        UIGrid          f_uiGrid                = null;
        /// <summary>
        /// Parent object of the pooled buttons; its UIGrid lays them out two per row.
        /// </summary>
        GameObject      f_grid                  = null;
        List<HelpInfo>  f_helpInfoList          = null;
        //--------------------------------------
        Category f_selectedCategory     = Category.Main;
        //--------------------------------------
        int f_numOfMainCategory = 0;
        /// <summary>
        /// Largest number of rows under any one main category, not the count of the category on
        /// screen.
        /// </summary>
        int f_numOfSubCategory = 0;
        /// <summary>
        /// Set from spriteIndex - MENU_BUTTON in OnButtonDecided and read by SetSubCategory and
        /// OpenDetail, so they must be set before those run.
        /// </summary>
        int f_selectedMainIndex = 0;
        int f_selectedSubIndex = 0;
        //--------------------------------------
        List<HelpStringInfo> f_helpStringInfoList = new List<HelpStringInfo>();
        //--------------------------------------
        Vector2 f_scrollClipOffsetPosition = new Vector2(0f , 0f);
        /// <summary>
        /// Scroll state captured once in Init, right after SetData, and written back by ResetScroll
        /// so each page starts from the same place.
        /// </summary>
        Vector3 f_scrollPosition = new Vector3(0f,0f,0f);
        Vector4 f_scrollClipRange = new Vector4(0f,0f,0f,0f);
        
        MenuSprite f_scrollBarSprite = null;
        //---------------------------------------
        string f_detailPrefabName = string.Empty;
        /// <summary>
        /// Hands the prefab name and row from OpenDetail to LoadDetailImage, which takes no
        /// parameters.
        /// </summary>
        HelpSubCategoryInfo f_tempSubInfo = null;

        //======================================================================
        // メンバ関数.
        //======================================================================
        
        
        //======================================================================
        // GraphicManager用コールバック関数.
        //======================================================================
        protected override void OnReady()
        {
            // Nameの設定.
            SetName( "Help" ) ;
            
            //--------------------------------
            Load( 0 );
        }
        
        //------------------------
        // 事前読み込み処理.
        protected override void OnLoad( int groupNo )
        {
            // Preloads every fixed menu, the category button and the scroll bar prefab; OnLoaded
            // runs once these are in.
            resourceLoader.LoadRsPrefab( MenuNames , null ) ;
            resourceLoader.LoadRsPrefab( ButtonMenuNames , null ) ;
            resourceLoader.LoadRsPrefab( ScrollBarName , null ) ;
        }
        
        //------------------------
        // 事前読み込み終了時のイベント.
        protected override void OnLoaded( int groupNo )
        {
            // Init must come first: it creates f_menuSprites, including the button pool that
            // CreateButtonOfHelp then parents to the grid.
            Init();
            CreateButtonOfHelp();
            
            // The back button is anchored to the top and raised in depth because it is also handed
            // to the footer below.
            f_menuSprites[MENU_BACK].SetCorrectionMode( GraphicObject.CorrectionMode.Top ) ;
            f_menuSprites[MENU_BACK].IncrementDepth( 257 );

            // Opens group 0 and then fills the pool with main-category labels for the first page.
            Open( 0 ) ;
            SetMainCategory();

            // Both detail popups exist from SetData onward, so they start hidden until OpenDetail
            // shows one.
            HideDetails();

            //---------------------------------
            Work.home.OpenHeader();
            Work.home.OpenFooter( 
                new MenuSprite[]{
                    f_menuSprites[MENU_BACK]
                } );

            // Applies the scroll values captured in Init and puts the slider at 0.
            ResetScroll();

            //--------------------------------
            Work.wipe.WipeIn( 20 ) ;

        }
        
        //------------------------
        // オープン終了時のイベント.
        protected override void OnOpened( int groupNo )
        {
            // Buttons become pressable only after the opening has finished.
            EnableButton();
        }
        
        //==========================================================
        // イベント.
        //==========================================================


        //------------------------
        // スクロール開始時のイベント
        protected override void OnScrollStarted( string scrollName , int spriteIndex )
        {
        }
        
        //------------------------
        // スクロール終了時のイベント
        protected override void OnScrollFinished( string scrollName , int spriteIndex )
        {
        }
        
        //------------------------
        // ボタン決定時のイベント.
        protected override void OnButtonDecided( string buttonName , int spriteIndex )
        {
            // Scrolling is off during the page change; SetMainCategory and SetSubCategory switch
            // it back on.
            DisableScroll( 0 , ScrollName );

            f_decidedButtonName = buttonName ;
            
            switch( f_decidedButtonName )
            {
            case BUTTON_NAME_CATEGORY:
                {
                    // The same category button name serves both the Main and Sub levels, so the
                    // current level decides what the press selects. At the Detail level no case
                    // matches and the press does nothing.
                    switch( f_selectedCategory ){
                    case Category.Main:
                    {
                        CloseMainCategory();

                        // Example: the third pooled button has sprite index 6, so the selected
                        // main index is 6 - 4 = 2.
                        f_selectedMainIndex = spriteIndex - MENU_BUTTON;
                        f_selectedCategory = Category.Sub;

                        OpenSubCategory();

                    }break;
                    case Category.Sub:
                    {
                        CloseSubCategory();

                        f_selectedSubIndex = spriteIndex - MENU_BUTTON;
                        f_selectedCategory = Category.Detail;

                        OpenDetail();

                    }break;
                    }
                }break;
            case BUTTON_NAME_BACK:
                {
                    switch( f_selectedCategory ){
                    // Back on the top level leaves the help menu: closing group 0 reaches OnClose,
                    // which closes header and footer, and then OnClosed, which calls Exit.
                    case Category.Main:
                    {
                        DisableButton();
                        Close( 0 ) ;
                        Work.wipe.WipeOut( 20 );
                    }
                    break;
                case Category.Sub:
                    {
                        CloseSubCategory();

                        f_selectedCategory = Category.Main;
                        OpenMainCategory();

                    }break;
                    case Category.Detail:
                        {
                            // Stops an image load that may still be waiting; stopping by name
                            // works because OpenDetail started it by name.
                            StopCoroutine( "LoadDetailImage" );
                            CloseDetail();

                            f_selectedCategory = Category.Sub;
                            OpenSubCategory();


                        }break;
                    }
                }break;
            }
        }

        //------------------------
        // クローズ開始時のイベント.
        protected override void OnClose( int groupNo )
        {
            // The base class runs first, then header and footer close for group 0 only.
            base.OnClose( groupNo ) ;
            
            if( groupNo == 0 )
            {
                Work.home.CloseHeader() ;
                Work.home.CloseFooter() ;
            }
        }
        
        //------------------------
        // クローズ終了時のイベント.
        protected override void OnClosed( int groupNo )
        {
            if( groupNo == 0 )
            {
                // Group 0 is the whole help menu, so its closing ends this menu.
                Exit( 0 );
            }
            else if( groupNo == 1 )
            {
                
            }
        }
        
        //------------------------
        private void CreateButtonOfHelp()
        {
            // Looks up the grid part inside the background menu and its UIGrid component.
            f_grid = f_menuSprites[0].GetParts( "grid" );
            f_uiGrid = f_grid.GetComponent( typeof(UIGrid) )as UIGrid;
            
            for( int i = 0 ; i < f_numOfMaxButton ; i++ ){
                // Each button gets its pool index as its name and becomes a child of the grid so
                // the grid arranges it.
                f_menuSprites[MENU_BUTTON + i].SetName( string.Empty + i );
                f_menuSprites[MENU_BUTTON + i].SetParent( f_grid );
                f_menuSprites[MENU_BUTTON + i].SetDepth( 100, false );
            }

            // Two buttons per row, so six buttons fill three rows; the scroll bar is shown only
            // past six buttons.
            f_uiGrid.arrangement = UIGrid.Arrangement.Horizontal;
            f_uiGrid.maxPerLine = 2;
            f_uiGrid.pivot = UIWidget.Pivot.Top;
        }

        //------------------------
        private void HideDetails()
        {
            f_menuSprites[MENU_DETAIL_PIC].Hide() ;
            f_menuSprites[MENU_DETAIL_NON].Hide() ;
        }

        //------------------------
        private void SetMainCategory()
        {
            // Main category i goes on pool slot i; the slots after the last category are hidden
            // and disabled so labels left from a sub page can't be pressed.
            for( int i = 0 ; i < f_helpStringInfoList.Count ; i++ ){
                HelpStringInfo helpStringInfo = f_helpStringInfoList[i];
                
                f_menuSprites[MENU_BUTTON + i].Show();
                f_menuSprites[MENU_BUTTON + i].EnableButton( ButtonMenuNames[0] );
                
                f_menuSprites[MENU_BUTTON + i].SetText( helpStringInfo.mainCategoryString , "text_button" );
            }
            
            for( int i = f_helpStringInfoList.Count ; i < f_numOfMaxButton ; i++ ){
                f_menuSprites[MENU_BUTTON + i].Hide();
                f_menuSprites[MENU_BUTTON + i].DisableButton( ButtonMenuNames[0] );
            }

            EnableScroll( 0 , ScrollName ) ;
        }

        //-------------------------
        private void OpenMainCategory()
        {
            ResetScroll() ;
            SetMainCategory();
            
            f_menuSprites[0].EnableScroll( ScrollName ) ;

            // The scroll bar shows only when there are more than six buttons, that is, more than
            // three rows.
            if( f_helpStringInfoList.Count <= 6 ){
                f_scrollBarSprite.Hide();
            }else{
                f_scrollBarSprite.Show() ;
            }
        }
        
        //-------------------------
        private void CloseMainCategory()
        {
            // Only the slots in use play the close animation; they are not hidden here because
            // OpenSubCategory relabels them right away.
            for( int i = 0 ; i < f_helpStringInfoList.Count ; i++ ){   
                f_menuSprites[MENU_BUTTON + i].PlayAnimation(
                    ANIMATION_CLOSE ,
                    true
                    ) ;
            }
        }
        
        //------------------------
        private void SetSubCategory()
        {
            // Reads the main category picked on the previous page, so f_selectedMainIndex must
            // already be set.
            HelpStringInfo helpStringInfo = f_helpStringInfoList[f_selectedMainIndex];
            
            for( int i = 0 ; i < helpStringInfo.subCategory.Count ; i++ ){
                HelpSubCategoryInfo subInfo = helpStringInfo.subCategory[i];
                
                f_menuSprites[MENU_BUTTON + i].Show();
                f_menuSprites[MENU_BUTTON + i].EnableButton( ButtonMenuNames[0] );
                
                // A row whose label is null keeps whatever text the button had before.
                if(subInfo.subCategoryString != null){
                    f_menuSprites[MENU_BUTTON + i].SetText( subInfo.subCategoryString , "text_button" );
                }
            }
            
            for( int i = helpStringInfo.subCategory.Count ; i < f_numOfMaxButton ; i++ ){
                f_menuSprites[MENU_BUTTON + i].Hide();
                f_menuSprites[MENU_BUTTON + i].DisableButton( ButtonMenuNames[0] );
            }
            
            // Same six-button rule for the scroll bar as on the main page.
            if( helpStringInfo.subCategory.Count <= 6 ){
                f_scrollBarSprite.Hide();
            }else{
                f_scrollBarSprite.Show();
            }

            EnableScroll( 0 , ScrollName ) ;
        }
        
        //-------------------------
        private void OpenSubCategory()
        {
            // Here the buttons are relabeled first and the scroll reset after, the reverse of
            // OpenMainCategory.
            SetSubCategory();

            ResetScroll() ;

            
            f_menuSprites[0].EnableScroll( ScrollName ) ;
        }

        //------------------------
        private void CloseSubCategory()
        {
            // Loops over the largest row count of any category, not just the rows shown, so every
            // slot that could be in use is hidden; SetMainCategory or SetSubCategory shows them
            // again.
            for( int i = 0 ; i < f_numOfSubCategory ; i++ ){      
                f_menuSprites[MENU_BUTTON + i].PlayAnimation(
                    ANIMATION_CLOSE ,
                    true
                    ) ;
                
                f_menuSprites[MENU_BUTTON + i].Hide();
                
            }
        }

        /// <summary>
        /// Shows the detail for the selected main and sub indices. A row without a prefab name
        /// fills and animates the text-only popup at once. A row with one passes its name and row
        /// to LoadDetailImage through fields; the picture popup appears once the texture is
        /// present.
        /// </summary>
        private void OpenDetail()
        {
            HelpStringInfo helpStringInfo = f_helpStringInfoList[f_selectedMainIndex];
            HelpSubCategoryInfo subInfo = helpStringInfo.subCategory[f_selectedSubIndex];
            

            string prefabName = subInfo.prefabName;
            // An empty prefab name is treated like null, so both mean the text-only popup.
            if( prefabName == string.Empty )prefabName = null;
            
            if( prefabName == null ){

                f_menuSprites[MENU_DETAIL_NON].SetText( subInfo.subCategoryString , "text_subtitle" );
                f_menuSprites[MENU_DETAIL_NON].SetText( subInfo.detailString , "text_help" );
                
                f_menuSprites[MENU_DETAIL_NON].Show();
                f_menuSprites[MENU_DETAIL_NON].PlayAnimation(
                    ANIMATION_OPEN ,
                    true
                    ) ;
                
            }else{
                f_detailPrefabName = prefabName;
                f_tempSubInfo = subInfo;

                // Started by name so that the back button can stop it with StopCoroutine and the
                // same name.
                StartCoroutine( "LoadDetailImage" );
            }
        }
        
        /// <summary>
        /// Hides both popups, whichever one OpenDetail showed.
        /// </summary>
        private void CloseDetail()
        {
            f_menuSprites[MENU_DETAIL_NON].Hide();
            f_menuSprites[MENU_DETAIL_PIC].Hide();
        }

        //------------------------
        private void Init()
        {
            // Rebuilds f_helpStringInfoList from the help table each time the menu loads, clearing
            // any earlier contents first.
            f_helpInfoList = Data.GetHelpInfoList();
            
            string  mainCategoryID  = string.Empty;
            int numOfMainCategory = 0;
            int numOfSubCategory = 0;
            int tempSubCategory = 0;

            f_helpStringInfoList.Clear();

            HelpStringInfo currentHelpStringInfo = null;
            
            foreach( HelpInfo helpInfo in f_helpInfoList ){
                // Rows are grouped by runs of equal mainCategoryID, so the table must list one
                // category's rows together; an ID that comes back later starts a new group.
                // Example: IDs A, A, B, B, B give two groups with two and three rows.
                if( helpInfo.mainCategoryID != mainCategoryID ){
                    currentHelpStringInfo = new HelpStringInfo();

                    // When a new group starts, the previous group's row count is checked against
                    // the running maximum; the same check after the loop covers the last group.
                    if( numOfSubCategory < tempSubCategory ){
                        numOfSubCategory = tempSubCategory;
                    }

                    tempSubCategory = 0;
                    numOfMainCategory++;

                    mainCategoryID = helpInfo.mainCategoryID;
                    // Labels and detail texts are looked up in the help text table by the IDs on
                    // each row.
                    currentHelpStringInfo.mainCategoryString = Data.GetText( "Excels/data/help_info_text" , helpInfo.mainCategoryID );
                    
                    f_helpStringInfoList.Add(currentHelpStringInfo);
                }
                
                HelpSubCategoryInfo subInfo = new HelpSubCategoryInfo();
                subInfo.subCategoryString = Data.GetText( "Excels/data/help_info_text" , helpInfo.subCategoryID );
                subInfo.detailString = Data.GetText( "Excels/data/help_info_text" , helpInfo.detailID );
                subInfo.prefabName = helpInfo.prefabName;

                currentHelpStringInfo.subCategory.Add( subInfo );

                tempSubCategory++;
            }

            if( numOfSubCategory < tempSubCategory ){
                numOfSubCategory = tempSubCategory;
            }
            
            f_numOfMainCategory = numOfMainCategory;
            f_numOfSubCategory = numOfSubCategory;

            // Continuing the example, two main categories and at most three rows give a pool of
            // three buttons.
            if( f_numOfMainCategory < f_numOfSubCategory ){
                f_numOfMaxButton = f_numOfSubCategory;
            }else{
                f_numOfMaxButton = f_numOfMainCategory;
            }

            // Sprite names: the four fixed menus, then one category button per pool slot, so the
            // example needs 4 + 3 = 7 names.
            string[] temp = new string[MENU_BUTTON  + f_numOfMaxButton];
            
            for( int i = 0 ; i < MENU_BUTTON  ;i++ ){
                temp[i] = MenuNames[i];
            }
            
            for( int i = 0 ; i < f_numOfMaxButton ; i++ ){
                temp[i + MENU_BUTTON] = BUTTON_NAME_CATEGORY;
            }
            
            // Creates f_menuSprites in the order of temp, which is what makes the MENU_ indices
            // valid.
            SetData( temp , MENU_BG , true , true , true ) ;

            // Spring is turned off before the clip range, offset and position are read, so
            // ResetScroll later restores these values.
            f_menuSprites[MENU_BG].DisableScrollSpring(ScrollName);
            f_scrollClipRange = f_menuSprites[0].GetScrollClipRange(ScrollName);
            f_scrollClipOffsetPosition = f_menuSprites[0].GetScrollClipOffset(ScrollName);
            f_scrollPosition = f_menuSprites[0].GetPosition(ScrollName);

            // Both popups sit at depth 101, above the buttons at 100.
            f_menuSprites[MENU_DETAIL_NON].SetDepth(101, false);
            f_menuSprites[MENU_DETAIL_PIC].SetDepth(101, false);

            // The scroll bar is a separate sprite, not part of f_menuSprites, and is placed at the
            // background's scroll bar marker.
            f_scrollBarSprite = graphic.AddMenuSprite( typeof( MenuSprite ), this );
            f_scrollBarSprite.SetData( ScrollBarName ) ;
            f_scrollBarSprite.SetPosition(f_menuSprites[0].GetPosition("null_scroll_bar"));
            f_menuSprites[0].SetScrollBarOfVertical(ScrollName , f_scrollBarSprite.GetGameObject("background"));f_scrollBarSprite.SetSliderDirection(MenuSprite.SliderDirection.TopToBottom, "slider_common");
            // Drawn one step above the background menu.
            f_scrollBarSprite.SetDepth( f_menuSprites[0].GetDepth( MenuNames[0] ) + 1  ) ;

            f_menuSprites[0].RepositionScroll(ScrollName,true);
        }
        //------------------------
        private void ResetScroll()
        {
            // Turns spring off and writes back the clip range, offset and position captured in
            // Init, then moves the slider back to 0.
            f_menuSprites[MENU_BG].DisableScrollSpring( ScrollName ) ;

            f_menuSprites[MENU_BG].SetScrollClipRange(f_scrollClipRange, ScrollName);
            f_menuSprites[MENU_BG].SetScrollClipOffset(f_scrollClipOffsetPosition, ScrollName);
            f_menuSprites[MENU_BG].SetPosition(f_scrollPosition, ScrollName);

            f_scrollBarSprite.SetSliderValue(0f, "slider_common");

        }

        /// <summary>
        /// Starts loading f_detailPrefabName and checks once per frame whether its texture exists,
        /// then fills the picture popup with f_tempSubInfo's texts and plays its open animation. If
        /// the texture never appears it keeps waiting until the back button stops it.
        /// </summary>
        private IEnumerator LoadDetailImage()
        {
            resourceLoader.LoadRsPrefab( f_detailPrefabName , null );
            while( !resource.ExistsRsTexture( f_detailPrefabName ) )
            {
                yield return null ;
            }

            f_menuSprites[MENU_DETAIL_PIC].SetText( f_tempSubInfo.subCategoryString , "text_subtitle" );
            f_menuSprites[MENU_DETAIL_PIC].SetText( f_tempSubInfo.detailString , "text_help_image");

            f_menuSprites[MENU_DETAIL_PIC].Show();
            f_menuSprites[MENU_DETAIL_PIC].PlayAnimation(
                ANIMATION_OPEN ,
                true
                ) ;
            
            yield break ;

        }
    }
}
