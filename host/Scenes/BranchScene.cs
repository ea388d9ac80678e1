using UnityEngine;

/// <summary>
/// The CUT_BRANCHED_LOG scene (branch cutting). The claw delivers a branched log to the delivery
/// anchor in 1 s (twice the 0.5 s deliver clip), where it lies along world X from x = -2.5 to 2.5
/// at y = z = 0 and turns about its axis at 45° per second; the camera looks at it along +Z from
/// z = -10, so the log spans screen x 83..637 at y 640 and one world unit is about 111 px.
/// Branches (0.4 boxes on the Branch layer, radius 0.6) sit on rings at x = -1.75..1.5, 0.25
/// apart; a stroke that crosses one at 10 px or more per frame cuts it (damage 2, health 2), up to
/// four per stroke. The cut line is drawn on the camera plane between the camera and the log.
/// </summary>
public static class BranchScene
{
    const float LogLength = 5f;
    const float LogRadius = 0.6f;

    public static void Build()
    {
        Camera camera = ProcessScenes.MakeCamera("BranchCamera", new Vector3(0f, 0f, -10f), new Vector3(0f, 0f, 0f));

        // Prefabs: the log and its branch; OAK and BIRCH have entries (PINE, MAPLE and HEVEA use OAK's).
        BranchedLog logPrefab = MakeLogPrefab();
        Branch[] branchPrefabs = new Branch[] { MakeBranchPrefab("Branch", 0.4f) };

        GameObject root = Kit.Obj("BranchProcess");

        // Camera plane: the cut line's points are raycast onto it.
        GameObject plane = Kit.Obj("CameraPlane", root.transform, new Vector3(0f, 0f, -2f));
        plane.transform.localScale = new Vector3(40f, 40f, 0.01f);
        ProcessScenes.AddCollider(plane, ProcessScenes.CameraPlaneLayer);

        // Generator.
        BranchedLogGenerator generator = Kit.Add<BranchedLogGenerator>("LogGenerator", root.transform);
        generator.generatedLogsAnchor = Kit.Obj("GeneratedLogsAnchor", root.transform).transform;
        generator.logGenerationData = new LogGenerationData[]
        {
            GenerationData(WoodType.OAK, logPrefab, branchPrefabs),
            GenerationData(WoodType.BIRCH, logPrefab, branchPrefabs)
        };

        // Log stream: the claw takes the log from the spawn anchor to the delivery anchor.
        LogStreamController stream = Kit.Add<LogStreamController>("LogStream", root.transform);
        stream.logGenerator = generator;
        GameObject claw = Kit.Obj("MechanicClaw", stream.transform, new Vector3(0f, 3f, 0f));
        stream.mechanicClawAnimator = Kit.Add<Animator>(claw);
        Collider clawCollider = Kit.Add<Collider>(claw);
        stream.logIgnoreColliders = new Collider[] { clawCollider };
        // The log's forward (its length) points along world X, so it turns about X.
        Quaternion alongX = Quaternion.Euler(0f, 90f, 0f);
        stream.logSpawnAnchor = Anchor("LogSpawnAnchor", stream.transform, new Vector3(-LogLength * 0.5f, 4f, 0f), alongX);
        stream.logCutStateAnchor = Anchor("LogCutStateAnchor", stream.transform, new Vector3(-LogLength * 0.5f, 0f, 0f), alongX);
        stream.logDeliveryAnchor = Anchor("LogDeliveryAnchor", stream.transform, new Vector3(-LogLength * 0.5f, 0f, 0f), alongX);
        stream.frontLogRotator = Anchor("FrontLogRotator", stream.transform, new Vector3(LogLength * 0.5f + 0.3f, 0f, 0f), alongX);
        stream.backLogRotator = Anchor("BackLogRotator", stream.transform, new Vector3(-LogLength * 0.5f - 0.3f, 0f, 0f), alongX);
        stream.logDeliverClip = ProcessScenes.Clip(0.5f);
        // A request with default settings uses the generator's own settings and anchor.
        generator.initialLogGenerationSettings = new BranchedLogSettings() { woodType = WoodType.NONE, branchesCount = 0, spawnAnchor = stream.logSpawnAnchor };
        stream.waterStreamArea = MakeForceArea("WaterStream", root.transform, new Vector3(0f, -4f, 2f), new Vector3(-5f, 0f, 0f));

        // Cutter.
        BranchCutter cutter = Kit.Add<BranchCutter>("BranchCutter", root.transform);
        cutter.logStreamController = stream;
        cutter.camera = camera;
        cutter.lineRenderer = Kit.Add<LineRenderer>(Kit.Obj("CutLine", cutter.transform));
        cutter.logRotationAngle = new Vector3(0f, 0f, 45f);
        cutter.maxBranchesCount = 40;
        cutter.cameraPlaneMask = ProcessScenes.Mask(ProcessScenes.CameraPlaneLayer);
        cutter.branchMask = ProcessScenes.Mask(ProcessScenes.BranchLayer);
        cutter.cutHandler = new CutHandler()
        {
            pointsCount = 10,
            damage = 2,
            penetration = 4,
            screenWidthPercent = 1f,
            branchCutVelocityThreshold = 10f
        };

        // Shipping: the conveyor below the cutter and the water barrier at its end.
        ForceArea conveyor = MakeForceArea("ConveyorBelt", root.transform, new Vector3(0f, -3f, 0f), new Vector3(0f, 0f, 30f));
        GameObject barrier = Kit.Obj("WaterBarrier", root.transform, new Vector3(6f, -3f, 0f));
        ConfigurableJoint waterBarrier = Kit.Add<ConfigurableJoint>(barrier);

        BranchProcessController controller = Kit.Add<BranchProcessController>("BranchProcessController", root.transform);
        controller.logStreamController = stream;
        controller.branchCutter = cutter;
        controller.logGenerator = generator;
        controller.defaultSettings = new BranchedLogSettings() { woodType = WoodType.OAK, branchesCount = 8, spawnAnchor = stream.logSpawnAnchor };
        controller.waterBarrier = waterBarrier;
        controller.converyorBeltForceArea = conveyor;
        controller.logWaterPhysicsMaterial = new PhysicMaterial();
        controller.maxLogsCount = 8;
        controller.processMiscellaneous = ProcessScenes.Miscellaneous(camera);
        controller.drawRequest = ProcessScenes.DrawRequest(ItemType.BRANCHED_LOG, ItemType.LOG, ItemType.BRANCH);

        // The scene's own canvas: counters and the ship-logs button.
        Transform canvasRoot = ProcessScenes.SceneCanvas("BranchProcessCanvas");
        BranchProcessCanvas canvas = Kit.Add<BranchProcessCanvas>(canvasRoot.gameObject);
        canvas.branchesCountText = ProcessScenes.Text("BranchesCountText", canvasRoot, new Vector2(-200f, 300f), "Branches 0");
        canvas.logsCountText = ProcessScenes.Text("LogsCountText", canvasRoot, new Vector2(200f, 300f), "Logs 0/" + controller.maxLogsCount);
        ProcessScenes.Button("ShipLogsButton", canvasRoot, new Vector2(250f, -250f), "Ship", canvas.CollectLogsButtonClick);
    }

    static Transform Anchor(string name, Transform parent, Vector3 position, Quaternion rotation)
    {
        GameObject go = Kit.Obj(name, parent);
        go.transform.position = position;
        go.transform.rotation = rotation;
        return go.transform;
    }

    static ForceArea MakeForceArea(string name, Transform parent, Vector3 position, Vector3 force)
    {
        GameObject go = Kit.Obj(name, parent, position);
        go.transform.localScale = new Vector3(12f, 1f, 3f);
        ForceArea area = Kit.Add<ForceArea>(go);
        area.collidersMask = ProcessScenes.Mask(ProcessScenes.BranchLayer);
        area.mTransform = go.transform;
        area.useForce = true;
        area.force = force;
        area.forceIsWorldSpace = true;
        area.torqueIsWorldSpace = true;
        area.velocityIsWorldSpace = true;
        // The collider is a trigger area; trigger messages never fire in the stand-in.
        Kit.Add<Collider>(go);
        return area;
    }

    static LogGenerationData GenerationData(WoodType woodType, BranchedLog logPrefab, Branch[] branchPrefabs)
    {
        return new LogGenerationData()
        {
            woodType = woodType,
            mainLogPrefab = logPrefab,
            branchePrefabs = branchPrefabs,
            logRadius = LogRadius,
            logLength = LogLength,
            lengthSegment = 0.25f,
            radialSegment = 30f
        };
    }

    /// <summary>
    /// The log: its transform is one end, its length runs along its forward. The main collider
    /// sits on the root on the Branch layer (the conveyor counts such objects), small and at the
    /// log's end, away from the branches.
    /// </summary>
    static BranchedLog MakeLogPrefab()
    {
        GameObject prefab = Kit.Prefab("BranchedLog", go =>
        {
            go.layer = ProcessScenes.BranchLayer;
            go.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            Collider main = Kit.Add<Collider>(go);
            BranchedLog log = Kit.Add<BranchedLog>(go);
            log.mainLogColliders = new Collider[] { main };
            log.branches = new Branch[0];
            log.damageAnimationTime = 0.2f;
            log.damagedColor = new Color(1f, 0.3f, 0.3f);
            log.logRadius = LogRadius;
            log.logLength = LogLength;
            GameObject body = Kit.Obj("LogBody", go.transform);
            Kit.Add<MeshRenderer>(body);
        });
        return prefab.GetComponent<BranchedLog>();
    }

    /// <summary>A branch: a box collider of the given size on the Branch layer, centred on the log surface.</summary>
    static Branch MakeBranchPrefab(string name, float size)
    {
        GameObject prefab = Kit.Prefab(name, go =>
        {
            go.transform.localScale = new Vector3(size, size, size);
            Collider collider = ProcessScenes.AddCollider(go, ProcessScenes.BranchLayer);
            MeshRenderer renderer = Kit.Add<MeshRenderer>(go);
            Branch branch = Kit.Add<Branch>(go);
            branch.currentHealth = 2;
            branch.meshRenderers = new MeshRenderer[] { renderer };
            branch.colliders = new Collider[] { collider };
        });
        return prefab.GetComponent<Branch>();
    }
}
