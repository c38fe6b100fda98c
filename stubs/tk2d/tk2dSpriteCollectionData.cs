// Stand-in for tk2d's tk2dSpriteCollectionData: a collection of sprite definitions; the game's collections are not shipped, so a collection without definitions (a placeholder) takes any sprite name.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	private static tk2dSpriteCollectionData f_placeholder;

	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public float invOrthoSize = 1.0f;
	public float halfTargetHeight = 1.0f;

	/// <summary>
	/// The id of the sprite of that name, or fallback.
	/// </summary>
	public int GetSpriteIdByName(string name, int fallback)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}
		return fallback;
	}

	public int GetSpriteIdByName(string name)
	{
		return GetSpriteIdByName(name, 0);
	}

	public bool IsValidSpriteId(int id)
	{
		return id >= 0 && id < spriteDefinitions.Length && spriteDefinitions[id] != null;
	}

	/// <summary>
	/// The collection of a sprite that has none: an empty placeholder outside the scene.
	/// </summary>
	internal static tk2dSpriteCollectionData GetPlaceholder()
	{
		if (f_placeholder == null)
		{
			GameObject asset = EngineLoop.CreateAsset("tk2dSpriteCollectionData");
			f_placeholder = asset.AddComponent<tk2dSpriteCollectionData>();
		}
		return f_placeholder;
	}
}
