using UnityEngine;

/// <summary>
/// The CUT_SHORT_LOG scene (chopping). A short log stands upright at the origin as a ring of eight
/// billets (radius 1), each facing outward (its up), at 22.5° + 45°·i about Y (0° is +Z, 90° is
/// +X). The axe strikes from the camera side: the billet whose up points at -Z (180°, within 10°)
/// is where the split starts. rotationSpeed 180 turns the log 45° per 180 px of horizontal drag
/// (right is +). The camera looks down at the ring from the front; billets are picked on their
/// own layer. A billet at ring angle 0, 45 .. 315° is at screen (360, 707), (464, 687),
/// (520, 635), (484, 573), (360, 543), (236, 573), (200, 635), (256, 687).
/// </summary>
public static class AxeScene
{
    const int BilletsCount = 8;
    const float RingRadius = 1f;

    public static void Build()
    {
        Camera camera = ProcessScenes.MakeCamera("AxeCamera", new Vector3(0f, 3.5f, -6f), new Vector3(30f, 0f, 0f));

        Transform tutorialPlane = Kit.Prefab("BilletTutorialPlane", go =>
        {
            Kit.Add<MeshRenderer>(go);
        }).transform;
        BilletLog logPrefab = MakeLogPrefab(tutorialPlane);

        GameObject root = Kit.Obj("AxeProcess");

        BilletLogStream stream = Kit.Add<BilletLogStream>("BilletLogStream", root.transform);
        stream.billetSpawnAnchor = Kit.Obj("BilletSpawnAnchor", stream.transform).transform;
        stream.generationData = System.Array.ConvertAll(ProcessScenes.Species(), w => new BilletLogGenerationData() { woodType = w, prefab = logPrefab });

        GameObject axe = Kit.Obj("Axe", root.transform, new Vector3(0f, 1.5f, -1.5f));

        AxeProcess controller = Kit.Add<AxeProcess>("AxeProcess", root.transform);
        controller.rotationSpeed = 180f;
        controller.cam = camera;
        controller.logsLayerMask = ProcessScenes.Mask(ProcessScenes.BilletLayer);
        controller.trailRenderer = Kit.Add<TrailRenderer>(Kit.Obj("AxeTrail", axe.transform));
        controller.trailRenderer.enabled = false;
        controller.anim = Kit.Add<Animator>(axe);
        controller.billetLogStream = stream;
        controller.drawRequest = ProcessScenes.DrawRequest(ItemType.SHORT_LOG, ItemType.BILLET);
        controller.defaultBilletSettings = new BilletLogSettings() { cutThreshold = 10f, woodType = WoodType.NONE, isTutorialMode = false };
        controller.processMiscellaneous = ProcessScenes.Miscellaneous(camera);
    }

    static BilletLog MakeLogPrefab(Transform tutorialPlane)
    {
        GameObject prefab = Kit.Prefab("BilletLog", go =>
        {
            BilletLog log = Kit.Add<BilletLog>(go);
            Transform groupRoot = Kit.Obj("DefaultGroupRoot", go.transform).transform;
            log.defaultGroupRoot = groupRoot;
            log.billets = new Billet[BilletsCount];
            for (int i = 0; i < BilletsCount; i++)
            {
                float angle = 22.5f + 45f * i;
                double rad = angle * System.Math.PI / 180.0;
                GameObject billet = Kit.Obj("Billet" + i, groupRoot, new Vector3((float)System.Math.Sin(rad) * RingRadius, 0f, (float)System.Math.Cos(rad) * RingRadius));
                // Pitching 90° turns up to +Z; the yaw then points it outward at angle.
                billet.transform.localRotation = Quaternion.Euler(90f, angle, 0f);
                // The collider box is world-aligned: 0.6 across, 1 tall.
                billet.transform.localScale = new Vector3(0.6f, 1f, 0.6f);
                ProcessScenes.AddCollider(billet, ProcessScenes.BilletLayer);
                Kit.Add<MeshRenderer>(billet);
                log.billets[i] = new Billet() { transform = billet.transform, index = i, angle = angle };
            }
            log.tutorialPlanePrefab = tutorialPlane;
            log.tutorialPlaneTInfo = new TransformInfo()
            {
                localPosition = new Vector3(0f, 0f, 0f),
                localScale = new Vector3(0.02f, 1f, 1f),
                localRotation = Quaternion.Euler(0f, 0f, 0f)
            };
            log.cutThreshold = 10f;
        });
        return prefab.GetComponent<BilletLog>();
    }
}
