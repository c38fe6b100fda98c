// Stand-in for tk2d's tk2dBaseSprite (with this game's CreateCollider, SetTexture, GetClipSize, GetCenterPoint, SetUVPositionFromPixelCoords, GetSpriteName): a sprite of a collection by name or id; nothing is drawn, the sprite, colour, scale and flips set are kept.
using UnityEngine;

/// <summary>
/// A collection without definitions (the placeholder a sprite has when none was given) takes any name. The sprite's
/// box and collider come from its definition, else from the BoxCollider its object had when it woke; CreateCollider
/// puts that box collider back on the object if it has none.
/// </summary>
public class tk2dBaseSprite : MonoBehaviour
{
	private tk2dSpriteCollectionData f_collection;
	private int f_spriteId = 0;
	private string f_spriteName;
	private Color f_color = Color.white;
	private Vector3 f_scale = Vector3.one;
	private Texture f_texture;
	private Vector2 f_uvPosition = Vector2.zero;
	private bool f_hasOwnCollider = false;
	private Vector3 f_colliderCenter = Vector3.zero;
	private Vector3 f_colliderSize = Vector3.zero;
	private bool f_colliderIsTrigger = false;

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (f_collection == null)
			{
				f_collection = tk2dSpriteCollectionData.GetPlaceholder();
			}
			return f_collection;
		}
		set { f_collection = value; }
	}

	public int spriteId
	{
		get { return f_spriteId; }
		set { SetSprite(value); }
	}

	public Color color
	{
		get { return f_color; }
		set { f_color = value; }
	}

	public Vector3 scale
	{
		get { return f_scale; }
		set { f_scale = value; }
	}

	public bool FlipX
	{
		get { return f_scale.x < 0.0f; }
		set { f_scale.x = value ? -Mathf.Abs(f_scale.x) : Mathf.Abs(f_scale.x); }
	}

	public bool FlipY
	{
		get { return f_scale.y < 0.0f; }
		set { f_scale.y = value ? -Mathf.Abs(f_scale.y) : Mathf.Abs(f_scale.y); }
	}

	/// <summary>
	/// The definition of the current sprite, or null (a placeholder collection has none).
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection.IsValidSpriteId(f_spriteId) ? Collection.spriteDefinitions[f_spriteId] : null; }
	}

	protected virtual void Awake()
	{
		KeepCollider();
	}

	private void KeepCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null)
		{
			f_hasOwnCollider = true;
			f_colliderCenter = box.center;
			f_colliderSize = box.size;
			f_colliderIsTrigger = box.isTrigger;
		}
	}

	public bool SetSprite(int newSpriteId)
	{
		f_spriteId = newSpriteId;
		tk2dSpriteDefinition def = CurrentSprite;
		if (def != null)
		{
			f_spriteName = def.name;
		}
		return true;
	}

	/// <summary>
	/// Shows the sprite of that name; false (with an error, as tk2d) if the collection has definitions and none of that name.
	/// </summary>
	public bool SetSprite(string spriteName)
	{
		tk2dSpriteCollectionData collection = Collection;
		if (collection.spriteDefinitions.Length == 0)
		{
			f_spriteName = spriteName;
			return true;
		}
		int id = collection.GetSpriteIdByName(spriteName, -1);
		if (id < 0)
		{
			Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
			return false;
		}
		f_spriteId = id;
		f_spriteName = spriteName;
		return true;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		f_collection = newCollection;
		return SetSprite(newSpriteId);
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		f_collection = newCollection;
		return SetSprite(spriteName);
	}

	/// <summary>
	/// This game's addition: the name of the sprite shown.
	/// </summary>
	public string GetSpriteName()
	{
		return f_spriteName;
	}

	/// <summary>
	/// This game's addition: shows another texture (kept).
	/// </summary>
	public void SetTexture(Texture texture)
	{
		f_texture = texture;
	}

	/// <summary>
	/// This game's addition: moves the uv of the sprite to a pixel position (kept).
	/// </summary>
	public void SetUVPositionFromPixelCoords(Vector2 position)
	{
		f_uvPosition = position;
	}

	/// <summary>
	/// This game's addition: the size of the sprite's box.
	/// </summary>
	public Vector2 GetClipSize()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		if (def != null)
		{
			return new Vector2(def.boundsData[1].x, def.boundsData[1].y);
		}
		return new Vector2(f_colliderSize.x, f_colliderSize.y);
	}

	/// <summary>
	/// This game's addition: the centre of the sprite's box.
	/// </summary>
	public Vector2 GetCenterPoint()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		if (def != null)
		{
			return new Vector2(def.boundsData[0].x, def.boundsData[0].y);
		}
		return new Vector2(f_colliderCenter.x, f_colliderCenter.y);
	}

	/// <summary>
	/// This game's addition: builds the sprite's box collider (from its definition, else the one the object had) on an object without a collider, or resizes its box collider.
	/// </summary>
	public void CreateCollider()
	{
		Vector3 center = f_colliderCenter;
		Vector3 size = f_colliderSize;
		tk2dSpriteDefinition def = CurrentSprite;
		if (def != null && def.colliderType == tk2dSpriteDefinition.ColliderType.Box)
		{
			center = def.colliderVertices[0];
			size = def.colliderVertices[1] * 2.0f;
		}
		else if (!f_hasOwnCollider)
		{
			return;
		}
		Collider existing = GetComponent<Collider>();
		BoxCollider box = existing as BoxCollider;
		if (existing == null)
		{
			box = gameObject.AddComponent<BoxCollider>();
			box.isTrigger = f_colliderIsTrigger;
		}
		if (box != null)
		{
			box.center = center;
			box.size = size;
		}
	}
}
