using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the scene of one hands-on process, as the game's process scenes hold it: the camera, the
/// controller with its streams, prefabs and colliders, and the scene's own UI. The persistent tree
/// (Game, managers, GameCanvas, data) already exists; nothing of it is built here.
/// </summary>
public static class ProcessScenes
{
    /// <summary>Layer of the branches and the branched logs; the scripts look it up by name.</summary>
    public static readonly int BranchLayer = LayerMask.NameToLayer("Branch");

    /// <summary>Layer of the plane the cut line is drawn on (BranchCutter.cameraPlaneMask).</summary>
    public const int CameraPlaneLayer = 9;

    /// <summary>Layer of the billets that can be picked (AxeProcess.logsLayerMask).</summary>
    public const int BilletLayer = 10;

    public static void Build(ProcessType type)
    {
        switch (type)
        {
            case ProcessType.CUT_BRANCHED_LOG:
                BranchScene.Build();
                break;
            case ProcessType.CUT_LOG:
                SawScene.Build();
                break;
            case ProcessType.CUT_SHORT_LOG:
                AxeScene.Build();
                break;
            case ProcessType.DEBARKING:
                DebarkingScene.Build();
                break;
            case ProcessType.FURNACE_COAL:
                CoalScene.Build();
                break;
        }
    }

    /// <summary>The scene's perspective camera at position, turned by the Euler angles.</summary>
    public static Camera MakeCamera(string name, Vector3 position, Vector3 euler)
    {
        GameObject go = Kit.Obj(name);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(euler);
        return Kit.Add<Camera>(go);
    }

    public static ProcessMiscellaneous Miscellaneous(Camera camera)
    {
        return new ProcessMiscellaneous() { camera = camera };
    }

    public static LayerMask Mask(int layer)
    {
        LayerMask mask = new LayerMask();
        mask.value = 1 << layer;
        return mask;
    }

    /// <summary>The items the process tab's resource drawer shows, in order.</summary>
    public static ProcessResourcesDrawer.DrawRequest DrawRequest(params ItemType[] items)
    {
        ProcessResourcesDrawer.DrawRequest request = new ProcessResourcesDrawer.DrawRequest();
        request.items = new List<ProcessResourcesDrawer.DrawItem>();
        for (int i = 0; i < items.Length; i++)
        {
            request.items.Add(new ProcessResourcesDrawer.DrawItem() { itemType = items[i], itemSprite = new Sprite(), value = "" });
        }
        return request;
    }

    /// <summary>A box collider (the transform's scale) on the given layer.</summary>
    public static Collider AddCollider(GameObject go, int layer)
    {
        go.layer = layer;
        return Kit.Add<Collider>(go);
    }

    /// <summary>A scene canvas root centred on the screen: a UI object's world x/y is then its screen point.</summary>
    public static Transform SceneCanvas(string name)
    {
        RectTransform rect = Kit.UI(name, null, new Vector2(360f, 640f), new Vector2(720f, 1280f));
        Kit.Add<Canvas>(rect.gameObject);
        return rect;
    }

    /// <summary>A UI text under parent.</summary>
    public static TMPro.TextMeshProUGUI Text(string name, Transform parent, Vector2 anchoredPosition, string text)
    {
        RectTransform rect = Kit.UI(name, parent, anchoredPosition, new Vector2(300f, 60f));
        TMPro.TextMeshProUGUI t = Kit.Add<TMPro.TextMeshProUGUI>(rect.gameObject);
        t.text = text;
        return t;
    }

    /// <summary>A plain button whose click runs onClick (wired as the scene's OnClick event).</summary>
    public static UIButton Button(string name, Transform parent, Vector2 anchoredPosition, string label, UnityEngine.Events.UnityAction onClick)
    {
        RectTransform rect = Kit.UI(name, parent, anchoredPosition, new Vector2(220f, 90f));
        Kit.Add<UnityEngine.UI.Image>(rect.gameObject);
        UIButton button = Kit.Add<UIButton>(rect.gameObject);
        button.OnClickUnityEvent.AddListener(onClick);
        Text(name + "Text", rect, new Vector2(0f, 0f), label);
        return button;
    }

    /// <summary>An animation clip of the given length.</summary>
    public static AnimationClip Clip(float seconds)
    {
        AnimationClip clip = new AnimationClip();
        EngineDriver.SetClipLength(clip, seconds);
        return clip;
    }

    /// <summary>Every species, 3..7 (the wood-typed stocks hold these).</summary>
    public static WoodType[] Species()
    {
        return new WoodType[] { WoodType.OAK, WoodType.BIRCH, WoodType.PINE, WoodType.MAPLE, WoodType.HEVEA };
    }
}
