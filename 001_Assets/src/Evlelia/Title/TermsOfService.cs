namespace Evlelia
{
	///<summary>
	///(ja)利用規約：規約の文章を「はい／いいえ」のダイアログで出し、同意（終了コード 0）か不同意（1）で終わる
	///</summary>
	public class TermsOfService : Task
	{
		public const int EXIT_CODE_AGREE = 0;		// (ja)同意した
		public const int EXIT_CODE_DISAGREE = 1;	// (ja)同意しなかった（「いいえ」、閉じた）
		private const string TEXT_ID_TERMS = "230050";	// (ja)規約の文章（システムテキスト）
		private const int PHASE_OPEN = 0;
		private const int PHASE_WAIT = 1;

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
				f_yesNoDialog = AddTask(typeof(YesNoDialog)) as YesNoDialog;
				f_yesNoDialog.InitParam(Data.GetSystemText(TEXT_ID_TERMS));
				SetPhase(PHASE_WAIT);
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
