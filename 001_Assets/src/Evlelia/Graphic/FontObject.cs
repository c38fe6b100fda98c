/*
 * Abstract wrapper over a text-drawing component: once BindObject attaches it to a GameObject,
 * each subclass maps the text, colour, style, size, line spacing, alignment, centre point and
 * visibility properties onto that component.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)フォントオブジェクト：テキストを描くコンポーネントを包み、文字列・色・文字設定などを読み書きする（描く仕組みごとに派生する）
	///</summary>
	public abstract class FontObject
	{
		///<summary>
		///(ja)テキストを描くコンポーネントを持つ GameObject をバインドする
		///</summary>
		public abstract void BindObject(GameObject gameObject);

		public abstract string text { get; set; }

		public abstract Color color { get; set; }

		public abstract Text.FontStyle style { get; set; }

		public abstract int size { get; set; }

		public abstract float lineSpace { get; set; }

		public abstract Text.Alignment aligment { get; set; }

		public abstract Sprite.CenterPoint centerPoint { get; set; }

		public abstract bool visible { get; set; }
	}
}
