/*
 * An empty Odin-serialized component with no fields or behaviour of its own.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class SellHandler : SerializedMonoBehaviour
{
    
}
