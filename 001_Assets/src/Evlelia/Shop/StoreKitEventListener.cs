/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;

namespace Evlelia
{
public class StoreKitEventListener : MonoBehaviour
{
}
}
