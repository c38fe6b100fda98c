/*
 * Empty component listed in the Add Component menu under Custom/Evlelia, with no fields or
 * behaviour.
 */
using UnityEngine;

namespace Evlelia
{
    [AddComponentMenu("Custom/Evlelia/ButtonAnimationTester")]
    public class ButtonAnimationTester : MonoBehaviour
    {
        public ButtonAnimationTester() {}
    }
}
