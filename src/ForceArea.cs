/*
 * Trigger volume that tracks objects on masked layers while they are inside it and, on every
 * physics step, acts on their rigidbodies. It can add a constant force, add a constant torque, and
 * ease the velocity toward a target, each switched on separately. Vectors not marked as world
 * space are rotated by mTransform on each step. The enter and exit handlers keep the target list
 * and its count in step, and they raise optional callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ForceArea : MonoBehaviour 
{

    /// <summary>
    /// Pairs an entered collider with the Rigidbody on its own GameObject, looked up at entry; when
    /// there is none, rb is null and FixedUpdate skips the target.
    /// </summary>
    [Serializable]
    public class ForceAreaTarget
    {
        public Collider collider;
        public Rigidbody rb;
    }

    public LayerMask collidersMask;
    public List<ForceAreaTarget> enteredColliders;
    /// <summary>
    /// Kept equal to enteredColliders.Count by the trigger handlers; FixedUpdate iterates up to
    /// this value.
    /// </summary>
    private int collidersCount;
    public Transform mTransform;

    [Header("Force")]
    public bool useForce;
    public Vector3 force;
    public bool forceIsWorldSpace;

    [Header("Torque")]
    public bool useTorque;
    public Vector3 torque;
    public bool torqueIsWorldSpace;

    [Header("Velocity")]
    public bool useVelocity;
    public float velocityIncreaseSpeed = 5f;
    public Vector3 velocity;
    public bool velocityIsWorldSpace;

    Vector3 currentForce;
    Vector3 currentTorque;
    Vector3 currentVelocity;

    public Action<Collider> OnColliderEnterAction;
    public Action<Collider> OnColliderExitAction;

    private void Awake()
    {
        enteredColliders = new List<ForceAreaTarget>();
        collidersCount = 0;
        // World-space vectors are captured only here; FixedUpdate refreshes just the local ones
        // from mTransform.
        currentForce = force;
        currentTorque = torque;
    }

    private void FixedUpdate()
    {
        if (!forceIsWorldSpace)
        {
            currentForce = mTransform.rotation * force;
        }
        if (!torqueIsWorldSpace)
        {
            currentTorque = mTransform.rotation * torque;
        }

        if (useVelocity)
        {
            if (velocityIsWorldSpace)
            {
                currentVelocity = velocity;
            }
            else
            {
                currentVelocity = mTransform.rotation * velocity;
            }
        }

        for (int i = 0; i < collidersCount; i++)
        {
            if (enteredColliders[i].rb != null)
            {
                if (useForce)
                    enteredColliders[i].rb.AddForce(currentForce);
                if (useTorque)
                    enteredColliders[i].rb.AddTorque(currentTorque);
                // Lerp factor is deltaTime times velocityIncreaseSpeed; with a 0.02 s physics step
                // and speed 5, t is 0.1, so each step closes 10% of the gap to the target
                // velocity.
                if(useVelocity)
                    enteredColliders[i].rb.velocity = Vector3.Lerp(enteredColliders[i].rb.velocity, currentVelocity, Time.deltaTime * velocityIncreaseSpeed);
            }
        }

    }

    private void OnTriggerEnter(Collider collider)
    {
        // Accepts the collider only if its layer's bit is set in the mask; for example, layer 8
        // tests bit value 256.
        if ((collidersMask.value & 1 << collider.gameObject.layer) == 1 << collider.gameObject.layer)
        {
            collidersCount++; 

            enteredColliders.Add(new ForceAreaTarget() { collider = collider, rb = collider.gameObject.GetComponent<Rigidbody>()});
            
            if (OnColliderEnterAction != null)
                OnColliderEnterAction(collider);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        // Only colliders accepted on entry have a target, so exits from other layers leave the
        // count untouched; Remove drops the first matching entry.
        if (GetTarget(collider) != null)
        {
            collidersCount--;

            enteredColliders.Remove(GetTarget(collider));

            if (OnColliderExitAction != null)
                OnColliderExitAction(collider);
        }
    }

    ForceAreaTarget GetTarget(Collider c)
    {
        for (int i = 0; i < enteredColliders.Count; i++)
        {
            if (enteredColliders[i].collider == c)
                return enteredColliders[i];
        }

        return null;
    }
    /// <summary>
    /// Recomputes from the serialized vectors because Awake and FixedUpdate don't run in edit mode.
    /// Each line shows only a direction, normalized to length 3: red for force, green for torque.
    /// </summary>
    private void OnDrawGizmos()
    {
        currentForce = force;
        currentTorque = torque;

        if (!forceIsWorldSpace)
        {
            currentForce = mTransform.rotation * force;
        }
        if (!torqueIsWorldSpace)
        {
            currentTorque = mTransform.rotation * torque;
        }
        Gizmos.color = Color.red;
        Gizmos.DrawLine(mTransform.position, mTransform.position + currentForce.normalized * 3);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(mTransform.position, mTransform.position + currentTorque.normalized * 3);
    }
}
