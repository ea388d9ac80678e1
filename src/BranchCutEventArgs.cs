using UnityEngine;

/// <summary>
/// Sent by CutHandler when a fast enough stroke hits a branch collider.
/// </summary>
public class BranchCutEventArgs
{
    public CutHandler cutHandler;
    public RaycastHit hit;
    public Vector2 mouseVelocity;
}
