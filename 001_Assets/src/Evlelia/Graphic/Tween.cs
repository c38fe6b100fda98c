/*
 * Static helpers built on iTween. One part maps the KeyType enum to iTween's string keys. Another
 * part stops a move, rotate, scale, colour or value tween on a GameObject, but only after
 * IsPlaying finds an iTween component of that kind. IsPlaying decides the kind by matching a name
 * prefix against each component's type and method joined together. TweenInfo holds the settings
 * for one tween, and one of its SetParamOf methods fills them in for a given kind of tween.
 */
using UnityEngine;

namespace Evlelia{
	public class Tween 
	{
		/// <summary>
		/// The order of this array must match KeyType because GetKeyName uses the enum value as the
		/// index: KeyType.Time is 9, which gives "time". A new key must go at the same position in
		/// both.
		/// </summary>
		public static string[] KeyNames = new string[] {
			"x", "y", "z", "r", "g", "b", "a", "from", "to", "time", "islocal", "easetype" , "looptype" , "delay" , 
			"onstart" , "onstartparams" , "onupdate" , "onupdateparams" , "oncomplete" , "oncompleteparams" , 
			"path" , "orienttopath" , "includechildren"
		};
		
		public static string GetKeyName (KeyType keyType)
		{
			// There is no range check, so an int cast to KeyType beyond the last index (22) throws
			// IndexOutOfRangeException.
			return KeyNames[(int)keyType];
		}
		
		public static void StopMoveTo (GameObject targetObject)
		{
			// The prefix "move" matches any component whose type plus method begins with "move",
			// in any letter case. Stop is only called once IsPlaying has confirmed such a
			// component exists.
			string type = "move";
			if (Tween.IsPlaying (targetObject, type))
				iTween.Stop (targetObject, type);
		}
		
		public static void StopRotateTo (GameObject targetObject)
		{
			string type = "rotate";
			if (Tween.IsPlaying (targetObject, type))
				iTween.Stop (targetObject, type);
		}
		
		public static void StopScaleTo (GameObject targetObject)
		{
			string type = "scale";
			if (Tween.IsPlaying (targetObject, type))
				iTween.Stop (targetObject, type);
		}
		
		public static void StopColorTo (GameObject targetObject)
		{
			string type = "color";
			if (Tween.IsPlaying (targetObject, type))
				iTween.Stop (targetObject, type);
		}
		
		public static void StopValueTo (GameObject targetObject)
		{
			string type = "value";
			if (Tween.IsPlaying (targetObject, type))
				iTween.Stop (targetObject, type);
		}
		
		public static bool IsPlaying (GameObject targetObject, string type = null)
		{
			// Unity returns an empty array when the object has no iTween components, and that case
			// falls through to false.
			Component[] components = targetObject.GetComponents<iTween> ();
			if (components != null && components.Length > 0) {
				// A null or empty type means any iTween component on the object counts as playing.
				if (string.IsNullOrEmpty (type))
					return true;
				foreach (iTween component in components) {
					// The kind is judged from type and method joined together. For example, type
					// "move" and method "to" give "moveto", whose first four letters match the
					// query "move", while "rotate" does not match it.
					string thisType = component.type + component.method;
					// Names shorter than the query are skipped, so Substring never reads past the
					// end of the string.
					if (!string.IsNullOrEmpty (thisType) && thisType.Length >= type.Length) {
						thisType = thisType.Substring (0 , type.Length);
						if (thisType.ToLower () == type.ToLower ())
							return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// A plain settings holder. Each SetParamOf method overwrites only the fields its kind of
		/// tween uses, so fields set by an earlier call (for example fromValue or toValues) keep
		/// their old values when the object is reused.
		/// </summary>
		public class TweenInfo
		{
			/// <summary>
			/// This field is boxed: it holds a Vector3 for move, rotate and scale, a Color for
			/// colour, and any object for a value tween.
			/// </summary>
			public object toValue;
			
			public object fromValue;
			
			public Vector3[] toValues;
			
			public int time;
			
			/// <summary>
			/// The interpolation mode defaults to Linear, and the setters use the same default.
			/// </summary>
			public Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear;
			
			public Mathf.InterpolationLoopType loopType;
			
			public int delay;
			
			public bool orientToPath;
			
			/// <summary>
			/// This defaults to true, and every setter except SetParamOfValueTo resets it to true
			/// unless told otherwise.
			/// </summary>
			public bool localChanged = true;
			
			public bool includeChildren;
			
			public string onStartFunctionName;
			
			public object onStartParam;
			
			public string onUpdateFunctionName;
			
			public object onUpdateParam;
			
			public string onCompleteFunctionName;
			
			public object onCompleteParam;
			
			/// <summary>
			/// This is the single-target move. It sets toValue and leaves toValues and orientToPath
			/// untouched.
			/// </summary>
			public void SetParamOfMoveTo (Vector3 toValue, int time, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0, bool localChanged = true, string onStartFunctionName = null, object onStartParam = null, string onUpdateFunctionName = null, object onUpdateParam = null, string onCompleteFunctionName = null, object onCompleteParam = null)
			{
				this.toValue = toValue;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.localChanged = localChanged;
				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}
			
			/// <summary>
			/// This is the path overload. It stores the whole point array in toValues, along with
			/// whether to face along the path, and leaves toValue as it was.
			/// </summary>
			public void SetParamOfMoveTo (Vector3[] toValues, int time, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0, bool localChanged = true, bool orientToPath = false, string onStartFunctionName = null, object onStartParam = null, string onUpdateFunctionName = null, object onUpdateParam = null, string onCompleteFunctionName = null, object onCompleteParam = null)
			{
				this.toValues = toValues;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.localChanged = localChanged;
				this.orientToPath = orientToPath;
				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}
			
			public void SetParamOfRotateTo (Vector3 toValue, int time, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0, bool localChanged = true, string onStartFunctionName = null, object onStartParam = null, string onUpdateFunctionName = null, object onUpdateParam = null, string onCompleteFunctionName = null, object onCompleteParam = null)
			{
				this.toValue = toValue;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.localChanged = localChanged;
				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}
			
			public void SetParamOfScaleTo (Vector3 toValue, int time, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0, bool localChanged = true, string onStartFunctionName = null, object onStartParam = null, string onUpdateFunctionName = null, object onUpdateParam = null, string onCompleteFunctionName = null, object onCompleteParam = null)
			{
				this.toValue = toValue;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.localChanged = localChanged;
				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}
			
			/// <summary>
			/// Only the colour setter writes includeChildren, so other setters keep whatever value
			/// it already had.
			/// </summary>
			public void SetParamOfColorTo (Color toValue, int time, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0, bool localChanged = true, bool includeChildren = false, string onStartFunctionName = null, object onStartParam = null, string onUpdateFunctionName = null, object onUpdateParam = null, string onCompleteFunctionName = null, object onCompleteParam = null)
			{
				this.toValue = toValue;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.localChanged = localChanged;
				this.includeChildren = includeChildren;
				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}
			
			/// <summary>
			/// Only this setter records a start value in fromValue, and it does not change
			/// localChanged.
			/// </summary>
			public void SetParamOfValueTo (object toValue, object fromValue, int time, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0, string onStartFunctionName = null, object onStartParam = null, string onUpdateFunctionName = null, object onUpdateParam = null, string onCompleteFunctionName = null, object onCompleteParam = null)
			{
				this.toValue = toValue;
				this.fromValue = fromValue;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}
		}
		
		/// <summary>
		/// Each name here lines up with the KeyNames entry at the same index: FromValue is 7, which
		/// maps to "from".
		/// </summary>
		public enum KeyType
		{
			X,
			Y,
			Z,
			R,
			G,
			B,
			A,
			FromValue,
			ToValue,
			Time,
			IsLocal,
			EaseType,
			LoopType,
			Delay,
			OnStartFunction,
			OnStartParam,
			OnUpdateFunction,
			OnUpdateParam,
			OnCompleteFunction,
			OnCompleteParam,
			Path,
			OrientToPath,
			IncludeChildren
		}
	}
}
