/*
 * Draws a single-colour rectangle as a child plane whose localScale is its size in world units.
 * SetData builds the plane once, and later calls only resize it. While auto-adjust is on, each
 * late update rescales the plane to the visible range from display, overriding SetSize until
 * DisableAutoAdjustScale is called. Colour reaches the plane as the SpriteRenderer's tint.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)板スプライト：一色の四角形。大きさを自動で合わせる間は、画面の見える範囲いっぱいに広がる
	///</summary>
	public class PlaneSprite : Sprite
	{
		private const string PLANE_NAME = "plane";		// (ja)板の GameObject の名前

		private SpriteRenderer f_spriteRenderer;		// (ja)板を描く SpriteRenderer
		private bool f_autoAdjustScale = true;			// (ja)大きさを画面に自動で合わせるか

		public override void OnAwake()
		{
			base.OnAwake();
			SetName("PlaneSprite");
		}

		public override void OnLateUpdate()
		{
			base.OnLateUpdate();
			if (f_autoAdjustScale && f_gameObject != null)
			{
				AdjustScale();
			}
		}

		///<summary>
		///(ja)板（幅 width × 高さ height）を作る
		///</summary>
		public void SetData(int width, int height)
		{
			if (f_gameObject == null)
			{
				f_gameObject = new GameObject(PLANE_NAME);
				f_gameObject.transform.SetParent(transform, false);
				f_spriteRenderer = f_gameObject.AddComponent<SpriteRenderer>();
				Texture2D texture = Texture2D.whiteTexture;
				// Pixels per unit equals the texture width, so the sprite is one unit across and
				// centred on its pivot; SetData(4, 2) thus gives a 4 × 2 plane.
				f_spriteRenderer.sprite = UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), texture.width);
				AddPartsInfo(f_gameObject, false);
				SetRenderTarget(f_renderTarget, true);
				SetColor(f_color);
			}
			SetSize(width, height);
		}

		public override void SetSize(float width, float height)
		{
			base.SetSize(width, height);
			if (f_gameObject != null)
			{
				f_gameObject.transform.localScale = new Vector3(width, height, 1.0f);
			}
		}

		///<summary>
		///(ja)大きさを画面に自動で合わせるのをやめる（SetSize の大きさになる）
		///</summary>
		public void DisableAutoAdjustScale()
		{
			f_autoAdjustScale = false;
			SetSize(f_size.x, f_size.y);
		}

		///<summary>
		///(ja)画面の見える範囲いっぱいの大きさにする
		///</summary>
		private void AdjustScale()
		{
			float width = display.GetRangeRight() - display.GetRangeLeft();
			float height = display.GetRangeTop() - display.GetRangeBottom();
			// A range of zero or less keeps the last scale.
			if (width > 0.0f && height > 0.0f)
			{
				f_gameObject.transform.localScale = new Vector3(width, height, 1.0f);
			}
		}

		protected override void ReflectColorToObject(Color color, PartsInfo partsInfo)
		{
			// This is null until SetData builds the plane.
			if (f_spriteRenderer != null)
			{
				f_spriteRenderer.color = color;
			}
		}
	}
}
