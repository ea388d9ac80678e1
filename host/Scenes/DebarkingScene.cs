using UnityEngine;

/// <summary>
/// The DEBARKING scene. Handle 0 carries the log along X through the blades at the origin, over
/// four points (x = -3, -1, 2, 3: key points 0, 1/3, 5/6, 1); handle 1 moves in the middle
/// segment. The ring under the log shows the turning point and the hit zone. The point turns at a
/// constant 180°/s, a lap of 2 s, so it is in the zone every 2 s after the start, for ±0.3 s at
/// first (hit angle 90 plus 10 either side) down to ±0.22 s at full speed (hit angle 60).
/// </summary>
public static class DebarkingScene
{
    public static void Build()
    {
        Camera camera = ProcessScenes.MakeCamera("DebarkingCamera", new Vector3(0f, 2f, -11f), new Vector3(10f, 0f, 0f));

        DebarkingLog logPrefab = Kit.Prefab("DebarkingLog", go =>
        {
            DebarkingLog log = Kit.Add<DebarkingLog>(go);
            log.maskController = Kit.Add<OnePlaneCuttingController>(go);
            GameObject body = Kit.Obj("LogBody", go.transform, new Vector3(1.5f, 0f, 0f));
            body.transform.localScale = new Vector3(3f, 0.6f, 0.6f);
            Kit.Add<MeshRenderer>(body);
        }).GetComponent<DebarkingLog>();

        GameObject root = Kit.Obj("DebarkingProcess");

        Transform[] handle0Points = new Transform[]
        {
            Kit.Obj("Handle0Point0", root.transform, new Vector3(-3f, 0f, 0f)).transform,
            Kit.Obj("Handle0Point1", root.transform, new Vector3(-1f, 0f, 0f)).transform,
            Kit.Obj("Handle0Point2", root.transform, new Vector3(2f, 0f, 0f)).transform,
            Kit.Obj("Handle0Point3", root.transform, new Vector3(3f, 0f, 0f)).transform
        };
        Transform[] handle1Points = new Transform[]
        {
            Kit.Obj("Handle1Point0", root.transform, new Vector3(0.3f, 0f, 0f)).transform,
            Kit.Obj("Handle1Point1", root.transform, new Vector3(3.3f, 0f, 0f)).transform
        };
        GameObject handle0 = Kit.Obj("Handle0", root.transform, handle0Points[0].position);
        GameObject handle1 = Kit.Obj("Handle1", root.transform, handle1Points[0].position);
        // The log's near end starts at handle 0, so it reaches the blades over the first segments.
        Transform spawnAnchor = Kit.Obj("DebarkingLogSpawnAnchor", handle0.transform).transform;

        GameObject blades = Kit.Obj("Blades", root.transform);
        GameObject maskPlane = Kit.Obj("DebarkingMaskPlane", root.transform);
        GameObject logMask = Kit.Obj("LogMask", root.transform);

        DebarkingProcess controller = Kit.Add<DebarkingProcess>("DebarkingProcessController", root.transform);
        controller.processMiscellaneous = ProcessScenes.Miscellaneous(camera);
        controller.drawRequest = ProcessScenes.DrawRequest(ItemType.LOG, ItemType.DEBARKED_LOG);
        controller.logMaskRenderer = Kit.Add<MeshRenderer>(logMask);
        controller.configs = System.Array.ConvertAll(ProcessScenes.Species(), w => new DebarkingProcess.DebarkingWoodConfiguration() { woodType = w, debarkingLogPrefab = logPrefab });
        controller.handle0 = handle0.transform;
        controller.handle1 = handle1.transform;
        controller.logSpawnAnchor = spawnAnchor;
        controller.handle0Points = handle0Points;
        controller.handle1Points = handle1Points;
        controller.progress = 0f;
        controller.progressSpeed = 0.5f;
        controller.bladesRoot = blades.transform;
        controller.bladesRotationSpeedCurve = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(1f, 1f));
        controller.mMBladesSpeed = new Vector2(1f, 10f);
        controller.speedGainStagesCount = 5;
        controller.mMPointSpeed = new Vector2(18f, 18f);
        controller.pointSpeed = 18f;
        controller.mMHitAngle = new Vector2(90f, 60f);
        controller.hitAngle = 90f;
        controller.hitAllowedThreshold = 10f;
        controller.debarkingMaskPlane = maskPlane;

        // The ring, low on the screen.
        Transform canvasRoot = ProcessScenes.SceneCanvas("DebarkingCanvas");
        RectTransform ring = Kit.UI("DebarkingRing", canvasRoot, new Vector2(0f, -250f), new Vector2(300f, 300f));
        controller.ringRootRect = ring;
        RectTransform hitZone = Kit.UI("HitZone", ring, new Vector2(0f, 0f), new Vector2(300f, 300f));
        controller.hitAngleImage = Kit.Add<UnityEngine.UI.Image>(hitZone.gameObject);
        controller.hitAngleRect = hitZone;
        RectTransform point = Kit.UI("RingPoint", ring, new Vector2(0f, 0f), new Vector2(300f, 300f));
        controller.pointAngleImage = Kit.Add<UnityEngine.UI.Image>(point.gameObject);
        controller.pointAngleRect = point;
    }
}
