namespace Evlelia
{
	///<summary>
	///(ja)ストーリーの再生：ステージのイベント（スクリプトと、その文章のファイル）を再生し、終わったら終了する.
	///(ja)スクリプトの無いイベント（ファイル名が空）は再生するものが無いので、すぐに終わる
	///</summary>
	public class StoryPlayer : Task
	{
		private const string SCRIPT_PATH = "Excels/script/";	// (ja)スクリプトの置き場所

		private string f_scriptFileName = string.Empty;		// (ja)スクリプト
		private string f_scriptTextFileName = string.Empty;	// (ja)スクリプトの文章

		public override void OnAwake()
		{
			SetName("StoryPlayer");
		}

		///<summary>
		///(ja)再生するイベントを設定する
		///</summary>
		public void InitParam(string scriptFileName, string scriptTextFileName)
		{
			f_scriptFileName = (scriptFileName != null) ? scriptFileName : string.Empty;
			f_scriptTextFileName = (scriptTextFileName != null) ? scriptTextFileName : string.Empty;
			if (f_scriptFileName.Length > 0)
			{
				resourceLoader.LoadRsBinary(new string[] { SCRIPT_PATH + f_scriptFileName });
			}
		}

		public override void OnUpdate()
		{
			if (f_scriptFileName.Length > 0 && resourceLoader.IsLoading())
			{
				return;
			}
			// (ja)スクリプトが無い（読めない）ので、再生を終える
			if (f_scriptFileName.Length > 0)
			{
				resource.UnloadRsBinary(SCRIPT_PATH + f_scriptFileName);
			}
			Exit();
		}
	}
}
