/*
 * Base class for the game's MonoBehaviour objects. It turns Unity's lifecycle messages into public
 * virtual On* hooks that subclasses override, and maps application pause to OnSuspend and
 * OnResume. It also offers helpers for naming, reparenting and searching the transform hierarchy
 * by name or component type. A static system configuration and a static debug-group bit mask are
 * shared by every instance, and the service properties fetch singletons through GetInstance on
 * each access.
 */
using UnityEngine;

namespace Evlelia
{
    /// <summary>
    /// ゲームオブジェクトベースクラス
    /// </summary>
    public abstract class Object : MonoBehaviour
    {
        /// <summary>
        /// Each group is a bit position in the shared mask, counted from zero in declaration order,
        /// so Graphic is bit 10 and Sound bit 11. Num equals the number of groups listed before it.
        /// </summary>
        public enum DebugLogGroup
        {
            A = 0,
            B,
            C,
            D,
            E,
            F,
            G,
            H,
            I,
            J,
            Graphic,
            Sound,
            Resource,
            Network,
            Other,
            Num,
        }

        
        /// <summary>
        /// One bit per DebugLogGroup. Because the field is static, enabling a group on any object
        /// enables it for all of them, and every group starts off.
        /// </summary>
        private static int f_debugLogMask = 0;
        

        /// <summary>
        /// デバッグ出力グループ
        /// </summary>
        private DebugLogGroup f_debugLogGourp;
        

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected Object()
        {
        }
        
        /// <summary>
        /// システムコンフィグ
        /// </summary>
        private static SystemConfig f_systemConfig = null; /* システムコンフィグ */

        //----- MonoBehaviourのコールバック関数群 -----

        // 初回実行
        protected virtual void Awake()
        {
            // Subclasses override OnAwake rather than Awake. An Awake override that skips
            // base.Awake stops OnAwake from running.
            OnAwake();
        }

        /// <summary>
        /// Empty here, as are the other On* hooks. A direct subclass loses nothing by not calling
        /// base, but a deeper subclass should still call its parent's override.
        /// </summary>
        public virtual void OnAwake() { }
             
        // 初回更新前
        protected virtual void Start()
        {
            OnStart();
        }

        public virtual void OnStart() { }

        // 各フレームごとに一回
        protected virtual void Update()
        {
            OnUpdate();
        }

        public virtual void OnUpdate() { }

        // 全てのUpdateが終わった後
        protected virtual void LateUpdate()
        {
            OnLateUpdate();
        }

        public virtual void OnLateUpdate() { }

        // 物理演算などの一定間隔FPSごとの処理
        protected virtual void FixedUpdate()
        {
            OnFixedUpdate();
        }

        public virtual void OnFixedUpdate() { }

        // ポーズ時に呼ばれる
        public virtual void OnApplicationPause(bool pause)
        {
            // Unity passes true on pause and false on resume. The two cases go to separate hooks,
            // so subclasses need not branch on the flag.
            if(pause)
                OnSuspend();
            else
                OnResume();
        }

        public virtual void OnSuspend() { }

        public virtual void OnResume() { }

        // アプリケーション終了時に呼ばれる
        public virtual void OnApplicationQuit() { }

        // 削除時
        public virtual void OnDestroy() { }

        // 無効時
        protected virtual void OnDisable() { }

        // 有効時
        protected virtual void OnEnable() { }

        public void SetName(string name)
        {
            gameObject.name = name;
        }

        public string GetName()
        {
            return gameObject.name;
        }

        public void SetParent(Object parent)
        {
            SetParentGameObject(parent.gameObject);
        }
        
        public void SetParent(GameObject parent)
        {
            SetParentGameObject(parent);
        }

        public void ResetParent()
        {
            ResetParentGameObject();
        }

        public GameObject GetParent()
        {
            return GetParentGameObject();
        }
        
        public void SetParentGameObject(Object parent)
        {
            SetParentGameObject(parent.gameObject);
        }

        public void SetParentGameObject(GameObject parent)
        {
            // A null parent is ignored and the current parent is kept; detaching happens only
            // through ResetParentGameObject.
            if (null != parent)
            {
                transform.parent = parent.transform;
            }
        }

        public void ResetParentGameObject()
        {
            transform.parent = null;
        }

        public GameObject GetParentGameObject()
        {
            if (null == transform.parent)
            {
                return null;
            }
            return transform.parent.gameObject;
        }
        protected void DebugPrint(string message)
        {
        }

        protected static void DebugPrint(string message, string name)
        {
        }

        protected void DebugWarning(string message)
        {
        }

        protected static void DebugWarning(string message, string name)
        {
        }

        protected void DebugError(string message)
        {
        }

        protected static void DebugError(string message, string name)
        {
        }

        public static void SetSystemConfig(SystemConfig systemConfig)
        {
            // Stored in a static field, so one call configures every Object. Until it is called,
            // the systemConfig property returns null.
            f_systemConfig = systemConfig;
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        protected SystemConfig systemConfig
        {
            get { return f_systemConfig; }
        }

        protected Display display
        {
            // Each access calls GetInstance again instead of caching the result, as do the other
            // service properties below.
            get { return Display.GetInstance(); }
        }
        
        protected Sound sound
        {
            get { return Sound.GetInstance(); }
        }
        
        protected Input input
        {
            get { return Input.GetInstance(); }
        }

        protected Resource resource
        {
            get { return Resource.GetInstance(); }
        }
        
        protected ResourceLoader resourceLoader
        {
            get { return ResourceLoader.GetInstance(); }
        }
        
        protected Graphic graphic
        {
            get { return Graphic.GetInstance(); }
        }

        /// <summary>
        /// Depth-first, pre-order search below gameObject. Each child's name is tested before its
        /// own subtree, so a match deep inside an earlier child wins over a direct child listed
        /// later. The start object itself is never tested, and a null start returns null.
        /// </summary>
        protected static GameObject FindChildObject(string prefabName, GameObject gameObject)
        {
            if(null != gameObject)
            {
                GameObject childObject = null;
                
                foreach(Transform child in gameObject.transform)
                {
                    GameObject temp = child.gameObject;
                    if(temp.name == prefabName)
                    {
                        return temp;
                    }
                    childObject = FindChildObject(prefabName, temp);
                    if(null != childObject)
                    {
                        return childObject;
                    }
                }
            }
            
            return null;
        }

        protected static GameObject FindChildObject(string prefabName, GameObject gameObject, int depth)
        {
            if(null != gameObject)
            {
                GameObject childObject = null;
                
                // Depth is decremented before the check, so it counts levels below the start.
                // Depth 2 tests children (depth becomes 1) and then grandchildren (0); the next
                // call drops to -1 and stops. A depth of 0 or less finds nothing.
                depth--;
                if(depth >= 0)
                {
                    foreach(Transform child in gameObject.transform)
                    {
                        GameObject temp = child.gameObject;
                        if(temp.name == prefabName)
                        {
                            return temp;
                        }
                        childObject = FindChildObject(prefabName, temp, depth);
                        if(null != childObject)
                        {
                            return childObject;
                        }
                    }
                }
            }
                        
            return null;
        }

        /// <summary>
        /// Walks up one parent at a time, testing each ancestor's name and stopping at the root.
        /// The starting object itself is not tested, and the nearest matching ancestor is returned.
        /// </summary>
        protected static GameObject FindParentObject(string prefabName, GameObject gameObject)
        {
            GameObject child = gameObject;
            GameObject parent = null;
            Transform tr = null;
            while (true)
            {
                tr = child.transform.parent;
                if (null == tr)
                {
                    break;
                }
                
                parent = tr.gameObject;

                if (parent.name == prefabName)
                {
                    return parent;
                }

                child = parent;
            }
            
            return null;
        }

        /// <summary>
        /// Same upward walk, but an ancestor matches when GetComponent finds a component of
        /// componentType on it. The nearest such ancestor is returned, and the start object's own
        /// components are ignored.
        /// </summary>
        protected static GameObject FindParentObject(System.Type componentType, GameObject gameObject)
        {
            GameObject child = gameObject;
            GameObject parent = null;
            Transform tr = null;
            while (true)
            {
                tr = child.transform.parent;
                if (null == tr)
                {
                    break;
                }
                
                parent = tr.gameObject;

                if (null != parent.GetComponent(componentType))
                {
                    return parent;
                }

                child = parent;
            }
            
            return null;
        }

        /// <summary>
        /// デバッグプリントログ表示グループ設定
        /// </summary>
        /// <param name="debugLogGroup">表示グループ</param>
        public void SetDebugLogGroup(DebugLogGroup debugLogGroup)
        {
            f_debugLogGourp = debugLogGroup;
        }

        /// <summary>
        /// デバッグプリント表示有効化
        /// </summary>
        /// <param name="debugLogGroup">表示グループ列挙値</param>
        public static void EnableDebugPrint(DebugLogGroup debugLogGroup)
        {
            // Masking with 0x1F keeps the shift in 0 to 31, the width of an int; for Sound (11)
            // this sets 1 << 11 = 2048. OR-ing leaves the other groups' bits unchanged, and
            // enabling a group twice has no further effect.
            f_debugLogMask |= 1 << ((int)debugLogGroup & 0x1F);
        }

        /// <summary>
        /// デバッグプリント表示無効化
        /// </summary>
        /// <param name="debugLogGroup">表示グループ列挙値</param>
        public static void DisableDebugPrint(DebugLogGroup debugLogGroup)
        {
            f_debugLogMask &= ~(1 << ((int)debugLogGroup & 0x1F));
        }

        /// <summary>
        /// デバッグプリント表示有効化判定
        /// </summary>
        /// <param name="debugLogGroup">表示グループ列挙値</param>
        /// <returns>表示有効判定</returns>
        public static bool CheckDebugPrint(DebugLogGroup debugLogGroup)
        {
            // True when this group's bit is set. With only Sound enabled the mask is 2048, so
            // Sound returns true and Graphic (bit 10, value 1024) returns false.
            return ((f_debugLogMask & (1 << ((int)debugLogGroup & 0x1F))) != 0);
        }
    }
}
