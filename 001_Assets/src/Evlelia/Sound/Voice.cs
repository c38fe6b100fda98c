using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)ボイス：場面ごとのボイスセット（タイトル・メニュー・ゲームメニュー・ゲーム・チュートリアル・起動）を持つタスク
	///(ja)マスターデータ（Data）から読むボイス情報は Voice.Data.cs（Data がビルドに入るまではビルドの外）
	///</summary>
	public partial class Voice : Task
	{
		///<summary>
		///(ja)メニューボイス：値はメニューボイス情報のファイル名の番号（23個のうちの22個）
		///</summary>
		public enum Menu
		{
			TapHermitage,	// (ja)ホーム：庵
			TapClassroom,	// (ja)ホーム：教室
			TapHomework,	// (ja)ホーム：宿題
			TapGate,		// (ja)ホーム：門
			TapNews,		// (ja)ホーム：お知らせ
			TapMail,		// (ja)ホーム：メール
			TapFriend,		// (ja)ホーム：フレンド
			TapMenu,		// (ja)ホーム：メニュー
			AreaSelect,		// (ja)エリア選択
			StageDecide,	// (ja)ステージ決定
			GroupSelect,	// (ja)組選択
			SupportSelect,	// (ja)助っ人選択
			ItemSelect,		// (ja)アイテム選択
			TapMakeGroup,	// (ja)組編成を押した
			MakeGroup,		// (ja)組編成
			TapRegister,	// (ja)名簿を押した
			Register,		// (ja)名簿
			Hermitage,		// (ja)庵
			TapNormalLot,	// (ja)ノーマルくじを押した
			NormalLot,		// (ja)ノーマルくじ
			TapSpecialLot,	// (ja)スペシャルくじを押した
			SpecialLot,		// (ja)スペシャルくじ
		}

		///<summary>
		///(ja)ゲームメニューボイス：値はゲームメニューボイス情報のファイル名の番号（14個）
		///</summary>
		public enum GameMenu
		{
			StartTelop1,		// (ja)開始テロップ
			StartTelop2,
			Support,			// (ja)助っ人
			Finish,				// (ja)終了
			Win1,				// (ja)勝ち
			Win2,
			Lose1,				// (ja)負け
			Lose2,
			Continue1,			// (ja)コンティニュー
			Continue2,
			MissionClear,		// (ja)ミッションクリア
			MissionAllClear,	// (ja)ミッション全クリア
			MissionFailure,		// (ja)ミッション失敗
			HomeworkClear,		// (ja)宿題クリア
		}

		///<summary>
		///(ja)ゲームボイス：値はゲームボイス情報のファイル名の番号（20個）。呼び名の違う同じボイスは同じ値
		///</summary>
		public enum Game
		{
			Play01 = 0,					// (ja)出番（0～3）
			FrontCall1 = Play01,
			Attack21 = 4,				// (ja)攻撃（4、5）
			Attack22 = 5,
			ATTACK01 = Attack21,
			ATTACK02 = Attack22,
			DamageSmall = 6,			// (ja)ダメージ（6、7）
			DamageLarge = 7,
			HIT01 = DamageSmall,
			HIT02 = DamageLarge,
			Heal21 = 8,					// (ja)回復（8、9）
			Heal22 = 9,
			SkillEffect = 10,			// (ja)スキル発動（10、11）
			BigDamage = 11,
			ActiveSkillName1 = 12,		// (ja)アクティブスキル名（12～15）
			CombinationSkillName1 = 16,	// (ja)連携スキル名（16～19）
		}

		public SingleVoice title;		// (ja)タイトルコール
		public MenuVoice menu;			// (ja)メニュー
		public GameMenuVoice gameMenu;	// (ja)ゲームメニュー
		public GameVoice game;			// (ja)ゲーム（キャラクターごと）
		public TutorialVoice tutorial;	// (ja)チュートリアル
		public SingleVoice startUp;		// (ja)起動（Mainが作る）

		public override void OnAwake()
		{
			base.OnAwake();
			SetName("Voice");

			title = AddTask(typeof(SingleVoice)) as SingleVoice;
			List<VoiceInfo> voiceInfos = new List<VoiceInfo>();
			ReadVoiceInfoOfTitleList(ref voiceInfos);
			title.InitParam(voiceInfos);

			menu = AddTask(typeof(MenuVoice)) as MenuVoice;
			gameMenu = AddTask(typeof(GameMenuVoice)) as GameMenuVoice;
			game = AddTask(typeof(GameVoice)) as GameVoice;
			tutorial = AddTask(typeof(TutorialVoice)) as TutorialVoice;
		}

		///<summary>
		///(ja)キャラクターのゲームボイス情報（なければ null）
		///</summary>
		internal static VoiceInfo GetVoiceInfoOfCharacter(int characterID)
		{
			VoiceInfo voiceInfo = null;
			ReadVoiceInfoOfCharacter(characterID, ref voiceInfo);
			return voiceInfo;
		}

		///<summary>
		///(ja)タイトルボイス情報のリストをマスターデータから読む（Voice.Data.cs）
		///</summary>
		static partial void ReadVoiceInfoOfTitleList(ref List<VoiceInfo> voiceInfos);

		///<summary>
		///(ja)キャラクターのゲームボイス情報をマスターデータから読む（Voice.Data.cs）
		///</summary>
		static partial void ReadVoiceInfoOfCharacter(int characterID, ref VoiceInfo voiceInfo);
	}
}
