// Stand-in for UnityEngine.GameObject: AddComponent by the component type's name (Unity's obsolete form).
using System;
using System.Reflection;

namespace UnityEngine
{
	public partial class GameObject
	{
		public Component AddComponent(string className)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type type in assembly.GetTypes())
				{
					if (type.Name == className && typeof(Component).IsAssignableFrom(type))
					{
						return AddComponent(type);
					}
				}
			}
			return null;
		}
	}
}
