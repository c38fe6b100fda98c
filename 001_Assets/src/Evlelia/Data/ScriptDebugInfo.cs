/*
 * Holds one script debug entry: a number, a display name and the names of two XML files,
 * script.xml and script-text.xml. All four are stored as given; nothing here opens or checks the
 * files.
 */
namespace Evlelia {
	// スクリプトデバッグ情報
	public class ScriptDebugInfo {
		/// <summary>
		/// Uses no rather than ID as its key property, and it starts from default(CryptInt) like
		/// the rest.
		/// </summary>
		CryptInt		f_no						= default(CryptInt);				// 番号
		CryptString		f_name						= default(CryptString);				// 名称
		CryptString		f_scriptFileName			= default(CryptString);				// script.xml ファイル名
		CryptString		f_scriptTextFileName		= default(CryptString);				// script-text.xml ファイル名

//--------------------------------------------------------------------------------
		/// <summary>番号</summary>
		public int no {
			get { return f_no.value; }
			set { f_no.value = value; }
		}
		/// <summary>名称</summary>
		public string name {
			get { return f_name.value; }
			set { f_name.value = value; }
		}
		/// <summary>script.xml ファイル名</summary>
		public string scriptFileName {
			get { return f_scriptFileName.value; }
			set { f_scriptFileName.value = value; }
		}
		/// <summary>script-text.xml ファイル名</summary>
		public string scriptTextFileName {
			get { return f_scriptTextFileName.value; }
			set { f_scriptTextFileName.value = value; }
		}
	}
}
