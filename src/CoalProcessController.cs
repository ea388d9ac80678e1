/*
 * Runs the furnace mini-game that turns billets into coal, as a state machine ticked from Update.
 * StartProcess takes the billets and begins filling, where clicks speed up moving billets into the
 * furnace one at a time. After a short blocked pause, clicks raise the temperature to its maximum.
 * That starts a wall-clock combustion timer whose state and times are saved to
 * EncryptedPlayerPrefs, so Initialize can resume it after a restart. When the timer ends,
 * CollectCombustion adds the coal and returns to blocked. Each phase swaps in its UI group with a
 * shrink-then-grow tween, and those groups sit under the game canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using System;

public class CoalProcessController : MonoBehaviour, IProcessController
{
    /// <summary>
    /// Update acts only on filling, heating and combustion. blocked makes it ignore input, both
    /// before a start and during the pause before heating. waiting_collect lasts from the end of
    /// the timer until CollectCombustion.
    /// </summary>
    public enum CoalProcessState { blocked, none, filling, heating, combustion, waiting_collect };

    /// <summary>
    /// Руководит состоянием процесса получения угля из древесины.
    /// </summary>
    public static CoalProcessController instance;

    /// <summary>
    /// combustionTimeSpan is cast to TimeSpan for the timer length. It sets the saved end time and
    /// scales the combustion bar.
    /// </summary>
    [Header("Combustion")]
    public TimeSpanStruct combustionTimeSpan;

    [Header("Process")]
    public ProcessState processState;
    public CoalProcessState state;
    /// <summary>
    /// Taken from the billet stock, across all wood types, by CheckProcessStartResult.
    /// </summary>
    public int inputBilletsCount = 35;
    public int outputCoalCount = 35;
    public ProcessMiscellaneous processMiscellaneous;
    public ProcessResourcesDrawer.DrawRequest drawRequest;
    /// <summary>
    /// Both stocks are fetched from GameData in Initialize, replacing anything assigned in the
    /// inspector.
    /// </summary>
    public WoodTypedStock<BilletItem> billetStock;
    public SimpleItemStock coalStock;

    /// <summary>
    /// One billet entry whose current amount GetResourcesLack refreshes before returning the list.
    /// </summary>
    private List<ResourceLackInfo> resourcesLackInfo;


    private bool allowProcessSuspention = false;

    /// <summary>
    /// Координаты размещения брёвен в печи.
    /// </summary>
    public TransformInfo[] furnacePositions;
    /// <summary>
    /// Координаты размещения брёвен в зоне подготовки.
    /// </summary>
    public TransformInfo[] preloadPositions;
    /// <summary>
    /// The reset loops need at least unitsCount entries in units and preloadPositions. Filling
    /// indexes furnacePositions and preloadPositions up to units.Length.
    /// </summary>
    public Transform[] units;
    public Transform furnacePositionsRoot;
    public Transform preloadPositionsRoot;
    public Transform unitsRoot;


    /// <summary>
    /// График выполнения загрузки одного бревна в печь.
    /// </summary>
    [Header("Filling")]
    public AnimationCurve progressGraph;
    /// <summary>
    /// Текущая скорость загрузки.
    /// </summary>
    public float currentFillSpeed;
    /// <summary>
    /// Скорость уменьшения текущей скорости загрузки.
    /// </summary>
    public float fillSpeedDecrease;
    /// <summary>
    /// Увеличение скорости загрузки при нажатии.
    /// </summary>
    public float fillSpeedClickIncrease;
    /// <summary>
    /// Времяя загрузки бревна с максимальной скоростью.
    /// </summary>
    public float fillTime = 0.2f;
    /// <summary>
    /// Максимальная скорость загрузки.
    /// </summary>
    public float maxFillSpeed;

    /// <summary>
    /// Loaded billets plus the fraction of the current one. For example, 10 loaded and half of the
    /// next gives 10.5, which the bar shows as 10.5 / 35 = 0.3.
    /// </summary>
    private float totalFillProgress;
    /// <summary>
    /// Прогесс загрузки текущего бревна.
    /// </summary>
    private float unitFillProgress;
    /// <summary>
    /// Taken from the end of units, so the last preloaded billet goes to furnace slot 0.
    /// </summary>
    private Transform currentUnit;

    /// <summary>
    /// Трансформа загрузочного планшета.
    /// </summary>
    public Transform midPoint;
    /// <summary>
    /// Parent of loaded billets; Initialize activates it and SwitchToHeatingState hides it.
    /// </summary>
    public Transform unitsFurnaceRoot;

    /// <summary>
    /// Положение и размер загрузочного планшета.
    /// </summary>
    public TransformInfo midPointTransformInfo;
    /// <summary>
    /// Текущее положение и размер груза.
    /// </summary>
    public TransformInfo currentTransformInfo;
    /// <summary>
    /// Shares its instance with the furnacePositions entry; nothing here writes to its fields, so
    /// the array stays unchanged.
    /// </summary>
    public TransformInfo targetTransformInfo;

    /// <summary>
    /// Number of billets already loaded, which is also the furnace slot of the next one.
    /// </summary>
    private int unitID;
    /// <summary>
    /// Used by the reset loops, the fill bar and the counter text, while filling itself ends at
    /// units.Length.
    /// </summary>
    public int unitsCount = 35;


    /// <summary>
    /// Temperature rises by currentHeatingSpeed * deltaTime / heatingTime per frame, so at speed 1
    /// it gains one degree every heatingTime seconds.
    /// </summary>
    [Header("Heating")]
    /// <summary>
    /// Время нагрева до максимальной температуры.
    /// </summary>
    public float heatingTime = 0.2f;
    /// <summary>
    /// Скорость нагрева.
    /// </summary>
    public float currentHeatingSpeed;
    /// <summary>
    /// Скорость снижения тепературы.
    /// </summary>
    public float heatingSpeedDecrease;
    /// <summary>
    /// Увеличение температуры при клике.
    /// </summary>
    public float heatingSpeedClickIncrease;
    /// <summary>
    /// Минимальная и максимальная скорость нагрева.
    /// </summary>
    public Vector2 mMHeatingSpeed;

    /// <summary>
    /// Текущая температура внутри печи.
    /// </summary>
    private float currentTemperature;
    /// <summary>
    /// Минимальная и максимальная температура в печи.
    /// </summary>
    public Vector2 mMTemperature;

    /// <summary>
    /// Прогрессы температур.
    /// </summary>
    private float heatingProgress;

    [Header("Effects")]
    // Animator to control furnace flaps
    public Animator furnaceAnimator;
    // Furnace smoke particle
    public ParticleSystem smokeParticle;
    /// <summary>
    /// Smoke emission rate at heating progress 0 and at 1.
    /// </summary>
    public Vector2 mMSmokeEmmision;
    public Gradient smokeColor;
    public Light furnaceLight;
    /// <summary>
    /// The low end is set when filling starts and the high end is reached at full heat; the idle
    /// glow uses fractions of the range.
    /// </summary>
    public Vector2 mMLightIntensity;
    /// <summary>
    /// Coal model, shown from the end of filling until CollectCombustion shrinks it away.
    /// </summary>
    public GameObject coalRoot;
    private float lightSinShift;
    private Tween endlessLightTween;

    /// <summary>
    /// The *Root objects are switched on and off, while the *GroupRoot and *RootT transforms are
    /// the ones scaled by the swap and punch tweens.
    /// </summary>
    [Header("UI")]
    public UIProgressBar billetsFillProgressBar;
    public UIProgressBar temperatureProgressBar;
    public UIProgressBar combustionProgressBar;
    public TextMeshProUGUI billetsCountText;
    public TextMeshProUGUI temperatureText;
    public TextMeshProUGUI combustionTimeLeftText;
    public GameObject billetsProgressBarRoot;
    public GameObject temperatureProgressBarRoot;
    public GameObject combustionProgressBarRoot;
    public GameObject getRewardRoot;
    public RectTransform combustionProgressBarRootT;
    public RectTransform billetsProgressBarRootT;
    public RectTransform temperatureProgressBarRootT;

    public RectTransform billetsGroupRoot;
    public RectTransform temperatureGroupRoot;
    public RectTransform combustionGroupRoot;
    public RectTransform getRewardGroupRoot;

    /// <summary>
    /// Times are read from or saved to EncryptedPlayerPrefs; the countdown is taken from the end
    /// time.
    /// </summary>
    private DateTime lastCombustionStartTime;
    private DateTime lastCombustionEndTime;
    /// <summary>
    /// The previous frame's remaining time, used to refresh the text only when the rounded second
    /// changes. It starts at zero.
    /// </summary>
    private TimeSpan lastTimeLeft;

    /// <summary>
    /// Sets the singleton before Initialize runs, so a later instance replaces an earlier one.
    /// </summary>
    private void Awake()
    {
        instance = this;
        Initialize();
    }

    /// <summary>
    /// A missing key reads as blocked. Both combustion and waiting_collect resume as combustion, so
    /// if the saved end has passed, the next Update calls FinishCombustion again.
    /// </summary>
    private void Initialize()
    {
        billetStock = (WoodTypedStock<BilletItem>)GameData.instance.GetItemStock(ItemType.BILLET);
        coalStock = (SimpleItemStock)GameData.instance.GetItemStock(ItemType.COAL);

        // The target is the literal 35 and does not follow inputBilletsCount.
        resourcesLackInfo = new List<ResourceLackInfo>
        {
            new ResourceLackInfo { itemType = ItemType.BILLET, targetAmount = 35, currentAmount = billetStock.GetAmount(WoodType.ALL) },
        };

        string stateString = EncryptedPlayerPrefs.GetString("COAL_PROCESS_STATE", CoalProcessState.blocked.ToString());

        if (stateString == CoalProcessState.blocked.ToString())
        {
            state = CoalProcessState.blocked;
        } else if (stateString == CoalProcessState.combustion.ToString() || stateString == CoalProcessState.waiting_collect.ToString()) {
            state = CoalProcessState.combustion;

            // Times are written with DateTime.ToString and read with DateTime.Parse, both in the
            // current culture's format. Missing keys give a fresh timer running from now for the
            // full span.
            string startTimeString = EncryptedPlayerPrefs.GetString("COAL_PROCESS_START", DateTime.Now.ToString());
            lastCombustionStartTime = DateTime.Parse(startTimeString);
            string endTimeString = EncryptedPlayerPrefs.GetString("COAL_PROCESS_END", (DateTime.Now + (TimeSpan)combustionTimeSpan).ToString());
            lastCombustionEndTime = DateTime.Parse(endTimeString);

            SwitchToCombustionState(true);
        }

        unitsFurnaceRoot.gameObject.SetActive(true);
        // Each UI root is made a first sibling, so it draws behind the content's other children.
        billetsProgressBarRoot.transform.SetParent(GameCanvas.instance.content.contentRoot);
        billetsProgressBarRoot.transform.SetAsFirstSibling();
        temperatureProgressBarRoot.transform.SetParent(GameCanvas.instance.content.contentRoot);
        temperatureProgressBarRoot.transform.SetAsFirstSibling();
        combustionProgressBarRoot.transform.SetParent(GameCanvas.instance.content.contentRoot);
        combustionProgressBarRoot.transform.SetAsFirstSibling();
        getRewardRoot.transform.SetParent(GameCanvas.instance.content.contentRoot);
        getRewardRoot.transform.SetAsFirstSibling();

        Game.instance.SetCurrentProcess(this);
        InitializeDrawer();
    }

    /// <summary>
    /// Counts billets of every wood type. It returns the same list object each call.
    /// </summary>
    public List<ResourceLackInfo> GetResourcesLack()
    {
        resourcesLackInfo[0].currentAmount = billetStock.GetAmount(WoodType.ALL);

        return resourcesLackInfo;
    }

    /// <summary>
    /// drawRequest needs at least two items: the first takes the billet amount and the second the
    /// coal amount.
    /// </summary>
    private void InitializeDrawer()
    {
        drawRequest.items[0].value = billetStock.GetAmount().ToString();
        drawRequest.items[1].value = coalStock.GetAmount().ToString();

        GameCanvas.instance.tabsController.processTab.resourcesDrawer.Initialize(drawRequest);
    }



    public ProcessMiscellaneous GetMiscellaneous()
    {
        return processMiscellaneous;
    }

    public ProcessType GetProcessType()
    {
        return ProcessType.FURNACE_COAL;
    }

    public ProcessState GetProcessState()
    {
        return processState;
    }

    /// <summary>
    /// Besides checking, a success removes inputBilletsCount billets from the stock, and
    /// StartProcess relies on that. error means the amount was there but Pick reported failure.
    /// </summary>
    public ProcessStartResult CheckProcessStartResult()
    {
        if (billetStock.GetAmount(WoodType.ALL) >= inputBilletsCount)
        {
            if (billetStock.Pick(inputBilletsCount, new WoodTypedItemPickArgs(WoodType.ALL, true)).success)
            {
                return new ProcessStartResult(ProcessStartResultType.success);
            } else
            {
                return new ProcessStartResult(ProcessStartResultType.error);
            }
        } else
        {
            return new ProcessStartResult(ProcessStartResultType.no_resources);
        }
    }

    /// <summary>
    /// Suspension is allowed only while the timer runs or the coal waits for collection.
    /// </summary>
    public ProcessSuspendResult CheckProcessSuspendResult()
    {
        if (state == CoalProcessState.combustion || state == CoalProcessState.waiting_collect)
        {
            return new ProcessSuspendResult(ProcessSuspendResultType.success);
        } else
        {
            return new ProcessSuspendResult(ProcessSuspendResultType.access_blocked);
        }
    }

    public ProcessStartResult StartProcess()
    {
        ProcessStartResult result = CheckProcessStartResult();
        if (result.result == ProcessStartResultType.success)
        {
            processState = ProcessState.running;
            InternalStartProcess();
        }

        return result;
    }

    /// <summary>
    /// Only reports the check result; no state changes.
    /// </summary>
    public ProcessSuspendResult SuspendProcess()
    {
        ProcessSuspendResult result = CheckProcessSuspendResult();

        return result;
    }


    /// <summary>
    /// Ticks the active phase. The other states do nothing here.
    /// </summary>
    private void Update()
    {
        if (state == CoalProcessState.filling)
        {
            // GetMouseButtonDown is true only on the press frame, so each click adds one step of
            // fillSpeedClickIncrease * deltaTime. Speed decays on all other frames.
            if (Input.GetMouseButtonDown(0))
            {
                currentFillSpeed = Mathf.Clamp(currentFillSpeed + fillSpeedClickIncrease * Time.deltaTime, 0, maxFillSpeed);
            }
            else
            {
                currentFillSpeed = Mathf.Clamp(currentFillSpeed - fillSpeedDecrease * Time.deltaTime, 0, maxFillSpeed);
            }

            // The animator value saturates at 70% of maxFillSpeed. For example, a max of 10 and a
            // speed of 3.5 give 3.5 / 7 = 0.5.
            furnaceAnimator.SetFloat("JumpValue", Mathf.Clamp01(currentFillSpeed / (maxFillSpeed * 0.7f)));

            TickFill();
        } else if (state == CoalProcessState.heating)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Speed decays toward mMHeatingSpeed.x; if that is negative, the furnace cools
                // when not clicked.
                currentHeatingSpeed = Mathf.Clamp(currentHeatingSpeed + heatingSpeedClickIncrease * Time.deltaTime, mMHeatingSpeed.x, mMHeatingSpeed.y);
            } else
            {
                currentHeatingSpeed = Mathf.Clamp(currentHeatingSpeed - heatingSpeedDecrease * Time.deltaTime, mMHeatingSpeed.x, mMHeatingSpeed.y);

                // Within 0.01 of the minimum temperature, speed is set to 0, even if that lies
                // outside mMHeatingSpeed.
                if (currentTemperature <= mMTemperature.x + 0.01f)
                {
                    currentHeatingSpeed = 0;
                }
            }

            TickHeating();
        } else if (state == CoalProcessState.combustion)
        {
            // Computed from wall-clock time, so the timer keeps running while the game is closed.
            // For example, a one-hour span with 900 s left gives 1 - 900/3600 = 0.75.
            TimeSpan timeLeft = lastCombustionEndTime - DateTime.Now;
            combustionProgressBar.SetValue(1f - (float)(timeLeft.TotalSeconds / ((TimeSpan)combustionTimeSpan).TotalSeconds));

            if (timeLeft.TotalSeconds <= 0)
            {
                // FinishCombustion changes the state, so this runs once.
                FinishCombustion();
            } else
            {
                // 12.4 s to 11.6 s both round to 12, so that change is skipped. DOComplete ends a
                // running punch first, so the new one is sized from the resting scale.
                if (Mathf.RoundToInt((float)timeLeft.TotalSeconds) != Mathf.RoundToInt((float)lastTimeLeft.TotalSeconds))
                {
                    combustionTimeLeftText.text = FUtils.FormatTimeSpan(timeLeft);
                    combustionProgressBarRootT.DOComplete();
                    combustionProgressBarRootT.DOPunchScale(combustionProgressBarRootT.localScale * 0.03f, 0.3f, 10);
                }
            }

            lastTimeLeft = timeLeft;
        }
    }




    /// <summary>
    /// Also aims the first billet at furnace slot 0. currentTemperature starts at 0 and is clamped
    /// into mMTemperature on the first heating tick.
    /// </summary>
    private void InternalStartProcess()
    {
        unitID = 0;

        for (int i = 0; i < unitsCount; i++)
        {
            units[i].SetParent(preloadPositionsRoot);
            preloadPositions[i].ApplyTo(ref units[i]);
        }

        currentFillSpeed = 0;
        totalFillProgress = 0;
        unitFillProgress = 0;

        currentHeatingSpeed = 0;
        currentTemperature = 0;
        heatingProgress = 0;

        DOTween.To(() => furnaceLight.intensity, x => furnaceLight.intensity = x, mMLightIntensity.x, 0.5f);

        midPointTransformInfo = midPoint.GetInfo();
        currentTransformInfo = midPointTransformInfo;
        targetTransformInfo = furnacePositions[unitID];

        currentUnit = units[units.Length - 1 - unitID];

        state = CoalProcessState.filling;
        processState = ProcessState.running;

        // Saves the resting scale, collapses the group and grows it back, so it pops in. The same
        // save, collapse and restore pattern is used for every UI swap below.
        Vector3 temp = billetsGroupRoot.localScale;
        billetsGroupRoot.localScale = new Vector3(0, 0, 0);
        billetsProgressBarRoot.SetActive(true);
        billetsGroupRoot.DOScale(temp, 0.3f).SetEase(Ease.OutBack);
    }


    /// <summary>
    /// At speed 1 a billet takes fillTime seconds. For example, speed 2, fillTime 0.2 and a 0.02 s
    /// frame add 2 * 0.02 / 0.2 = 0.2.
    /// </summary>
    private void TickFill()
    {
        float segment = currentFillSpeed * Time.deltaTime / fillTime;

        unitFillProgress += segment;

        totalFillProgress = unitID + unitFillProgress;



        if (state == CoalProcessState.filling)
        {
            billetsFillProgressBar.SetValue(totalFillProgress / unitsCount);
        } else if (state == CoalProcessState.heating)
        {
            billetsFillProgressBar.SetValue(0);
        }


        // Any progress beyond 1 is dropped by the reset to 0. The billet snaps to its slot under
        // unitsFurnaceRoot.
        if (unitFillProgress >= 1)
        {
            targetTransformInfo.ApplyTo(ref currentUnit);
            currentUnit.SetParent(unitsFurnaceRoot);

            unitID++;
            unitFillProgress = 0;
            billetsCountText.text = unitID + "/" + unitsCount;

            billetsProgressBarRootT.DOComplete();
            billetsProgressBarRootT.DOPunchScale(billetsProgressBarRootT.localScale * 0.1f, 0.3f, 10);

            if (unitID < units.Length)
            {
                // The mid point is sampled again for each billet, so its pose at that moment
                // starts the path.
                midPointTransformInfo = midPoint.GetInfo();
                currentTransformInfo = midPointTransformInfo;
                targetTransformInfo = furnacePositions[unitID];

                currentUnit = units[units.Length - 1 - unitID];
            } else
            {
                SwitchToHeatingState();
            }
        } else
        {
            // The carried point moves straight from the mid point to the slot. progressGraph sets
            // how far the billet has left its own preload slot toward that point: at 0 it stays
            // put, and at 1 it rides the path.
            currentTransformInfo = TransformInfo.Lerp(midPointTransformInfo, targetTransformInfo, unitFillProgress);
            TransformInfo currentPreloadStep = TransformInfo.Lerp(preloadPositions[units.Length - 1 - unitID], currentTransformInfo, progressGraph.Evaluate(unitFillProgress));
            currentPreloadStep.ApplyTo(ref currentUnit);
        }
    }

    /// <summary>
    /// Maps temperature to heatingProgress, which drives the bar, text, animator, light and smoke.
    /// For example, a range of 20 to 820 and 420 degrees give (420 - 20) / 800 = 0.5.
    /// </summary>
    private void TickHeating()
    {
        float segment = currentHeatingSpeed * Time.deltaTime / heatingTime;
        currentTemperature = Mathf.Clamp(currentTemperature + segment, mMTemperature.x, mMTemperature.y);

        heatingProgress = Mathf.Clamp01((currentTemperature - mMTemperature.x) / (mMTemperature.y - mMTemperature.x));

        temperatureProgressBar.SetValue(heatingProgress);
        temperatureText.text = currentTemperature.ToString("F0") + "°C";

        furnaceAnimator.SetFloat("JumpValue", heatingProgress);

        furnaceLight.intensity = Mathf.Lerp(mMLightIntensity.x, mMLightIntensity.y, heatingProgress);

        smokeParticle.enableEmission = true;
        smokeParticle.emissionRate = Mathf.Lerp(mMSmokeEmmision.x, mMSmokeEmmision.y, heatingProgress);
        smokeParticle.startColor = smokeColor.Evaluate(heatingProgress);

        // True only at the clamped maximum. StartCombustionState leaves heating, so this fires
        // once.
        if (currentTemperature / mMTemperature.y >= 1)
        {
            StartCombustionState();
        }
    }



    /// <summary>
    /// Blocks input while the furnace closes. After the delay given to RunAction, it enters
    /// heating, swaps the loaded billets for coal and replaces the billet bar with the temperature
    /// bar.
    /// </summary>
    private void SwitchToHeatingState()
    {
        state = CoalProcessState.blocked;

        furnaceAnimator.CrossFade("close", 0.5f);

        ActivateHeatingEffect();

        CoroutineManager.instance.RunAction(() => 
        {
            state = CoalProcessState.heating;

            Vector3 temp = billetsGroupRoot.localScale;

            unitsFurnaceRoot.gameObject.SetActive(false);
            coalRoot.gameObject.SetActive(true);

            // The resting scale is restored after hiding, so the group has its size the next time
            // it is shown.
            billetsGroupRoot.DOScale(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.InBack).OnComplete(
            () =>
            {
                billetsProgressBarRoot.SetActive(false);
                billetsGroupRoot.localScale = temp;

                Vector3 temp2 = temperatureGroupRoot.localScale;
                temperatureGroupRoot.localScale = new Vector3(0, 0, 0);

                temperatureProgressBarRoot.SetActive(true);
                temperatureGroupRoot.DOScale(temp2, 0.3f).SetEase(Ease.OutBack);
            }
            );
        }, 2);
    }

    /// <summary>
    /// Saves combustion with its start and end times at once, so a restart resumes the same timer.
    /// </summary>
    private void StartCombustionState()
    {
        EncryptedPlayerPrefs.SetString("COAL_PROCESS_STATE", CoalProcessState.combustion.ToString());

        lastCombustionStartTime = DateTime.Now;
        EncryptedPlayerPrefs.SetString("COAL_PROCESS_START", lastCombustionStartTime.ToString());
        lastCombustionEndTime = lastCombustionStartTime + (TimeSpan)combustionTimeSpan;
        EncryptedPlayerPrefs.SetString("COAL_PROCESS_END", lastCombustionEndTime.ToString());

        EncryptedPlayerPrefs.Save();

        AchievementsManager.instance.IncrementAchievement(Achievement.LAUNCH_FURNACE, 1);
        SwitchToCombustionState(false);
        GameCanvas.instance.content.SuspendProcess();
        GameCanvas.instance.content.startProcessButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// With executedOnInitialization it also sets the full-heat visuals, since heating was not
    /// played in this session.
    /// </summary>
    private void SwitchToCombustionState(bool executedOnInitialization)
    {
        state = CoalProcessState.combustion;
        // Both bars go off at once. The tween then collapses the temperature group and pops in the
        // combustion bar.
        billetsProgressBarRoot.SetActive(false);
        temperatureProgressBarRoot.SetActive(false);

        Vector3 temp = temperatureGroupRoot.localScale;
        temperatureGroupRoot.DOScale(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.InBack).OnComplete(
            () =>
            {
                temperatureProgressBarRoot.SetActive(false);
                temperatureGroupRoot.localScale = temp;

                Vector3 temp2 = combustionProgressBarRootT.localScale;
                combustionProgressBarRootT.localScale = new Vector3(0, 0, 0);

                combustionProgressBarRoot.SetActive(true);
                combustionProgressBarRootT.DOScale(temp2, 0.3f).SetEase(Ease.OutBack);
            }
            );



        if (executedOnInitialization)
        {
            smokeParticle.enableEmission = true;
            smokeParticle.emissionRate = mMSmokeEmmision.y;
            smokeParticle.startColor = smokeColor.Evaluate(1);

            furnaceLight.intensity = mMLightIntensity.y;

            furnaceAnimator.Play("HeatBlend");
            furnaceAnimator.SetFloat("JumpValue", 1f);
            coalRoot.SetActive(true);
            // Loaded billets stay hidden until CollectCombustion reactivates unitsRoot.
            unitsRoot.gameObject.SetActive(false);

            GameCanvas.instance.content.startProcessButton.ShowButton(false);
        }
    }

    private void FinishCombustion()
    {
        state = CoalProcessState.waiting_collect;


        // On restart this reads as combustion, whose elapsed timer calls this method again.
        EncryptedPlayerPrefs.SetString("COAL_PROCESS_STATE", CoalProcessState.waiting_collect.ToString());
        EncryptedPlayerPrefs.Save();


        Vector3 temp = combustionGroupRoot.localScale;
        combustionGroupRoot.DOScale(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.InBack).OnComplete(
            () =>
            {
                combustionProgressBarRoot.SetActive(false);
                combustionGroupRoot.localScale = temp;

                Vector3 temp2 = getRewardGroupRoot.localScale;
                getRewardGroupRoot.localScale = new Vector3(0, 0, 0);

                getRewardRoot.SetActive(true);
                getRewardGroupRoot.DOScale(temp2, 0.3f).SetEase(Ease.OutBack);
            }
            );

        furnaceAnimator.SetFloat("JumpValue", 0);
        furnaceAnimator.CrossFade("FillBlend", 0.5f);
        smokeParticle.enableEmission = false;
        coalRoot.SetActive(true);

        GameCanvas.instance.content.startProcessButton.ShowButton(false);

        // The light eases to 65% of its range over 1.5 s. Each step moves lightSinShift, which
        // sets the phase of the loop that follows. Both are held in endlessLightTween, so killing
        // it stops whichever is running.
        endlessLightTween = DOTween.To(() => furnaceLight.intensity, x =>
        {
            furnaceLight.intensity = x;
            lightSinShift = Time.time + 1.5f;
            Debug.Log("LIGHT0");
        }, Mathf.Lerp(mMLightIntensity.x, mMLightIntensity.y, 0.65f), 1.5f).OnComplete(
            () =>
            {
                // The setter ignores x. Intensity follows a sine between 50% and 80% of
                // mMLightIntensity with a period of about 6.3 s; the endlessly looping 0.5 s tween
                // only keeps the setter called.
                endlessLightTween = DOTween.To(() => furnaceLight.intensity, x => furnaceLight.intensity = Mathf.Lerp(mMLightIntensity.x, mMLightIntensity.y, 0.5f + 0.3f* (1 + Mathf.Sin(Time.time - lightSinShift))*0.5f), mMLightIntensity.x, 0.5f).SetLoops(-1);
            }
            );
    }

    private void ActivateHeatingEffect()
    {

    }

    /// <summary>
    /// Adds outputCoalCount coal and the process's experience, and saves blocked. It then hides the
    /// reward, shows the start button and fades the light out before shrinking the coal away.
    /// processState returns to none.
    /// </summary>
    public void CollectCombustion()
    {
        coalStock.Put(outputCoalCount, null);
        FXManager.instance.AddValuesWithAnimationScreenSpace(ValuesType.EXP, GameData.instance.GetIndustrialProcess(GetProcessType()).expAmountOnComplete, new Vector2(.5f,.5f));

        state = CoalProcessState.blocked;
        EncryptedPlayerPrefs.SetString("COAL_PROCESS_STATE", CoalProcessState.blocked.ToString());
        EncryptedPlayerPrefs.Save();

        Vector3 temp = getRewardGroupRoot.localScale;
        getRewardGroupRoot.DOScale(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.InBack).OnComplete(
            () =>
            {
                getRewardRoot.SetActive(false);
                getRewardGroupRoot.localScale = temp;

                GameCanvas.instance.content.startProcessButton.ShowButton(true);
            }            
            );

        furnaceAnimator.CrossFade("FillBlend", 0.5f);

        // Moves billets out of unitsFurnaceRoot back to their preload slots, as
        // InternalStartProcess does.
        for (int i = 0; i < unitsCount; i++)
        {
            units[i].SetParent(preloadPositionsRoot);
            preloadPositions[i].ApplyTo(ref units[i]);
        }

        // The endless loop (or the ease that starts it) has to be killed first. Otherwise its
        // setter would keep overriding the fade to 0.
        endlessLightTween.Kill();
        DOTween.To(() => furnaceLight.intensity, x => furnaceLight.intensity = x, 0, 1.5f).OnComplete(
            () =>
            {
                // The coal's scale is restored after hiding, so it is full size when shown again.
                Vector3 temp2 = coalRoot.transform.localScale;
                coalRoot.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(
                    () =>
                    {
                        coalRoot.SetActive(false);
                        unitsRoot.gameObject.SetActive(true);
                        coalRoot.transform.localScale = temp2;
                    }
                    );
            }
            );

        
        processState = ProcessState.none;
    }

    /// <summary>
    /// The bars were moved under the canvas, so they are not destroyed along with this object.
    /// The light loop would outlive it too.
    /// </summary>
    private void OnDestroy()
    {
        endlessLightTween.Kill();
        GameCanvas.instance.content.startProcessButton.ShowButton(true, true);
        Destroy(billetsProgressBarRoot);
        Destroy(temperatureProgressBarRoot);
        Destroy(combustionProgressBarRoot);
        Destroy(getRewardRoot);
    }
}

/// <summary>
/// Serializable pose used for billet slots and interpolated billet poses.
/// </summary>
[Serializable]
public class TransformInfo
{
    public Vector3 localPosition;
    public Vector3 localScale;
    public Quaternion localRotation;

    public void ApplyTo(ref Transform t)
    {
        t.localPosition = localPosition;
        t.localScale = localScale;
        t.localRotation = localRotation;
    }

    /// <summary>
    /// Writes the stored position and rotation as world values; scale stays local.
    /// </summary>
    public void ApplyToGlobal(ref Transform t)
    {
        t.position = localPosition;
        t.localScale = localScale;
        t.rotation = localRotation;
    }

    /// <summary>
    /// Builds a new instance and leaves a and b unchanged. Vector3.Lerp and Quaternion.Lerp clamp t
    /// to 0..1, so the result never passes either end.
    /// </summary>
    public static TransformInfo Lerp(TransformInfo a, TransformInfo b, float t)
    {
        return new TransformInfo { localPosition = Vector3.Lerp(a.localPosition, b.localPosition, t), localRotation = Quaternion.Lerp(a.localRotation, b.localRotation, t), localScale = Vector3.Lerp(a.localScale, b.localScale, t) };
    }
}
