/*
 * Snapshots a transform into a TransformInfo; GetInfoGlobal stores world position, rotation and
 * lossy scale in the same local-named fields, so a reader must know which variant filled it.
 */
using UnityEngine;
using static FUtils;
using System.Security.Cryptography;
using DG.Tweening;

public static class FExtensions
{
    public static TransformInfo GetInfo(this Transform t)
    {
        return new TransformInfo() { localPosition = t.localPosition, localRotation = t.localRotation, localScale = t.localScale};
    }

    public static TransformInfo GetInfoGlobal(this Transform t)
    {
        return new TransformInfo() { localPosition = t.position, localRotation = t.rotation, localScale = t.lossyScale };
    }
}
