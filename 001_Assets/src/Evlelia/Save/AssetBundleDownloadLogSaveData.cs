/*
 * Keeps a single-instance component with a list of file name and hash-code pairs, and saves it as
 * a binary file in the document directory. AddFileInfo, DeleteFileInfo and DeleteFileInfoAll
 * change only the in-memory list until Save runs. Load reads the file back in the order Save wrote
 * it. A missing file or an unusable buffer is replaced with an empty save through Init.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Evlelia
{
	public class AssetBundleDownloadLogSaveData : SaveData
	{
		// テンポラリバッファサイズ
		private const int TEMP_BUFFER_SIZE = 1024 * 1024 * 1;
		
		// 保存ファイル名
		private const string SAVE_DATA_FILE_NAME = "GoldAolnWod.bin";

		public class FileInfo
		{
			private CryptString			f_name			= new CryptString();	//!< ファイル名
			private CryptString			f_hashCode		= new CryptString();	//!< ハッシュコード
			
			/// <summary>
			/// ファイル名
			/// </summary>
			public string name { get{ return f_name.value; } set{ f_name.value = value; } }
			
			/// <summary>
			/// ハッシュコード
			/// </summary>
			public string hashCode { get{ return f_hashCode.value; } set{ f_hashCode.value = value; } }
		}
		protected List<FileInfo> f_fileInfos = new List<FileInfo>();

		// インスタンスが生成されたかどうか
		private static AssetBundleDownloadLogSaveData f_instance = null;

		// コンストラクタ
		private AssetBundleDownloadLogSaveData() : base()
		{
			// Save and Load stage all data in this temp buffer of 1024 * 1024 bytes.
			SetTempBufferSize(TEMP_BUFFER_SIZE);
		}

		/// <summary>
		/// インスタンス生成
		/// </summary>
		/// <returns>The instance.</returns>
		public static AssetBundleDownloadLogSaveData CreateInstance()
		{
			// Later calls return the same component; a new one is built only after DestroyInstance
			// clears the reference.
			if ( f_instance == null )
			{
				// Singletonなので、一つだけ生成可能
				f_instance = new UnityEngine.GameObject( "AssetBundleDownloadLogSaveData" ).AddComponent( typeof( AssetBundleDownloadLogSaveData ) ) as AssetBundleDownloadLogSaveData;
			}

			return f_instance;
		}

		/// <summary>
		/// インスタンス破棄
		/// </summary>
		public static void DestroyInstance()
		{
			if ( f_instance != null ) 
			{
				UnityEngine.Object.Destroy( f_instance );
				f_instance = null;
			}
		}

		/// <summary>
		/// 初期化時に呼ばれる
		/// </summary>
		public override void OnAwake()
		{
			SetName( "AssetBundleDownloadLogSaveData" );
		}
		
		/// <summary>
		/// セーブデータを初期化する
		/// </summary>
		public override bool Init()
		{
			f_fileInfos.Clear();
			return Save();
		}
		
		/// <summary>
		/// セーブデータを保存する
		/// </summary>
		public override bool Save()
		{
			InitTempBufferCursor();

			// Record layout: an int count, then name and hashCode for each entry through
			// WriteString; Load reads in exactly this order, so both must change together.
			int fileInfosLen = f_fileInfos.Count;
			WriteInt( fileInfosLen );
			foreach ( FileInfo f in f_fileInfos )
			{
				WriteString( f.name );
				WriteString( f.hashCode );
			}
			
			// Computed after the entries and stored through EncryptInt with the checksum as its
			// own key. Load recomputes it at the same point and compares against DecryptInt with
			// the same arguments, so 100 and 5 must match on both sides.
			int checkSum = CalcCheckSum( 100 );
			WriteCheckSum( CryptSimple.EncryptInt( checkSum, checkSum, 5 ) );
			
			return File.Write( SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME, GetTempBuffer() );
		}
		
		/// <summary>
		/// セーブデータをロードする
		/// </summary>
		public override bool Load()
		{
			// With no file yet, Init writes an empty save so that the read below finds one.
			if ( !File.Exists( SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME ) )
			{
				Init();
			}

			InitTempBufferCursor();
			
			if ( !SetTempBuffer( File.Read( SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME ) ) )
			{
				// An unusable buffer resets the save to empty and reports failure.
				Init();
				return false;
			}

			int fileInfosLen = ReadInt();
			for (int i = 0; i < fileInfosLen; i ++ )
			{
				FileInfo f = new FileInfo();
				
				f.name		= ReadString();
				f.hashCode	= ReadString();
				
				f_fileInfos.Add( f );
			}
			
			int checkSum = CalcCheckSum( 100 );
			if ( checkSum != CryptSimple.DecryptInt( ReadCheckSum(), checkSum, 5 ) )
			{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// セーブデータを削除する
		/// </summary>
		public override bool Delete()
		{
			if ( File.Exists( SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME ) )
			{
				return File.Delete( SAVE_DATA_FILE_NAME, File.DOCUMENT_DIRECTORY_NAME );
			}
			
			return true;
		}
		
		/// <summary>
		/// 文字列を書き込む
		/// </summary>
		/// <param name="str">文字列</param>
		public void WriteString( string str )
		{
			// A null string is written as empty, so it reads back as "" rather than null.
			if ( str == null ) str = string.Empty;
			
			// The prefix is the UTF-8 byte count, not the character count: "é" is written as
			// length 2 followed by its two bytes.
			byte[] strByte	= UTF8Encoding.UTF8.GetBytes( str );
			int strLen		= strByte.Length;
			WriteInt( strLen );
			WriteBytes( strByte, strLen );
		}
		
		/// <summary>
		/// 文字列を読み込む
		/// </summary>
		/// <returns>文字列</returns>
		public string ReadString()
		{
			int len		= ReadInt();
			byte[] dst	= ReadBytes( len );
			
			return( UTF8Encoding.UTF8.GetString( dst ) );
		}
		
		/// <summary>
		/// FileInfoを追加する
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <param name="hashCode">ハッシュコード</param>
		public void AddFileInfo( string fileName, string hashCode )
		{
			// Updates the first entry with this name or appends a new one, so repeated calls never
			// add a second entry for a name.
			FileInfo fileInfo = f_fileInfos.Find( ( FileInfo f ) => { return f.name == fileName; } );
			if ( fileInfo == null )
			{
				fileInfo = new FileInfo();
				fileInfo.name = fileName;
				f_fileInfos.Add( fileInfo );
			}
			
			fileInfo.hashCode = hashCode;
		}
		
		/// <summary>
		/// 一致するFileInfoを削除する
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		public void DeleteFileInfo( string fileName )
		{
			// Removes every entry with a matching name; an unknown name changes nothing.
			f_fileInfos.RemoveAll( ( FileInfo f ) => { return f.name == fileName; } );
		}

		/// <summary>
		/// FileInfoを全部削除する
		/// </summary>
		public void DeleteFileInfoAll()
		{
			f_fileInfos.Clear();
		}
		
		/// <summary>
		/// FileInfoのリストを取得する
		/// </summary>
		/// <returns>FileInfoのリスト</returns>
		public List<FileInfo> GetFileInfos()
		{
			// Returns the live list, so changes the caller makes alter what Save writes.
			return f_fileInfos;
		}
	}
}
