/*
 * Receives NGUI-style button messages and keeps flags for a menu to poll. f_pressed lasts while
 * the button is held, while the other flags are cleared in OnLateUpdate. Each accepted event plays
 * its sound and the matching animation from the ButtonAnimationController, and a click also calls
 * the decided callback. The owner must call UpdateListener every frame for press-and-hold repeats
 * to count. Events are ignored while the listener is disabled, the component is disabled or the
 * object is inactive.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)ボタンのリスナー：NGUI のイベント（押す・離す・クリック…）を受けてボタンの状態を記録する。
	///(ja)1フレームだけの状態（決定・押下・離した・ダブルクリック・リピート）はイベントの後の最初の LateUpdate まで残る
	///</summary>
	public class UIButtonListener : Object
	{
		///<summary>(ja)決定された時の処理</summary>
		public delegate void ProcessCallback(GameObject buttonObject);

		/// <summary>
		/// This switch is separate from the component's enabled flag, and IsAcceptable needs both.
		/// </summary>
		private bool f_enabled = true;				// (ja)イベントを受け付けるか
		private bool f_clicked;						// (ja)決定された
		private bool f_downed;						// (ja)押し下げられた
		private bool f_pressed;						// (ja)押されている
		private bool f_released;					// (ja)離された
		private bool f_doubleClicked;				// (ja)ダブルクリックされた
		private bool f_repeated;					// (ja)押し続けてリピートした
		private int f_pressedTime;					// (ja)押されている時間（フレーム）

		private string f_clickedSound;				// (ja)決定の効果音
		private string f_pressedSound;				// (ja)押した時の効果音
		private string f_releasedSound;				// (ja)離した時の効果音
		private string f_doubleClickedSound;		// (ja)ダブルクリックの効果音
		private string f_repeatedSound;				// (ja)リピートの効果音

		private ProcessCallback f_decidedCallback;	// (ja)決定された時の処理
		private Animator f_animator;				// (ja)ボタンのアニメーター
		private ButtonAnimationController f_animationController;	// (ja)ボタンのアニメーション制御

		public override void OnAwake()
		{
			// Default sounds come from the system config; the setters below override them, and an
			// empty or null name means no sound.
			if (systemConfig != null && systemConfig.buttonSeDefaultFileName != null)
			{
				f_clickedSound = systemConfig.buttonSeDefaultFileName.decided;
				f_pressedSound = systemConfig.buttonSeDefaultFileName.pressed;
				f_releasedSound = systemConfig.buttonSeDefaultFileName.released;
				f_doubleClickedSound = systemConfig.buttonSeDefaultFileName.doubleClicked;
				f_repeatedSound = systemConfig.buttonSeDefaultFileName.repeated;
			}
		}

		public override void OnLateUpdate()
		{
			ClearFrameStatus();
		}

		///<summary>
		///(ja)持ち主が毎フレーム呼ぶ：押し続けている間のリピートを数える
		///</summary>
		public void UpdateListener()
		{
			// Not being held, or being disabled, keeps the hold time at zero.
			if (!f_pressed || !f_enabled)
			{
				f_pressedTime = 0;
				return;
			}
			f_pressedTime++;
			int repeatFrame = GetRepeatFrame();
			// A repeat fires every repeatFrame frames of holding: with 10 it fires on the 10th,
			// 20th and 30th frames. A value of 0 or less turns repeat off.
			if (repeatFrame > 0 && f_pressedTime % repeatFrame == 0)
			{
				f_repeated = true;
				PlaySound(f_repeatedSound);
			}
		}

		private int GetRepeatFrame()
		{
			// The value is 0 when there is no config, which turns repeat off.
			return (systemConfig != null) ? systemConfig.buttonRepeatFrame : 0;
		}

		#region NGUI のイベント

		public void OnPress()
		{
			if (!IsAcceptable())
			{
				return;
			}
			f_pressed = true;
			f_downed = true;
			// The hold time is reset so the first repeat comes a full interval after the press.
			f_pressedTime = 0;
			PlaySound(f_pressedSound);
			PlayAnimation(ButtonAnimationController.AnimationTrigger.Pressed);
		}

		public void OnRelease()
		{
			// A release with no recorded press is ignored, so no stray released flag appears.
			if (!f_pressed)
			{
				return;
			}
			// The held state is cleared even when events are not accepted, so a button hidden
			// mid-press does not stay pressed.
			f_pressed = false;
			f_pressedTime = 0;
			if (!IsAcceptable())
			{
				return;
			}
			f_released = true;
			PlaySound(f_releasedSound);
			PlayAnimation(ButtonAnimationController.AnimationTrigger.Released);
		}

		public void OnClick()
		{
			if (!IsAcceptable())
			{
				return;
			}
			f_clicked = true;
			PlaySound(f_clickedSound);
			PlayAnimation(ButtonAnimationController.AnimationTrigger.Decided);
			// The callback runs after the flag, sound and animation, and receives this object's
			// GameObject.
			if (f_decidedCallback != null)
			{
				f_decidedCallback(gameObject);
			}
		}

		public void OnDoubleClick()
		{
			if (!IsAcceptable())
			{
				return;
			}
			f_doubleClicked = true;
			PlaySound(f_doubleClickedSound);
			PlayAnimation(ButtonAnimationController.AnimationTrigger.DoubleClicked);
		}

		public void OnSelect()
		{
		}

		public void OnDeselect()
		{
		}

		public void OnDragStart()
		{
		}

		public void OnDragEnd()
		{
		}

		public void OnDragOver()
		{
		}

		public void OnDragOut()
		{
		}

		public void OnDrag()
		{
		}

		///<summary>(ja)押した（拡張イベント：押したのと同じ）</summary>
		public void OnPressEx()
		{
			// Skipped while already held, so the press sound is not replayed and the hold time is
			// not reset.
			if (!f_pressed)
			{
				OnPress();
			}
		}

		///<summary>(ja)離した（拡張イベント：離したのと同じ）</summary>
		public void OnReleaseEx()
		{
			// OnRelease itself ignores a release that has no press.
			OnRelease();
		}

		///<summary>(ja)クリック（拡張イベント：このフレームで決定済みでなければクリック）</summary>
		public void OnClickEx()
		{
			// Only one click counts per frame, since f_clicked stays set until the late update.
			if (!f_clicked)
			{
				OnClick();
			}
		}

		#endregion

		#region 状態

		public bool IsClicked()
		{
			return f_clicked;
		}

		public bool IsDowned()
		{
			return f_downed;
		}

		public bool IsPressed()
		{
			return f_pressed;
		}

		public bool IsReleased()
		{
			return f_released;
		}

		///<summary>
		///(ja)決定せずに離した
		///</summary>
		public bool IsCanceled()
		{
			// This relies on the release and the click landing in the same frame, before
			// OnLateUpdate clears them.
			return f_released && !f_clicked;
		}

		public bool IsDoubleClicked()
		{
			return f_doubleClicked;
		}

		public bool IsRepeated()
		{
			return f_repeated;
		}

		///<summary>
		///(ja)状態を決める（決定・押下などを起きたことにする、Normal なら何も無かったことにする）
		///</summary>
		public void SetStatus(MenuSprite.ButtonStatus buttonStatus)
		{
			// Only flags are set here, with no sound, animation or callback. Except for Normal and
			// Invalided, these add to the current flags rather than replacing them.
			switch (buttonStatus)
			{
			case MenuSprite.ButtonStatus.Normal:
				Reset();
				return;
			case MenuSprite.ButtonStatus.Decided:
				f_clicked = true;
				break;
			case MenuSprite.ButtonStatus.Downed:
				f_downed = true;
				f_pressed = true;
				break;
			case MenuSprite.ButtonStatus.Touched:
				f_pressed = true;
				break;
			case MenuSprite.ButtonStatus.DoubleClicked:
				f_doubleClicked = true;
				break;
			case MenuSprite.ButtonStatus.Canceled:
				// Canceled sets only released, so IsCanceled reads true unless clicked is also
				// set.
				f_released = true;
				break;
			case MenuSprite.ButtonStatus.Repeated:
				f_repeated = true;
				break;
			case MenuSprite.ButtonStatus.Invalided:
				Reset();
				return;
			}
		}

		///<summary>
		///(ja)状態をすべて消す
		///</summary>
		public void Reset()
		{
			// Unlike the per-frame clear, this also drops the held state and the hold time.
			ClearFrameStatus();
			f_pressed = false;
			f_pressedTime = 0;
		}

		private void ClearFrameStatus()
		{
			f_clicked = false;
			f_downed = false;
			f_released = false;
			f_doubleClicked = false;
			f_repeated = false;
		}

		#endregion

		#region 有効・無効

		public void Enable()
		{
			// Only a real change of state plays the animation.
			if (!f_enabled)
			{
				f_enabled = true;
				PlayAnimation(ButtonAnimationController.AnimationTrigger.Enabled);
			}
		}

		public void Disable()
		{
			if (f_enabled)
			{
				f_enabled = false;
				// Disabling mid-press clears everything, so no release or repeat follows.
				Reset();
				PlayAnimation(ButtonAnimationController.AnimationTrigger.Disabled);
			}
		}

		public bool IsEnabled()
		{
			return f_enabled;
		}

		///<summary>
		///(ja)イベントを受け付けるか（無効にされたか、表示されていなければ受け付けない）
		///</summary>
		private bool IsAcceptable()
		{
			return f_enabled && enabled && gameObject.activeInHierarchy;
		}

		#endregion

		#region 効果音・処理・アニメーション

		public void SetClickedSound(string soundName)
		{
			f_clickedSound = soundName;
		}

		public void SetPressedSound(string soundName)
		{
			f_pressedSound = soundName;
		}

		public void SetReleasedSound(string soundName)
		{
			f_releasedSound = soundName;
		}

		public void SetDoubleClickedSound(string soundName)
		{
			f_doubleClickedSound = soundName;
		}

		public void SetRepeatedSound(string soundName)
		{
			f_repeatedSound = soundName;
		}

		public void SetDecidedCallback(ProcessCallback decidedCallback)
		{
			f_decidedCallback = decidedCallback;
		}

		public void SetAnimator(Animator animator)
		{
			f_animator = animator;
		}

		public void SetButtonAnimationController(ButtonAnimationController animationController)
		{
			f_animationController = animationController;
		}

		private void PlaySound(string soundName)
		{
			if (!string.IsNullOrEmpty(soundName))
			{
				sound.effect.PlayOneShot(soundName);
			}
		}

		///<summary>
		///(ja)きっかけに合ったボタンのアニメーションを再生する
		///</summary>
		private void PlayAnimation(ButtonAnimationController.AnimationTrigger trigger)
		{
			if (f_animator == null || f_animationController == null)
			{
				return;
			}
			// The first entry with a matching trigger and a clip name wins; later entries for the
			// same trigger never play.
			foreach (ButtonAnimationController.AnimationInfo animationInfo in f_animationController.animationInfos)
			{
				if (animationInfo.trigger == trigger && !string.IsNullOrEmpty(animationInfo.clipName))
				{
					// With resetOnPlay the clip restarts from time 0 on layer 0; otherwise
					// Animator.Play uses its default layer and start time.
					if (animationInfo.resetOnPlay)
					{
						f_animator.Play(animationInfo.clipName, 0, 0.0f);
					}
					else
					{
						f_animator.Play(animationInfo.clipName);
					}
					return;
				}
			}
		}

		#endregion
	}
}
