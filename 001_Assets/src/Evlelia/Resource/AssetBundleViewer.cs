/*
 * MonoBehaviour with no fields or behaviour beyond an empty public constructor.
 */
using UnityEngine;

namespace Evlelia
{
    public class AssetBundleViewer : MonoBehaviour
    {
        public AssetBundleViewer() {}
    }
}
