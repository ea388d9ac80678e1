using UnityEngine;

/// <summary>
/// The CUT_LOG scene (sawing). The saw stands at the spawn anchor (the origin); a log of five
/// pieces slides in along +X (0.8 s) and is dragged one segment (0.5) forward to the cut point. A
/// drag of 180 px to the right (a quarter of the screen width) moves it one segment; a release
/// within 36 px of that cuts, and the piece drops 3.55 s later. A miss leaves the log where it was
/// released, and the next drag goes on from there.
/// </summary>
public static class SawScene
{
    const int Segments = 5;
    const float SegmentLength = 0.5f;

    public static void Build()
    {
        Camera camera = ProcessScenes.MakeCamera("SawCamera", new Vector3(0f, 2f, -6f), new Vector3(15f, 0f, 0f));

        Transform tutorialPlane = Kit.Prefab("SawTutorialPlane", go =>
        {
            go.transform.localScale = new Vector3(0.02f, 1f, 1f);
            Kit.Add<MeshRenderer>(go);
        }).transform;
        SawLog logPrefab = MakeLogPrefab(tutorialPlane);

        GameObject root = Kit.Obj("SawProcess");

        SawLogStream stream = Kit.Add<SawLogStream>("SawLogStream", root.transform);
        stream.spawnAnchor = Kit.Obj("SawLogSpawnAnchor", stream.transform).transform;
        stream.generationData = System.Array.ConvertAll(ProcessScenes.Species(), w => new SawLogGenerationData() { woodType = w, prefab = logPrefab });

        GameObject saw = Kit.Obj("Saw", root.transform, new Vector3(0f, 0.8f, 0f));

        SawProcessController controller = Kit.Add<SawProcessController>("SawProcessController", root.transform);
        controller.stream = stream;
        controller.sawAnimator = Kit.Add<Animator>(saw);
        controller.ms = new SawProcessController.LogMotionSettings()
        {
            minMaxPosition = new Vector2(-SegmentLength, SegmentLength),
            targetDir = new Vector3(1f, 0f, 0f),
            segmentsCount = Segments,
            segmentLength = SegmentLength,
            accuracy = 0.4f,
            // Screen-normalized drag times speed: a quarter of the screen width is one segment.
            speed = SegmentLength * 4f,
            smooth = 5f
        };
        controller.defaultSawLogSettings = new SawLogSettings() { woodType = WoodType.NONE };
        controller.drawRequest = ProcessScenes.DrawRequest(ItemType.LOG, ItemType.SHORT_LOG);
        controller.processMiscellaneous = ProcessScenes.Miscellaneous(camera);
    }

    /// <summary>
    /// A log of five pieces. It is turned 90° about Y when it arrives, so its forward is +X: piece 0
    /// is the front one (cut off first) and the others follow behind it, one segment each.
    /// </summary>
    static SawLog MakeLogPrefab(Transform tutorialPlane)
    {
        GameObject prefab = Kit.Prefab("SawLog", go =>
        {
            SawLog log = Kit.Add<SawLog>(go);
            GameObject body = Kit.Obj("Pieces", go.transform);
            log.pieces = new SawLog.SawLogPiece[Segments];
            for (int i = 0; i < Segments; i++)
            {
                GameObject piece = Kit.Obj("Piece" + i, body.transform, new Vector3(0f, 0f, SegmentLength * (0.5f - i)));
                piece.transform.localScale = new Vector3(0.5f, 0.5f, SegmentLength);
                Kit.Add<MeshRenderer>(piece);
                log.pieces[i] = new SawLog.SawLogPiece() { transform = piece.transform };
            }
            log.tutorialPlanePrefab = tutorialPlane;
        });
        return prefab.GetComponent<SawLog>();
    }
}
