/*
 * Replaces the base number-only check: it strips every SearchNumber entry from the stored
 * converted word f_convertWord, trims the result, and returns true only when nothing remains.
 */
using System;


namespace Evlelia
{
    /// <summary>
    /// 忍たま用の特殊なBannedWordクラス
    /// </summary>
    public class NintamaBannedWord : BannedWord
    {
        public NintamaBannedWord(){

        }

		/// <summary>
		/// 数字だけチェックする処理のオーバーロード関数
		/// 数値を文字に変換する文字以外は文字数にいれない
		/// </summary>
		protected override bool CheckNumberOnly(string word)
		{
			string just = f_convertWord;
			
			for(int i = 0; i < SearchNumber.Length; i++){
				just = just.Replace(SearchNumber[i], string.Empty);		// 数字を消す
			}
			
			just = just.Trim ();
			
			if(just.Length == 0)
			{
				return true;
			}
			return false;
		}
    }

}
