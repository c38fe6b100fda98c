/*
 * Scrolls textures each frame while the nearest ancestor GraphicObject is not paused, or always
 * when there is no such ancestor. Each ScrollInfo entry turns its speed and direction into an
 * offset. With a Renderer, the accumulated distance becomes the absolute offset of one material
 * texture property. With only a UITexture, this frame's offset is added to the uvRect and wrapped.
 * OnStart looks up the ancestor, Renderer and UITexture; until it runs, no offsets are applied.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Evlelia
{

    [System.Serializable]
    public class TextureScroller : GraphicObject
    {
        public enum DIRECTION
        {
            UNSET = 0,
            UP,
            DOWN,
            LEFT,
            RIGHT,
            ANGLE,
        };

        [System.Serializable]
        public class ScrollInfo
        {
            [SerializeField]
            public int targetMaterialNo;
            public DIRECTION direction;
            public float angle;
            public float speed;
            public float totalSpeed;
            public string propertyName = "_MainTex";
        }
        
        private UITexture f_uiTexture;
        private GraphicObject f_graphicObject;
        private Renderer f_renderer;
        public List<ScrollInfo> f_scrollInfos = new List<ScrollInfo>();
        private Vector2 f_offset = new Vector2(0, 0);
        
        public override void OnAwake()
        {
            // The name is saved before base.OnAwake and restored after it, so the object keeps the
            // name it had before.
            string name = GetName();
            base.OnAwake();
            SetName(name);
        }
        
        public override void OnStart()
        {
            // Finds the nearest ancestor with a GraphicObject component, not this object itself.
            // Its owner is copied here, and its pause state gates OnUpdate.
            GameObject parent = FindParentObject(typeof(GraphicObject), gameObject);
            if (null != parent)
            {
                f_graphicObject = parent.GetComponent(typeof(GraphicObject)) as GraphicObject;
                if (null != f_graphicObject)
                {
                    SetOwner(f_graphicObject.GetOwner());
                }
            }
            
            f_uiTexture = gameObject.GetComponent(typeof(UITexture)) as UITexture;
            f_renderer = GetComponent(typeof(Renderer)) as Renderer;
        }

        public override void OnUpdate()
        {
            if (null == f_graphicObject || !f_graphicObject.IsPaused())
            {
                float totalSpeed = 0;
                string propertyName = string.Empty;
                foreach (ScrollInfo scrollInfo in f_scrollInfos)
                {

                    if(null != f_renderer)
                    {
                        // On the Renderer path, totalSpeed accumulates distance over time. For
                        // example, speed 0.5 at 0.02 s per frame adds 0.01 each frame and reaches
                        // 1.2 after 120 frames.
                        scrollInfo.totalSpeed += Time.deltaTime * scrollInfo.speed;

                    }else if(null != f_uiTexture)
                    {
                        // On the UITexture path, totalSpeed holds only this frame's distance,
                        // because the result is added to the existing uvRect below instead of set
                        // absolutely.
                        scrollInfo.totalSpeed = Time.deltaTime * scrollInfo.speed;
                    }

                    totalSpeed = scrollInfo.totalSpeed;
                    switch(scrollInfo.direction)
                    {
                    case DIRECTION.UNSET:
                        f_offset.Set(0, 0);
                        break;
                    case DIRECTION.UP:
                        // % 1 keeps only the fractional part, so a total of 1.2 gives an offset of
                        // 0.2. In C# the remainder takes the dividend's sign, so DOWN with 1.2
                        // gives -0.2.
                        f_offset.Set(0, totalSpeed % 1);
                        break;
                    case DIRECTION.DOWN:
                        f_offset.Set(0, -totalSpeed % 1);
                        break;
                    case DIRECTION.LEFT:
                        f_offset.Set(-totalSpeed % 1, 0);
                        break;
                    case DIRECTION.RIGHT:
                        f_offset.Set(totalSpeed % 1, 0);
                        break;
                    case DIRECTION.ANGLE:
                        // * and % bind left to right, so each axis is (component × totalSpeed) %
                        // 1. At 90 degrees the x term is about zero and y matches UP's result.
                        f_offset.Set(
                                UnityEngine.Mathf.Cos(Mathf.Deg2Rad * scrollInfo.angle) * totalSpeed % 1,
                                UnityEngine.Mathf.Sin(Mathf.Deg2Rad * scrollInfo.angle) * totalSpeed % 1
                                );
                        break;
                    }
                    
                    // When both a Renderer and a UITexture are present, only the Renderer is
                    // scrolled.
                    if(null != f_renderer)
                    {
                        propertyName = scrollInfo.propertyName;
                        // A material index beyond the renderer's count is skipped without error,
                        // and an empty property name falls back to _MainTex.
                        if (scrollInfo.targetMaterialNo < f_renderer.materials.Length)
                        {
                            if (string.IsNullOrEmpty(propertyName)) { propertyName = "_MainTex"; }
                                f_renderer.materials[scrollInfo.targetMaterialNo].SetTextureOffset(propertyName, f_offset);
                        }
                    }
                    else if(null != f_uiTexture)
                    {
                        Rect rect = f_uiTexture.uvRect;
                        rect.x += f_offset.x;
                        rect.y += f_offset.y;

                        // Wraps the origin back into the range 0 to the rect size. With width 1,
                        // an x of 1.3 becomes 0.3 and an x of -0.2 becomes 0.8; a value exactly
                        // equal to the width is left as is.
                        while(rect.x > rect.width) { rect.x -= rect.width; }
                        while(rect.x < 0) { rect.x += rect.width; }
                        while(rect.y > rect.height) { rect.y -= rect.height; }
                        while(rect.y < 0) { rect.y += rect.height; }

                        f_uiTexture.uvRect = rect;
                    }
                }
            }
        }
    }
}
