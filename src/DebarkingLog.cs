/*
 * Component whose only content is a public OnePlaneCuttingController reference.
 */
using UnityEngine;

public class DebarkingLog : MonoBehaviour
{
    public OnePlaneCuttingController maskController;
}
