// Stand-in for UnityEngine.SerializeField: marks a field the inspector sets.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}
}
