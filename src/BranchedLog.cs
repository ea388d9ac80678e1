/*
 * Holds a log's branches and answers hit queries for them. GetBranchDamage damages the live branch
 * that owns a collider, GetAliveBranchesCount tells when all branches are down, and
 * TurnToPhysicsLog hands the log to the physics engine.
 */
using UnityEngine;

public class BranchedLog : MonoBehaviour
{
    public LogState logState;

    public Transform rootT;

    public Collider[] mainLogColliders;
    public Branch[] branches;

    public float damageAnimationTime = 0.2f;

    public Color damagedColor;

    public float logRadius;
    public float logLength;

    [HideInInspector]
    public Rigidbody rb;

    public void Initialize()
    {
        logState = LogState.branch_removal;
        for (int i = 0; i < branches.Length; i++)
        {
            branches[i].Initialize(this);
        }
    }

    public int GetAliveBranchesCount()
    {
        int aliveBranchesCount = 0;

        for (int i = 0; i < branches.Length; i++)
        {
            if (branches[i].currentHealth > 0)
            {
                aliveBranchesCount++;
            }
        }

        return aliveBranchesCount;
    }

    public bool GetBranchDamage(Collider branchCollider, int damage)
    {
        for (int i = 0; i < branches.Length; i++)
        {
            for (int j = 0; j < branches[i].colliders.Length; j++)
            {
                if(branches[i].colliders[j] == branchCollider)
                {
                    // Only a branch with health left takes damage and returns true. A collider of
                    // a dead branch or of another object gives false.
                    if(branches[i].currentHealth > 0)
                    {
                        branches[i].GetDamage(damage,damagedColor);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void TurnToPhysicsLog()
    {
        Debug.Log("TURN");
        logState = LogState.physics;
        transform.SetParent(null);

        rb = gameObject.AddComponent<Rigidbody>();
        rb.mass = 50;
        // Position is frozen on X and rotation on X and Y, so the log moves only in the Y-Z plane
        // and spins only about Z.
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        rb.interpolation = RigidbodyInterpolation.Interpolate;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // The two spheres mark the log's ends: one at rootT and one logLength along rootT.forward.
        Gizmos.DrawWireSphere(rootT.position, logRadius);
        Gizmos.DrawWireSphere(rootT.position + rootT.forward * logLength, logRadius);
    }
}

[System.Serializable]
public class LogBranch
{
    public Transform transform;
    public MeshRenderer meshRenderer;

    public Collider collider;

    public DG.Tweening.Tweener[] animationTweeners;
    public Color[] animationColors;
    public bool isPlayingAnimation;

    public int currentHealth;
}
