using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

/// <summary>
/// Draws one achievement row and plays its claim animation; Initialize must run before a claim,
/// since the claim path uses manager.
/// </summary>
public class AchievementItemDrawer : MonoBehaviour
{
    public Achievement type;
    public bool isActive;
    public Sprite starActivatedSprite;
    public Sprite starDeactivatedSprite;

    [Header("Visuals")]
    public TextMeshProUGUI coinsRewardText;
    public RectTransform coinsRewardGroup;
    public TextMeshProUGUI gemsRewardText;
    public RectTransform gemsRewardGroup;
    public TextMeshProUGUI expRewardText;
    public RectTransform expRewardGroup;

    public TextMeshProUGUI achievementHeadline;
    public TextMeshProUGUI achievementDescription;
    public Image background1;
    public Image background2;
    public Image[] starImages;

    public RectTransform[] starRects;

    public RectTransform progressBarRoot;
    public UIProgressBar progressBar;
    public TextMeshProUGUI progressBarTitle;
    public RectTransform claimButton;
    public RectTransform achievementCompletedRect;
    public RectTransform rootRect;
    public GameObject groupRoot;
    public Transform canvasT;

    private AchievementProperties properties;
    private AchievementProgress progress;
    private AchievementProperties cachedClaimProperties;
    private AchievementsManager manager;
    private bool isClaimingReward = false;

    public void Initialize(AchievementsManager _manager, Achievement _type)
    {
        manager = _manager;
        type = _type;
        canvasT = manager.achievementCanvas.transform;
    }

    void Update()
    {
#if UNITY_EDITOR
        // In the editor only, the U key fires a star flight for the COLLECT_LOG row, with star
        // index 1, without touching isClaimingReward.
        if (Input.GetKeyDown(KeyCode.U) && type == Achievement.COLLECT_LOG)
        {
            SpawnClaimEffect(1);
        }
#endif
    }

    /// <summary>
    /// starID indexes starRects and starImages directly, so it must be 0 to 2 and match the star
    /// being earned.
    /// </summary>
    private void SpawnClaimEffect(int starID)
    {
        Debug.Log("SpawnStar");
        FXManager.instance.SpawnItemEffect(new FXManager.ItemSpawnEffectArgs
        {
            startPosition = claimButton.position,
            endPosition = starRects[starID].position,
            curvePointScreenPercent = new Vector2(0.5f, 1.5f),
            itemScale = 2f,
            itemSprite = starActivatedSprite,
            itemText = string.Empty,
            speed = 1.1f,
            OnComplete = () =>
            {
                starRects[starID].SetAsLastSibling();
                starImages[starID].sprite = starActivatedSprite;
                starRects[starID].DOPunchScale(new Vector3(0.6f, 0.4f, 0f), 0.3f, 8, 1f);

                // Rewards are read from properties as they stand when the flight lands, not when
                // the claim was pressed; a Refresh in between changes what is shown.
                cachedClaimProperties = properties;
                if (cachedClaimProperties.reward.exp > 0)
                {
                    // Exp, coins and gems start 0.15 s apart (0.15, 0.3, 0.45) so their fly-in
                    // animations are staggered; a zero reward skips its slot but keeps the others'
                    // delays.
                    SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(
                        action: () =>
                        {
                            FXManager.instance.AddValuesWithAnimation(
                                ValuesType.EXP, cachedClaimProperties.reward.exp, expRewardGroup.position, 0.7f);
                        }, timeDelay: 0.15f);
                }

                if (cachedClaimProperties.reward.coins > 0)
                {
                    SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(
                        action: () =>
                        {
                            FXManager.instance.AddValuesWithAnimation(
                                ValuesType.COINS, cachedClaimProperties.reward.coins, coinsRewardGroup.position, 0.7f);
                        }, timeDelay: 0.3f);
                }

                if (cachedClaimProperties.reward.gems > 0)
                {
                    SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(
                        action: () =>
                        {
                            FXManager.instance.AddValuesWithAnimation(
                                ValuesType.GEMS, cachedClaimProperties.reward.gems, gemsRewardGroup.position, 0.7f);
                        }, timeDelay: 0.45f);
                }

                // The manager is told only after the star flight ends, so a claim is not handled
                // if the effect never completes.
                manager.HandleAchievementClaim(type, this);
                // Cleared only here, so a second press of the claim button is ignored until the
                // effect finishes.
                isClaimingReward = false;
            }
        });
    }


    public void Refresh(AchievementProperties prop, AchievementProgress prog, bool withAnimation = false)
    {
        properties = prop;
        progress = prog;

        this.achievementHeadline.text = prop.headline;
        this.achievementDescription.text = prop.description;

        // Star i is lit when starsProgress >= i, shown grey when starsCount >= i, otherwise
        // hidden; with starsProgress 1 and starsCount 2, star 1 is lit, star 2 grey, star 3
        // hidden.
        for (int i = 1; i <= 3; i++)
        {
            if (prog.starsProgress >= i)
            {
                starImages[i - 1].sprite = starActivatedSprite;
            }
            else if (prog.starsCount >= i)
            {
                starRects[i - 1].gameObject.SetActive(true);
                starImages[i - 1].sprite = starDeactivatedSprite;
            }
            else
            {
                starRects[i - 1].gameObject.SetActive(false);
            }
        }

        // Every star earned and nothing left to claim: rewards, bar and button are hidden, and the
        // return skips the group punch below.
        if (prog.starsProgress >= prog.starsCount && !prog.needsToClaimReward)
        {
            coinsRewardGroup.gameObject.SetActive(false);
            gemsRewardGroup.gameObject.SetActive(false);
            expRewardGroup.gameObject.SetActive(false);
            achievementCompletedRect.gameObject.SetActive(true);
            achievementCompletedRect.DOPunchScale(new Vector3(0.15f, 0.15f, 0f), 0.3f, 8, 1f);
            progressBarRoot.gameObject.SetActive(false);
            claimButton.gameObject.SetActive(false);
            return;
        }
        else
        {
            if (prop.reward.coins > 0)
            {
                coinsRewardGroup.gameObject.SetActive(true);
                coinsRewardText.text = prop.reward.coins.ToString();
            }
            else
            {
                coinsRewardGroup.gameObject.SetActive(false);
            }

            if (prop.reward.gems > 0)
            {
                gemsRewardGroup.gameObject.SetActive(true);
                gemsRewardText.text = prop.reward.gems.ToString();
            }
            else
            {
                gemsRewardGroup.gameObject.SetActive(false);
            }

            if (prop.reward.exp > 0)
            {
                expRewardGroup.gameObject.SetActive(true);
                expRewardText.text = prop.reward.exp.ToString();
            }
            else
            {
                expRewardGroup.gameObject.SetActive(false);
            }

            // A pending claim swaps the progress bar for the claim button.
            if (prog.needsToClaimReward)
            {
                progressBarRoot.gameObject.SetActive(false);
                claimButton.gameObject.SetActive(true);
                claimButton.DOPunchScale(new Vector3(0.05f, 0.05f, 0f), 0.3f, 8, 1f);
            }
            else
            {
                progressBarRoot.gameObject.SetActive(true);
                claimButton.gameObject.SetActive(false);

                this.progressBarTitle.text = prog.progressBarText;
                progressBar.SetValue(prog.progressBarValue);
                progressBarRoot.DOPunchScale(new Vector3(0.05f, 0.05f, 0f), 0.3f, 8, 1f);
            }

        }

        // Completing the previous punch first keeps repeated refreshes from stacking scale
        // offsets.
        this.groupRoot.transform.DOKill(true);
        this.groupRoot.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 0f), 0.3f, 8, 1f);
    }

    public void SetBackgroundColor(Color a, Color b)
    {
        this.background1.color = a;
        this.background2.color = b;
    }

    public void OnClaimReward()
    {
        if (!isClaimingReward)
        {
            isClaimingReward = true;
            // starsProgress counts earned stars, so it is the 0-based index of the next star;
            // three earned stars would give 3 and step past a three-star array.
            SpawnClaimEffect(progress.starsProgress);
        }
    }
}
