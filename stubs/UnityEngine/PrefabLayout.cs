// Stand-in for Unity's prefab assets: UnityEngine.PrefabLayout is the stand-in's own reader of the plain layout file <path>.prefab.txt that Resources.Load builds a prefab from.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// The layout: one object a line, "root/child/name Component Component …". The path starts at the prefab's root
	/// (the same first name on every line; objects of a path not listed are created empty). A component is named by its
	/// type's name (or full name, if several types share it), looked up among the loaded assemblies. The last component of
	/// a line may be followed by "=text": the rest of the line sets the component's text ("\n" in it is a line break),
	/// e.g. "ui_dialog/button_ok/label UILabel=OK"; on a component without a text it is "field:value …" (numbers, bools),
	/// e.g. "list/grid UIGrid=maxPerLine:4" (a field of another type: "field:JSON", the rest of the line). An object
	/// has one component of a type (one added by RequireComponent
	/// is used as it is). A word "@x,y" sets the object's local position, "@x,y,w,h" also its BoxCollider's size
	/// (or a UIGrid's cells: the fields cellWidth and cellHeight).
	/// Empty lines and lines starting with '#' are skipped.
	/// </summary>
	internal static class PrefabLayout
	{
		internal const string FILE_ENDING = ".prefab.txt";

		private static Dictionary<string, Type> f_componentTypes = new Dictionary<string, Type>();

		/// <summary>
		/// The prefab asset (outside the scene, see EngineLoop.CreateAsset) built from the lines of a layout file.
		/// </summary>
		internal static GameObject Build(string name, string[] lines, string fileName)
		{
			GameObject root = null;
			Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
			for (int lineNo = 0; lineNo < lines.Length; lineNo++)
			{
				string line = lines[lineNo].Trim();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				string where = fileName + ":" + (lineNo + 1);
				int end = FindWhiteSpace(line, 0);
				string path = line.Substring(0, end);
				string[] names = path.Split('/');
				if (root == null)
				{
					root = EngineLoop.CreateAsset(names[0]);
					objects[names[0]] = root;
				}
				else if (names[0] != root.name)
				{
					Debug.LogError(where + ": the path " + path + " does not start at the root " + root.name);
					continue;
				}
				GameObject target = GetObject(objects, names);
				AddComponents(target, line, end, where);
			}
			if (root == null)
			{
				root = EngineLoop.CreateAsset(name);
			}
			return root;
		}

		private static GameObject GetObject(Dictionary<string, GameObject> objects, string[] names)
		{
			string path = names[0];
			GameObject parent = objects[path];
			for (int i = 1; i < names.Length; i++)
			{
				path += "/" + names[i];
				GameObject child;
				if (!objects.TryGetValue(path, out child))
				{
					child = new GameObject(names[i]);
					child.transform.SetParent(parent.transform, false);
					objects[path] = child;
				}
				parent = child;
			}
			return parent;
		}

		private static void AddComponents(GameObject target, string line, int position, string where)
		{
			while (position < line.Length)
			{
				if (char.IsWhiteSpace(line[position]))
				{
					position++;
					continue;
				}
				int end = FindWhiteSpace(line, position);
				string word = line.Substring(position, end - position);
				if (word[0] == '@')
				{
					position = end;
					SetPlace(target, word.Substring(1).Split(','));
					continue;
				}
				string text = null;
				int equals = word.IndexOf('=');
				if (equals >= 0)
				{
					text = line.Substring(position + equals + 1);
					word = word.Substring(0, equals);
					end = line.Length;
				}
				position = end;
				Type type = FindComponentType(word, where);
				if (type == null)
				{
					continue;
				}
				// (ja) 同じ型はひとつだけ（RequireComponent で先に付いたものもそのまま使う）
				Component component = target.GetComponent(type);
				if (component == null)
				{
					component = target.AddComponent(type);
				}
				if (text != null && component != null)
				{
					SetText(component, Unescape(text), where);
				}
			}
		}

		private static void SetPlace(GameObject target, string[] values)
		{
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
			target.transform.localPosition = new Vector3(float.Parse(values[0], culture), float.Parse(values[1], culture), 0.0f);
			if (values.Length < 4)
			{
				return;
			}
			float width = float.Parse(values[2], culture);
			float height = float.Parse(values[3], culture);
			BoxCollider box = target.GetComponent<BoxCollider>();
			if (box != null)
			{
				box.size = new Vector3(width, height, 1.0f);
			}
			foreach (Component component in target.GetComponents<Component>())
			{
				FieldInfo cellWidth = component.GetType().GetField("cellWidth");
				FieldInfo cellHeight = component.GetType().GetField("cellHeight");
				if (cellWidth != null && cellHeight != null)
				{
					cellWidth.SetValue(component, width);
					cellHeight.SetValue(component, height);
				}
			}
		}

		private static int FindWhiteSpace(string line, int position)
		{
			while (position < line.Length && !char.IsWhiteSpace(line[position]))
			{
				position++;
			}
			return position;
		}

		private static string Unescape(string text)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\\' && i + 1 < text.Length && (text[i + 1] == 'n' || text[i + 1] == '\\'))
				{
					builder.Append(text[i + 1] == 'n' ? '\n' : '\\');
					i++;
				}
				else
				{
					builder.Append(text[i]);
				}
			}
			return builder.ToString();
		}

		private static void SetText(Component component, string text, string where)
		{
			const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo property = component.GetType().GetProperty("text", FLAGS);
			if (property != null && property.CanWrite && property.PropertyType == typeof(string))
			{
				property.SetValue(component, text);
				return;
			}
			FieldInfo field = component.GetType().GetField("text", FLAGS);
			if (field != null && field.FieldType == typeof(string))
			{
				field.SetValue(component, text);
				return;
			}
			if (SetFields(component, text, FLAGS))
			{
				return;
			}
			Debug.LogError(where + ": " + component.GetType().Name + " has no text to set");
		}

		/// <summary>
		/// A component without a text takes "field:value field:value" (numbers and bools), as a prefab keeps its settings;
		/// a field of another type (an array, a serializable class) takes the rest of the line as JSON, e.g. "data:[…]".
		/// </summary>
		private static bool SetFields(Component component, string text, BindingFlags flags)
		{
			int colon = text.IndexOf(':');
			FieldInfo serialized = (colon > 0) ? component.GetType().GetField(text.Substring(0, colon).Trim(), flags) : null;
			if (serialized != null && !serialized.FieldType.IsPrimitive)
			{
				JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
				serialized.SetValue(component, JsonSerializer.Deserialize(text.Substring(colon + 1), serialized.FieldType, options));
				return true;
			}
			string[] pairs = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string pair in pairs)
			{
				string[] parts = pair.Split(':');
				FieldInfo field = (parts.Length == 2) ? component.GetType().GetField(parts[0], flags) : null;
				if (field == null || !(field.FieldType == typeof(int) || field.FieldType == typeof(float) || field.FieldType == typeof(bool)))
				{
					return false;
				}
				field.SetValue(component, Convert.ChangeType(parts[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
			}
			return pairs.Length > 0;
		}

		/// <summary>
		/// The component type of that name (or full name) among the loaded assemblies.
		/// </summary>
		private static Type FindComponentType(string name, string where)
		{
			Type found;
			if (f_componentTypes.TryGetValue(name, out found))
			{
				return found;
			}
			List<Type> matches = new List<Type>();
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			for (int i = 0; i < assemblies.Length; i++)
			{
				Type[] types;
				try
				{
					types = assemblies[i].GetTypes();
				}
				catch (ReflectionTypeLoadException exception)
				{
					types = exception.Types;
				}
				for (int j = 0; j < types.Length; j++)
				{
					Type type = types[j];
					if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
					{
						continue;
					}
					if (type.FullName == name)
					{
						matches.Clear();
						matches.Add(type);
						i = assemblies.Length;
						break;
					}
					if (type.Name == name)
					{
						matches.Add(type);
					}
				}
			}
			if (matches.Count == 0)
			{
				Debug.LogError(where + ": no component type " + name);
				return null;
			}
			if (matches.Count > 1)
			{
				Debug.LogError(where + ": several component types are named " + name + "; write the full name (" + matches[0].FullName + " is used)");
			}
			f_componentTypes[name] = matches[0];
			return matches[0];
		}
	}
}
