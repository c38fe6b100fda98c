// Stand-in for UnityEngine.ExecuteInEditMode: runs a script in the editor too (there is no editor here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
