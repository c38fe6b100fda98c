/*
 * Adapts a SysFontText component to the Text drawing interface. OnAwake installs a
 * SystemFontObject that maps text, color, style, size, alignment, pivot and visibility onto the
 * bound component. Each property falls back to a fixed default while nothing is bound. Both
 * SetString overloads default the font to the configured system font and raise f_textUpdated
 * before handing off to the base class. OnLateUpdate lowers that flag after the base late update.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// 描画オブジェクト / システムフォントテキスト
	/// </summary>
	public class SystemFontText : Text
	{
		#region		アクセス禁止

		/// <summary>
		/// システムフォントオブジェクト
		/// </summary>
		public class SystemFontObject : FontObject
		{
			/// <summary>
			/// Null until BindObject finds the component. Every property checks it first and
			/// otherwise returns its default or ignores the write.
			/// </summary>
			protected SysFontText f_sysText;
			protected Renderer f_renderer;


			public SystemFontObject() : base()
			{
			}


			/// <summary>
			/// ゲームオブジェクトのバインド
			/// </summary>
			/// <param name="gameObject">ゲームオブジェクト</param>
			public override void BindObject(GameObject gameObject)
			{
				// The renderer is looked up only when the text component exists. Visibility needs
				// both of them.
				f_sysText = gameObject.GetComponent("SysFontText") as SysFontText;
				if ( f_sysText != null ) {
					f_renderer = f_sysText.GetComponent<Renderer>();
				}
			}


			// 文字列
			public override string text
			{
				get
				{
					if ( f_sysText != null ) {
						return f_sysText.Text;
					}

					return null;
				}
				set
				{
					if ( f_sysText != null ) {
						f_sysText.Text = value;
					}
				}
			}


			// カラー
			public override Color color
			{
				get
				{
					if ( f_sysText != null ) {
						return f_sysText.FontColor;
					}

					// White when nothing is bound.
					return Color.white;
				}
				set
				{
					if ( f_sysText != null ) {
						f_sysText.FontColor = value;
					}
				}
			}


			// 文字設定
			public override Text.FontStyle style
			{
				get
				{
					// Folds the separate bold and italic flags into the four-value style. Returns
					// Normal when nothing is bound.
					if ( f_sysText != null ) {
						if ( f_sysText.IsBold == false && f_sysText.IsItalic == false ) {
							return Text.FontStyle.Normal;
						}

						if ( f_sysText.IsBold == true && f_sysText.IsItalic == false ) {
							return Text.FontStyle.Bold;
						}

						if ( f_sysText.IsBold == false && f_sysText.IsItalic == true ) {
							return Text.FontStyle.Italic;
						}

						if ( f_sysText.IsBold == true && f_sysText.IsItalic == true ) {
							return Text.FontStyle.BoldAndItalic;
						}
					}

					return Text.FontStyle.Normal;
				}
				set
				{
					if ( f_sysText != null ) {
						// Splits the style back into the two flags; values outside the four cases
						// change nothing.
						switch ( value ) {
						case Text.FontStyle.Normal:
							f_sysText.IsBold = false;
							f_sysText.IsItalic = false;
							break;
						case Text.FontStyle.Bold:
							f_sysText.IsBold = true;
							f_sysText.IsItalic = false;
							break;
						case Text.FontStyle.Italic:
							f_sysText.IsBold = false;
							f_sysText.IsItalic = true;
							break;
						case Text.FontStyle.BoldAndItalic:
							f_sysText.IsBold = true;
							f_sysText.IsItalic = true;
							break;
						}
					}
				}
			}


			// サイズ
			public override int size
			{
				get
				{
					if ( f_sysText != null ) {
						return f_sysText.FontSize;
					}

					// Returns 0 when nothing is bound.
					return 0;
				}
				set
				{
					if ( f_sysText != null ) {
						f_sysText.FontSize = value;
					}
				}
			}


			// 行間
			public override float lineSpace
			{
				get
				{
					// Line spacing is not supported here: reads return 0 and writes are ignored.
					return 0f;
				}
				set
				{
				}
			}


			// 揃え
			public override Text.Alignment aligment
			{
				get
				{
					if ( f_sysText != null ) {
						// Only Left, Center and Right are mapped. Any other reading, or no
						// binding, reports Left, and unmapped writes are ignored.
						switch ( f_sysText.Alignment ) {
						case SysFont.Alignment.Left:
							return Text.Alignment.Left;
						case SysFont.Alignment.Center:
							return Text.Alignment.Center;
						case SysFont.Alignment.Right:
							return Text.Alignment.Right;
						}
					}

					return Text.Alignment.Left;
				}
				set
				{
					if ( f_sysText != null ) {
						switch ( value ) {
						case Text.Alignment.Left:
							f_sysText.Alignment = SysFont.Alignment.Left;
							break;
						case Text.Alignment.Center:
							f_sysText.Alignment = SysFont.Alignment.Center;
							break;
						case Text.Alignment.Right:
							f_sysText.Alignment = SysFont.Alignment.Right;
							break;
						}
					}
				}
			}


			// 中心点
			public override Sprite.CenterPoint centerPoint
			{
				get
				{
					if ( f_sysText != null ) {
						// The component's 3×3 pivot grid maps one-to-one onto CenterPoint, for
						// example Center_Top to Top. No binding, or an unmatched value, reports
						// LeftTop.
						switch ( f_sysText.Pivot ) {
						case SysFontText.PivotAlignment.Left_Top:
							return Sprite.CenterPoint.LeftTop;
						case SysFontText.PivotAlignment.Center_Top:
							return Sprite.CenterPoint.Top;
						case SysFontText.PivotAlignment.Right_Top:
							return Sprite.CenterPoint.RightTop;
						case SysFontText.PivotAlignment.Left_Middle:
							return Sprite.CenterPoint.Left;
						case SysFontText.PivotAlignment.Center_Middle:
							return Sprite.CenterPoint.Center;
						case SysFontText.PivotAlignment.Right_Middle:
							return Sprite.CenterPoint.Right;
						case SysFontText.PivotAlignment.Left_Bottom:
							return Sprite.CenterPoint.LeftBottom;
						case SysFontText.PivotAlignment.Center_Bottom:
							return Sprite.CenterPoint.Bottom;
						case SysFontText.PivotAlignment.Right_Bottom:
							return Sprite.CenterPoint.RightBottom;
						}
					}

					return Sprite.CenterPoint.LeftTop;
				}
				set
				{
					if ( f_sysText != null ) {
						switch ( value ) {
						case Sprite.CenterPoint.LeftTop:
							f_sysText.Pivot = SysFontText.PivotAlignment.Left_Top;
							break;
						case Sprite.CenterPoint.Top:
							f_sysText.Pivot = SysFontText.PivotAlignment.Center_Top;
							break;
						case Sprite.CenterPoint.RightTop:
							f_sysText.Pivot = SysFontText.PivotAlignment.Right_Top;
							break;
						case Sprite.CenterPoint.Left:
							f_sysText.Pivot = SysFontText.PivotAlignment.Left_Middle;
							break;
						case Sprite.CenterPoint.Center:
							f_sysText.Pivot = SysFontText.PivotAlignment.Center_Middle;
							break;
						case Sprite.CenterPoint.Right:
							f_sysText.Pivot = SysFontText.PivotAlignment.Right_Middle;
							break;
						case Sprite.CenterPoint.LeftBottom:
							f_sysText.Pivot = SysFontText.PivotAlignment.Left_Bottom;
							break;
						case Sprite.CenterPoint.Bottom:
							f_sysText.Pivot = SysFontText.PivotAlignment.Center_Bottom;
							break;
						case Sprite.CenterPoint.RightBottom:
							f_sysText.Pivot = SysFontText.PivotAlignment.Right_Bottom;
							break;
						}
					}
				}
			}


			// 可視
			public override bool visible
			{
				get
				{
					// Visibility is the renderer's enabled flag. It reads false when either the
					// component or the renderer is missing.
					if ( f_sysText != null && f_renderer != null ) {
						return f_renderer.enabled;
					}

					return false;
				}
				set
				{
					if ( f_sysText != null && f_renderer != null ) {
						f_renderer.enabled = value;
					}
				}
			}


			// 文字列の即時反映
			public void ForceUpdate()
			{
				// Asks the component to rebuild its text immediately instead of waiting for its
				// own update.
				if ( f_sysText != null ) {
					f_sysText.ForceUpdate();
				}
			}
		}

		#endregion



		#region		アクセス許可

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SystemFontText() : base()
		{
		}

		#endregion



		#region		イベントメソッド

		/// <summary>
		/// イベントメソッド / 初期化
		/// イベント前に初期化処理を実行する
		/// </summary>
		public override void OnAwake()
		{
			// 文字列の生成
			f_fontObject = new SystemFontObject();

			// The font object is created here, before the name is set. SystemFontObject properties
			// stay at their defaults until BindObject runs.
			SetName("SystemFontText");
		}

		// 文字列更新フラグ
		protected bool f_textUpdated = false;
		/// <summary>
		/// イベントメソッド / 後更新
		/// イベント時に毎フレーム後に呼ばれる処理
		/// </summary>
		public override void OnLateUpdate()
		{
			base.OnLateUpdate();

			// f_textUpdated is cleared only after the base late update. It therefore stays true
			// from a SetString call until the end of that frame's late update.
			if ( f_textUpdated ) {
				// 更新チェックを初期化する
				f_textUpdated = false;
			}
		}

		#endregion



		#region		公開メソッド

		/// <summary>
		/// 文字列を設定する
		/// </summary>
		/// <param name="text"></param>
		/// <param name="centerPoint"></param>
		/// <param name="fontName"></param>
		public override void SetString(string text, CenterPoint centerPoint = CenterPoint.LeftTop, string fontName = null)
		{
			// A null or empty font name is replaced with systemConfig.fontSystemFileName before
			// the base call.
			if ( string.IsNullOrEmpty(fontName) ) {
				fontName = systemConfig.fontSystemFileName;
			}

			// The flag is raised before the base call, so it is already set during that call.
			f_textUpdated = true;

			base.SetString(text, centerPoint, fontName);
		}


		/// <summary>
		/// テキスト文字列を設定する
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="lineNo"></param>
		/// <param name="centerPoint"></param>
		/// <param name="fontName"></param>
		public override void SetString(string fileName, int lineNo, CenterPoint centerPoint = CenterPoint.LeftTop, string fontName = null)
		{
			// Same font defaulting for the overload that takes a text file and a line number.
			if ( string.IsNullOrEmpty(fontName) ) {
				fontName = systemConfig.fontSystemFileName;
			}

			f_textUpdated = true;

			base.SetString(fileName, lineNo, centerPoint, fontName);
		}

		#endregion
	}
}
