/*
 * Runs the in-game heads-up menu on top of the Menu base class. OnReady loads eight prefab
 * sprites, builds one CharaPanel for each filled slot of the selected team in the server save
 * data, and prepares the helper button, the bound gauge and, for the Score1 clear type, a separate
 * ScoreSprite counter. Game code then drives the display through public methods, most keyed by a
 * character's unique ID, to show fainting and recovery, gauge levels, wave, turn, item and score
 * numbers. Taps arrive in OnButtonDecided, which either records f_decidedMenuItem or selects a
 * character. A selection reaches IsCharacterDecided only after OnUpdate promotes
 * f_tempCharaChanged into f_charaChanged. OnReady must run before the other methods, because it
 * creates f_charaPanels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
    // ゲームメニュー
    public class GameMenu : Menu
    {
        // メニューアイテム
        public static readonly int MENU_ITEM_PAUSE = 0;     // ポーズ
        /// <summary>
        /// These two values are written into f_decidedMenuItem when the pause or helper button is
        /// tapped, and GetMenuPosition accepts them to find the matching button.
        /// </summary>
        public static readonly int MENU_ITEM_HELPER = 1;    // ヘルプ

        // メニューリソースのファイル名
        public static readonly string[] MenuFileNames = 
        {
            "MenuPrefabs/game/game_banner_footer",          // メニュー背景
            "MenuPrefabs/game/ui_game_footer",              // メニューフッター
            "MenuPrefabs/game/ui_game_header",              // メニューヘッダー
            "MenuPrefabs/game/game_gauge_combination",      // バウンドゲージ
            "MenuPrefabs/game/button_game_pause",           // ポーズボタン
            "MenuPrefabs/game/game_balloon1",               // 味方キャラの吹き出し
            "MenuPrefabs/game/game_balloon2",               // ヘルパーキャラの吹き出し
            "MenuPrefabs/game/ui_game_item_bottom",         // アイテム獲得枚数
        };

        private const string BUTTON_NAME_CHARA = "button_portrait";     // キャラアイコンボタンの名前
        private const string BUTTON_NAME_HELPER = "button_helper";      // ヘルパーボタンの名前
        /// <summary>
        /// The pause button is matched by the full resource path, which is the same string as
        /// MenuFileNames[MENU_PAUSE]; OnButtonDecided and GetMenuPosition both look it up by this
        /// name.
        /// </summary>
        private const string BUTTON_NAME_PAUSE = "MenuPrefabs/game/button_game_pause";  // ポーズボタン

        /// <summary>
        /// OnReady loads the files in this same order, so each constant indexes both MenuFileNames
        /// and f_menuSprites.
        /// </summary>
        private const int MENU_BG_BOTTOM = 0;   // 背景下部
        private const int MENU_FOOTER = 1;      // フッター
        private const int MENU_HEADER = 2;      // ヘッダー
        private const int MENU_GAUGE = 3;       // バウンドゲージ
        private const int MENU_PAUSE = 4;       // ポーズボタン
        private const int MENU_BALLOON_CHARA = 5;   // 味方キャラの吹き出し
        private const int MENU_BALLOON_HELPER = 6;  // ヘルパーキャラの吹き出し
        private const int MENU_ITEM = 7;            // アイテム獲得枚数
        private const int MENU_NUM = 8;         // メニューの個数
        
        // キャラクターパネル
        private class CharaPanel
        {
            /// <summary>
            /// Every panel starts out selectable (f_enabled true). It stays selectable until
            /// FaintCharacter or DisableCharacter clears the flag.
            /// </summary>
            private CryptInt f_uniqueID = default(CryptInt);
            private CryptBool f_enabled = new CryptBool(true);

            /// <summary>
            /// Panels exist only for team slots whose character ID is non-zero. combinationInfo
            /// stays null when no team combination includes this character.
            /// </summary>
            public CharacterInfo info = null;                           // キャラクター情報
            public CharacterSkillInfo skillInfo = null;                 // スキル情報
            public CombinationInfo combinationInfo = null;              // コンビ技情報
            public MenuSprite panelSprite = null;                       // パネルスプライト

            /// <summary>
            /// Holds the menu image path that SetCharacter copies onto the portrait button when
            /// this panel becomes the selected one.
            /// </summary>
            public string textureName = string.Empty;                   // テクスチャ名

            // 固有キャラID
            public int uniqueID
            {
                // The unique ID comes from the team's characterIDs list. Every per-character
                // public method finds its panel by comparing against this value.
                get { return f_uniqueID.value; }
                set { f_uniqueID.value = value; }
            }

            // 操作可能か
            public bool enabled
            {
                // Read by EnableButton, EnableCharacterButton and SetCharacter, which refuse to
                // enable or select a panel whose flag is false.
                get { return f_enabled.value; }
                set { f_enabled.value = value; }
            }
        }

        // 切り替え
        public enum ItemMode
        {
            /// <summary>
            /// Chooses which child of the item counter sprite, "normal" or "event", is shown and
            /// receives the numbers in SetItemCount.
            /// </summary>
            Normal,
            Event,
        }

        // スコアスプライト
        private class ScoreSprite : MenuSprite
        {
            /// <summary>
            /// f_numberObjects holds the digit children of "number_00_3". f_numberSpace is the
            /// horizontal step between neighbouring digits. f_initPosition is the resting position
            /// that the animation returns to, and f_playing is true while PlaySprite runs.
            /// </summary>
            private List<GameObject> f_numberObjects = new List<GameObject>();
            private float f_numberSpace = 0;
            private Vector3 f_initPosition = default(Vector3);
            private bool f_playing = false;

            // データを読み込む 
            public override void SetData(string fileName)
            {
                // The base SetData must run first, because the digit parent is looked up inside
                // the prefab it loads.
                base.SetData(fileName);

                // 数値パーツを取得
                f_numberObjects.Clear();
                // The list is cleared before filling, so calling SetData again does not append
                // duplicate digit objects.
                var parent = GetGameObject("number_00_3", null);
                for (int i = 0; i < parent.transform.childCount; i++)
                {
                    var child = parent.transform.GetChild(i).gameObject;
                    f_numberObjects.Add(child);
                    // The spacing is measured only from the first two children: child 0 at x=40
                    // and child 1 at x=10 give f_numberSpace 30. With fewer than two children it
                    // stays 0.
                    if (i == 1)
                        f_numberSpace = parent.transform.GetChild(0).localPosition.x - child.transform.localPosition.x;
                }
            }

            // 初期座標をセットする
            public void SetInitPosition(Vector3 position)
            {
                // The Vector3 overload only forwards to the float version.
                SetInitPosition(position.x, position.y, position.z);
            }
            // 初期座標をセットする
            public void SetInitPosition(float x, float y, float z)
            {
                // The position is stored as well as applied, so PlaySprite can start the slide 20
                // units below it and finish 20 units above it, then snap back.
                f_initPosition.Set(x, y, z);
                SetPosition(x, y, z);
            }

            // 再生する
            public void Play(int score)
            {
                // StartCoroutine runs PlaySprite up to its first yield at once, so the sprite is
                // shown and faded out before the number is set on the next line.
                StartCoroutine("PlaySprite");

                // 数値セット
                SetNumberValue(score, MenuSprite.AlignmentType.Right, false, "number_00_3");

                // 最も左にある座標
                float leftPos = Mathf.Infinity;
                // With right alignment, a shorter score leaves the leftmost digits inactive. Only
                // active digits count toward the leftmost x, and if none is active leftPos stays
                // at infinity.
                for (int i = 0; i < f_numberObjects.Count; i++)
                {
                    if (f_numberObjects[i].activeSelf)
                    {
                        // Keeps the smallest local x seen so far, which is the leftmost visible
                        // digit.
                        if (f_numberObjects[i].transform.localPosition.x < leftPos)
                            leftPos = f_numberObjects[i].transform.localPosition.x;
                    }
                }

                // プラス記号の位置を最も左にある数値の左に移動
                var plusPosition = GetPosition("plus");
                // The plus sign goes one digit step plus 10 units left of the leftmost digit. For
                // example, leftPos -20 with spacing 30 puts it at x -60.
                SetPosition(leftPos - f_numberSpace - 10, plusPosition.y, plusPosition.z, "plus");
            }

            // スプライトを再生する
            private IEnumerator PlaySprite()
            {
                // IsPlaying reports this flag, and ChangeScore waits on it before it finishes.
                f_playing = true;
                // 表示
                Show();
                // Starts fully transparent so the fade-in on the next line rises from 0 to 1.
                SetAlpha(0.0f);
                // The fade-in uses the same duration argument (10) as the slide that follows, so
                // the two animations run side by side.
                MoveAlpha(1.0f, 10, Mathf.InterpolationMode.OutQuint, Mathf.InterpolationLoopType.None, 0);

                // アニメーション
                SetPosition(f_initPosition.x, f_initPosition.y - 20, f_initPosition.z);
                // Slides up from 20 units below the rest position back to it while fading in.
                MovePosition(f_initPosition, 10, Mathf.InterpolationMode.OutQuint, Mathf.InterpolationLoopType.None, 0);

                // 待機
                yield return new WaitForSeconds(1.0f);

                // The fade-out and the 20-unit upward slide start together with equal durations.
                MoveAlpha(0.0f, 10, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0);
                // Moves away from the rest position toward 20 units above it; the loop below waits
                // on this position move only.
                MovePosition(f_initPosition.x, f_initPosition.y + 20, f_initPosition.z, 10, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0);

                // Only the position tween is polled; the alpha tween is assumed to end with it,
                // since both use duration 10.
                while (IsPositionMoving())
                    yield return null;

                // Alpha and position are restored before hiding, so the next Play starts from the
                // same state.
                SetAlpha(1.0f);
                SetPosition(f_initPosition);

                // 非表示
                Hide();
                // Clearing the flag here is what releases the wait loop at the end of ChangeScore.
                f_playing = false;
            }

            // 再生中か
            public bool IsPlaying() { return f_playing; }

            // スプライトを表示する
            public override void Show()
            {
                // Show and Hide target the sprite's own prefab by its resource name instead of the
                // base behaviour.
                Show("MenuPrefabs/game/game_score_counter");
            }

            // スプライトを非表示にする
            public override void Hide()
            {
                Hide("MenuPrefabs/game/game_score_counter");
            }
        }

        /// <summary>
        /// Created only when the clear type is Score1; otherwise it stays null.
        /// </summary>
        private ScoreSprite f_scoreSprite = null;
        private CharaPanel[] f_charaPanels = null;                  // キャラクターパネル
        private CryptBool f_helperEnabled = new CryptBool(true);    // ヘルパーが使用可能か
        /// <summary>
        /// Together with f_tempCharaChanged below, this forms a handshake. SetCharacter sets the
        /// temporary flag, OnUpdate moves it into this one on the next frame, and the frame after
        /// that clears it.
        /// </summary>
        private bool f_charaChanged = false;                        // キャラクターが変更されたか
        private bool f_tempCharaChanged = false;                    // 一時的なキャラ変更か
        private bool f_combinationExists = false;                   // コンビネーションが存在するか
        private GameObject f_parentObject = null;                   // アイテム獲得枚数の親オブジェクト
        /// <summary>
        /// -1 means no character is selected. The portrait-button branch of OnButtonDecided and
        /// GetSelectedCharacterUniqueID index f_charaPanels with this value.
        /// </summary>
        private CryptInt f_selectedIndex = new CryptInt(-1);        // 選択しているキャラ
        private string f_itemModeName = string.Empty;               // アイテムの切り替えモード
        /// <summary>
        /// This is the last confirmed score. ChangeScore measures the change from it, and only the
        /// non-animated path of SetScore updates it.
        /// </summary>
        private int f_score = 0;                                    // 現在のスコア
        /// <summary>
        /// Compared with the new limit in SetThrowLimit to decide whether to play the windmill
        /// animation.
        /// </summary>
        private int f_numThrowLimit = 0;                            // ターン制限の枚数
        /// <summary>
        /// Stored by SetWaveMax and added into every value that SetWaveCount displays.
        /// </summary>
        private int f_waveMax = 0;                                  // 最大ウェーブ数
        /// <summary>
        /// Polled through IsScoreFinished, while OpenScoreSprite sets f_scoreOpened, which is
        /// polled through IsScoreOpened.
        /// </summary>
        private bool f_scoreFinished = false;                       // スコア演出が終了したか
        private bool f_scoreOpened = false;                         // スコア演出が表示されたか

        // 残り枚数が少ない場合の色
        private static readonly Color COLOR_NUMBER_THROW_ATTENTION = new Color(1.0f, 0.2509804f, 0.2509804f);
        private static Dictionary<string, int> rv;

        // メニューロード完了後の処理
        protected override void OnReady()
        {
            // 自身のセット
            SetName("GameMenu");

            /******************
            * メニュースプライトの読み込み
            *******************/
            SetData(new string[]
                {
                    MenuFileNames[MENU_BG_BOTTOM],
                    MenuFileNames[MENU_FOOTER],
                    MenuFileNames[MENU_HEADER],
                    MenuFileNames[MENU_GAUGE],
                    MenuFileNames[MENU_PAUSE],
                }
            , 0, true, true, true);
            // The two speech balloons are loaded under group number 1 and the item counter under
            // group 2, separate from the five main HUD parts in group 0.
            AddData(new string[]
                {
                    MenuFileNames[5],
                    MenuFileNames[6],
                }
            , 1, true, true, true);
            // The item counter is added last, so it lands at index 7, matching MENU_ITEM.
            AddData(MenuFileNames[7], 2, true, true);

            // ヘルパーボタンのボタン音
            SetButtonSound(BUTTON_NAME_HELPER, MenuSprite.ButtonStatus.Decided, string.Empty, MENU_HEADER);
            
            /*******************
            * オフセットの設定
            ********************/
            f_menuSprites[MENU_BG_BOTTOM].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, false); // 背景下部
            // The bottom-anchored parts and the top-anchored header get correction modes; the two
            // balloons get none and are instead placed by world position further down.
            f_menuSprites[MENU_FOOTER].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, false);    // フッター
            f_menuSprites[MENU_HEADER].SetCorrectionMode(GraphicObject.CorrectionMode.Top, false);    // ヘッダー
            f_menuSprites[MENU_GAUGE].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, false); // バウンドゲージ
            f_menuSprites[MENU_PAUSE].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, false); //　ポーズボタン
            f_menuSprites[MENU_ITEM].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, false); // アイテム枚数

            /*******************
            * 深度の設定(大きいほど手前)
            ********************/
            // フッター
            f_menuSprites[MENU_FOOTER].SetDepth(f_menuDepth + 3, false);

            // ヘッダー
            f_menuSprites[MENU_HEADER].SetDepth(f_menuDepth + 1, false);
            // The helper button inside the header sits one depth above the rest of the header.
            f_menuSprites[MENU_HEADER].SetDepth(f_menuDepth + 2, BUTTON_NAME_HELPER);
            // マスクより上に来るもの
            f_menuSprites[MENU_HEADER].SetDepth(f_menuDepth + 3, "mask", "gauge_combination");
            // Mask children under the combination gauge and under the helper button are lifted to
            // +3. Depth-setting calls are repeated below wherever masking cuts off drawing.
            f_menuSprites[MENU_HEADER].SetDepth(f_menuDepth + 3, "mask", BUTTON_NAME_HELPER);

            // ポーズボタン
            f_menuSprites[MENU_PAUSE].SetDepth(f_menuDepth + 3, false);

            // フッターのキャラボタン
            f_menuSprites[MENU_FOOTER].SetDepth(f_menuDepth + 1, BUTTON_NAME_CHARA); // 味方キャラ
            // "guide2" is set above the portrait button, which sits at +1.
            f_menuSprites[MENU_FOOTER].SetDepth(f_menuDepth + 3, "guide2"); // 味方キャラガイド

            // 吹き出し
            f_menuSprites[MENU_BALLOON_CHARA].SetDepth(f_menuDepth + 6, false);// 味方キャラの吹き出し
            // Both balloons sit at +6, above every other part of the footer and header.
            f_menuSprites[MENU_BALLOON_HELPER].SetDepth(f_menuDepth + 6, false); // ヘルパーキャラの吹き出し

            // 枚数
            f_menuSprites[MENU_ITEM].SetDepth(f_menuDepth + Menu.LAYER_SPACE + 1, false);

            // バウンドゲージ
            f_menuSprites[MENU_GAUGE].SetDepth(f_menuDepth + 2, true);

            // 吹き出しの位置を合わせる
            f_menuSprites[MENU_BALLOON_CHARA].SetPosition(f_menuSprites[MENU_FOOTER].GetGameObject("balloon_null").transform.position);
            // Each balloon is moved to the world position of the "balloon_null" anchor in the
            // footer or header, so it follows wherever those parts were laid out.
            f_menuSprites[MENU_BALLOON_HELPER].SetPosition(f_menuSprites[MENU_HEADER].GetGameObject("balloon_null").transform.position);


            /******************
            * モード別処理
            *******************/

            // スコアスプライトのセット
            if (Work.game.GetClearType() == Define.GameClearType.Score1)
            {
                // Score1 mode swaps the header's normal layout for the score layout. SetWaveCount,
                // SetTurnCount, SetScore and SetThrowLimit check the same clear type.
                Hide(MENU_HEADER, "mode_normal");
                Show(MENU_HEADER, "mode_score1");

                // 座標
                var scorePosition = f_menuSprites[MENU_HEADER].GetGameObject("score").transform.position;

                // 生成
                f_scoreSprite = graphic.AddMenuSprite(typeof(ScoreSprite), this) as ScoreSprite;
                // The counter is built from its own prefab and then parented to the header, so it
                // moves with it.
                f_scoreSprite.SetData("MenuPrefabs/game/game_score_counter");
                f_scoreSprite.SetDepth(f_menuDepth + 2, false);
                f_scoreSprite.SetParentGameObject(f_menuSprites[MENU_HEADER].gameObject);
                // The position is offset from the header's "score" anchor by +80 in x and -55 in
                // y, and the header's own local y is also taken off. For example, an anchor y of
                // 300 and a header local y of 20 give 300 - 55 - 20 = 225.
                f_scoreSprite.SetInitPosition(scorePosition.x + 80, scorePosition.y - 55 - f_menuSprites[MENU_HEADER].transform.localPosition.y, 0);
                // The counter starts hidden; ScoreSprite.Play shows it only for the length of each
                // animation.
                f_scoreSprite.Hide();
            }
            else
            {
                // Outside Score1 only the normal layout shows, and f_scoreSprite stays null.
                Show(MENU_HEADER, "mode_normal");
                Hide(MENU_HEADER, "mode_score1");
            }


            /*******************
            * キャラアイコンの準備
            ********************/
            Hide(MENU_GAUGE, "grad");
            // The combination ready markers start hidden; SetCharacter shows them when a
            // combination can be used.
            Hide(MENU_GAUGE, "ok");
            
            // サーバーに記録されているキャラデータの検索
            ServerSaveData.TeamStatus myTeam = Work.serverSaveData.GetTeamStatus(Work.selectedTeamNo);
            // キャラIDが入っているパネルの数
            int charaPanelNum = 0;
            // キャラIDだけのリスト
            List<int> idList = new List<int>();
            // Zero IDs mark empty slots. IDs {5,0,7} give charaPanelNum 2 and idList {5,7}.
            for (int i = 0; i < myTeam.characterIDs.Length; i++)
            {
                if (myTeam.characterIDs[i] != 0)
                {
                    charaPanelNum++;
                    idList.Add(myTeam.characterIDs[i]);
                }
            }

            // The array holds only the filled slots, so its length can be smaller than the number
            // of slot buttons.
            f_charaPanels = new CharaPanel[charaPanelNum];
            for (int i = 0; i < myTeam.characterIDs.Length; i++)
            {
                // マスクで描画が切り捨てられるので描画順を調整
                string targetName = "button_chara_" + (i + 1);
                // Depths are set for every slot button, filled or empty, so the mask order stays
                // the same for all of them.
                f_menuSprites[MENU_FOOTER].SetDepth(f_menuDepth + 2, targetName);
                f_menuSprites[MENU_FOOTER].SetDepth(f_menuDepth + 2, "sprite_gauge", targetName);
                f_menuSprites[MENU_FOOTER].SetDepth(f_menuDepth + 3, "textures_chara", targetName);
                f_menuSprites[MENU_FOOTER].SetDepth(f_menuDepth + 4, "mask", targetName);
                f_menuSprites[MENU_FOOTER].SetDepth(f_menuDepth + 5, "icon", targetName);
                // The "sleep" marker is hidden at start; FaintCharacter shows it.
                f_menuSprites[MENU_FOOTER].Hide("sleep", targetName);

                // idList is compacted, so filled members take the buttons from left to right. With
                // {5,0,7}, button_chara_1 gets 5, button_chara_2 gets 7, and button_chara_3 takes
                // the empty branch.
                if (i < f_charaPanels.Length)
                {
                    // チームにキャラ居る場合

                    // キャラ情報
                    var info = Data.GetCharacterInfo(Work.serverSaveData.GetCharaStatusOfUniqueID(idList[i]).ID);
                    // Panel index i matches button number i+1. Every later lookup builds
                    // "button_chara_" + (i + 1) from the panel index.
                    f_charaPanels[i] = new CharaPanel();

                    // 顔アイコンのセット
                    f_menuSprites[MENU_FOOTER].SetTexture("Textures/" + info.iconFilePath, "textures_chara", targetName);

                    // 属性
                    f_menuSprites[MENU_FOOTER].SetSprite(
                        MenuEx.AttributeIconNames[(int)info.attribute],
                        "attribute",
                        targetName);

                    // ボタン音をセットする
                    SetButtonSound(targetName, MenuSprite.ButtonStatus.Decided, string.Empty, MENU_FOOTER);

                    // 情報を入れる
                    f_charaPanels[i].info = info;
                    // skillInfo may be null; SetCharacter and the balloon text both check for
                    // that.
                    f_charaPanels[i].skillInfo = Data.GetCharacterSkillInfo(info.ID);
                    f_charaPanels[i].uniqueID = idList[i];
                    // The menu image (menuFilePath) is kept for the portrait, separate from the
                    // icon (iconFilePath) used on the slot button above.
                    f_charaPanels[i].textureName = "Textures/" + info.menuFilePath;
                }
                else
                {
                    // 属性を消す
                    f_menuSprites[MENU_FOOTER].Hide("attribute", targetName);

                    // キャラ居ない場合
                    f_menuSprites[MENU_FOOTER].SetTexture("Textures/etc/chara_mask_empty", "textures_chara", targetName);

                    // ボタンを無効にする
                    var targetObj = f_menuSprites[MENU_FOOTER].GetGameObject(targetName);
                    // Destroying the collider of the child named "button" stops an empty slot from
                    // receiving taps. Only the first such child is affected.
                    foreach (Transform child in targetObj.transform)
                    {
                        if (child.gameObject.name == "button")
                        {
                            Destroy(child.collider);
                            break;
                        }
                    }
                }
            }


            /*******************
            * キャラ情報取得
            ********************/

            ServerSaveData.TeamStatus teamStatus = Work.serverSaveData.GetTeamStatus(Work.selectedTeamNo);

            // 全キャラのユニークIDを回す
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                // 全コンビIDを回す
                string charaID = f_charaPanels[i].info.characterID.ToString();

                // This starts as null, so a character with no matching combination reads as having
                // none.
                f_charaPanels[i].combinationInfo = null;

                // Entries equal to -1 are skipped as unset combination slots.
                for (int j = 0; j < teamStatus.combinationIDs.Count; j++)
                {
                    if (teamStatus.combinationIDs[j] == -1)
                        continue;

                    // コンビ情報取得
                    CombinationInfo info = Data.GetCombinationInfo(teamStatus.combinationIDs[j]);

                    // キャラのIDから上5桁を切り取って一致しているか確認
                    for (int k = 0; k < info.characterIDs.Length; k++)
                    {
                        // Only positive member IDs are compared.
                        if (info.characterIDs[k] > 0)
                        {
                            // The first five characters of the member ID are compared with the
                            // panel's characterID text; member 123456 matches characterID 12345.
                            // The break leaves only the k loop, so a later combination that
                            // matches the same character replaces the earlier one.
                            if (info.characterIDs[k].ToString().Substring(0, 5) == charaID)
                            {
                                // キャラのコンビ技
                                f_combinationExists = true;
                                f_charaPanels[i].combinationInfo = info;
                                break;
                            }
                        }
                    }
                }
            }

            // コンビ技が無い場合のケア
            if (!f_combinationExists)
            {
                // ボーナスゲージゲージのアニメーションを消す
                GameObject target = f_menuSprites[MENU_GAUGE].GetGameObject("gauge");
                // The gauge's TweenColor is optional; when present it is switched off so the
                // greyed colour set below stays as it is.
                TweenColor targetTween = target.GetComponent(typeof(TweenColor)) as TweenColor;
                if (targetTween != null)
                    targetTween.enabled = false;

                // 色をグレーにする
                f_menuSprites[MENU_GAUGE].SetColor(new Color(0.5f, 0.5f, 0.5f, 0.5f));
            }


            /*******************
            * ヘルパーの準備
            ********************/
            if (Work.selectedHelperCharacterID == 0)
            {
                // 左寄せにしているものを消す
                f_menuSprites[MENU_HEADER].Hide(BUTTON_NAME_HELPER, "transform_left");
                // Without a helper, the helper button and the "1" object under "transform_left"
                // are hidden.
                f_menuSprites[MENU_HEADER].Hide("1", "transform_left");
            }
            else
                f_menuSprites[MENU_HEADER].SetTexture("Textures/" + Data.GetCharacterInfo(Work.selectedHelperCharacterID).iconFilePath, "textures_chara");



            /**************************
            * その他初期化
            ***************************/
            f_menuSprites[MENU_GAUGE].SetScale(1.0f, 0.0f, 1.0f, "gauge");

            // ヘルパーパネルに情報をセット
            if (Work.selectedHelperCharacterID != 0)
            {
                // ヘルパーのスキル情報取得
                var info = Data.GetCharacterSkillInfo(Work.selectedHelperCharacterID);
                // A helper with no skill data, or with ActiveSkill.None, is disabled and its
                // balloon gets a fixed system text with an empty detail line.
                if (info == null || info.activeSkill == Define.ActiveSkill.None)
                {
                    DisableHelper();

                    f_menuSprites[MENU_BALLOON_HELPER].SetText(Data.GetSystemText("102000"), "text_skill_name");
                    f_menuSprites[MENU_BALLOON_HELPER].SetText(string.Empty, "text_skill");
                }
                else
                {
                    string skillName = info.activeSkillHelperName;
                    string skillDetail = info.activeSkillHelperDetail;

                    // Each parameter replaces the placeholder for its index in both the name and
                    // the detail text.
                    for (int j = 0; j < info.activeSkillParams.Length; j++)
                    {
                        skillName = Data.ReplaceString(skillName, j, "" + info.activeSkillParams[j]);
                        skillDetail = Data.ReplaceString(skillDetail, j, "" + info.activeSkillParams[j]);
                    }
                    // The helper texts go into "text_helper_name" and "text_helper", while the
                    // no-skill branch above writes to "text_skill_name" and "text_skill".
                    f_menuSprites[MENU_BALLOON_HELPER].SetText(skillName, "text_helper_name");
                    f_menuSprites[MENU_BALLOON_HELPER].SetText(skillDetail, "text_helper");
                }
            }

        }

        // 毎フレーム毎処理
        public override void OnUpdate()
        {
            // The base update runs first, before any tap or selection handling here.
            base.OnUpdate();

            // キャラ情報の表示中にタップした場合消す
            if (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began)
            {
                // Any new touch while a balloon is open closes both balloons and re-enables the
                // portrait button that the balloon branch of OnButtonDecided disabled.
                if (f_menuSprites[MENU_BALLOON_CHARA].IsShown() || f_menuSprites[MENU_BALLOON_HELPER].IsShown())
                {
                    f_menuSprites[MENU_BALLOON_CHARA].Hide();
                    f_menuSprites[MENU_BALLOON_HELPER].Hide();
                    EnableButton(MENU_FOOTER, BUTTON_NAME_CHARA);
                }
            }

            // 選択完了していたら終わり
            if (f_charaChanged)
            {
                // A decided selection is reported for exactly one update. It is set on one
                // OnUpdate and cleared on the next, so IsCharacterDecided must be polled in
                // between.
                f_charaChanged = false;
                return;
            }

            // 一時的なキャラ変更が有ったら終了フラグ設定
            if (f_tempCharaChanged)
            {
                // This turns the request made by SetCharacter into the decided state one frame
                // later.
                f_tempCharaChanged = false;
                f_charaChanged = true;
            }
        }

        // ボタン押下時の処理
        protected override void OnButtonDecided(string buttonName, int spriteIndex)
        {
            // The portrait button shows the details of the currently selected panel, so it relies
            // on f_selectedIndex not being -1.
            if (buttonName == BUTTON_NAME_CHARA) // 味方キャラボタン
            {
                // 味方キャラの吹き出しを表示
                f_menuSprites[MENU_BALLOON_CHARA].Show();

                // ヘルパーの固有IDが存在しているか
                if (Work.selectedHelperCharacterID != 0)
                {
                    // ヘルパーの吹き出しを表示
                    f_menuSprites[MENU_BALLOON_HELPER].Show();
                }
                // The button stays disabled until a tap in OnUpdate closes the balloons.
                DisableButton(MENU_FOOTER, BUTTON_NAME_CHARA);

                // 武器種類
                f_menuSprites[MENU_BALLOON_CHARA].SetText(f_charaPanels[f_selectedIndex.value].info.weaponTypeName, "text_weapon_name");

                // 武器
                string weaponName = "";
                // The weapon line stays empty if no WeaponInfo is found.
                WeaponInfo weaponInfo = Data.GetWeaponInfo(f_charaPanels[f_selectedIndex.value].info.weaponType);
                if (weaponInfo != null)
                {
                    // Near attackers show their distance text on its own. Other attackers get a
                    // system-text template whose tokens are filled in.
                    if (weaponInfo.attackType == Define.AttackType.Near)
                    {
                        weaponName = f_charaPanels[f_selectedIndex.value].info.weaponDistanceText;
                    }
                    else
                    {
                        var trajectoryType = f_charaPanels[f_selectedIndex.value].info.trajectoryType;
                        if (f_charaPanels[f_selectedIndex.value].info.weaponProperty == Define.WeaponProperty.Normal)
                        {
                            // The trajectory type picks a text ID by offset: trajectoryType 2
                            // gives "205212". The Normal property fills three tokens, the other
                            // branch fills two.
                            weaponName = Data.ReplaceString(Data.GetSystemText("205201"), "weapon1", Data.GetSystemText("" + (205210 + (int)trajectoryType)));
                            weaponName = Data.ReplaceString(weaponName, "weapon2", Data.GetSystemText("205220"));
                            weaponName = Data.ReplaceString(weaponName, "weapon3", f_charaPanels[f_selectedIndex.value].info.weaponDistanceText);
                        }
                        else
                        {
                            weaponName = Data.ReplaceString(Data.GetSystemText("205200"), "weapon1", Data.GetSystemText("" + (205210 + (int)trajectoryType)));
                            weaponName = Data.ReplaceString(weaponName, "weapon2", f_charaPanels[f_selectedIndex.value].info.weaponDistanceText);
                        }
                    }
                }

                // 武器特徴
                f_menuSprites[MENU_BALLOON_CHARA].SetText(weaponName, "text_weapon");
                

                // スキル(置き換え解除)
                if (f_charaPanels[f_selectedIndex.value].skillInfo == null
                    || f_charaPanels[f_selectedIndex.value].skillInfo.activeSkill == Define.ActiveSkill.None)
                {
                    // A missing skill, or ActiveSkill.None, shows a fixed system text with an
                    // empty detail line, the same as for the helper.
                    f_menuSprites[MENU_BALLOON_CHARA].SetText(Data.GetSystemText("102000"), "text_skill_name");
                    f_menuSprites[MENU_BALLOON_CHARA].SetText(string.Empty, "text_skill");
                }
                else
                {
                    string skillName = f_charaPanels[f_selectedIndex.value].skillInfo.activeSkillName;
                    string skillDetail = f_charaPanels[f_selectedIndex.value].skillInfo.activeSkillDetail;
                    // Placeholders are replaced by parameter index, as for the helper skill in
                    // OnReady.
                    for (int i = 0; i < f_charaPanels[f_selectedIndex.value].skillInfo.activeSkillParams.Length; i++)
                    {
                        skillName = Data.ReplaceString(skillName, i, "" + f_charaPanels[f_selectedIndex.value].skillInfo.activeSkillParams[i]);
                        skillDetail = Data.ReplaceString(skillDetail, i, "" + f_charaPanels[f_selectedIndex.value].skillInfo.activeSkillParams[i]);
                    }
                    f_menuSprites[MENU_BALLOON_CHARA].SetText(skillName, "text_skill_name");
                    f_menuSprites[MENU_BALLOON_CHARA].SetText(skillDetail, "text_skill");
                }

                // コンビ
                if (f_charaPanels[f_selectedIndex.value].combinationInfo == null)
                {
                    // The combination fields use the same fixed text when OnReady found no
                    // combination for this character.
                    f_menuSprites[MENU_BALLOON_CHARA].SetText(Data.GetSystemText("102000"), "text_combination_name");
                    f_menuSprites[MENU_BALLOON_CHARA].SetText(string.Empty, "text_combination");
                }
                else
                {
                    f_menuSprites[MENU_BALLOON_CHARA].SetText(f_charaPanels[f_selectedIndex.value].combinationInfo.name, "text_combination_name");
                    f_menuSprites[MENU_BALLOON_CHARA].SetText(f_charaPanels[f_selectedIndex.value].combinationInfo.propertyName, "text_combination");
                }

                return;
            }

            // The helper button plays a voice and records MENU_ITEM_HELPER; the caller reads
            // f_decidedMenuItem to act on it.
            if (buttonName == BUTTON_NAME_HELPER) // ヘルプボタン
            {
                // 支援のボイス
                Work.voice.gameMenu.Play(Voice.GameMenu.Support);

                f_decidedMenuItem = MENU_ITEM_HELPER;
                return;
            }

            // The pause button only records MENU_ITEM_PAUSE.
            if (buttonName == BUTTON_NAME_PAUSE)
            {
                f_decidedMenuItem = MENU_ITEM_PAUSE;
                return;
            }

            // キャラボタン
            if (buttonName.StartsWith("button_chara_"))
            {
                // 左から0,1,2
                int i = int.Parse(buttonName.Substring(buttonName.LastIndexOf("_") + 1)) - 1;

                // キャラを選択中に変更
                SetCharacter(i);

                // 他のキャラを押下できるように
                for (int j = 0; j < f_charaPanels.Length; j++)
                {
                    // The slot index comes from the number after the last underscore, so
                    // button_chara_3 gives 2. After selecting it, every still-enabled panel's
                    // button is re-enabled, and then the chosen one is disabled.
                    if (f_charaPanels[j].enabled)
                        EnableCharacterButton(j);
                }

                // 選択したキャラはもう押せない
                DisableCharacterButton(i);

                // ランダムで会話
                int r = Random.Range(0, 100);
                // r runs from 0 to 99, and the thresholds 25, 50, 75 and 100 give each of the four
                // call voices a 25% chance. For example, r=60 picks j=2, which is FrontCall1+2.
                for (int j = 0; j < 4; j++)
                {
                    if (r < 25 * (j + 1))
                    {
                        Work.voice.game.Play(i, Voice.Game.FrontCall1 + j);
                        break;
                    }
                }

                // Any other button name falls through and does nothing.
                return;
            }
        }

        // メニューボタンの有効化
        public override void EnableButton(int spriteIndex = -1, string buttonName = null)
        {
            // チュートリアル中は押せるボタンを制限する
            if (spriteIndex == -1 || spriteIndex == MENU_HEADER)
            {
                // Tutorial gating applies only when enabling everything (-1) or the header. Each
                // branch enables a reduced set instead of what was asked for.
                int phase = Work.game.GetTutorialPhaseNo();
                // 最初のチュートリアル中は2番目のキャラだけ押せるように
                if (Work.serverSaveData.IsPlayableTutorialID(1) && phase == 9)
                {
                    base.EnableButton(MENU_PAUSE);
                    // In that tutorial phase only pause and the second slot button are enabled.
                    base.EnableButton(MENU_FOOTER, "button_chara_2");
                }
                // 最初のチュートリアル中は各種ボタンを無効化する
                else if (Work.serverSaveData.IsPlayableTutorialID(1) && phase < 16)
                {
                    // Until phase 16 of the same tutorial only pause is enabled.
                    base.EnableButton(MENU_PAUSE);
                }
                // ヘルパーのチュートリアル
                else if (Work.serverSaveData.ExistsTutorialID(1)
                    && Work.serverSaveData.IsPlayableTutorialID(31)
                    && phase == 4)
                {
                    // ヘルパーボタンが押せるように
                    base.EnableButton(MENU_PAUSE);
                    // The whole header is enabled here, which includes the helper button, and the
                    // helper check below can still disable it.
                    base.EnableButton(MENU_HEADER);
                }
                // ヘルパーのチュートリアル中はポーズのみ
                else if (Work.serverSaveData.ExistsTutorialID(1)
                    && Work.serverSaveData.IsPlayableTutorialID(31)
                    && phase < 11)
                {
                    // Until phase 11 of the helper tutorial only pause is enabled.
                    base.EnableButton(MENU_PAUSE);
                }
                else
                    base.EnableButton(spriteIndex, buttonName);
            }
            else
                base.EnableButton(spriteIndex, buttonName);

            // ヘルパーが使えるか
            if (!f_helperEnabled.value)
                DisableButton(MENU_HEADER, BUTTON_NAME_HELPER);

            // 各キャラの有効化確認
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                // Whatever branch ran, a disabled helper and every panel with enabled false are
                // disabled again. Enabling a group therefore never revives a fainted character or
                // an unusable helper.
                if (!f_charaPanels[i].enabled)
                    DisableCharacterButton(i);
            }
        }

        // キャラボタンを有効化する
        public void EnableCharacterButton(int index)
        {
            // This goes through the EnableButton override, so the closing loop there runs as well.
            if (f_charaPanels[index].enabled)
                EnableButton(MENU_FOOTER, "button_chara_" + (index + 1));
        }

        // キャラボタンを無効化する
        public void DisableCharacterButton(int index)
        {
            // Disabling has no enabled-flag check, so it works on any slot.
            DisableButton(MENU_FOOTER, "button_chara_" + (index + 1));
        }

        // キャラを選択する
        private void SetCharacter(int index)
        {
            // A disabled panel is ignored entirely: no selection change and no ready markers.
            if (f_charaPanels[index].enabled)
            {
                // Choosing the already selected panel skips the portrait swap and the change
                // notice but still refreshes the ready markers.
                if (f_selectedIndex.value != index)
                {
                    // 顔変更
                    f_menuSprites[MENU_FOOTER].SetTexture(f_charaPanels[index].textureName, "1", BUTTON_NAME_CHARA);

                    // 番号を記録
                    f_selectedIndex.value = index;

                    // 一時的な変更通知
                    f_tempCharaChanged = true;

                    // 選択したキャラを示すスプライトを表示し位置を調節
                    f_menuSprites[MENU_FOOTER].Show("guide");
                    // The "guide" marker is moved to the chosen slot button's position.
                    f_menuSprites[MENU_FOOTER].SetPosition(f_menuSprites[MENU_FOOTER].GetPosition("button_chara_" + (index + 1)), "guide");
                }
                // コンビ攻撃可能
                if (Work.game.CanCombinationSkillUsed(f_charaPanels[index].uniqueID) && f_charaPanels[index].combinationInfo != null)
                {
                    // スキルOKを消してコンビOKを表示
                    Hide(MENU_FOOTER, "ok");
                    Show(MENU_GAUGE, "ok");
                    Show(MENU_GAUGE, "grad");
                }
                // スキル使用可能か
                else if (Work.game.CanActiveSkillUsed(f_charaPanels[index].uniqueID) && f_charaPanels[index].skillInfo != null)
                {
                    // 顔にスキルOKを表示
                    Show(MENU_FOOTER, "ok");
                    // With only the active skill usable, the footer "ok" shows and the gauge
                    // markers are hidden.
                    Hide(MENU_GAUGE, "ok");
                    Hide(MENU_GAUGE, "grad");
                }
                else
                {
                    // OKを消してコンビOKを消す
                    Hide(MENU_FOOTER, "ok");
                    // With neither usable, all three markers are hidden.
                    Hide(MENU_GAUGE, "ok");
                    Hide(MENU_GAUGE, "grad");
                }
            }
        }

        // メニューを開く
        public override void Open(int groupNo = 0)
        {
            // The item counter is hidden first, and any groupNo passed in is replaced by 0.
            f_menuSprites[MENU_ITEM].Hide();
            base.Open(0);
        }

        // 表示する
        public override void Show()
        {
            // Indices 0 to 4 cover the background, footer, header, gauge and pause button. The
            // balloons are left alone and the item counter is hidden.
            for (int i = 0; i <= MENU_PAUSE; i++)
                f_menuSprites[i].Show();
            f_menuSprites[MENU_ITEM].Hide();   // アイテムは表示しない
        }

        // キャラ選択は完了したか
        public bool IsCharacterDecided()
        {
            // True only between the OnUpdate that promotes the temporary flag and the next
            // OnUpdate.
            return f_charaChanged;
        }

        // 選択中キャラの固有IDを返す
        public int GetSelectedCharacterUniqueID()
        {
            // Assumes f_selectedIndex is a valid panel index.
            return f_charaPanels[f_selectedIndex.value].uniqueID;
        }

        // キャラを選択できるようにする
        public void EnableCharacter(int uniqueCharaID)
        {
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                if (f_charaPanels[i].uniqueID == uniqueCharaID)
                {
                    // Re-enabling a character also clears the greyed, lowered look that
                    // SetCharacterAct gave it.
                    f_charaPanels[i].enabled = true;
                    ResetCharacterAct(uniqueCharaID);
                    break;
                }
            }
        }

        // キャラを選択できないようにする
        public void DisableCharacter(int uniqueCharaID)
        {
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                if (f_charaPanels[i].uniqueID == uniqueCharaID)
                {
                    // 選択できないキャラに
                    f_charaPanels[i].enabled = false;
                    // Only the flag changes here; the button is disabled by EnableButton or
                    // DisableCharacterButton.
                    break;
                }
            }
        }

        // キャラを選択する
        public void SelectCharacter(int uniqueCharaID)
        {
            // -1が来たら選択していないキャラに
            if (uniqueCharaID == -1)
            {
                // -1 clears the selection and hides the guide marker.
                f_selectedIndex.value = -1;
                f_menuSprites[MENU_FOOTER].Hide("guide");
                return;
            }

            // 選択したキャラを示すスプライトを表示し位置を調節
            f_menuSprites[MENU_FOOTER].Show("guide");

            // キャラのインデックス番号を探す
            int id = 0;
            // If no panel has the ID, id stays 0 and the first panel is selected.
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                if (f_charaPanels[i].uniqueID == uniqueCharaID)
                {
                    id = i;
                    break;
                }
            }

            // キャラセット
            SetCharacter(id);
        }

        // ウェーブ数を変更する
        public void SetWaveCount(int waveCount)
        {
            // Outside Score1, the value shown is waveCount*10 + f_waveMax, for example 2*10 + 5 =
            // 25.
            if (Work.game.GetClearType() != Define.GameClearType.Score1)
                f_menuSprites[MENU_HEADER].SetNumberValue(waveCount * 10 + f_waveMax, MenuSprite.AlignmentType.Center, true, "number_00_3", "mode_normal");
        }

        // ウェーブの最大数を設定する
        public void SetWaveMax(int waveMax)
        {
            f_waveMax = waveMax;
            // Setting the maximum also redraws the count at wave 0.
            SetWaveCount(0);
        }

        // ターン数を変更する
        public void SetTurnCount(int turnCount)
        {
            // Outside Score1 the turn number goes into "number_01_3", right aligned.
            if (Work.game.GetClearType() != Define.GameClearType.Score1)
                f_menuSprites[MENU_HEADER].SetNumberValue(turnCount, MenuSprite.AlignmentType.Right, false, "number_01_3", "mode_normal");
        }

        // ヘルパーを使用可能に
        public void EnableHelper()
        {
            f_helperEnabled.value = true;
            // The helper button's look and its enabled flag change together. EnableButton reads
            // f_helperEnabled so later calls keep the button in this state.
            f_menuSprites[MENU_HEADER].SetColor(Color.white, "base", BUTTON_NAME_HELPER);
            f_menuSprites[MENU_HEADER].SetAlpha(1.0f, "textures_chara");
            EnableButton(MENU_HEADER, BUTTON_NAME_HELPER);
        }

        // ヘルパーを使用不能に
        public void DisableHelper()
        {
            f_helperEnabled.value = false;
            // Greys the helper button base, halves the icon alpha and disables the button.
            f_menuSprites[MENU_HEADER].SetColor(Color.gray, "base", BUTTON_NAME_HELPER);
            f_menuSprites[MENU_HEADER].SetAlpha(0.5f, "textures_chara");
            DisableButton(MENU_HEADER, BUTTON_NAME_HELPER);
        }

        // キャラの回復ゲージを設定する
        public void SetCharacterRecoveryGauge(int turnCount, int recoveryTurn, int faintTurn, int uniqueCharaID)
        {
            // キャラを探す
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                // Only the first panel whose unique ID matches is updated.
                if (f_charaPanels[i].uniqueID == uniqueCharaID)
                {
                    // 現在のターン数 - 気絶したターン数 / 回復するターン数 気絶したターン数
                    float scale = 1.0f - (float)(turnCount - faintTurn) / (float)(recoveryTurn - faintTurn);
                    if (scale > 1.0f)
                        scale = 1.0f;

                    f_menuSprites[MENU_FOOTER].SetScale(1.0f, scale, 1.0f, "sprite_gauge", "button_chara_" + (i + 1));

                    // 回復したら回復処理
                    if (turnCount == recoveryTurn)
                    {
                        // Reaching recoveryTurn runs the full recovery; reaching faintTurn runs
                        // the full faint.
                        RecoveryCharacter(uniqueCharaID);
                    }
                    else if (turnCount == faintTurn)
                    {
                        // This is checked only when the turn is not also the recovery turn.
                        FaintCharacter(uniqueCharaID);
                    }
                    break;
                }
            }
        }

        // キャラを回復させる
        public void RecoveryCharacter(int uniqueCharaID)
        {
            // キャラを探す
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                if (f_charaPanels[i].uniqueID == uniqueCharaID)
                {
                    string targetObject = "button_chara_" + (i + 1);
                    // Recovery sets enabled back to true, empties the gauge, restores white
                    // colours and full alpha, and hides "sleep".
                    f_charaPanels[i].enabled = true;
                    f_menuSprites[MENU_FOOTER].SetScale(1.0f, 0.0f, 1.0f, "sprite_gauge", targetObject);
                    f_menuSprites[MENU_FOOTER].SetColor(Color.white, "base", targetObject);
                    f_menuSprites[MENU_FOOTER].SetColor(Color.white, "attribute", targetObject);
                    f_menuSprites[MENU_FOOTER].SetAlpha(1.0f, "textures_chara", targetObject);

                    f_menuSprites[MENU_FOOTER].Hide("sleep", targetObject);
                    break;
                }
            }
        }

        // キャラを気絶させる
        public void FaintCharacter(int uniqueCharaID)
        {
            // キャラを探す
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                if (f_charaPanels[i].uniqueID == uniqueCharaID)
                {
                    string targetObject = "button_chara_" + (i + 1);
                    // Fainting sets enabled to false, fills the gauge, greys the button, halves
                    // the portrait alpha and shows "sleep".
                    f_charaPanels[i].enabled = false;
                    f_menuSprites[MENU_FOOTER].SetScale(1.0f, 1.0f, 1.0f, "sprite_gauge", targetObject);
                    f_menuSprites[MENU_FOOTER].SetColor(Color.gray, "base", targetObject);
                    f_menuSprites[MENU_FOOTER].SetColor(Color.gray, "attribute", targetObject);
                    f_menuSprites[MENU_FOOTER].SetAlpha(0.5f, "textures_chara", targetObject);

                    f_menuSprites[MENU_FOOTER].Show("sleep", targetObject);
                    break;
                }
            }
        }

        // キャラの色を元に戻す
        public void ResetFaintColor(int uniqueCharaID)
        {
            // キャラを探す
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                if (f_charaPanels[i].uniqueID == uniqueCharaID)
                {
                    string targetObject = "button_chara_" + (i + 1);
                    // Colours return to white, but the portrait alpha is set to 0.5, not 1.
                    f_menuSprites[MENU_FOOTER].SetColor(Color.white, "base", targetObject);
                    f_menuSprites[MENU_FOOTER].SetColor(Color.white, "attribute", targetObject);
                    f_menuSprites[MENU_FOOTER].SetAlpha(0.5f, "textures_chara", targetObject);

                    break;
                }
            }
        }

        // キャラの行動中か行動後の色を設定する
        public void SetCharacterAct(int uniqueCharaID)
        {
            // キャラを探す
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                if (f_charaPanels[i].uniqueID == uniqueCharaID)
                {
                    string targetName = "button_chara_" + (i + 1);
                    // Action state greys the slot, halves its alpha and lowers it by 8 units.
                    // ResetCharacterAct undoes all of these.
                    f_menuSprites[MENU_FOOTER].SetColor(Color.gray, "base", targetName);
                    f_menuSprites[MENU_FOOTER].SetColor(Color.gray, "attribute", targetName);
                    f_menuSprites[MENU_FOOTER].SetAlpha(0.5f, "textures_chara", targetName);
                    f_menuSprites[MENU_FOOTER].SetPositionOffset(0, -8, 0, targetName);

                    break;
                }
            }
        }

        // キャラの行動中か行動後の色をリセットする
        public void ResetCharacterAct(int uniqueCharaID)
        {
            // キャラを探す
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                if (f_charaPanels[i].uniqueID == uniqueCharaID)
                {
                    string targetObject = "button_chara_" + (i + 1);
                    // Resets colours, alpha and the position offset back to the defaults.
                    f_menuSprites[MENU_FOOTER].SetColor(Color.white, "base", targetObject);
                    f_menuSprites[MENU_FOOTER].SetColor(Color.white, "attribute", targetObject);
                    f_menuSprites[MENU_FOOTER].SetAlpha(1.0f, "textures_chara", targetObject);
                    f_menuSprites[MENU_FOOTER].SetPositionOffset(0, 0, 0, targetObject);
                    break;
                }
            }
        }

        // バウンドパワーのゲージを伸ばす
        public void SetBoundPower(int boundPower)
        {
            // Without any combination the gauge is left at the grey, empty look set in OnReady.
            if (f_combinationExists)
            {
                // While a combination is usable the gauge is drawn full, whatever the power value.
                if (Work.game.CanCombinationSkillUsed())
                {
                    // Returning here leaves the markers that SetCharacter may have shown still
                    // visible.
                    f_menuSprites[MENU_GAUGE].SetScale(1.0f, 1.0f, 1.0f, "gauge");
                    return;
                }

                // バウンドパワーのスケールを変更する
                f_menuSprites[MENU_GAUGE].SetScale(1.0f, (float)boundPower / (float)Game.BOUND_POWER_MAX, 1.0f, "gauge");

                // The height is power divided by Game.BOUND_POWER_MAX, so half the maximum gives
                // 0.5; the ready markers are hidden.
                Hide(MENU_GAUGE, "grad");
                Hide(MENU_GAUGE, "ok");
            }
        }

        // コンビ技が存在しているか
        public bool ExistsCombination()
        {
            return f_combinationExists;
        }

        // 各メニューアイテムの座標を返す
        public Vector3 GetMenuPosition(int menuItem)
        {
            if (menuItem == MENU_ITEM_PAUSE)
            {
                // Pause and helper are found by their button names; any other value returns
                // Vector3.zero.
                return f_menuSprites[MENU_PAUSE].GetGameObject(BUTTON_NAME_PAUSE).transform.position;
            }

            if (menuItem == MENU_ITEM_HELPER)
            {
                return f_menuSprites[MENU_HEADER].GetGameObject(BUTTON_NAME_HELPER).transform.position;
            }

            return Vector3.zero;
        }

        // キャラの座標を返す
        public Vector3 GetCharacterPosition(int uniqueCharaID)
        {
            // Returns Vector3.zero when no panel has the ID.
            for (int i = 0; i < f_charaPanels.Length; i++)
            {
                if (f_charaPanels[i].uniqueID == uniqueCharaID)
                {
                    return f_menuSprites[MENU_FOOTER].GetGameObject("button_chara_" + (i + 1)).transform.position;
                }
            }

            return Vector3.zero;
        }

        // キャラの座標の取得
        public Vector3 GetCharacterPositionByIndex(int index)
        {
            // Uses the slot number directly, so it also works for empty slots.
            return f_menuSprites[MENU_FOOTER].GetGameObject("button_chara_" + (index + 1)).transform.position;
        }

        // バウンドゲージの座標を返す
        public Vector3 GetBoundGaugePosition()
        {
            return f_menuSprites[MENU_GAUGE].gameObject.transform.position;
        }

        // コンビ技アイコンの座標を返す
        public Vector3 GetCombinationIconPosition()
        {
            // Returns the position of the gauge's "ok" marker even while it is hidden.
            return f_menuSprites[MENU_GAUGE].GetGameObject("ok").transform.position;
        }

        // アイテム獲得枚数を変更する
        public void SetItemCount(Define.RewardType rewardType, Define.TreasureBoxType treasureBoxType, int itemCount)
        {
            // 祝福のカードを獲得した場合
            if (rewardType == Define.RewardType.Fart)
            {
                // The reward type is checked before the treasure box type, so a Fart reward uses
                // "number_02_1" whatever the box is. The number goes under the current
                // f_itemModeName.
                f_menuSprites[MENU_ITEM].SetNumberValue(itemCount, MenuSprite.AlignmentType.Center, false, "number_02_1", f_itemModeName);
            }
            // 強化体の破片を獲得した場合
            else if(treasureBoxType == Define.TreasureBoxType.Heavy)
            {
                // Heavy boxes use "number_03_1".
                f_menuSprites[MENU_ITEM].SetNumberValue(itemCount, MenuSprite.AlignmentType.Center, false, "number_03_1", f_itemModeName);
            }
            // 通常宝箱の場合
            else
            {
                // Every other case uses "number_01_1".
                f_menuSprites[MENU_ITEM].SetNumberValue(itemCount, MenuSprite.AlignmentType.Center, false, "number_01_1", f_itemModeName);
            }
        }

        // アイテムを表示する
        public void ShowItem()
        {
            // ShowItem and HideItem toggle only the item counter; Show and Open always hide it.
            f_menuSprites[MENU_ITEM].Show();
        }

        // アイテムを非表示
        public void HideItem()
        {
            f_menuSprites[MENU_ITEM].Hide();
        }

        // アイテムの座標を取得
        public Vector3 GetItemPosition(Define.RewardType rewardType, Define.TreasureBoxType treasureBoxType)
        {
            // 祝福のカードを獲得した場合
            if (rewardType == Define.RewardType.Fart)
            {
                // Icons are looked up under f_parentObject, which is set only by SetItemMode, so
                // SetItemMode must run first. The same reward-then-box order picks icon02, icon03
                // or icon01.
                return Object.FindChildObject("icon02", f_parentObject).transform.position;
            }
            // 強化体の破片を獲得した場合
            else if (treasureBoxType == Define.TreasureBoxType.Heavy)
            {
                return Object.FindChildObject("icon03", f_parentObject).transform.position;
            }
            // 通常宝箱の場合
            else
            {
                return Object.FindChildObject("icon01", f_parentObject).transform.position;
            }


        }

        // アイテムモードを切り替える
        public void SetItemMode(ItemMode itemMode)
        {
            if (itemMode == ItemMode.Normal)
            {
                // The mode name is stored because SetItemCount writes under it later.
                f_itemModeName = "normal";
                f_menuSprites[MENU_ITEM].Show("normal");
                f_menuSprites[MENU_ITEM].Hide("event");
            }
            else
            {
                f_itemModeName = "event";
                f_menuSprites[MENU_ITEM].Hide("normal");
                f_menuSprites[MENU_ITEM].Show("event");
            }

            // The visible mode's child becomes the parent for icon lookups in GetItemPosition.
            f_parentObject = f_menuSprites[MENU_ITEM].GetGameObject(f_itemModeName);
        }

        // スコアを設定する
        public void SetScore(int score, bool effect = true)
        {
            // Scores are handled only in Score1 mode.
            if (Work.game.GetClearType() == Define.GameClearType.Score1)
            {
                if (!effect)
                {
                    // Only this path updates f_score, so the animated path reaches it by calling
                    // back here with effect false when it ends.
                    f_score = score;
                    f_menuSprites[MENU_HEADER].SetNumberValue(score, MenuSprite.AlignmentType.Right, false, "number_00_3", "mode_score1");
                }
                else
                {
                    // The coroutine is started by name with the target score.
                    StartCoroutine("ChangeScore", score);
                }
            }
        }

        // ターン制限の枚数変更
        public void SetThrowLimit(int numThorwLimit, bool animation = true)
        {
            if (Work.game.GetClearType() == Define.GameClearType.Score1)
            {
                // A drop with animation on plays the windmill, which later calls back here with
                // animation off to set the new value.
                if (f_numThrowLimit > numThorwLimit && animation)
                {
                    // SubThrowLimit counts down from the stored limit minus one, not from
                    // numThorwLimit.
                    SubThrowLimit();

                    // 風車カラカラ
                    sound.effect.PlayOneShot(Constant.SE_THROWING_COUNT);
                }
                else
                {
                    f_numThrowLimit = numThorwLimit;

                    // The limit is shown centered in "number_01_5".
                    f_menuSprites[MENU_HEADER].SetNumberValue(numThorwLimit, MenuSprite.AlignmentType.Center, false, "number_01_5", "mode_score1");

                    // 枚数が1以下の場合は赤くする
                    if (numThorwLimit <= 1)
                    {
                        // Each of the ten digit children "0" to "9" is coloured red at 1 or below
                        // and white otherwise.
                        for (int i = 0; i < 10; i++)
                            f_menuSprites[MENU_HEADER].SetColor(COLOR_NUMBER_THROW_ATTENTION, "" + i, "number_01_5");
                    }
                    else
                    {
                        for (int i = 0; i < 10; i++)
                            f_menuSprites[MENU_HEADER].SetColor(Color.white, "" + i, "number_01_5");
                    }
                }
            }
        }

        // ターン制限を1枚減らす
        public void SubThrowLimit()
        {
            // The coroutine starts by name and receives the limit minus one.
            StartCoroutine("TurnWindmill", f_numThrowLimit - 1);
        }

        // 風車演出
        private IEnumerator TurnWindmill(int numThrowLimit)
        {
            // The windmill's current z rotation is the base for both turns.
            float defaultRot = f_menuSprites[MENU_HEADER].GetRotation("windmill").z;

            // The first turn goes to 3 degrees short of a quarter turn; the final call below
            // completes the 90.
            f_menuSprites[MENU_HEADER].MoveRotation(0, 0, defaultRot + 90 - 3, 20, Mathf.InterpolationMode.OutQuart, Mathf.InterpolationLoopType.None, 0, "windmill");

            // 数値を拡大する
            for (int i = 0; i < 10; i++)
                f_menuSprites[MENU_HEADER].MoveScale(1.5f, 1.5f, 1.0f, 10, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0, "" + i, "number_01_5");

            // Only digit "0" is polled, since all ten digits scale with the same duration.
            while (f_menuSprites[MENU_HEADER].IsScaleMoving("0", "number_01_5"))
                yield return null;

            // With animation off, this stores the new limit, redraws it and recolours it while the
            // digits are enlarged.
            SetThrowLimit(numThrowLimit, false);

            // 数値を縮小する
            for (int i = 0; i < 10; i++)
                f_menuSprites[MENU_HEADER].MoveScale(1.0f, 1.0f, 1.0f, 10, Mathf.InterpolationMode.InQuart, Mathf.InterpolationLoopType.None, 0, "" + i, "number_01_5");

            while (f_menuSprites[MENU_HEADER].IsScaleMoving("0", "number_01_5"))
                yield return null;

            // 少し待機
            yield return new WaitForSeconds(0.1f);

            // Finishes the quarter turn to defaultRot + 90.
            f_menuSprites[MENU_HEADER].MoveRotation(0, 0, defaultRot + 90, 5, Mathf.InterpolationMode.Add, Mathf.InterpolationLoopType.None, 0, "windmill");
        }

        // スコア変更演出
        private IEnumerator ChangeScore(int score)
        {
            // Cleared at the start so IsScoreFinished reads false for the whole animation.
            f_scoreFinished = false;

            // An unchanged score finishes at once without playing the counter.
            int dif = score - f_score;
            if (dif == 0)
            {
                f_scoreFinished = true;
                yield break;
            }

            // The floating counter shows only the difference, for example +70.
            f_scoreSprite.Play(dif);

            yield return new WaitForSeconds(0.2f);

            // 変更音
            sound.effect.PlayOneShot(Constant.SE_POINT_UP);


            // 文字数
            string originStr = f_score.ToString();
            string str = score.ToString();

            // Both strings are walked from the right over the longer length. With 1280 to 1350 the
            // length is 4.
            int length = (originStr.Length < str.Length) ? str.Length : originStr.Length;

            // min starts above any real index and max at 0, so the first differing position sets
            // min.
            int min = length; // 最小桁
            int max = 0;      // 最大桁

            // 違う数値があるか
            for (int i = 0; i < length; i++)
            {
                char origin = (originStr.Length - i - 1 >= 0) ? originStr[originStr.Length - i - 1] : 'a';
                char next = (str.Length - i - 1 >= 0) ? str[str.Length - i - 1] : 'b';
                if (origin != next)
                {
                    // For 1280 to 1350, positions 1 and 2 differ, which gives min 1 and max 2.
                    if (i < min) min = i;
                    if (max < i) max = i;
                }
            }

            // This is true only when no position differs.
            bool finished = (min > max);    // 違う桁が1つも無い場合は終わり
            // temp starts at the old score and collects each digit's added value as the callbacks
            // fire.
            int temp = f_score;
            var countObject = Object.FindChildObject("number_00_3",
                f_menuSprites[MENU_HEADER].GetGameObject("mode_score1"));

            // 今の画面の数値以外を消す
            for (int i = min; i < countObject.transform.childCount; i++)
            {
                // Digit children are named by position, "0" for ones and "1" for tens, which the
                // callback relies on.
                var child = Object.FindChildObject("" + i, countObject);

                // Positions from min upward that are inactive are set to zero scale, so those not
                // activated by the loop below stay invisible.
                if (!child.activeSelf)
                    child.transform.localScale = Vector3.zero;
            }

            // Frame counts are turned into seconds: at 60 fps, second is 5/60 ≈ 0.083 and delay is
            // 3/60 = 0.05.
            float second = 5f / systemConfig.fps;
            float delay = 3f / systemConfig.fps;
            // 最小桁から最大桁まで数値を動かす
            for (int i = min; i <= max; i++)
            {
                var child = Object.FindChildObject("" + i, countObject);

                // 非表示だった場合表示
                if (child.activeSelf)
                {
                    // An active digit starts at normal scale before it grows.
                    child.transform.localScale = Vector3.one;
                }else{
                    child.SetActive(true);

                    int digit = (int)Mathf.Pow(10f, i);
                    // This is the difference's digit at position i: dif 70 at i=1 gives 7.
                    int num = (dif / digit) % 10;

                    // 足された分の数値の名前を作る
                    string name = "number_00_3" + "_" + num;
                    // The part name is rebuilt. For num 7: "number_00_3_7" becomes "00_3_7", then
                    // "3_7", then "number_3_7".
                    name = name.Remove(0, "number_".Length);
                    name = name.Remove(0, name.IndexOf("_") + 1);
                    name = "number_" + name;

                    // パーツ情報取得
                    var info = f_menuSprites[MENU_HEADER].GetPartsInfo("" + i, "score");
                    // The sprite is swapped only if the part is a UISprite with an atlas. A name
                    // missing from the atlas gets the "_m" suffix.
                    var uiSprite = info.uiWidget as UISprite;
                    if (uiSprite != null && uiSprite.atlas != null)
                    {
                        // スプライトが無ければ_m付きの名前にする
                        if (uiSprite.atlas.GetSprite(name) == null)
                            name += "_m";

                        f_menuSprites[MENU_HEADER].SetSprite(name, "" + i, "score");
                    }
                }

                // Each digit grows to 1.3 after a delay of delay*i, so higher positions pop in
                // later. The child is passed to the callback as its parameter.
                iTween.ScaleTo(child, iTween.Hash(
                    "x", 1.3f,
                    "y", 1.3f,
                    "time", second,
                    "delay", delay * i,
                    "easetype", iTween.EaseType.easeOutQuad,
                    "oncomplete", (System.Action<object>)((param) =>
                    {
                        GameObject target = param as GameObject;
                        // The position comes back from the child's name, for example "2" for
                        // hundreds.
                        int digit = int.Parse(target.name);

                        // 数値を増やす
                        if (str.Length > digit)
                        {
                            int digitNum = (int)Mathf.Pow(10f, digit);
                            // The added part is the difference's digit times its place value: dif
                            // 70 gives 70 at digit 1 and 0 at digit 2.
                            int addNum = ((dif / digitNum) % 10) * digitNum;

                            // Shows the running total temp + addNum, right aligned, and then
                            // shrinks the digit back to 1.
                            f_menuSprites[MENU_HEADER].SetNumberValue(temp + addNum, MenuSprite.AlignmentType.Right, true, "number_00_3", "mode_score1");

                            iTween.ScaleTo(target, iTween.Hash(
                                "x", 1,
                                "y", 1,
                                "time", second,
                                "easetype", iTween.EaseType.easeInQuad,
                                "oncomplete", (System.Action<object>)((childParam) =>
                                {
                                    // 最大桁まで終わったら終了
                                    if (digit == max)
                                        finished = true;
                                })
                            ));

                            // temp builds up in callback order, so later positions start from the
                            // earlier partial sums.
                            temp += addNum;
                        }
                        else
                        {
                            // 増える数値がなくなった場合はオワリ
                            target.transform.localScale = Vector3.one;
                            // A position the new score no longer has is reset to scale 1 and
                            // hidden.
                            target.SetActive(false);

                            // 違う数値で最大桁だった場合
                            if (digit == max)
                                finished = true;
                        }
                    }),
                    "oncompleteparams", child
                ));
            }

            // Waits at least until the last staggered start; the finished loop below covers the
            // remaining animation.
            yield return new WaitForSeconds(delay * max);

            // finished becomes true when the callback for position max completes.
            while (!finished)
                yield return null;

            // Also waits for the floating counter to finish before reporting done.
            while (f_scoreSprite.IsPlaying())
                yield return null;

            f_scoreFinished = true;

            // 全オブジェクトのスケールを1にしておく
            foreach (Transform  child in countObject.transform)
            {
                // Every digit is reset to scale 1, and then SetScore with effect false stores the
                // new score as f_score and redraws it exactly.
                child.localScale = Vector3.one;
            }

            // スコアを確定する
            SetScore(score, false);
        }

        // スコアシーケンスは終了したか
        public bool IsScoreFinished() { return f_scoreFinished; }

        // スコアを開く
        public void OpenScore()
        {
            // Started by name; IsScoreOpened reports when the slide ends.
            StartCoroutine("OpenScoreSprite");
        }

        // スコアスプライトを開く
        private IEnumerator OpenScoreSprite()
        {
            // Cleared first so callers polling IsScoreOpened wait for the slide.
            f_scoreOpened = false;

            // 表示
            f_menuSprites[MENU_HEADER].Show();

            // プレイ数開く
            f_menuSprites[MENU_HEADER].Hide("transform_left");

            // 移動先
            var pos = f_menuSprites[MENU_HEADER].GetPosition("transform_right");

            // 座標変更
            f_menuSprites[MENU_HEADER].SetPosition(pos.x + 400, pos.y, pos.z, "transform_right");

            // 移動アニメーション
            f_menuSprites[MENU_HEADER].MovePosition(pos, 10, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0, "transform_right");

            // Waits on the header's position movement, which covers the "transform_right" slide in
            // from 400 units to the right.
            while (f_menuSprites[MENU_HEADER].IsPositionMoving())
                yield return null;

            f_scoreOpened = true;
        }

        // スコアを閉じる
        public void HideScore()
        {
            // Hides the whole header, then shows "transform_left", which OpenScoreSprite hid.
            f_menuSprites[MENU_HEADER].Hide();

            // プレイ数開く
            f_menuSprites[MENU_HEADER].Show("transform_left");
        }

        // スコアが表示されたか
        public bool IsScoreOpened() { return f_scoreOpened; }
    }
}
