// Stand-in for UnityEngine.AddComponentMenu: the editor menu entry of a script (nothing reads it here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		private string f_menuName;

		public AddComponentMenu(string menuName)
		{
			f_menuName = menuName;
		}
	}
}
