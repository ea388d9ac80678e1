// Stand-in for OnePlaneCuttingController, a clipping-plane render effect (not in this repository):
// a component that holds the plane object. It renders nothing here.
using UnityEngine;

public class OnePlaneCuttingController : MonoBehaviour
{
    public GameObject plane;
}
