namespace Evlelia
{
	///<summary>
	///(ja)利用規約：規約の Web ページ（NintamaWebView の利用規約）を見せ、閉じたら同意するかを「はい／いいえ」で聞き、同意（終了コード 0）か不同意（1）で終わる
	///</summary>
	public class TermsOfService : Task
	{
		public const int EXIT_CODE_AGREE = 0;		// (ja)同意した
		public const int EXIT_CODE_DISAGREE = 1;	// (ja)同意しなかった（「いいえ」、閉じた）
		private const string TEXT_ID_AGREE = "230010";	// (ja)同意の確認（システムテキスト）
		private const int PHASE_OPEN = 0;
		private const int PHASE_VIEW = 1;
		private const int PHASE_WAIT = 2;

		private NintamaWebView f_webView;
		private YesNoDialog f_yesNoDialog;

		public override void OnAwake()
		{
			base.OnAwake();
			SetName("TermsOfService");
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (IsExited())
			{
				return;
			}
			switch (GetPhase())
			{
			case PHASE_OPEN:
				f_webView = AddTask(typeof(NintamaWebView)) as NintamaWebView;
				f_webView.InitParam(NintamaWebView.TYPE_TERMS_OF_SERVICE);
				SetPhase(PHASE_VIEW);
				break;
			case PHASE_VIEW:
				if (f_webView.IsExited())
				{
					f_yesNoDialog = AddTask(typeof(YesNoDialog)) as YesNoDialog;
					f_yesNoDialog.InitParam(Data.GetSystemText(TEXT_ID_AGREE));
					SetPhase(PHASE_WAIT);
				}
				break;
			case PHASE_WAIT:
				if (f_yesNoDialog.IsExited())
				{
					Exit((f_yesNoDialog.GetExitCode() == YesNoDialog.EXIT_CODE_YES) ? EXIT_CODE_AGREE : EXIT_CODE_DISAGREE);
				}
				break;
			}
		}
	}
}
