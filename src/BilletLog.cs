/*
 * Models a round log as a ring of billets, each linked to a left and a right neighbour, and splits
 * it piece by piece. Initialize closes the ring and makes all billets the active group.
 * CheckCutSuccess and TryCut both find the billet whose up axis lies within cutThreshold degrees
 * of the axe direction, then collect a run of neighbours to its right. Only TryCut breaks the
 * links, regroups both sides under new physics roots and retires the old group. SetActiveGroup
 * then lets the caller choose one of the resulting groups to chop next.
 */
using System.Collections.Generic;
using UnityEngine;

public class BilletLog : MonoBehaviour
{
    /// <summary>
    /// Every billet of the log; activeGroup and groups hold subsets of it.
    /// </summary>
    public Billet[] billets;
    public float logRotation;
    public Transform defaultGroupRoot;

    // Current billeetes setup
    public BilletGroup activeGroup;
    /// <summary>
    /// Groups made by TryCut, searched by root in GetGroupByRoot.
    /// </summary>
    public List<BilletGroup> groups;

    int groupID;

    public Transform tutorialPlanePrefab;
    public TransformInfo tutorialPlaneTInfo;

    /// <summary>
    /// Largest absolute angle in degrees between a billet's up axis and the axe direction that
    /// still counts as a hit; Initialize overwrites it from the settings.
    /// </summary>
    public float cutThreshold = 10f;

    /// <summary>
    /// Expects at least two billets, because the first billet links to index 1.
    /// </summary>
    public void Initialize(BilletLogSettings settings)
    {
        cutThreshold = settings.cutThreshold;
        // The starting group holds every billet under defaultGroupRoot and is not added to groups.
        activeGroup = new BilletGroup();
        activeGroup.billets = new List<Billet>(billets);
        activeGroup.count = billets.Length;
        activeGroup.root = defaultGroupRoot;

        // Builds a closed ring. With 8 billets, billet 0 gets left neighbour 7 and billet 7 gets
        // right neighbour 0.
        for (int i = 0; i < billets.Length; i++)
        {
            if (i > 0 && i < billets.Length - 1)
            {
                billets[i].rightNeighbour = billets[i + 1];
                billets[i].leftNeighbour = billets[i - 1];
            }
            else if (i == 0)
            {
                billets[i].rightNeighbour = billets[i + 1];
                billets[i].leftNeighbour = billets[billets.Length - 1];
            }
            else if (i == billets.Length - 1)
            {
                billets[i].rightNeighbour = billets[0];
                billets[i].leftNeighbour = billets[i - 1];
            }
            // Every billet except the first gets a tutorial plane; TryCut destroys it when it
            // chops at that billet.
            if (settings.isTutorialMode && i > 0)
            {
                billets[i].tutorialPlane = Instantiate(tutorialPlanePrefab, billets[i].transform);
                tutorialPlaneTInfo.ApplyTo(ref billets[i].tutorialPlane);
            }

            Debug.Log(billets[i].transform.gameObject.name + " " + billets[i].rightNeighbour.transform.gameObject.name + " " + billets[i].leftNeighbour.transform.gameObject.name);
        }
    }

    /// <summary>
    /// Counts the billets still linked to at least one neighbour. Example: with 8 billets where
    /// billets 0 and 1 are isolated, it returns 6.
    /// </summary>
    public int GetUncutBilletsCount()
    {
        int uncurBilletsCount = 0;
        for (int i = 0; i < billets.Length; i++)
        {
            if (billets[i].rightNeighbour == null && billets[i].leftNeighbour == null)
            {
                uncurBilletsCount++;
            }
        }
        return billets.Length - uncurBilletsCount;
    }

    public bool CheckCutSuccess(float _logRotation, float angle)
    {
        logRotation = _logRotation;
        // Same axe direction as TryCut for the same angle. Each billet's up axis is compared to it
        // by signed angle around world up.
        Vector3 hitDir = Quaternion.Euler(-90f, angle, 0f) * Vector3.up;
        {
            {

                if (FUtils.instance == null)
                {
                }
                FUtils.DrawLine(defaultGroupRoot.position, defaultGroupRoot.position + hitDir * 5f, Color.green, "angleDir");
                for (int i = 0; i < activeGroup.count; i++)
                {
                    Debug.Log("--i " + i);
                    Billet _billet = activeGroup.billets[i];
                    float _angle = Vector3.SignedAngle(hitDir, _billet.transform.up, new Vector3(0, 1f, 0f));
                    int t = 0;
                    // On the intact ring the run is capped at half the billets; on an open chain
                    // it runs to the chain's right end.
                    int maxT = activeGroup.count / 2;
                    if (Mathf.Abs(_angle) <= cutThreshold)
                    {
                        List<Billet> angleMatches = new List<Billet>();
                        Billet nextNeightbour = _billet;
                        Billet nextnextNeightbour = _billet.rightNeighbour;
                        angleMatches.Add(_billet);
                        t++;
                        while (nextNeightbour.rightNeighbour != null && (activeGroup.count == billets.Length ? t < maxT : true))
                        {
                            nextNeightbour = nextnextNeightbour;
                            Debug.Log("??? " + (maxT == billets.Length / 2 ? true : false));
                            if (!angleMatches.Contains(nextNeightbour)) angleMatches.Add(nextNeightbour);
                            nextnextNeightbour = nextNeightbour.rightNeighbour;
                            t++;
                        }
                        Debug.Log("NextNeightbour fail " + nextNeightbour.transform.gameObject.name);

                        // A run covering the whole group would leave nothing on the other side, so
                        // it is not a cut.
                        if (angleMatches.Count == activeGroup.count)
                        {
                            return false;
                        }

                        // Returns on the first matching billet in group order; later billets are
                        // not checked.
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Repeats the search in CheckCutSuccess, then performs the split. Example on an intact ring of
    /// 8 hit at billet 2: the run is 2, 3, 4, 5, and the remainder is the chain 6, 7, 0, 1. Both
    /// halves become new groups.
    /// </summary>
    public bool TryCut(float _logRotation, float angle)
    {
        logRotation = _logRotation;
        Debug.Log("ssss");
        Vector3 hitDir = Quaternion.Euler(-90f, angle, 0f) * Vector3.up;
        {
            {

                if (FUtils.instance == null)
                {
                }
                FUtils.DrawLine(defaultGroupRoot.position, defaultGroupRoot.position + hitDir * 5f, Color.green, "angleDir");
                for (int i = 0; i < activeGroup.count; i++)
                {
                    Debug.Log("--i " + i);
                    Billet _billet = activeGroup.billets[i];
                    float _angle = Vector3.SignedAngle(hitDir, _billet.transform.up, new Vector3(0, 1f, 0f));
                    int t = 0;
                    int maxT = activeGroup.count / 2;
                    if (Mathf.Abs(_angle) <= cutThreshold)
                    {
                        List<Billet> angleMatches = new List<Billet>();
                        Billet nextNeightbour = _billet;
                        Billet nextnextNeightbour = _billet.rightNeighbour;
                        if(nextNeightbour.tutorialPlane != null)
                        {
                            Destroy(nextNeightbour.tutorialPlane.gameObject);
                        }
                        angleMatches.Add(_billet);
                        t++;
                        // On a chain hit at its left end, the walk reaches the right end, so the
                        // run is the whole group and nothing is cut.
                        while (nextNeightbour.rightNeighbour != null && (activeGroup.count == billets.Length ? t < maxT : true))
                        {
                            nextNeightbour = nextnextNeightbour;
                            Debug.Log("??? " + (maxT == billets.Length / 2 ? true : false));
                            if (!angleMatches.Contains(nextNeightbour)) angleMatches.Add(nextNeightbour);
                            nextnextNeightbour = nextNeightbour.rightNeighbour;
                            t++;
                        }
                        Debug.Log("NextNeightbour fail " + nextNeightbour.transform.gameObject.name);

                        if (angleMatches.Count == activeGroup.count)
                        {
                            return false;
                        }

                        // The billets just outside the run become the ends of the remaining
                        // group, wherever the run lies in the ring.
                        Billet outerLeft = angleMatches[0].leftNeighbour;
                        Billet outerRight = angleMatches[angleMatches.Count - 1].rightNeighbour;
                        // Unlinking both ends of the run makes it an open chain of its own.
                        angleMatches[angleMatches.Count - 1].rightNeighbour = null;
                        angleMatches[0].leftNeighbour = null;

                        // This is the same list object as activeGroup.billets, so the remainder is
                        // handed to the new group rather than copied.
                        List<Billet> oldGroupBillets = activeGroup.billets;
                        for (int i1 = 0; i1 < angleMatches.Count; i1++)
                        {
                            oldGroupBillets.Remove(angleMatches[i1]);
                        }
                        // The billets just outside the run drop their links into it, so the
                        // remainder also becomes an open chain.
                        if (outerLeft != null) outerLeft.rightNeighbour = null;
                        if (outerRight != null) outerRight.leftNeighbour = null;

                        // Single billets are moved off the logs layer; SetActiveGroup would reject
                        // a group of one anyway.
                        if(angleMatches.Count == 1)
                        {
                            angleMatches[0].transform.gameObject.layer = LayerMask.NameToLayer("Default");
                        }
                        if (oldGroupBillets.Count == 1)
                        {
                            oldGroupBillets[0].transform.gameObject.layer = LayerMask.NameToLayer("Default");
                        }

                        // Both pieces get fresh roots and a physics push. The old root is
                        // destroyed unless it is defaultGroupRoot, which stays as the log's
                        // anchor.
                        groups.Add(PushNewBilletGroup(angleMatches));
                        groups.Add(PushNewBilletGroup(oldGroupBillets));
                        if (activeGroup.root != null)
                        {
                            if (activeGroup.root != defaultGroupRoot)
                            {
                                Destroy(activeGroup.root.gameObject);
                            }
                        }
                        groups.Remove(activeGroup);

                        Debug.Log("ERWERWER " + groups.Count);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// billet is a hit collider's transform, and its parent must be a root listed in groups. On
    /// acceptance, the root loses its Rigidbody and snaps back to the log's origin, so the piece
    /// stops moving and can be turned in place.
    /// </summary>
    public bool SetActiveGroup(Transform billet)
    {
        Debug.Log("BILLET");
        BilletGroup group = GetGroupByRoot(billet.parent);
        if (group != null && group.count > 1)
        {
            Destroy(billet.parent.GetComponent<Rigidbody>());
            activeGroup = group;
            activeGroup.root.localPosition = new Vector3(0f, 0f, 0f);
            activeGroup.root.localRotation = Quaternion.Euler(0f, 0f, 0f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Creates a root named GroupRoot plus a running number under this log and moves the billets
    /// onto it. It then adds a Rigidbody pushed along the average of their up axes, at a point 1.5
    /// units above defaultGroupRoot. The force grows with the square root of the group size: a
    /// group of 4 gets 20 × 2 = 40. If the up axes cancel out, Normalize leaves a zero vector and
    /// no force is applied.
    /// </summary>
    public BilletGroup PushNewBilletGroup(List<Billet> billets)
    {
        BilletGroup group = new BilletGroup();
        group.billets = billets;
        group.count = billets.Count;
        Transform go = new GameObject("GroupRoot"+groupID).transform;
        groupID++;
        go.SetParent(transform);
        go.localPosition = new Vector3(0, 0, 0);
        group.root = go;

        Vector3 forceDir = Vector3.zero;
        for (int i = 0; i < billets.Count; i++)
        {
            billets[i].transform.SetParent(go);
            forceDir += billets[i].transform.up;
        }
        forceDir.Normalize();
        Rigidbody rb = go.gameObject.AddComponent<Rigidbody>();
        rb.AddForceAtPosition(forceDir * 20f * Mathf.Sqrt(group.count), defaultGroupRoot.position + new Vector3(0f, 1.5f, 0f));
        return group;
    }

    /// <summary>
    /// Linear search; returns null if no group has this root.
    /// </summary>
    public BilletGroup GetGroupByRoot(Transform t)
    {
        for (int i = 0; i < groups.Count; i++)
        {
            if (groups[i].root == t)
            {
                return groups[i];
            }
        }
        return null;
    }
}


/// <summary>
/// One piece of the log. Its neighbour links form the ring or chain that TryCut splits.
/// </summary>
[System.Serializable]
public class Billet
{
    private Billet _rightNeighbour;
    /// <summary>
    /// The getter reports no neighbour whenever rightName is "Null". The setter keeps rightName in
    /// step, writing the neighbour's GameObject name or "Null".
    /// </summary>
    public Billet rightNeighbour
    {
        get
        {
            if (rightName == "Null")
            {
                return null;
            }
            return _rightNeighbour;
        }
        set
        {
            _rightNeighbour = value;
            if (value != null)
            {
                rightName = value.transform.gameObject.name;
            }
            else
            {
                rightName = "Null";
            }
        }
    }
    private Billet _leftNeighbour;
    /// <summary>
    /// Mirrors rightNeighbour, using leftName.
    /// </summary>
    public Billet leftNeighbour
    {
        get
        {
            if (leftName == "Null")
            {
                return null;
            }
            return _leftNeighbour;
        }
        set
        {
            _leftNeighbour = value;
            if (value != null)
            {
                leftName = value.transform.gameObject.name;
            }
            else
            {
                leftName = "Null";
            }
        }
    }
    public string rightName;
    public string leftName;
    public Transform transform;
    public Transform tutorialPlane;
    public Rigidbody rb;
    public int index;
    public float angle;
}

/// <summary>
/// A piece of the log: its physics root and its billets, with count set when the group is made.
/// </summary>
[System.Serializable]
public class BilletGroup
{
    public Transform root;
    public List<Billet> billets;
    public int count;
}
