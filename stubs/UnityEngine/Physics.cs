// Stand-in for the Unity engine's physics (UnityEngine), without simulation. A Collider is a
// world-space axis-aligned box of size 1 around its transform's position, scaled by lossyScale.
// Physics.Raycast finds the nearest collider (the scripts never disable one) on a live active
// object whose layer is in the mask; a ray starting inside a box does not hit it. Rigidbody stores
// its values and adds up the forces it is given; joints and physic materials hold data. Trigger and
// collision messages never fire.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        internal Vector3 m_Origin;
        internal Vector3 m_Direction;

        internal Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Collider m_Collider;

        public Vector3 point
        {
            get { return m_Point; }
            set { m_Point = value; }
        }

        public Collider collider
        {
            get { return m_Collider; }
        }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "Branch", 8 }
        };

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        /// <summary>The layer index of a name the scripts use ("Default" 0, "Branch" 8), or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            // Only these two names are known in this stub, so any other layer name gives -1; Unity
            // looks the name up in the project's layer settings and gives -1 only for a name that
            // is not defined there.
            return layerName != null && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }
    }

    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        PhysicMaterial m_Material;

        public PhysicMaterial material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        internal void GetBox(out Vector3 min, out Vector3 max)
        {
            Transform t = m_GameObject.m_Transform;
            Vector3 center = t.position;
            Vector3 scale = t.WorldScale();
            Vector3 half = new Vector3(Math.Abs(scale.x) * 0.5f, Math.Abs(scale.y) * 0.5f, Math.Abs(scale.z) * 0.5f);
            min = center - half;
            max = center + half;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezeRotationX = 16,
        FreezeRotationY = 32
    }

    public enum RigidbodyInterpolation
    {
        Interpolate = 1
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity = new Vector3(0f, 0f, 0f);
        float m_Mass = 1f;
        RigidbodyConstraints m_Constraints;
        RigidbodyInterpolation m_Interpolation;
        internal Vector3 m_Force = new Vector3(0f, 0f, 0f);
        internal Vector3 m_Torque = new Vector3(0f, 0f, 0f);

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public RigidbodyInterpolation interpolation
        {
            get { return m_Interpolation; }
            set { m_Interpolation = value; }
        }

        public void AddForce(Vector3 force)
        {
            // Forces only add up in m_Force. Unity's physics step turns them into motion, but here
            // they never change velocity or position.
            m_Force = m_Force + force;
        }

        /// <summary>Adds the force and the torque it makes about the body's position.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            m_Force = m_Force + force;
            // The torque is taken about the transform's position. Unity applies the force at the
            // given point, which gives a torque about the body's centre of mass instead.
            m_Torque = m_Torque + Vector3.Cross(position - transform.position, force);
        }

        public void AddTorque(Vector3 torque)
        {
            m_Torque = m_Torque + torque;
        }
    }

    public class Joint : Component
    {
    }

    public sealed class ConfigurableJoint : Joint
    {
        Vector3 m_TargetPosition = new Vector3(0f, 0f, 0f);

        public Vector3 targetPosition
        {
            get { return m_TargetPosition; }
            set { m_TargetPosition = value; }
        }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> s_Ignored = new HashSet<(Collider, Collider)>();

        /// <summary>Records (or forgets) that the two colliders ignore each other.</summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (ReferenceEquals(collider1, null) || ReferenceEquals(collider2, null))
                return;
            if (ignore)
            {
                s_Ignored.Add((collider1, collider2));
                s_Ignored.Add((collider2, collider1));
            }
            else
            {
                s_Ignored.Remove((collider1, collider2));
                s_Ignored.Remove((collider2, collider1));
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            double best = double.MaxValue;
            List<Collider> colliders = PlayerLoop.s_Colliders;
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider c = colliders[i];
                if (c.m_Destroyed || !c.m_GameObject.IsLiveActive)
                    continue;
                if ((layerMask & (1 << c.m_GameObject.m_Layer)) == 0)
                    continue;
                Vector3 min;
                Vector3 max;
                c.GetBox(out min, out max);
                double distance;
                if (!Intersect(ray, min, max, out distance))
                    continue;
                if (distance > maxDistance || distance >= best)
                    continue;
                best = distance;
                found = true;
                hitInfo.m_Collider = c;
                hitInfo.m_Point = ray.m_Origin + ray.m_Direction * (float)distance;
            }
            return found;
        }

        /// <summary>Slab test; the distance to where the ray enters the box.</summary>
        static bool Intersect(Ray ray, Vector3 min, Vector3 max, out double enter)
        {
            enter = double.NegativeInfinity;
            double exit = double.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                double o = axis == 0 ? ray.m_Origin.x : axis == 1 ? ray.m_Origin.y : ray.m_Origin.z;
                double d = axis == 0 ? ray.m_Direction.x : axis == 1 ? ray.m_Direction.y : ray.m_Direction.z;
                double lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                double hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1E-12)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                double t1 = (lo - o) / d;
                double t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    double swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > enter)
                    enter = t1;
                if (t2 < exit)
                    exit = t2;
                if (enter > exit)
                    return false;
            }
            return enter >= 0 && enter <= exit;
        }
    }
}
