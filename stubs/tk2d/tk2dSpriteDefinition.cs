// Stand-in for tk2d's tk2dSpriteDefinition: one sprite of a collection: its name, its box (centre, size) and its collider.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public enum ColliderType
	{
		Unset,
		None,
		Box,
		Mesh,
	}

	public string name = string.Empty;

	/// <summary>
	/// The sprite's box: [0] the centre, [1] the size.
	/// </summary>
	public Vector3[] boundsData = new Vector3[] { Vector3.zero, Vector3.zero };

	public ColliderType colliderType = ColliderType.Unset;

	/// <summary>
	/// The box collider: [0] the centre, [1] the half size.
	/// </summary>
	public Vector3[] colliderVertices = new Vector3[] { Vector3.zero, Vector3.zero };
}
