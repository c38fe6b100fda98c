/*
 * Keeps per-device settings and progress markers in wrapped, encrypted-value fields and stores
 * them as one binary file. Save writes every field in a fixed order into a temp buffer, adds an
 * encrypted checksum, scrambles the bytes with Encode and writes the file. Load reverses this,
 * falls back to an older file name and then to Init defaults when the main file is missing or
 * unreadable. A small bit set of version flags records which later-added fields already hold valid
 * values, and Load resets and re-saves any that do not.
 */
using UnityEngine;
using static Evlelia.Network;
using static Evlelia.TeamEdit;
using static Evlelia.Define;

namespace Evlelia
{
	/// <summary>
	/// The buffer carries no field tags, so the only link between a value and its slot is the
	/// matching order of Write calls in Save and Read calls in Load.
	/// </summary>
	public class DeviceSaveData : SaveData
	{
		/// <summary>
		/// Capacity of the scratch buffer that Save fills and Load reads back, set once in the
		/// constructor.
		/// </summary>
		private const int TEMP_BUFFER_SIZE = 2048;
		
		/// <summary>
		/// These are bit positions in dataAddFlags, not version numbers: AddDataFlag turns 0, 1 and
		/// 2 into the masks 1, 2 and 4.
		/// </summary>
		private static readonly int	GAME_VERSION_10403 = 0;
		private static readonly int	GAME_VERSION_10408 = 1;
		private static readonly int GAME_VERSION_10410 = 2;

		private static DeviceSaveData	f_instance;
		
		private CryptString		f_deviceID			= new CryptString();				// デバイスID
		private CryptInt		f_userCode			= new CryptInt();					// ユーザーコード
		private CryptBool		f_push				= new CryptBool();					// プッシュ通知設定
		private CryptBool		f_BGM				= new CryptBool();					// BGMの再生設定
		private CryptBool		f_SE				= new CryptBool();					// SEの再生設定
		private CryptBool		f_bushimo			= new CryptBool();					// 武下モード
		private CryptInt		f_lastPlayAreaID	= new CryptInt();					// 最後にプレイしたエリアID
		private CryptInt		f_lastPlayStageID	= new CryptInt();					// 最後にプレイしたステージID
		private CryptInt		f_assetBundleVersion = new CryptInt();					// アセットバンドルのバージョン
		private CryptInt		f_lastAssetBundleVersion = new CryptInt();				// 再度ダウンロードするバージョン(メンテ機能)
		private CryptInt		f_numOfDownloadingFiles = new CryptInt();				// ダウンロード中に出力されたバンドル数
		private CryptInt		f_numOfDownloadFiles = new CryptInt();					// ダウンロードしたバンドル数
		private CryptInt		f_numOfDeleteFiles = new CryptInt();					// 削除したバンドル数
		private CryptInt		f_BGMVolume = new CryptInt();							// BGMのボリューム設定
		private CryptInt		f_SEVolume = new CryptInt();							// SEのボリューム設定
		private CryptInt		f_voiceVolume = new CryptInt();							// ボイスのボリューム設定
		private CryptBool		f_termsOfServiceAccepted = new CryptBool();				// サービス利用規約受諾済み
		private CryptBool		f_dataMigrationConfirmed = new CryptBool();				// データ引き継ぎ向けメール送信済み
		private CryptLong		f_assetBundleDownloadTime = new CryptLong();			// アセットローダーダウンロード開始時刻
		private CryptLong		f_assetBundleSaveTime = new CryptLong();				// アセットローダーダウンロード完了時刻
		private CryptLong		f_assetBundleDownloadTotalSize = new CryptLong();		// アセットローダーダウンロード総サイズ
		private CryptInt		f_connectServerType = new CryptInt();					// 選択中サーバー
		private CryptLong		f_lastInfoSawDate = new CryptLong();					// 最後に緊急メンテの告知を閲覧した日時
		private CryptBool		f_titleCallRandomized = new CryptBool();				// ガチャをシャフルで引いたかどうか
		private CryptInt		f_notSeeStartupInfoTime = new CryptInt();				// ゲーム起動時のご案内を見ない	
		private CryptInt		f_teamEditSortType = new CryptInt();					// チーム編成画面・ソートの種類
		private CryptInt		f_teamEditSortOrder = new CryptInt();					// チーム編成画面・ソートの方向
		private CryptInt		f_teamEditFilterTypes = new CryptInt();					// チーム編成画面・フィルターで選択されているタイプ
		private CryptInt		f_teamEditGroupType = new CryptInt();					// チーム編成画面・選択中のグループ

		private CryptBool		f_canPlayMovie = new CryptBool();						// 作品紹介を閲覧可能か

		/// <summary>
		/// Bit set built from the GAME_VERSION constants. It is stored in the file between
		/// canPlayMovie and menuVoiceNo.
		/// </summary>
		private CryptInt		f_dataAddFlags = new CryptInt();						// バージョン追従のフラグ

		// ver1.4.3で使用
		private CryptInt		f_menuVoiceNo = new CryptInt();							// 前に聞いたメニュー画面のボイス番号

		// ver1.4.8で使用
		private CryptInt		f_numOfPlayMovieTapped = new CryptInt();				// PlayMovieボタンを押下した回数
		private CryptBool		f_restoredDailyGacha = new CryptBool();					// リセマラでチュートリアルガチャを受け取ったかどうか

		// ver1.4.10で使用
		private CryptInt		f_restoredDailyGachaCharacterID = new CryptInt();		// リセマラで受け取ったキャラクターID
		
		//----------------
		
		private DeviceSaveData() 
		{
			// The buffer size is fixed before any Save or Load call uses the buffer.
			SetTempBufferSize(TEMP_BUFFER_SIZE);
		}
		
		public static DeviceSaveData CreateInstance()
		{
			// The instance is created lazily on first call; later calls return the same component
			// until DestroyInstance runs.
			if (f_instance == null)
			{
				f_instance = new GameObject("DeviceSaveData").AddComponent(typeof(DeviceSaveData)) as DeviceSaveData; 
			}
			
			return f_instance;
		}

		// インスタンスを破棄
		public static void DestroyInstance()
		{
			if (f_instance != null)
			{
				Object.Destroy(f_instance);
				// Clearing the static makes the next CreateInstance build a fresh GameObject and
				// component.
				f_instance = null;
			}
		}
		
		// 起動時初期化
		public override void OnAwake()
		{
			// 名前
			SetName("DeviceSaveData");
		}
		
		// 保存データ初期化
		public override bool Init()
		{
			// デファルト値を設定
			deviceID			= "";			// デバイスID
			// A userCode of -1 marks that no user code has been stored yet.
			userCode			= -1;			// ユーザーコード
			push				= true;			// プッシュ通知設定
			BGM					= true;			// BGMの再生設定
			SE					= true;			// SEの再生設定
			bushimo				= false;		// 武下モード
			lastPlayAreaID		= 0;			// 最後にプレイしたエリアID
			lastPlayStageID		= 0;			// 最後にプレイしたステージID
			assetBundleVersion	= 0;			// アセットバンドルのバージョン
			lastAssetBundleVersion	= 0;		// ダウンロードを実行するバージョン(メンテ機能)
			numOfDownloadingFiles = 0;			// ダウンロード中に出力されたバンドル数
			numOfDownloadFiles = 0;				// ダウンロードしたバンドル数
			numOfDeleteFiles = 0;				// 削除したバンドル数
			// All three volumes default to 100.
			BGMVolume			= 100;			// BGMのボリューム設定
			SEVolume			= 100;			
			voiceVolume			= 100;			
			assetBundleDownloadTime = 0L;		// アセットローダーダウンロード開始時刻
			assetBundleSaveTime = 0L;			// アセットローダーダウンロード完了時刻
			assetBundleDownloadTotalSize = 0L;	// アセットローダーダウンロード総サイズ
			connectServerType	= ServerType.None;	// 選択中サーバー
			lastInfoSawDate		= 0L;			// 最後に緊急メンテの告知を閲覧した日時
			titleCallRandomized	= false;		// ガチャをシャフルで引いたかどうか
			notSeeStartupInfoTime = 0;			// ゲーム起動時のご案内を見ない	
			teamEditSortType	= SortType.GetOrder;// チーム編成画面・ソートの種類
			teamEditSortOrder = 0;					// チーム編成画面・ソートの方向
			teamEditFilterTypes = 0;				// チーム編成画面・フィルターで選択されているタイプ
			teamEditGroupType = Group.NULL;			// チーム編成画面・選択中のグループ

			canPlayMovie = false;
			
			menuVoiceNo = -1;
			
			numOfPlayMovieTapped = 0;
			restoredDailyGacha = false;
			restoredDailyGachaCharacterID = -1;

			dataAddFlags = 0;

			// Fresh data starts with all three flags, so dataAddFlags becomes 1|2|4 = 7 and a
			// later Load finds no field to upgrade.
			AddDataFlag(GAME_VERSION_10403);	// デファルトでver1.4.3以降のフラグを設定
			AddDataFlag(GAME_VERSION_10408);	// デファルトでver1.4.8以降のフラグを設定
			AddDataFlag(GAME_VERSION_10410);	// デファルトでver1.4.10以降のフラグを設定

			// Init also overwrites the file on disk, and its result is whatever Save returns.
			return Save();
		}
				
		// 保存データ保存
		public override bool Save()
		{
			// テンポラリバッファ初期化

			InitTempBufferCursor();

			// テンポラリバッファにデータを保存
			
			WriteString(deviceID);
			// Each Write call from deviceID to restoredDailyGachaCharacterID fixes a slot in the
			// file layout. Load reads them in the same sequence, so a new field must be added at
			// the same point in both lists, before the checksum.
			WriteInt(userCode);
			WriteBool(push);
			WriteBool(BGM);
			WriteBool(SE);
			WriteBool(bushimo);
			WriteInt(lastPlayAreaID);
			WriteInt(lastPlayStageID);
			WriteInt(assetBundleVersion);
			WriteInt(lastAssetBundleVersion);
			WriteInt(numOfDownloadingFiles);
			WriteInt(numOfDownloadFiles);
			WriteInt(numOfDeleteFiles);
			WriteInt(BGMVolume);
			WriteInt(SEVolume);
			WriteInt(voiceVolume);
			WriteBool(termsOfServiceAccepted);
			WriteBool(dataMigrationConfirmed);
			WriteLong(assetBundleDownloadTime);
			WriteLong(assetBundleSaveTime);
			WriteLong(assetBundleDownloadTotalSize);
			// Enum values are stored as their int values and cast back in Load, so renumbering
			// ServerType, SortType or Group changes the meaning of saved data.
			WriteInt((int)connectServerType);
			WriteLong(lastInfoSawDate);
			WriteBool(titleCallRandomized);
			WriteInt(notSeeStartupInfoTime);
			WriteInt((int)teamEditSortType);
			WriteInt(teamEditSortOrder);
			WriteInt(teamEditFilterTypes);
			WriteInt((int)teamEditGroupType);

			WriteBool(canPlayMovie);
			
			// dataAddFlags is saved in the middle of the record, not at its end, and Load reads it
			// at the same point.
			WriteInt(dataAddFlags);

			WriteInt(menuVoiceNo);
			
			WriteInt(numOfPlayMovieTapped);
			WriteBool(restoredDailyGacha);

			WriteInt(restoredDailyGachaCharacterID);

			// チェックサムを書込
			
			int checkSum = CalcCheckSum(100);
			
			// The checksum is encrypted with itself as the key. Load recomputes the sum and
			// decrypts the stored value with it, so the two match only when the recomputed sum
			// equals the one saved.
			WriteCheckSum(CryptSimple.EncryptInt(checkSum, checkSum, 5));

			// ファイルに保存
			bool result = File.Write(Constant.SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME, Encode(GetTempBuffer()));

			// The result is false when File.Write fails. Even then the in-memory values stay as
			// they are.
			return result;
		}

		// 文字列をテンポラリバッファに保存
		public void WriteString(string str)
		{
			// Strings are stored as an int byte count followed by their UTF-8 bytes. For example,
			// "ab" becomes the int 2 followed by two bytes.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
			int length = bytes.Length;
			WriteInt(length);
			WriteBytes(bytes,length);
		}

		// テンポラリバッファから文字列を復元
		public string ReadString()
		{
			// This reads the count prefix written by WriteString and then exactly that many bytes,
			// which keeps the cursor aligned for the next field.
			int length = ReadInt();

			byte[] bytes = ReadBytes(length);

			return System.Text.Encoding.UTF8.GetString(bytes);
		}

		// 保存データ読み出し
		public override bool Load()
		{
			// テンポラリバッファ初期化

			bool isError = false;

			// The main file is tried first. Any failure to find, read or buffer it sets isError
			// and falls through to the old file.
			if(File.Exists(Constant.SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME)) 
			{
				InitTempBufferCursor();

				// ファイルから読み込み

				byte[] bytes = File.Read(Constant.SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME);

				if(bytes == null)
				{
					isError = true;
				}
				else
				{
					// Main-file bytes are unscrambled in place before they are copied into the
					// buffer.
					if(CopyToTempBuffer(Decode(bytes)) == false)
					{
						isError = true;
					}
				}
			}
			else 
			{
				isError = true;
			}

			// 保存データが見つからなかった場合は、旧データからロードを試みる

			if(isError)
			{
				// When neither file exists, Init writes defaults and its Save result becomes
				// Load's result.
				if(File.Exists(Constant.OLD_SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME) == false)
				{
					// 旧データが見つからなければ、デファルト値で初期化する

					return Init();
				}

				// The old file's bytes go into the buffer exactly as read, with no Decode step,
				// unlike the main file.
				InitTempBufferCursor();

				// 旧データファイルから読み込み

				if( CopyToTempBuffer(File.Read(Constant.OLD_SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME)) == false )
				{
					// 旧データが壊れていたら、デファルト値で初期化する

					Init();
					// Defaults are now in memory and on disk, but false tells the caller that the
					// old data could not be used.
					return false;
				}
			}
			
			// テンポラリバッファから復元

			deviceID			= ReadString();
			// The read order must mirror Save exactly, because every value is taken from the next
			// position of the cursor.
			userCode			= ReadInt();
			push				= ReadBool();
			BGM					= ReadBool();
			SE					= ReadBool();
			bushimo				= ReadBool();
			lastPlayAreaID		= ReadInt();
			lastPlayStageID		= ReadInt();
			assetBundleVersion	= ReadInt();
			lastAssetBundleVersion	= ReadInt();
			numOfDownloadingFiles = ReadInt();
			numOfDownloadFiles = ReadInt();
			numOfDeleteFiles = ReadInt();
			BGMVolume			= ReadInt();
			SEVolume			= ReadInt();
			voiceVolume			= ReadInt();
			termsOfServiceAccepted	= ReadBool();
			dataMigrationConfirmed	= ReadBool();
			assetBundleDownloadTime = ReadLong();
			assetBundleSaveTime = ReadLong();
			assetBundleDownloadTotalSize = ReadLong();
			connectServerType	= (ServerType)ReadInt();
			lastInfoSawDate		= ReadLong();
			titleCallRandomized	= ReadBool();
			notSeeStartupInfoTime = ReadInt();
			teamEditSortType		= (SortType)ReadInt();
			teamEditSortOrder	= ReadInt();
			teamEditFilterTypes	= ReadInt();
			teamEditGroupType	= (Group)ReadInt();
			canPlayMovie		= ReadBool();
			dataAddFlags		= ReadInt();
			menuVoiceNo			= ReadInt();
			numOfPlayMovieTapped = ReadInt();
			restoredDailyGacha	= ReadBool();	
			restoredDailyGachaCharacterID = ReadInt();

			// isUpdate becomes true when any value is corrected here. A true value makes Load save
			// once the checksum passes.
			bool isUpdate = false;

			// データ追従(※新規バージョンのデータ追従をする際は下記に追加)

			// 1.4.3で追加されたデータならば初期化する
			if (!CheckDataFlag(GAME_VERSION_10403))
			{
				// A missing flag means the file predates these fields, so their values are reset
				// to defaults. For example, a file whose flags are 1 skips this block and runs the
				// 10408 and 10410 blocks.
				AddDataFlag(GAME_VERSION_10403);
				menuVoiceNo = -1;
				isUpdate = true;
				restoredDailyGachaCharacterID = -1;
			}

			// 1.4.8で追加されたデータならば初期化する
			if (!CheckDataFlag(GAME_VERSION_10408))
			{
				// Both 1.4.8 fields, plus the 1.4.10 character ID, are reset when bit 2 is absent.
				AddDataFlag(GAME_VERSION_10408);
				numOfPlayMovieTapped = 0;
				restoredDailyGacha = false;
				isUpdate = true;
				restoredDailyGachaCharacterID = -1;
			}

			// 1.4.10で追加されたデータならば初期化する
			if (!CheckDataFlag(GAME_VERSION_10410))
			{
				// Reaching this block with bit 4 clear also resets restoredDailyGacha, even if an
				// earlier block already did.
				AddDataFlag(GAME_VERSION_10410);
				restoredDailyGacha = false;
				isUpdate = true;
				restoredDailyGachaCharacterID = -1;
			}

			// The rule kept here: a character ID other than -1 is allowed only while
			// restoredDailyGacha is true; otherwise the ID is cleared.
			if (restoredDailyGacha == false
				&& restoredDailyGachaCharacterID != -1)
			{
				restoredDailyGachaCharacterID = -1;
				isUpdate = true;
			}

			// After the upgrade checks the flags are forced to 7, whatever the file held.
			dataAddFlags = 0;
			AddDataFlag(GAME_VERSION_10403);
			AddDataFlag(GAME_VERSION_10408);
			AddDataFlag(GAME_VERSION_10410);

			// チェックサム検査

			int checkSum = CalcCheckSum(100);

			// On a mismatch Load returns false without saving. The fields already hold the values
			// just read and upgraded.
			if(checkSum != CryptSimple.DecryptInt(ReadCheckSum(), checkSum, 5))
			{
				return false;
			}

			// データ追従でフラグを更新したらセーブする
			if (isUpdate)
			{
				// The re-save writes the corrected values and flags back to the file. Its result
				// does not affect Load's return value.
				Save();
			}
			
			return true;
		}
		
		// 保存データ削除
		public override bool Delete()
		{
			// Both the old and the main file are removed if present. The result comes from the
			// last delete attempted and is false when neither file exists.
			bool result = false;

			// 旧データが残っていたら削除しておく
			if (File.Exists(Constant.OLD_SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME))
			{
				result = File.Delete(Constant.OLD_SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME);
			}

			if (File.Exists(Constant.SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME))
			{
				result = File.Delete(Constant.SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME);
			}
			
			return result;
		}
		
		// エンコード
		public byte[] Encode(byte[] bytes)
		{
			int len = bytes.Length;

			for(int i = 0;i < len;i++)
			{
				// Each byte is rotated left by 3 bits and then XORed with 170. For example, 0x01
				// rotates to 0x08, and 0x08 ^ 170 = 162.
				int num = (int)(bytes[i] & byte.MaxValue);
				
				int left = num << 3;
				int right = num >> 5;
				
				num = (left & byte.MaxValue) |(right & byte.MaxValue);
				num ^= 170;
				
				bytes[i] = (byte)num;
			}
			 // The array passed in is modified in place, and that same array is returned.
			 return bytes;
		}

		// デコード
		public byte[] Decode(byte[] bytes)
		{
			int len = bytes.Length;
			
			for(int i = 0;i < len;i++)
			{
				int num = (int)(bytes[i] & byte.MaxValue);
				
				// Decode undoes Encode in reverse order: XOR first, then a rotate right by 3,
				// written as left 5 | right 3. For example, 162 ^ 170 = 8, and 8 rotated right by
				// 3 gives back 0x01.
				num ^= 170;
				
				int left = num << 5;
				int right = num >> 3;
				
				bytes[i] = (byte)((left & byte.MaxValue) | (right & byte.MaxValue));
			}
			// As in Encode, the caller's array is overwritten rather than a new one being
			// returned.
			return bytes;
		}

//----

		// デバイスID
		public string deviceID
		{
			// Every property reads and writes through its Crypt wrapper, so the plain value exists
			// only while a get or set runs.
			get {return f_deviceID.value;}
			set {f_deviceID.value = value;}
		}

		// ユーザーコード
		public int userCode
		{
			get {return f_userCode.value;}
			set {f_userCode.value = value;}
		}

		// プッシュ通知設定
		public bool push
		{
			get {return f_push.value;}
			set {f_push.value = value;}
		}

		// BGMの再生設定
		public bool BGM
		{
			get {return f_BGM.value;}
			set {f_BGM.value = value;}
		}

		// SEの再生設定
		public bool SE
		{
			get {return f_SE.value;}
			set {f_SE.value = value;}
		}

		// 武下モード
		public bool bushimo
		{
			get {return f_bushimo.value;}
			set {f_bushimo.value = value;}
		}

		// 最後にプレイしたエリアID
		public int lastPlayAreaID
		{
			get {return f_lastPlayAreaID.value;}
			set {f_lastPlayAreaID.value = value;}
		}

		// 最後にプレイしたステージID
		public int lastPlayStageID
		{
			get {return f_lastPlayStageID.value;}
			set {f_lastPlayStageID.value = value;}
		}

		// アセットバンドルのバージョン
		public int assetBundleVersion
		{
			get {return f_assetBundleVersion.value;}
			set {f_assetBundleVersion.value = value;}
		}
		
		// ダウンロードを実行するバージョン(メンテ機能)
		public int lastAssetBundleVersion
		{
			get {return f_lastAssetBundleVersion.value;}
			set {f_lastAssetBundleVersion.value = value;}
		}

		// ダウンロード中に出力されたバンドル数
		public int numOfDownloadingFiles
		{
			get {return f_numOfDownloadingFiles.value;}
			set {f_numOfDownloadingFiles.value = value;}
		}

		// ダウンロードしたバンドル数
		public int numOfDownloadFiles
		{
			get {return f_numOfDownloadFiles.value;}
			set {f_numOfDownloadFiles.value = value;}
		}

		// 削除したバンドル数
		public int numOfDeleteFiles
		{
			get {return f_numOfDeleteFiles.value;}
			set {f_numOfDeleteFiles.value = value;}
		}

		// BGMのボリューム設定
		public int BGMVolume
		{
			get {return f_BGMVolume.value;}
			set {f_BGMVolume.value = value;}
		}

		// SEのボリューム設定
		public int SEVolume
		{
			get {return f_SEVolume.value;}
			set {f_SEVolume.value = value;}
		}

		// ボイスのボリューム設定
		public int voiceVolume
		{
			get {return f_voiceVolume.value;}
			set {f_voiceVolume.value = value;}
		}

		// サービス利用規約受諾済み
		public bool termsOfServiceAccepted 	
		{
			get {return f_termsOfServiceAccepted.value;}
			set {f_termsOfServiceAccepted.value = value;}
		}

		// データ引き継ぎ向けメール送信済み
		public bool dataMigrationConfirmed 	
		{
			get {return f_dataMigrationConfirmed.value;}
			set {f_dataMigrationConfirmed.value = value;}
		}

		// アセットローダーダウンロード開始時刻
		public long assetBundleDownloadTime 
		{
			get {return f_assetBundleDownloadTime.value;}
			set {f_assetBundleDownloadTime.value = value;}
		}

		// アセットローダーダウンロード完了時刻
		public long assetBundleSaveTime
		{
			get {return f_assetBundleSaveTime.value;}
			set {f_assetBundleSaveTime.value = value;}
		}

		// アセットローダーダウンロード総サイズ
		public long assetBundleDownloadTotalSize 
		{
			get {return f_assetBundleDownloadTotalSize.value;}
			set {f_assetBundleDownloadTotalSize.value = value;}
		}

		// 選択中サーバー
		public ServerType connectServerType
		{
			// The enum is held as an int in the wrapper and cast back on each get.
			get {return (ServerType)f_connectServerType.value;}
			set {f_connectServerType.value = (int)value;}
		}

		// 最後に緊急メンテの告知を閲覧した日時
		public long lastInfoSawDate		
		{
			get {return f_lastInfoSawDate.value;}
			set {f_lastInfoSawDate.value = value;}
		}

		// ガチャをシャフルで引いたかどうか
		public bool titleCallRandomized 
		{
			get {return f_titleCallRandomized.value;}
			set {f_titleCallRandomized.value = value;}
		}

		// ゲーム起動時のご案内を見ない
		public int notSeeStartupInfoTime 
		{
			get {return f_notSeeStartupInfoTime.value;}
			set {f_notSeeStartupInfoTime.value = value;}
		}
		
		/// <summary>
		/// The sort type is stored as an int and restored by cast, so Init's default of
		/// SortType.GetOrder survives a save and reload only as its numeric value.
		/// </summary>
		public TeamEdit.SortType teamEditSortType
		{
			get {return (TeamEdit.SortType)f_teamEditSortType.value;}
			set {f_teamEditSortType.value = (int)value;}
		}

		public int teamEditSortOrder
		{
			get {return f_teamEditSortOrder.value;}
			set {f_teamEditSortOrder.value = value;}
		}

		public int teamEditFilterTypes
		{
			get {return f_teamEditFilterTypes.value;}
			set {f_teamEditFilterTypes.value = value;}
		}

		public Define.Group teamEditGroupType
		{
			get {return (Define.Group)f_teamEditGroupType.value;}
			set {f_teamEditGroupType.value = (int)value;}
		}

		public bool canPlayMovie
		{
			get {return f_canPlayMovie.value;}
			set {f_canPlayMovie.value = value;}
		}

		/// <summary>
		/// This property is private: only the version-flag helpers and Save/Load touch the flag
		/// bits.
		/// </summary>
		private int dataAddFlags
		{
			get {return f_dataAddFlags.value;}
			set {f_dataAddFlags.value = value;}
		}

		// ver1.4.3で使用
		public int menuVoiceNo
		{
			get { return f_menuVoiceNo.value; }
			set { f_menuVoiceNo.value = value; }
		}

		// ver1.4.8で使用
		public int numOfPlayMovieTapped
		{
			get { return f_numOfPlayMovieTapped.value; }
			set { f_numOfPlayMovieTapped.value = value; }
		}

		// ver1.4.10で使用
		public bool restoredDailyGacha
		{
			get { return f_restoredDailyGacha.value; }
			set { f_restoredDailyGacha.value = value; }
		}

		// ver1.4.10で使用
		public int restoredDailyGachaCharacterID
		{
			get { return f_restoredDailyGachaCharacterID.value; }
			set { f_restoredDailyGachaCharacterID.value = value; }
		}

		// --------

		// データ追従のフラグをバージョンごとに追加
		private void AddDataFlag(int version)
		{
			// The version is masked to 0–31 and its bit is set. For example, version 2 ORs in 4,
			// so flags of 3 become 7.
			dataAddFlags |= 1 << (version & 31);
		}
		
		// データ追従のフラグを削除
		private void RemoveDataFlag(int version)
		{
			// This clears the same bit that AddDataFlag sets for the given version.
			dataAddFlags &= ~(1 << (version & 31));
		}
		
		// データ追従を行ったかのチェック
		private bool CheckDataFlag(int version)
		{
			// No mask is applied here, but C# already masks an int shift count to its low 5 bits,
			// so this tests the same bit that AddDataFlag sets.
			return (dataAddFlags & (1 << version)) != 0;
		}
	}
}
