/*
 * Builds the whole FURNACE_COAL scene and hands every reference and tuning value to one
 * CoalProcessController. Build runs in a fixed order: the camera, the billet units and their two
 * position tables, the furnace objects, the controller fields, and then the canvas with three
 * progress bars and a reward button. MakeBar supplies each bar's root, group, bar root and fill
 * stack. The controller receives these objects but does not create them, so anything not assigned
 * here stays unset on it.
 */
using UnityEngine;

/// <summary>
/// The FURNACE_COAL scene. 35 billets wait in the preload area (left) and are carried over the
/// loading plate (mid point) into the furnace (right). A tap adds 2 to the fill speed (at most 4,
/// falling by 1 per second); at speed 4 twenty billets go in per second. A tap adds 5 to the heating
/// speed (at most 10, falling by 2 per second); speed 1 heats by 20° per second, up to 300°. The burn
/// lasts 5 s of wall-clock time. The bars live in the scene and move under the game canvas content
/// when the controller wakes.
/// </summary>
public static class CoalScene
{
    /// <summary>
    /// Sizes the three arrays, the loop, controller.unitsCount and the "0/35" text.
    /// inputBilletsCount and outputCoalCount are literal 35 values, so changing this constant
    /// leaves them unchanged.
    /// </summary>
    const int UnitsCount = 35;

    public static void Build()
    {
        Camera camera = ProcessScenes.MakeCamera("FurnaceCamera", new Vector3(0f, 2f, -9f), new Vector3(10f, 0f, 0f));

        GameObject root = Kit.Obj("FurnaceProcess");

        // Billets: units under the preload root, their preload and furnace places (local to it).
        GameObject unitsRoot = Kit.Obj("UnitsRoot", root.transform);
        // The units, the midpoint and both position tables are local to this root, which is offset
        // by -3 on X. Moving the root moves all of them together.
        GameObject preloadRoot = Kit.Obj("PreloadPositionsRoot", unitsRoot.transform, new Vector3(-3f, 0f, 0f));
        GameObject midPoint = Kit.Obj("MidPoint", preloadRoot.transform, new Vector3(2f, 1.5f, 0f));
        Transform[] units = new Transform[UnitsCount];
        TransformInfo[] preloadPositions = new TransformInfo[UnitsCount];
        TransformInfo[] furnacePositions = new TransformInfo[UnitsCount];
        // Lays the billets out in a grid: i % 7 is the column and i / 7 is the row, so 35 units
        // make 5 rows of 7. For example, i = 9 gives column 2 and row 1, so its preload place is
        // (-0.4, 0.3, 0) and its furnace place is (5.6, 0.8, 1).
        for (int i = 0; i < UnitsCount; i++)
        {
            Vector3 scale = new Vector3(0.25f, 0.25f, 0.8f);
            preloadPositions[i] = new TransformInfo()
            {
                localPosition = new Vector3((i % 7) * 0.3f - 1f, (i / 7) * 0.3f, 0f),
                localScale = scale,
                localRotation = Quaternion.Euler(0f, 0f, 0f)
            };
            furnacePositions[i] = new TransformInfo()
            {
                localPosition = new Vector3(5f + (i % 7) * 0.3f, (i / 7) * 0.3f + 0.5f, 1f),
                localScale = scale,
                localRotation = Quaternion.Euler(0f, 0f, 0f)
            };
            // Each unit is placed at its own preload entry, so the scene position and the preload
            // table agree from the start.
            GameObject unit = Kit.Obj("Unit" + i, preloadRoot.transform, preloadPositions[i].localPosition);
            unit.transform.localScale = scale;
            Kit.Add<MeshRenderer>(unit);
            units[i] = unit.transform;
        }

        GameObject furnace = Kit.Obj("Furnace", root.transform, new Vector3(2.5f, 0f, 1f));
        GameObject furnacePositionsRoot = Kit.Obj("FurnacePositionsRoot", furnace.transform);
        GameObject unitsFurnaceRoot = Kit.Obj("UnitsFurnaceRoot", furnace.transform);
        GameObject coal = Kit.Obj("CoalRoot", furnace.transform);
        Kit.Add<MeshRenderer>(coal);
        // The coal object starts inactive and is reachable only through controller.coalRoot.
        coal.SetActive(false);
        GameObject smoke = Kit.Obj("Smoke", furnace.transform, new Vector3(0f, 3f, 0f));
        GameObject light = Kit.Obj("FurnaceLight", furnace.transform, new Vector3(0f, 0.5f, -1f));

        CoalProcessController controller = Kit.Add<CoalProcessController>("CoalProcessController", root.transform);
        controller.combustionTimeSpan = new TimeSpanStruct(0, 0, 0, 5, 0);
        controller.inputBilletsCount = 35;
        controller.outputCoalCount = 35;
        controller.processMiscellaneous = ProcessScenes.Miscellaneous(camera);
        controller.drawRequest = ProcessScenes.DrawRequest(ItemType.BILLET, ItemType.COAL);
        controller.furnacePositions = furnacePositions;
        controller.preloadPositions = preloadPositions;
        controller.units = units;
        controller.furnacePositionsRoot = furnacePositionsRoot.transform;
        controller.preloadPositionsRoot = preloadRoot.transform;
        controller.unitsRoot = unitsRoot.transform;
        controller.unitsCount = UnitsCount;

        // The linear curve from (0, 0) to (1, 1) maps progress to itself.
        controller.progressGraph = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        controller.fillSpeedDecrease = 1f;
        controller.fillSpeedClickIncrease = 120f;
        controller.fillTime = 0.2f;
        controller.maxFillSpeed = 4f;
        controller.midPoint = midPoint.transform;
        controller.unitsFurnaceRoot = unitsFurnaceRoot.transform;

        controller.heatingTime = 0.05f;
        controller.heatingSpeedDecrease = 2f;
        controller.heatingSpeedClickIncrease = 300f;
        controller.mMHeatingSpeed = new Vector2(0f, 10f);
        controller.mMTemperature = new Vector2(0f, 300f);

        controller.furnaceAnimator = Kit.Add<Animator>(furnace);
        controller.smokeParticle = Kit.Add<ParticleSystem>(smoke);
        controller.mMSmokeEmmision = new Vector2(0f, 40f);
        Gradient smokeColor = new Gradient();
        // Smoke colour goes from white at 0 to dark grey (0.1, 0.1, 0.1) at 1.
        smokeColor.colorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(new Color(0.1f, 0.1f, 0.1f), 1f) };
        controller.smokeColor = smokeColor;
        controller.furnaceLight = Kit.Add<Light>(light);
        // The light starts at intensity 0, which is below the low end (0.2) of the range given on
        // the next lines.
        controller.furnaceLight.intensity = 0f;
        controller.mMLightIntensity = new Vector2(0.2f, 3f);
        controller.coalRoot = coal;

        // The bars: one root per stage, hidden until its stage comes.
        Transform canvasRoot = ProcessScenes.SceneCanvas("FurnaceCanvas");
        // All three bars and the reward root use the same anchored position (0, 250) and the same
        // 720 x 200 size, so they sit on one spot and would overlap if shown together.
        Bar billets = MakeBar("Billets", canvasRoot, new Vector2(0f, 250f));
        controller.billetsProgressBarRoot = billets.root;
        controller.billetsGroupRoot = billets.group;
        controller.billetsProgressBarRootT = billets.barRoot;
        controller.billetsFillProgressBar = billets.bar;
        // The count text starts as "0/" followed by UnitsCount, which gives "0/35".
        controller.billetsCountText = ProcessScenes.Text("BilletsCountText", billets.barRoot, new Vector2(0f, 60f), "0/" + UnitsCount);

        Bar temperature = MakeBar("Temperature", canvasRoot, new Vector2(0f, 250f));
        controller.temperatureProgressBarRoot = temperature.root;
        controller.temperatureGroupRoot = temperature.group;
        controller.temperatureProgressBarRootT = temperature.barRoot;
        controller.temperatureProgressBar = temperature.bar;
        controller.temperatureText = ProcessScenes.Text("TemperatureText", temperature.barRoot, new Vector2(0f, 60f), "0°C");

        Bar combustion = MakeBar("Combustion", canvasRoot, new Vector2(0f, 250f));
        controller.combustionProgressBarRoot = combustion.root;
        controller.combustionGroupRoot = combustion.group;
        controller.combustionProgressBarRootT = combustion.barRoot;
        controller.combustionProgressBar = combustion.bar;
        // The time-left text starts empty.
        controller.combustionTimeLeftText = ProcessScenes.Text("CombustionTimeLeftText", combustion.barRoot, new Vector2(0f, 60f), "");

        RectTransform rewardRoot = Kit.UI("GetRewardRoot", canvasRoot, new Vector2(0f, 250f), new Vector2(720f, 200f));
        RectTransform rewardGroup = Kit.UI("GetRewardGroupRoot", rewardRoot, new Vector2(0f, 0f), new Vector2(400f, 150f));
        // The button's click runs controller.CollectCombustion through the listener added in
        // ProcessScenes.Button.
        ProcessScenes.Button("CollectCoalButton", rewardGroup, new Vector2(0f, 0f), "Collect", controller.CollectCombustion);
        controller.getRewardRoot = rewardRoot.gameObject;
        controller.getRewardGroupRoot = rewardGroup;

        // All four stage roots are hidden only after every reference is wired. Deactivating them
        // does not clear the controller's references to them.
        billets.root.SetActive(false);
        temperature.root.SetActive(false);
        combustion.root.SetActive(false);
        rewardRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Carries the four references that MakeBar creates back to Build, where each is copied into a
    /// matching controller field.
    /// </summary>
    struct Bar
    {
        public GameObject root;
        public RectTransform group;
        public RectTransform barRoot;
        public UIProgressBar bar;
    }

    /// <summary>Root / group / bar root with the progress bar, whose fill is the "Fill" rect.</summary>
    static Bar MakeBar(string name, Transform parent, Vector2 anchoredPosition)
    {
        // Nests four rects: the root (720 x 200 at anchoredPosition), the group (500 x 150), the
        // bar root (400 x 40), and the fill (400 x 40, the same size as the bar root). The
        // UIProgressBar sits on the bar root, points at the fill and its Image, and starts at
        // value 0.
        Bar result = new Bar();
        RectTransform root = Kit.UI(name + "ProgressBarRoot", parent, anchoredPosition, new Vector2(720f, 200f));
        result.root = root.gameObject;
        result.group = Kit.UI(name + "GroupRoot", root, new Vector2(0f, 0f), new Vector2(500f, 150f));
        result.barRoot = Kit.UI(name + "ProgressBar", result.group, new Vector2(0f, 0f), new Vector2(400f, 40f));
        RectTransform fill = Kit.UI(name + "Fill", result.barRoot, new Vector2(0f, 0f), new Vector2(400f, 40f));
        UnityEngine.UI.Image image = Kit.Add<UnityEngine.UI.Image>(fill.gameObject);
        result.bar = Kit.Add<UIProgressBar>(result.barRoot.gameObject);
        result.bar.bar = fill;
        result.bar.targetImage = image;
        result.bar.value = 0f;
        result.bar.lerp = false;
        return result;
    }
}
