/*
 * Runs the terms step as a phase machine that advances at most one phase per update. It opens the
 * terms web view, lays a yes/no dialog over it, and waits for an answer. It then closes the page
 * and, once the page has exited, exits with agree or disagree taken from the dialog's exit code.
 */
namespace Evlelia
{
	///<summary>
	///(ja)利用規約：規約の Web ページ（NintamaWebView の利用規約）を見せ、続けて同意するかを「はい／いいえ」で聞き、同意（終了コード 0）か不同意（1）で終わる（答えたら Web ページを閉じる）
	///</summary>
	public class TermsOfService : Task
	{
		public const int EXIT_CODE_AGREE = 0;		// (ja)同意した
		public const int EXIT_CODE_DISAGREE = 1;	// (ja)同意しなかった（「いいえ」、閉じた）
		private const string TEXT_ID_AGREE = "230010";	// (ja)同意の確認（システムテキスト）
		private const int PHASE_OPEN = 0;
		private const int PHASE_VIEW = 1;
		private const int PHASE_WAIT = 2;
		private const int PHASE_CLOSE = 3;

		private NintamaWebView f_webView;	// (ja)規約のページ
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
				// The dialog is added one update after the web view, so both stay open together
				// while the terms are read.
				f_yesNoDialog = AddTask(typeof(YesNoDialog)) as YesNoDialog;
				f_yesNoDialog.InitParam(Data.GetSystemText(TEXT_ID_AGREE));
				SetPhase(PHASE_WAIT);
				break;
			case PHASE_WAIT:
				if (f_yesNoDialog.IsExited())
				{
					// (ja)答えたら規約のページも閉じる（閉じるボタンと同じ）
					f_webView.Close();
					SetPhase(PHASE_CLOSE);
				}
				break;
			case PHASE_CLOSE:
				// The task waits for the page to finish closing before it exits. Any dialog exit
				// code other than YES yields EXIT_CODE_DISAGREE.
				if (f_webView.IsExited())
				{
					Exit((f_yesNoDialog.GetExitCode() == YesNoDialog.EXIT_CODE_YES) ? EXIT_CODE_AGREE : EXIT_CODE_DISAGREE);
				}
				break;
			}
		}
	}
}
