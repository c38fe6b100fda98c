/*
 * Holds the game state that screens share, as public static fields with no instance state: any
 * code can read or overwrite them at any time, and the class itself never resets, locks or checks
 * them. Some fields get a starting value here, such as empty lists and -1 selections. The other
 * reference-type fields stay null until code elsewhere assigns them. The only method answers a
 * memory query with a constant.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)ワーク：画面をまたいで共有するゲームの状態
	///</summary>
	public class Work
	{
		public static bool backToTitle;							// (ja)タイトルに戻る
		public static bool quitApplication;						// (ja)アプリを終了する
		public static bool firstClear;							// (ja)初クリアしたか
		public static bool paymentBreakDown;					// (ja)課金の内訳を見たか
		public static bool resourceRedownload;					// (ja)リソースを再ダウンロードする
		public static bool dependencyAssetDownloaded;			// (ja)依存アセットをダウンロードしたか
		public static bool excelAssetDownloaded;				// (ja)マスターデータをダウンロードしたか
		public static bool soundAssetDownloaded;				// (ja)サウンドをダウンロードしたか
		/// <summary>
		/// Both download lists are created when the class is first used, so they start empty rather
		/// than null; helperList and loginBonusList below have no initializer and stay null until
		/// assigned.
		/// </summary>
		public static List<Api.AssetsDownload.FileInfo> assetDownloadList = new List<Api.AssetsDownload.FileInfo>();	// (ja)ダウンロードするアセット
		public static List<string> assetDeleteList = new List<string>();	// (ja)削除するアセット

		public static long gameTime;							// (ja)ゲーム内の現在時刻（UNIX時間）
		public static long lastUpdateGameTime;					// (ja)ゲーム時刻を最後に進めた端末時刻
		public static long lastPlayedMovieTime;					// (ja)最後に動画広告を見た時刻
		public static long eventEndTime;						// (ja)イベントの終了時刻
		public static long fullRecoveryTime;					// (ja)スタミナ全回復までの時間
		/// <summary>
		/// Kept as an int, not a long: the largest yyyyMMdd value, 99991231, is still below
		/// int.MaxValue (2147483647).
		/// </summary>
		public static int lastStartupInfoViewTime;				// (ja)起動時のお知らせを最後に見た日(yyyyMMdd)

		public static int staminaRecoveryTime;					// (ja)スタミナ1回復の秒数
		/// <summary>
		/// As an int, hhmmss loses leading zeros, so 04:00:00 is stored as 40000 and 00:00:00 as 0.
		/// </summary>
		public static int dailyMissionResetTime;				// (ja)デイリーミッションのリセット時刻(hhmmss)
		public static int loginBonusResetTime;					// (ja)ログインボーナスのリセット時刻(hhmmss)
		public static int presentStaminaResetTime;				// (ja)スタミナプレゼントのリセット時刻(hhmmss)
		public static int loginCurrentDay;						// (ja)ログインボーナスの日数
		public static int enemyDamageDecayRate;					// (ja)敵ダメージの減衰率
		public static int numOfFriends;							// (ja)フレンドの上限数
		public static int numOfPresentStaminas;					// (ja)プレゼントするスタミナ数
		public static int numOfLowestUseGuts;					// (ja)最低消費スタミナ
		public static int numOfCoinsRecoveryGuts;				// (ja)スタミナ回復のコイン数
		public static int numOfGoldsRecoveryGuts;				// (ja)スタミナ回復のゴールド数
		public static int stageFailurePlayerExpMagnification;	// (ja)失敗時のプレイヤー経験値倍率(%)
		public static int eventStageFailurePlayerExpMagnification;	// (ja)イベントステージ失敗時のプレイヤー経験値倍率(%)
		public static int stageFailureCharaExpMagnification;	// (ja)失敗時のキャラクター経験値倍率(%)

		/// <summary>
		/// These selection fields start at -1, not at int's default of 0; playStageID has no
		/// initializer and starts at 0.
		/// </summary>
		public static int decidedAreaID = -1;					// (ja)選んだエリア
		public static int unlockedAreaID = -1;					// (ja)解放したエリア
		public static int playStageID;							// (ja)遊ぶステージ
		public static int dailyMissionID = -1;					// (ja)デイリーミッション
		public static int selectedTeamNo = -1;					// (ja)選んだチーム
		/// <summary>
		/// Three item slots, each starting at -1; the array is shared, so writing to an element
		/// changes it for every reader.
		/// </summary>
		public static int[] selectedItemIDs = { -1, -1, -1 };	// (ja)選んだアイテム
		/// <summary>
		/// Built with 0 as its constructor argument, which fixes the starting contents of the list
		/// of running events.
		/// </summary>
		public static CryptArray<CryptInt, int> eventIDs = new CryptArray<CryptInt, int>(0);	// (ja)開催中のイベント
		public static EventInfo eventInfo;						// (ja)開催中のイベントの情報

		public static bool selectedHelperOfFriend;				// (ja)助っ人はフレンドか
		public static int selectedHelperCharacterID;			// (ja)助っ人のキャラクター
		public static int selectedHelperCharacterExp;			// (ja)助っ人のキャラクター経験値
		public static int selectedHelperPlayerExp;				// (ja)助っ人のプレイヤー経験値
		public static int selectedHelperUserCode;				// (ja)助っ人のユーザーコード
		public static long selectedHelperLastLoginDt;			// (ja)助っ人の最終ログイン
		public static string selectedHelperName;				// (ja)助っ人の名前

		public static string deviceToken;						// (ja)プッシュ通知のトークン

		public static BushimoData bushimo;						// (ja)武士もアカウント
		public static Wipe wipe;								// (ja)ワイプ
		public static Tips tips;								// (ja)Tips
		public static Camera[] cameras;							// (ja)カメラ（0: ゲーム、1: メニュー）
		public static AdfurikunMovie adfurikunMovie;			// (ja)動画広告

		/// <summary>
		/// Starts at the Error member of the enum, not at a channel number.
		/// </summary>
		public static Sound.Stream.Channel soundChannel = Sound.Stream.Channel.Error;	// (ja)BGMを鳴らしているチャンネル
		public static Voice voice;								// (ja)ボイス
		public static BannedWord bannedWord;					// (ja)禁止ワード（名前に使えない言葉）
		public static Main main;								// (ja)ルートのタスク
		public static Download download;						// (ja)アセットのダウンロード（している間だけ）
		public static Game game;								// (ja)バトル（遊んでいる間だけ）
		public static Home home;								// (ja)ホーム（ホームにいる間だけ）
		public static Tutorial tutorial;						// (ja)チュートリアル
		public static ServerSaveData serverSaveData;			// (ja)サーバーのセーブデータ
		public static DeviceSaveData deviceSaveData;			// (ja)端末のセーブデータ
		public static List<Api.HelperList.Friend> helperList;	// (ja)助っ人の一覧（最後に取ったもの）
		public static List<Api.LoginBonus.Bonus> loginBonusList;	// (ja)ログインボーナスの一覧
		public static TownHouse.GetGachaInfo townHouseGachaInfo;	// (ja)里庵：引いているガチャ
		public static List<TownHouse.GetCharacterInfo> townHouseCharacterInfoList;	// (ja)里庵：ガチャで手に入れたキャラクター

		///<summary>
		///(ja)端末のメモリが少ないか（この環境では少なくない）
		///</summary>
		public static bool IsSystemLowMemory()
		{
			// Always returns false, so callers that branch on low memory never take that branch.
			return false;
		}
	}
}
