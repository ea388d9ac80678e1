// Stand-in for sunny.mask.UIAdvancedMask, a UI mask component. It masks nothing here.
using UnityEngine;

namespace sunny.mask
{
    public class UIAdvancedMask : MonoBehaviour
    {
    }
}
