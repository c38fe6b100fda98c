/*
 * A graphic object that shows a string through a FontObject bound to an instance of a font prefab.
 * SetString rebuilds the instance when a new font name is given, then passes the text, anchor and
 * visibility to the FontObject. Show, Hide and color changes are mirrored onto it. Text can be
 * given directly or taken from a line of a loaded text resource.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)テキスト：フォントのプレハブから作ったテキストに文字列を表示する描画オブジェクト（描く仕組みは FontObject による）
	///</summary>
	public class Text : GraphicObject
	{
		///<summary>(ja)文字設定</summary>
		public enum FontStyle
		{
			Normal,
			Bold,
			Italic,
			BoldAndItalic,
		}

		///<summary>(ja)揃え</summary>
		public enum Alignment
		{
			Left,
			Center,
			Right,
		}

		protected FontObject f_fontObject;		// (ja)フォントオブジェクト

		///<summary>
		///(ja)文字列を設定する（fontName はフォントのプレハブ、変われば作り直す）
		///</summary>
		public virtual void SetString(string text, CenterPoint centerPoint = CenterPoint.LeftTop, string fontName = null)
		{
			// Nothing is shown unless a FontObject has been set on this object, since the font
			// instance is bound through it.
			if (f_fontObject == null)
			{
				return;
			}
			// A font prefab is instantiated only when a name is given and it differs from the
			// current instance's name; with no name, the current font is kept.
			if (!string.IsNullOrEmpty(fontName) && (f_gameObject == null || f_gameObject.name != fontName))
			{
				CreateFontObject(fontName);
			}
			// Still having no instance means no font was ever loaded or the prefab was missing, so
			// the text is dropped.
			if (f_gameObject == null)
			{
				return;
			}
			f_fontObject.text = text;
			f_fontObject.centerPoint = centerPoint;
			// Visibility follows the current shown state, so text set while hidden stays hidden.
			f_fontObject.visible = IsShown();
		}

		///<summary>
		///(ja)テキストファイルの行の文字列を設定する
		///</summary>
		public virtual void SetString(string fileName, int lineNo, CenterPoint centerPoint = CenterPoint.LeftTop, string fontName = null)
		{
			// A missing text file gives an empty string instead of leaving the old text.
			string text = string.Empty;
			if (resource.ExistsRsText(fileName))
			{
				text = resource.GetRsText(fileName).GetText(lineNo);
			}
			SetString(text, centerPoint, fontName);
		}

		public override void Show()
		{
			base.Show();
			if (f_fontObject != null)
			{
				f_fontObject.visible = true;
			}
		}

		public override void Hide()
		{
			base.Hide();
			if (f_fontObject != null)
			{
				f_fontObject.visible = false;
			}
		}

		protected override void ReflectColorToObject(Color color, PartsInfo partsInfo)
		{
			// Only the font instance's own part takes the color; other parts are ignored.
			if (f_fontObject != null && partsInfo != null && partsInfo.gameObject == f_gameObject)
			{
				f_fontObject.color = color;
			}
		}

		///<summary>
		///(ja)フォントのプレハブからテキストを作り、フォントオブジェクトにバインドする
		///</summary>
		private void CreateFontObject(string fontName)
		{
			RsPrefab rsPrefab = resource.GetRsPrefab(fontName);
			GameObject prefab = (rsPrefab != null) ? rsPrefab.GetGameObject() : null;
			if (prefab == null)
			{
				DebugWarning("[WARNING] File is not loaded! <" + fontName + ">");
				return;
			}
			// Because the missing-prefab return comes first, the old instance is kept when the new
			// prefab is not loaded.
			if (f_gameObject != null)
			{
				Destroy(f_gameObject);
			}
			RemovePartsInfoAll();
			f_gameObject = Instantiate(prefab) as GameObject;
			// Passing false for worldPositionStays keeps the prefab's local placement under this
			// object.
			f_gameObject.transform.SetParent(transform, false);
			f_gameObject.name = fontName;
			f_fontObject.BindObject(f_gameObject);
			AddPartsInfo(f_gameObject, false);
			SetRenderTarget(f_renderTarget, true);
			SetColor(f_color);
		}
	}
}
