/*
 * A system-paused task that owns one plane on the menu render target and uses it to cover and
 * uncover the screen. Fades tween the plane's alpha, and wipes tween its scale around a center
 * point. Each start cancels running tweens, resets the plane and records the mode. OnUpdate and
 * GetPlayMode settle a finished Out or WipeOut into Blank, and a finished In or WipeIn into Normal
 * with the plane hidden.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)ワイプ：画面を一色の板で覆う（フェードアウト・ワイプアウト）・覆いを外す（フェードイン・ワイプイン）。
	///(ja)フェードは板のアルファを、ワイプは板の大きさを時間（フレーム）をかけて変える
	///</summary>
	public class Wipe : Task
	{
		///<summary>(ja)再生モード</summary>
		public enum PlayMode
		{
			Normal,			// (ja)覆っていない
			Blank,			// (ja)覆っている
			In,				// (ja)フェードイン（覆いを外す）
			Out,			// (ja)フェードアウト（覆う）
			WipeIn,			// (ja)ワイプイン（覆いを縮めて外す）
			WipeOut,		// (ja)ワイプアウト（覆いを広げて覆う）
		}

		private const int DEFAULT_FADE_TIME = 15;			// (ja)フェードの時間の既定値
		private const int DEFAULT_WIPE_TIME = 20;			// (ja)ワイプの時間の既定値
		private const float WIPE_SCALE_COVERED = 2.0f;		// (ja)ワイプで画面のどこからでも覆える大きさ

		private PlaneSprite f_planeSprite;					// (ja)覆う板
		private PlayMode f_playMode = PlayMode.Normal;		// (ja)再生モード
		/// <summary>
		/// This is not reset when an effect ends, so callers can tell which effect led to the
		/// current Blank or Normal.
		/// </summary>
		private PlayMode f_lastPlayMode = PlayMode.Normal;	// (ja)最後に再生したモード
		private Color f_color = Color.black;				// (ja)覆う色

		public override void OnAwake()
		{
			SetName("Wipe");
			SetPauseGroup(PauseGroup.System);
			f_planeSprite = graphic.AddSprite(typeof(PlaneSprite), this) as PlaneSprite;
			f_planeSprite.SetData(1, 1);
			f_planeSprite.SetRenderTarget(Graphic.MENU_RENDER_TARGET, true);
			f_planeSprite.SetColor(f_color);
			// The plane stays hidden until the first effect or Blank.
			f_planeSprite.Hide();
		}

		public override void OnUpdate()
		{
			UpdatePlayMode();
		}

		///<summary>
		///(ja)すぐに画面を覆う
		///</summary>
		public void Blank()
		{
			Blank(f_color);
		}

		public void Blank(Color color)
		{
			f_color = color;
			// Cover sets alpha and scale to 1 with no tween; the mode is set directly, so
			// GetLastPlayMode is left unchanged.
			Cover(1.0f, 1.0f);
			f_playMode = PlayMode.Blank;
		}

		///<summary>
		///(ja)すぐに覆いを外す
		///</summary>
		public void Hide()
		{
			// Stopping the tweens first makes IsPlaying false at once.
			CancelMove();
			f_planeSprite.Hide();
			f_playMode = PlayMode.Normal;
		}

		///<summary>
		///(ja)フェードイン：覆いを時間をかけて透明にして外す
		///</summary>
		public void FadeIn(int time = DEFAULT_FADE_TIME)
		{
			// Starting from uncovered jumps to full cover first; if the plane is already shown,
			// the fade starts from the current alpha, so a half-done fade-out reverses smoothly.
			if (!f_planeSprite.IsShown())
			{
				Cover(1.0f, 1.0f);
			}
			CancelMove();
			f_planeSprite.MoveAlpha(0.0f, time, Mathf.InterpolationMode.Linear);
			Play(PlayMode.In);
		}

		///<summary>
		///(ja)フェードアウト：透明な覆いを時間をかけて不透明にする
		///</summary>
		public void FadeOut(int time = DEFAULT_FADE_TIME)
		{
			// The fade always restarts from alpha 0, even over a screen that is already covered.
			Cover(0.0f, 1.0f);
			f_planeSprite.MoveAlpha(1.0f, time, Mathf.InterpolationMode.Linear);
			Play(PlayMode.Out);
		}

		///<summary>
		///(ja)ワイプイン：覆いを時間をかけて縮めて外す
		///</summary>
		public void WipeIn(int time = DEFAULT_WIPE_TIME)
		{
			// When the plane is already shown, its position and scale are kept, so it shrinks
			// around wherever the last wipe-out was centered.
			if (!f_planeSprite.IsShown())
			{
				Cover(1.0f, WIPE_SCALE_COVERED);
			}
			CancelMove();
			// The scale shrinks to zero on the Add curve (t*t), so it starts slowly and speeds up.
			f_planeSprite.MoveScale(0.0f, 0.0f, 1.0f, time, Mathf.InterpolationMode.Add);
			Play(PlayMode.WipeIn);
		}

		///<summary>
		///(ja)ワイプアウト：画面の真ん中から覆いを時間をかけて広げる
		///</summary>
		public void WipeOut(int time = DEFAULT_WIPE_TIME)
		{
			WipeOut(Vector3.zero, time);
		}

		///<summary>
		///(ja)ワイプアウト：GameObject（押したボタンなど）の位置から覆いを広げる
		///</summary>
		public void WipeOut(GameObject centerObject)
		{
			// A null object wipes from the origin.
			WipeOut((centerObject != null) ? centerObject.transform.position : Vector3.zero, DEFAULT_WIPE_TIME);
		}

		private void WipeOut(Vector3 center, int time)
		{
			// The plane is opaque but at scale 0, so nothing shows until the Sub curve grows it,
			// fast at first and then slowing.
			Cover(1.0f, 0.0f);
			f_planeSprite.SetPosition(center.x, center.y, 0.0f);
			f_planeSprite.MoveScale(WIPE_SCALE_COVERED, WIPE_SCALE_COVERED, 1.0f, time, Mathf.InterpolationMode.Sub);
			Play(PlayMode.WipeOut);
		}

		public bool IsPlaying()
		{
			// Playing means either tween is still moving; modes set by Blank or Hide never count
			// as playing.
			return f_planeSprite.IsAlphaMoving() || f_planeSprite.IsScaleMoving();
		}

		public PlayMode GetPlayMode()
		{
			// A finished effect is settled first, so the answer is current even before this
			// frame's OnUpdate.
			UpdatePlayMode();
			return f_playMode;
		}

		///<summary>
		///(ja)最後に再生したモード（フェード・ワイプのどれか）
		///</summary>
		public PlayMode GetLastPlayMode()
		{
			return f_lastPlayMode;
		}

		///<summary>
		///(ja)板を表示して覆う（アルファと大きさを決める）
		///</summary>
		private void Cover(float alpha, float scale)
		{
			CancelMove();
			// The stored color's alpha is replaced by the one given.
			f_planeSprite.SetColor(new Color(f_color.r, f_color.g, f_color.b, alpha));
			// Position and scale are reset on every call, so WipeOut sets its center only after
			// calling this.
			f_planeSprite.SetPosition(0.0f, 0.0f, 0.0f);
			f_planeSprite.SetScale(scale, scale, 1.0f);
			f_planeSprite.Show();
		}

		private void CancelMove()
		{
			f_planeSprite.CancelMoveAlpha();
			f_planeSprite.CancelMoveScale();
		}

		private void Play(PlayMode playMode)
		{
			f_playMode = playMode;
			f_lastPlayMode = playMode;
		}

		///<summary>
		///(ja)再生が終わったら、覆ったか外したかのモードにする
		///</summary>
		private void UpdatePlayMode()
		{
			if (IsPlaying())
			{
				return;
			}
			// Normal and Blank are already settled and are left alone.
			switch (f_playMode)
			{
			case PlayMode.Out:
			case PlayMode.WipeOut:
				f_playMode = PlayMode.Blank;
				break;
			case PlayMode.In:
			case PlayMode.WipeIn:
				f_planeSprite.Hide();
				f_playMode = PlayMode.Normal;
				break;
			}
		}
	}
}
