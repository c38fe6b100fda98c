/*
 * Downloads the listed asset bundles one by one behind a progress screen, then reloads what
 * changed and closes. OnReady reads the total and the number already finished, so an interrupted
 * run resumes at the next file. OnOpened checks free storage and starts the first request. Each
 * finished file, reported by the downloader callback, saves the count, frees memory and starts the
 * next, until the phase switches to reload. That phase reloads changed prefabs, sounds and tables
 * over several phase-time steps, may fetch player data, then the finish phase shows 100 and
 * closes.
 */
using UnityEngine;
using System;

using Evlelia.Api;

using LitJson;

namespace Evlelia
{
    public class Download : MenuEx
    {
        //======================================================================
        // 定数.
        //======================================================================
        public class AnimationInfo
        {
            /// <summary>
            /// Percent threshold at which UpdateAnimation applies this entry's animation and
            /// colour.
            /// </summary>
            public int progress = 0;
            public string animationName = string.Empty;
            public Color color = Color.white;

            public AnimationInfo( int progress , string animationName , Color color )
            {
                this.progress   = progress;
                this.animationName = animationName;
                this.color = color;
            }
        }
        
        //--------------------------------------
        private static readonly string[] MenuNames =  new string[]
        {
            "MenuPrefabs/connecting/bg_connecting" ,
        } ;
        //--------------------------------------
        const  int         MENU_BG      = 0;
        //--------------------------------------
        private static readonly string PROGRESS_MENU_NAME = "MenuPrefabs/connecting/ui_connecting_center" ;
        private static readonly string WIPE_MENU_NAME = "MenuPrefabs/connecting/ui_connecting_wipe" ;
        //--------------------------------------
        private static readonly string SYSTEM_TEXT_DOWNLOAD = "104010";

        /// <summary>
        /// Must stay in ascending order of progress, because UpdateAnimation stops at the first
        /// threshold not yet reached. The 80, 90 and 100 entries share one colour and differ only
        /// in animation.
        /// </summary>
        public AnimationInfo[] ProgressAnimationInfos = {
            new AnimationInfo(  0 , ANIMATION_PROGRESS_0 , new Color( (float)248/255 , (float)248/255 , (float)168/255 , 1 ) ),
            new AnimationInfo( 20 , ANIMATION_PROGRESS_20 , new Color( (float)176/255 , (float)196/255 , (float)48/255 , 1 ) ),
            new AnimationInfo( 40 , ANIMATION_PROGRESS_40 , new Color( (float)255/255 , (float)188/255 , (float)208/255 , 1 ) ),
            new AnimationInfo( 60 , ANIMATION_PROGRESS_60 , new Color( (float)188/255 , (float)240/255 , (float)250/255 , 1 ) ),
            new AnimationInfo( 80 , ANIMATION_PROGRESS_80 , new Color( (float)216/255 , (float)188/255 , (float)255/255 , 1 ) ),
            new AnimationInfo( 90 , ANIMATION_PROGRESS_90 , new Color( (float)216/255 , (float)188/255 , (float)255/255 , 1 ) ),
            new AnimationInfo(100 , ANIMATION_PROGRESS_100 , new Color( (float)216/255 , (float)188/255 , (float)255/255 , 1 ) ),
        };

        enum ErrorType
        {
            /// <summary>
            /// Kept in f_errorType so that OnEventEnded knows how to retry when the dialog closes.
            /// </summary>
            None = -1,

            Connect = 0,
            LackSavedArea,
        }
        //--------------------------------------
        public static readonly string ANIMATION_PROGRESS_0 = "Status000" ;
        public static readonly string ANIMATION_PROGRESS_20 = "Status020" ;
        public static readonly string ANIMATION_PROGRESS_40 = "Status040" ; 
        public static readonly string ANIMATION_PROGRESS_60 = "Status060" ; 
        public static readonly string ANIMATION_PROGRESS_80 = "Status080" ; 
        public static readonly string ANIMATION_PROGRESS_90 = "Status090" ; 
        public static readonly string ANIMATION_PROGRESS_100 = "Status100" ;

        //--------------------------------------
        const  int PHASE_DOWNLOAD = 0;
        /// <summary>
        /// Phase values used with SetPhase and GetPhase; OnUpdate acts on reload and finish only.
        /// </summary>
        const  int PHASE_RELOAD   = 1;
        const  int PHASE_FINISH   = 2;
        const int PHASE_CLOSE = 3;
        //--------------------------------------
        int f_numOfAssets = 0;
        /// <summary>
        /// f_assetIndex is both the index in Work.assetDownloadList of the next file and the number
        /// finished; f_animationIndex is the next ProgressAnimationInfos entry not yet played.
        /// </summary>
        int f_assetIndex = 0;
        int f_animationIndex = 0;
        //--------------------------------------
        MenuSprite f_progressMenuSprite;
        MenuSprite f_wipeMenuSprite;
        //--------------------------------------
        int        f_progress    = 0;
        //---------------------------------------
        OKDialog   f_okDialog = null ;
        //---------------------------------------
        ErrorType  f_errorType = ErrorType.None ;
        /// <summary>
        /// Keeps the fade-in to the first opening only.
        /// </summary>
        bool       f_playedFadeIn = false ;
        //---------------------------------------
        AssetBundleDownloaderEx f_assetBundleDownloader = null ;
        PlayerDataGet           f_playerDataGet = null ;

        //======================================================================
        // メンバ関数.
        //======================================================================
        public override void OnUpdate()
        {
            // Download and close phases do nothing per frame: downloading advances in the
            // downloader callbacks and closing in the close events.
            base.OnUpdate();
            //----------------------------------
            switch( GetPhase() )
            {
            case PHASE_DOWNLOAD :                break;
            case PHASE_RELOAD :                _Reload();                break;
            case PHASE_FINISH :                _Finish();                break;
            case PHASE_CLOSE:               break;
            }
        }

        //------------------------
        public override void OnAwake()
        {
            // The pause group is set before the base class wakes; OnReady gives the downloader
            // task this same group.
            SetPauseGroup( PauseGroup.J , false );

            base.OnAwake();
        }


        //======================================================================
        // GraphicManager用コールバック関数.
        //======================================================================


        //======================================================================
        // NetworkManager用コールバック関数.
        //======================================================================

        //======================================================================
        // ResourceLoader用コールバック関数.
        //======================================================================

        //======================================================================
        // AssetBundleDownloader用コールバック関数.
        //======================================================================

        //======================================================================
        // MenuManager用コールバック関数.
        //======================================================================

        //////////////////////////////////////////////////////////////////////
        // PHASE_RELOAD.
        //////////////////////////////////////////////////////////////////////
        private void _Reload()
        {
            // With no player-data request made yet, the reload runs as steps keyed on phase time;
            // once a request exists, the else branch only waits for it.
            if( f_playerDataGet == null )
            {
                // Phase time 0 drops the old copies of each asset kind flagged as downloaded; 1
                // frees unused assets and collects garbage; 2 loads the new copies; later values
                // wait for loading to end.
                if( GetPhaseTime() == 0 )
                {
                    if( Work.dependencyAssetDownloaded )
                    {
                        resource.UnloadRsPrefab( Main.      DEPENDENCY_COMMON_SETTINGS_NAME , Work.main );
                        resource.UnloadRsPrefab( Main.DEPENDENCY_COMMON_MENU_TEXTURES_NAME , Work.main );
                    }

                    if( Work.soundAssetDownloaded )
                    {
                        resource.UnloadRsSound( Main.InAppCommonSoundNames, Work.main );
                        resource.UnloadRsSound( Main.CommonSoundNames, Work.main );
                    }
                }
                else if( GetPhaseTime() == 1 )
                {
                    Task.UnloadUnusedAssets() ;
                    Device.StartGarbageCollection() ;
                }
                else if( GetPhaseTime() == 2 )
                {
                    if( Work.dependencyAssetDownloaded ||
                        Work.      soundAssetDownloaded ||
                        Work.        excelAssetDownloaded )
                    {
                        // Manual progress mode is set only when something will reload; it goes
                        // back to Auto once table reading and resource loading have both ended.
                        resourceLoader.SetProgressMode( ResourceLoader.ProgressMode.Manual ) ;
                    }

                    if( Work.dependencyAssetDownloaded )
                    {
                        resourceLoader.LoadRsPrefab( Main.DEPENDENCY_COMMON_SETTINGS_NAME , Work.main );
                        resourceLoader.LoadRsPrefab( Main.DEPENDENCY_COMMON_MENU_TEXTURES_NAME , Work.main );
                    }

                    if( Work.soundAssetDownloaded )
                    {
                        resourceLoader.LoadRsSound( Main.InAppCommonSoundNames,  Work.main );
                        resourceLoader.LoadRsSound( Main.CommonSoundNames , Work.main );

                        // The sound flag is cleared as soon as its load is requested; the
                        // dependency and table flags are cleared only after loading ends.
                        Work.soundAssetDownloaded = false ;
                    }

                    if( Work.excelAssetDownloaded )
                    {
                        // Tables are read again so texts and data match the new bundles.
                        Data.ReadAll() ;
                    }
                }
                else
                {
                    if( Data.IsReading() == false && resourceLoader.IsLoading() == false )
                    {
                        resourceLoader.SetProgressMode( ResourceLoader.ProgressMode.Auto ) ;

                        if( Work.dependencyAssetDownloaded )
                        {
                            Task.WarmupAllShaders() ;
                            Work.dependencyAssetDownloaded = false ;
                        }

                        // Player data is fetched again only when tables changed or the stored
                        // version is 0. The stored version then becomes the last one, so a later
                        // start with nothing left to fetch exits in OnReady.
                        if( Work.excelAssetDownloaded || Work.deviceSaveData.assetBundleVersion == 0 )
                        {
                            Work.excelAssetDownloaded = false ;
                            Work.deviceSaveData.assetBundleVersion = Work.deviceSaveData.lastAssetBundleVersion ;
                            Work.deviceSaveData.Save() ;

                            f_playerDataGet = new PlayerDataGet();
                            // Sends the player-data request; this branch is not entered again
                            // while f_playerDataGet is set.
                            Network.RequestToServer(
                                f_playerDataGet , 
                                -1 
                                ) ;

                            // The loading sprite is off during this request and is turned back on
                            // after a success.
                            Network.DisableLoadingSprite();
                        }
                        else
                        {
                            SetPhase( PHASE_FINISH ) ;
                        }
                    }
                }
            }
            else
            {
                // Waits for the request to end; only a success syncs the player data and moves on
                // to the finish phase.
                if( !Network.IsConnecting() )
                {
                    if( Network.IsSuccess( f_playerDataGet ) )
                    {
                        PlayerDataGet.Response response = f_playerDataGet.response ;

                        Work.serverSaveData.SyncPlayerData( response ) ;

                        f_playerDataGet = null ;
                        Network.EnableLoadingSprite();

                        SetPhase( PHASE_FINISH ) ;
                    }
                }
            }
        }
        //------------------------
        // 終了処理.
        private void _Finish()
        {
            // Phase time 0 forces 100 and plays the remaining progress animations. From phase time
            // 30 the menu closes, so the full bar stays on screen until then.
            if( GetPhaseTime() == 0 )
            {
                UpdateProgress( 100 ) ;
                UpdateAnimation() ;
            }
            else if( GetPhaseTime() >= 30 )
            {
                Close( 0 ) ;
                SetPhase( PHASE_CLOSE ) ;
            }
        }


        //======================================================================
        // オブジェクトのイベント.
        //======================================================================


        //======================================================================
        // 独自関数.
        //======================================================================

        //------------------------
        // メニュースプライト、イベント、タスク等の各データを設定する等の初期化処理.
        // .
        protected override void OnReady()
        {
            // Nameの設定.
            SetName( "Download" ) ;

            //--------------------------------
            f_numOfAssets = Work.  deviceSaveData.numOfDownloadFiles;
            // numOfDownloadingFiles is saved after each finished file, so starting from it resumes
            // an interrupted download.
            f_assetIndex  = Work.deviceSaveData.numOfDownloadingFiles;

            f_assetBundleDownloader = AddTask( typeof( AssetBundleDownloaderEx ) ) as AssetBundleDownloaderEx;
            // The downloader pauses together with this menu.
            f_assetBundleDownloader.SetPauseGroup( GetPauseGroup() ) ;

            // Nothing left to fetch. With a stored version of 0, every asset kind is flagged so
            // the reload phase reloads everything and fetches player data. Otherwise the menu
            // exits without opening.
            if( f_numOfAssets == 0 || f_numOfAssets <= f_assetIndex ){
                if( Work.deviceSaveData.assetBundleVersion == 0 ){
                    // Clamping makes OnOpened see the same nothing-to-fetch case and go straight
                    // to reload.
                    f_assetIndex = f_numOfAssets;
                    Work.dependencyAssetDownloaded = true;
                    Work.excelAssetDownloaded = true;
                    Work.soundAssetDownloaded = true;

                    // Connecting on resume stays off for the whole run and is turned back on in
                    // OnClosed.
                    Network.DisableConnectWhenResuming();
                    Load( 0 );
                    SetPhase( PHASE_DOWNLOAD ) ;

                }else{
                    Exit();
                }
            }else{
                // タスク実行 // AssetBundleダウンロード.
                Network.DisableConnectWhenResuming();

                // With a stored version of 0 every kind is reloaded afterwards, whatever the file
                // URLs contain.
                if( Work.deviceSaveData.assetBundleVersion == 0 ){
                    Work.dependencyAssetDownloaded = true;
                    Work.excelAssetDownloaded = true;
                    Work.soundAssetDownloaded = true;
                }

                Load( 0 );
                SetPhase( PHASE_DOWNLOAD ) ;
            }
        }

        //------------------------
        // 事前読み込み処理.
        protected override void OnLoad( int groupNo )
        {
            // Preloads the background, progress and wipe menus that OnLoaded builds.
            resourceLoader.LoadRsPrefab( MenuNames , null ) ;
            resourceLoader.LoadRsPrefab( PROGRESS_MENU_NAME  , null ) ;
            resourceLoader.LoadRsPrefab( WIPE_MENU_NAME  , null ) ;
        }

        //------------------------
        // 事前読み込み終了時のイベント.
        protected override void OnLoaded( int groupNo )
        {
            //--------------------------
            SetData( MenuNames , MENU_BG , true , true , true ) ;
            
            //--------------------------
            Work.tips.Show() ;
            
            //--------------------------
            f_progressMenuSprite = graphic.AddMenuSprite( typeof( MenuSprite ) , null ) ;
            // The progress and wipe sprites are separate from f_menuSprites and get their depths
            // in OnOpen.
            f_progressMenuSprite.SetData( PROGRESS_MENU_NAME ) ;

            //--------------------------
            f_wipeMenuSprite = graphic.AddMenuSprite( typeof( MenuSprite ) , null ) ;
            f_wipeMenuSprite.SetData( WIPE_MENU_NAME ) ;
            
            //--------------------------
            Open( groupNo ) ;
            
        }
        
        //------------------------
        // オープン開始時のイベント.
        protected override void OnOpen( int groupNo )
        {
            base.OnOpen( groupNo ) ;
            
            //--------------------------
            SetDepth( 512 , MENU_BG , "transform" ) ;
            
            // Depth order: background 512, tips and progress 522, wipe 1152 on top.
            Work.tips.SetDepth( 522 ) ;
            
            //--------------------------
            f_progressMenuSprite.SetDepth( 522 , "animation" , null , false ) ;
            f_progressMenuSprite.SetDepth( 522 , "transform" ) ;
            f_progressMenuSprite.Show() ;
            
            // The 0 animation plays first; UpdateAnimation below then plays every step already
            // reached.
            f_progressMenuSprite.PlayAnimation(
                ANIMATION_PROGRESS_0 ,
                true ,
                null
                ) ;
            
            //--------------------------
            f_wipeMenuSprite.SetDepth( 1152 , "transform" ) ;
            f_wipeMenuSprite.Show() ;
            
            //--------------------------
            UpdateProgress() ;
            // Shows progress reached so far, which is above 0 when resuming. Example: 3 of 10
            // files done shows 30 and plays the 0 and 20 steps.
            UpdateAnimation() ;
        }
        
        //------------------------
        // Open終了時のイベント.
        protected override void OnOpened( int groupNo )
        {
            // ワイプインを入れるのが早すぎるとプログレスが描画されていないので、1番最初のみにする
            if( ! f_playedFadeIn )
            {
                // Fading in only on the first opening lets the progress screen get drawn before it
                // becomes visible.
                Work.wipe.FadeIn( 15 );
                f_playedFadeIn = true ;
            }
            
            //--------------------------
            f_assetBundleDownloader.connectURL = Network.GetAssetsDataURL( Work.deviceSaveData.lastAssetBundleVersion );
            this.DebugPrint("Request Memory = " + GetRequestStorageSize());

            // Same test as in OnReady: with nothing to fetch the phase goes straight to reload.
            if( f_numOfAssets == 0 || f_numOfAssets <= f_assetIndex )
            {
                SetPhase( PHASE_RELOAD ) ;
            }
            else
            {
                // Free space must exceed the requested size, which already carries a 1.5 margin;
                // otherwise the dialog opens and the check repeats when it closes.
                if( GetFreeSpaceOfStorage() <= GetRequestStorageSize() ){
                    OpenErrorDialog(ErrorType.LackSavedArea);
                }else{
                    ConnectStart();
                }
            }
        }
        
        //------------------------
        // クローズ開始時のイベント.
        protected override void OnClose( int groupNo )
        {
            // The wipe sprite's Open animation plays as the menu starts to close.
            f_wipeMenuSprite.PlayAnimation( "Open" , true , null ) ;
            
            HideBase() ;
            
            base.OnClose( groupNo ) ;
        }
        
        //------------------------
        // クローズ終了時のイベント.
        protected override void OnClosed( int groupNo )
        {
            this.DebugPrint("OnClosed");

            // tipsのお気に入り等を反映させる。
            Work.tips.CreateTipsList( true );
            // The tips list is rebuilt before tips are hidden so that its contents take effect.
            Work.tips.Hide() ;

            // Undoes the DisableConnectWhenResuming call made in OnReady.
            Network.EnableConnectWhenResuming();

            this.DebugPrint("===========================");
            this.DebugPrint("DOWNLOAD TIME = " + Work.deviceSaveData.assetBundleDownloadTime);
            this.DebugPrint("SAVE  TIME = " + Work.deviceSaveData.assetBundleSaveTime);
            this.DebugPrint("TOTAL TIME = " + (Work.deviceSaveData.assetBundleDownloadTime + Work.deviceSaveData.assetBundleSaveTime));
            this.DebugPrint("===========================");
            // Leaves the menu after the timing totals saved on the device are printed.
            Exit() ;
        }

        public void OnConnectStarted(string fileName)
        {
        }

        // Assets毎の終了.
        public void OnConnectFinished(string fileName)
        {
            // Time and size of the file just finished, added to the totals saved on the device
            // below.
            long downloadTime = f_assetBundleDownloader.GetDownloadTime();
            long saveTime = f_assetBundleDownloader.GetSaveTime();
            int downloadFileSize = f_assetBundleDownloader.GetDownloadFileSize();
            this.DebugPrint("OnConnectFinished:" + fileName + " **** Time{" + downloadTime + " , " + saveTime + " }"  );

            // The finished count is saved with each file, so a restart resumes at the next file.
            f_assetIndex++;

            // 通信時間と保存にかかった時間を保存
            Work.deviceSaveData.assetBundleDownloadTime += downloadTime ;
            Work.deviceSaveData.assetBundleSaveTime += saveTime;

            // 通信したデータサイズ
            Work.deviceSaveData.assetBundleDownloadTotalSize += downloadFileSize;

            // ダウンロードが終わった数
            Work.deviceSaveData.numOfDownloadingFiles = f_assetIndex ;

            // 保存する.
            Work.deviceSaveData.Save() ;

            // ダウンロードするごとにキャッシュを削除して空き容量を作る
            if( Caching.enabled )
            {
                // Cache is cleaned and unused assets freed after every file to leave storage and
                // memory for the next one.
                Caching.CleanCache();
            }
            Task.UnloadUnusedAssets() ;
            Device.StartGarbageCollection() ;

            // After the last file the phase switches to reload and the method returns early, so
            // the bar is not updated here; _Finish sets 100 when the finish phase begins.
            if( f_assetIndex >= f_numOfAssets )
            {
                f_assetIndex = f_numOfAssets;
                SetPhase( PHASE_RELOAD );
                return ;
            }
            else
            {
                // The next request starts before the bar is updated for the file just done.
                ConnectStart();
            }
            
            // プログレスバーの表示を変更.
            UpdateProgress() ;

            // プログレスバーのアニメーションを変更
            UpdateAnimation() ;
        }
        
        //------------------------
        protected void UpdateAnimation()
        {
            // Plays, in order, every entry whose threshold the progress has reached, so a jump
            // plays each skipped step. Example: from index 0 at progress 45, entries 0, 20 and 40
            // play and the index ends at 3; a later 100 plays 60, 80, 90 and 100.
            while( true ){
                if( f_animationIndex < ProgressAnimationInfos.Length ){
                    AnimationInfo animationInfo = ProgressAnimationInfos[f_animationIndex];

                    if( f_progress >= animationInfo.progress ){
                        f_progressMenuSprite.PlayAnimation(
                            animationInfo.animationName ,
                            true
                            ) ;

                        // Each step also recolours the base part of the progress sprite.
                        f_progressMenuSprite.SetColor( animationInfo.color, "base" ) ;

                        f_animationIndex++;
                    }else{
                        break;
                    }
                }else{
                    break;
                }
            }
        }
        
        //------------------------
        // Assets毎のエラー.
        public void OnConnectErrored(string fileName)
        {
            // Any file error opens the connection dialog; closing it retries the same file.
            OpenErrorDialog( ErrorType.Connect ) ;
        }

        public void ConnectStart()
        {
                    // Callbacks are set again before every request.
                    f_assetBundleDownloader.SetEvent(
                        OnConnectStarted , 
			OnConnectFinished , 
			OnConnectErrored 
                    ) ;

            // Fetches the file at f_assetIndex, which OnConnectFinished has already advanced; the
            // file hash is sent with the URL.
            AssetsDownload.FileInfo fileInfo = Work.assetDownloadList[f_assetIndex];
            this.DebugPrint("ConnectStart ****** START{" + fileInfo.url + "}");

 	    f_assetBundleDownloader.RequestToServer(
 	    fileInfo.url,
 		       -1
            ,fileInfo.hash) ;
              
            //---------------------------
            if( Work.dependencyAssetDownloaded == false ){
                // Flags only go from false to true here: any file whose URL holds the matching
                // folder marks that asset kind for the reload phase, and later files can't clear
                // it.
                Work.dependencyAssetDownloaded = (fileInfo.url.IndexOf( "DependencyPrefabs/" ) >= 0 ) ? true : false ;
            }

            if( Work.excelAssetDownloaded == false ){
                Work.excelAssetDownloaded = (fileInfo.url.IndexOf( "Excels/" ) >= 0 ) ? true : false ;
            }

            if( Work.soundAssetDownloaded == false ){
                Work.soundAssetDownloaded = (fileInfo.url.IndexOf( "Sounds/" ) >= 0 ) ? true : false ;
            }
        }

        //------------------------
        public void UpdateProgress( int progress = -1 )
        {
            if( progress == -1 )
            {
                // Percent of files done, rounded down by the cast and capped at 99, so only an
                // explicit 100 from _Finish shows a full bar. Example: 7 of 8 files gives 87.
                f_progress = (int)( ( (float)f_assetIndex / (float)f_numOfAssets ) * 100.0f ) ;
                if( f_progress > 99 )
                {
                    f_progress = 99;
                }
            }
            else
            {
                f_progress = progress ;
            }

            // The system text holds a token n that is replaced by the percent.
            string text = Data.ReplaceString(
                Data.GetSystemText( SYSTEM_TEXT_DOWNLOAD ) , 
                "n" , 
                f_progress.ToString()
                ) ;
            
            f_progressMenuSprite.SetText( 
                text , 
                "text_1"
                ) ;
        }

        //-------------------------
        private void OpenErrorDialog( ErrorType errorType )
        {
            // Stored so that OnEventEnded retries the matching way.
            f_errorType = errorType ;
            
            switch( f_errorType )
            {
            case ErrorType.Connect :
                {
                    f_okDialog = CreateEvent( typeof( OKDialog ) ) as OKDialog ;

                    string message = string.Empty ;
                    message += Data.GetSystemText( Network.TEXT_ID_ERROR_900008 ) ;

                    f_okDialog.InitParam( 
                        message , 
                        null , 
                        1248 ,
                        OKDialog.WindowSize.Auto 
                        ) ;
                    break ;
                }
            case ErrorType.LackSavedArea :
                {
                    // Shortfall is the requested size minus free space, shown with up to three
                    // decimals in place of the byte token. Example: 9 requested and 4 free gives
                    // 5.
                    float matching = GetRequestStorageSize() - GetFreeSpaceOfStorage() ;
                    
                    string message = Data.ReplaceString( 
                        Data.GetSystemText( Network.TEXT_ID_ERROR_900005 ) , 
                        "byte" , 
                        matching.ToString("#0.###")
                        ) ;
                    
                    f_okDialog = CreateEvent( typeof( OKDialog ) ) as OKDialog ;
                    f_okDialog.InitParam( 
                        message , 
                        null , 
                        1248 ,
                        OKDialog.WindowSize.Auto 
                        ) ;
                    
                    break ;
                }
            }
        }
        
        //------------------------
        protected override void OnEventEnded( string taskName )
        {
            this.DebugPrint("OnEventEnded:" + taskName);

            // モーダルウィンドウののボタンを押した処理.
            switch( taskName )
            {
            // Closing the dialog retries. A connection error requests the same file again, since
            // f_assetIndex was not advanced. A storage error checks space again and reopens the
            // dialog until enough is free.
            case "OKDialog" :
                {
                    switch( f_errorType ){
                    case ErrorType.Connect:
                        ConnectStart();
                        break;

                    case ErrorType.LackSavedArea:
                        if( GetFreeSpaceOfStorage() <= GetRequestStorageSize() ){
                            OpenErrorDialog(ErrorType.LackSavedArea);
                        }else{
                            ConnectStart();
                        }
                        break;
                    }
                    break ;
                }
            }
        }

        /// <summary>
        /// Sums the sizes of files from f_assetIndex to the end, each scaled by 0.001, and adds a
        /// 1.5 margin. Example: remaining sizes 2000 and 4000 give 6, so 9 is requested.
        /// </summary>
        public float GetRequestStorageSize()
        {
            float totalSize = 0;

            for( int i = f_assetIndex ; i < Work.deviceSaveData.numOfDownloadFiles ; i++ ){
                totalSize += Work.assetDownloadList[i].size * .001f;

            }

            float requestSize = totalSize * 1.5f;

            this.DebugPrint("pactotalSizekSize   = " + totalSize);
            this.DebugPrint("requestSize         = " + requestSize);

            return requestSize;
        }

        public float GetFreeSpaceOfStorage()
        {
            string currentDirectory = File.GetCurrentDirectory() ;
            // Asks the native plugin for free storage at the current directory; OnOpened and
            // OnEventEnded compare this directly with GetRequestStorageSize.
            return UtilityPlugin.GetFreeSpaceOfStorage( currentDirectory ) ;
        }
    }
}
