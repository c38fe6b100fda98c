/*
 * Plays named Animator states on a loaded prefab and swaps part images from SpriteList components.
 * SetData finds the root Animator and makes sure an AnimationListener sits beside it;
 * PlayAnimation resets the listener and IsAnimating reads it. The animator runs only while neither
 * the global pause nor this sprite's own animation pause is set. OnPause, PlayAnimation and
 * PauseAnimation each work out its enabled flag from both.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)アニメーションスプライト：プレハブのアニメーター（Animator）のステートを名前で再生し、
	///(ja)パーツの SpriteRenderer の画像を SpriteList から差し替える
	///</summary>
	public class AnimationSprite : Sprite
	{
		private Animator f_animator;						// (ja)データの一番上のアニメーター
		private AnimationListener f_animationListener;		// (ja)アニメーションのリスナー
		private bool f_animationPaused;						// (ja)アニメーションを止めているか

		public override void OnAwake()
		{
			base.OnAwake();
			SetName("AnimationSprite");
		}

		public override void OnPause(bool paused)
		{
			base.OnPause(paused);
			if (f_animator != null)
			{
				f_animator.enabled = !paused && !f_animationPaused;
			}
		}

		public override void SetData(string fileName)
		{
			base.SetData(fileName);
			// Cleared first, so a prefab without an Animator turns every animation call into a
			// no-op. The listener is added only when an Animator exists.
			f_animator = null;
			f_animationListener = null;
			if (f_gameObject != null)
			{
				f_animator = f_gameObject.GetComponent<Animator>();
				if (f_animator != null)
				{
					f_animationListener = f_gameObject.GetComponent<AnimationListener>();
					if (f_animationListener == null)
					{
						f_animationListener = f_gameObject.AddComponent<AnimationListener>();
					}
				}
			}
		}

		#region アニメーション

		///<summary>
		///(ja)アニメーション（アニメーターのステート）を名前で再生する（restart なら頭から）
		///</summary>
		public void PlayAnimation(string animationName, bool restart = true)
		{
			if (f_animator == null)
			{
				return;
			}
			// Playing clears this sprite's own pause but still respects the global one.
			f_animationPaused = false;
			f_animator.enabled = !IsPaused();
			if (!string.IsNullOrEmpty(animationName))
			{
				if (restart)
				{
					// With restart, the state is entered by hash at time 0 on layer 0. Otherwise
					// the name is fired as an Animator trigger and the controller's transitions
					// decide.
					f_animator.Play(Animator.StringToHash(animationName), 0, 0.0f);
				}
				else
				{
					f_animator.SetTrigger(animationName);
				}
			}
			else
			{
				// An empty name replays the current state from its start.
				f_animator.Play(f_animator.GetCurrentAnimatorStateInfo(0).nameHash, 0, 0.0f);
			}
			if (f_animationListener != null)
			{
				// Resets the listener so IsAnimating reports true until the new run ends.
				f_animationListener.OnAnimationStart();
			}
		}

		public void StopAnimation()
		{
			// Stopping only pauses: the state and its time are kept.
			PauseAnimation(true);
		}

		public void PauseAnimation()
		{
			PauseAnimation(true);
		}

		public void PauseAnimation(bool paused)
		{
			f_animationPaused = paused;
			if (f_animator != null)
			{
				// PauseAnimation(false) resumes only when the global pause is off.
				f_animator.enabled = !paused && !IsPaused();
			}
		}

		///<summary>
		///(ja)アニメーション中か（名前のハッシュを指定すれば、そのステートにいるか）
		///</summary>
		public bool IsAnimating(int nameHash = 0)
		{
			if (f_animator == null)
			{
				return false;
			}
			// A nonzero hash asks whether layer 0 is in that state. A zero hash asks the listener
			// whether the run is still going.
			if (nameHash != 0)
			{
				return f_animator.GetCurrentAnimatorStateInfo(0).nameHash == nameHash;
			}
			return f_animationListener != null && f_animationListener.IsPlaying();
		}

		public bool IsAnimating(string animationName)
		{
			return f_animator != null && f_animator.GetCurrentAnimatorStateInfo(0).IsName(animationName);
		}

		///<summary>
		///(ja)アニメーションのイベントで受け取ったパラメータ（無ければ -1）
		///</summary>
		public int GetAnimationReceiveParam()
		{
			return (f_animationListener != null) ? f_animationListener.GetReceiveParam() : -1;
		}

		public void ResetAnimationReceiveParam()
		{
			if (f_animationListener != null)
			{
				f_animationListener.InitReceiveParam();
			}
		}

		///<summary>
		///(ja)アニメーションの速さ（1：等速）
		///</summary>
		public void SetAnimationSpeed(float speed)
		{
			if (f_animator != null)
			{
				f_animator.speed = speed;
			}
		}

		///<summary>
		///(ja)アニメーションコントローラーがあるか
		///</summary>
		public bool ExistsAnimationController()
		{
			return f_animator != null && f_animator.runtimeAnimatorController != null;
		}

		#endregion

		#region 画像

		///<summary>
		///(ja)パーツの画像を、パーツの SpriteList にある名前の画像に差し替える
		///</summary>
		public void SetSprite(string spriteName, PartsInfo partsInfo)
		{
			SpriteRenderer spriteRenderer = GetSpriteRenderer(partsInfo);
			if (spriteRenderer == null)
			{
				return;
			}
			UnityEngine.Sprite sprite = null;
			SpriteList spriteList = spriteRenderer.GetComponent<SpriteList>();
			// The part's own SpriteList is checked first.
			if (spriteList != null)
			{
				sprite = spriteList.GetSprite(spriteName);
			}
			if (sprite == null && f_gameObject != null)
			{
				// Then every SpriteList in the prefab is searched, inactive ones included, and the
				// first match wins.
				foreach (SpriteList otherList in f_gameObject.GetComponentsInChildren<SpriteList>(true))
				{
					sprite = otherList.GetSprite(spriteName);
					if (sprite != null)
					{
						break;
					}
				}
			}
			if (sprite != null)
			{
				spriteRenderer.sprite = sprite;
			}
			else
			{
				// When no list has the name, the current image is kept.
				DebugWarning("[WARNING] Sprite is not found! <" + spriteName + ">");
			}
		}

		public void SetSprite(string spriteName, string partsName, string parentName = null)
		{
			SetSprite(spriteName, GetPartsInfo(partsName, parentName));
		}

		public void ChangeSprite(string spriteName, string partsName, string parentName = null)
		{
			SetSprite(spriteName, GetPartsInfo(partsName, parentName));
		}

		///<summary>
		///(ja)パーツの SpriteRenderer
		///</summary>
		public SpriteRenderer GetSpriteRenderer(PartsInfo partsInfo)
		{
			if (partsInfo == null || partsInfo.gameObject == null)
			{
				return null;
			}
			return partsInfo.gameObject.GetComponent<SpriteRenderer>();
		}

		#endregion

		protected override void ReflectColorToObject(Color color, PartsInfo partsInfo)
		{
			// Parts with a SpriteRenderer are tinted directly; others go to the base handling.
			SpriteRenderer spriteRenderer = GetSpriteRenderer(partsInfo);
			if (spriteRenderer != null)
			{
				spriteRenderer.color = color;
				return;
			}
			base.ReflectColorToObject(color, partsInfo);
		}
	}
}
