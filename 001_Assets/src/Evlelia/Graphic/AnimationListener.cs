/*
 * Tracks whether an animator's animation is still running and holds an int passed by an animation
 * event. A run starts with OnAnimationStart and ends on the end event. It also ends in
 * OnLateUpdate once the animator, having entered a layer-0 state, finishes a non-looping state or
 * reports a zero state hash.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)アニメーションのリスナー：アニメーションのイベント（終了・パラメータ）を受け取る。
	///(ja)終了のイベントが無くても、始めた後でステートに入ったアニメーターが、ループしないステートを最後まで進めるか
	///(ja)ステートから出れば終了とする
	///</summary>
	public class AnimationListener : Object
	{
		private Animator f_animator;		// (ja)同じ GameObject のアニメーター
		private bool f_playing;				// (ja)再生中
		private bool f_stateEntered;		// (ja)始めた後でアニメーターがステートに入ったか
		private int f_receiveParam = -1;	// (ja)イベントで受け取ったパラメータ（無ければ -1）

		public override void OnAwake()
		{
			f_animator = GetComponent<Animator>();
		}

		public override void OnLateUpdate()
		{
			// No check runs while the animator is disabled, so a pause never ends the run. Looping
			// states end only by event or by hash 0.
			if (f_playing && f_animator != null && f_animator.enabled)
			{
				AnimatorStateInfo stateInfo = f_animator.GetCurrentAnimatorStateInfo(0);
				if (stateInfo.nameHash != 0 && !f_stateEntered)
				{
					f_stateEntered = true;
				}
				if (f_stateEntered && (stateInfo.nameHash == 0 || (!stateInfo.loop && stateInfo.normalizedTime >= 1.0f)))
				{
					f_playing = false;
				}
			}
		}

		///<summary>
		///(ja)アニメーションを始める時に呼ぶ：再生中にする
		///</summary>
		public void OnAnimationStart()
		{
			f_playing = true;
			f_stateEntered = false;
		}

		///<summary>
		///(ja)アニメーションのイベント：終了
		///</summary>
		public void OnAnimationEnd()
		{
			f_playing = false;
		}

		///<summary>
		///(ja)アニメーションのイベント：パラメータを受け取る
		///</summary>
		public void OnReceiveParam(int param)
		{
			f_receiveParam = param;
		}

		public bool IsPlaying()
		{
			return f_playing;
		}

		public int GetReceiveParam()
		{
			return f_receiveParam;
		}

		public void InitReceiveParam()
		{
			f_receiveParam = -1;
		}
	}
}
