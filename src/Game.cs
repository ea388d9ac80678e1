/*
 * Root object that persists across scene loads and starts the other subsystems. The first instance
 * initializes them in a fixed order in Awake, and any later copy destroys itself. Start finishes
 * canvas setup and begins an endless loop that requests an interstitial ad every 10 seconds.
 * Starting and suspending a process are forwarded to whatever controller SetCurrentProcess last
 * stored, and GoToProcess loads the scene named by the matching process.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ValdatixUtils;
using UnityEngine.SceneManagement;
using ValdatixUtils.Monetization;

public class Game : MonoBehaviour
{
    public static Game instance;
    public IProcessController currentProcess;
    public GameCanvas gameCanvas;
    public GameData gameData;
    public ProcessItemsController processItemsController;
    public SwipeInput swipeInput;
    public TutorialManager tutorialManager;
    public ValdatixUtilsInstance valdatixUtilsInstance;
    public FAnalytics valdatixAnalytics;
    public AchievementsManager achievementsManager;
    public GameObject debugLogConsole;

    private void Awake()
    {
        // A copy brought in by a later scene load is destroyed, so the first instance and its
        // subsystems stay in charge.
        if (instance != null)
            Destroy(gameObject);
        else
            Initialize();
    }

    void Start()
    {
        // Start runs after every Awake in the scene, so the canvas here is already initialized.
        OnStartInitalize();
        
    }

    void Initialize()
    {
        instance = this;

        DontDestroyOnLoad(gameObject);

        // gameData is set up before processItemsController, whose Initialize reads
        // GameData.instance and its data reference.
        swipeInput.Initialize();
        gameData.Initialize();
        processItemsController.Initialize();
        gameCanvas.Initialize();
        achievementsManager.Initialize();
        tutorialManager.Initialize();

        valdatixAnalytics.Initialize();

        // valdatixUtilsInstance is initialized half a second after everything else rather than in
        // this frame.
        SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() =>
        {
            valdatixUtilsInstance.Initialize();
        }, 0.5f);
    }

    void OnStartInitalize()
    {
        gameCanvas.OnStartInitialize();
        StartCoroutine(InterstitialCoroutine());
    }

    /// <summary>
    /// currentProcess must be set through SetCurrentProcess before either of these calls.
    /// </summary>
    public ProcessStartResult TryStartProcess()
    {
        return currentProcess.StartProcess();
    }

    public ProcessSuspendResult TrySuspendProcess()
    {
        return currentProcess.SuspendProcess();
    }

    public void SetCurrentProcess(IProcessController processController)
    {
        currentProcess = processController;
    }

    public void GoToProcess(ProcessType processType)
    {
        // Looks up the process whose processType matches and loads the scene it names.
        IndustrialProcess proc = FUtils.Get(ref GameData.instance.processes, (x) => x.processType == processType);

        LoadScene(proc.processSceneName);
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    IEnumerator InterstitialCoroutine()
    {
        while (true)
        {
            // WaitForSeconds counts scaled time, so the interval pauses while timeScale is 0; the
            // loop lasts as long as this persistent object.
            yield return new WaitForSeconds(10f);
            AdManager.instance.ShowInterstitial(new InterstitialParams());
        }
    }

}
