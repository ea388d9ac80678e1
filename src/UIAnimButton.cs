/*
 * Adds DOTween feedback to UIButton. Initialize builds a UIButtonAnimation whose callbacks scale
 * rootRect and recolor backgroundImage. The pointer overrides and hover handlers pass
 * animationElements to whichever behaviour SetAnimationBehaviour last set. The base class still
 * raises its own events first, and pointerStateAnimationsAllowed gates only these animations;
 * ShowButton clears that flag during a fade-in or shrink-out and sets it again when the tween
 * finishes. speedMul multiplies every duration, so a value of 2 makes each tween last twice as
 * long.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;
 
public class UIAnimButton : UIButton 
{
    public TextMeshProUGUI      text;             
    public Image                backgroundImage;      
    public RectTransform        rootRect;   
    public CanvasGroup          canvasGroup;   
    public UIAnimButtonEventArgs animationElements;  

    private bool pointerStateAnimationsAllowed = true;

    public Color                    normalColor;
    public Color                    hoveredColor;
    public Color                    pressedColor;    
    
    /// <summary>
    /// Taken from rootRect in Initialize, which UIButton.Awake calls, so rootRect must be assigned
    /// before Awake. Every tween returns to this scale or scales relative to it.
    /// </summary>
    private Vector3                 startLocalScale;

    [Header("EffectsSettings")]
    public float punchDuration = 0.15f;
    public int punchVibrato = 9;
    public float punchElasticity = 5f;
    public float punchAmplitude = 0.03f;

    public float speedMul = 1;
    public float onDownScaleMul = 0.975f; 

    private float lastClickTime;

    private UIButtonAnimation currentAnimationBehaviour;
    public GameObject gameObj;
    protected override void Awake() 
    {
        // Cached before base.Awake runs Initialize; ShowButton fills it again if it is still null.
        gameObj = this.gameObject;
        
        base.Awake(); 
    }

    protected override void Initialize() 
    {
        base.Initialize();

        OnHoveredEvent      += OnHovered;
        OnUnhoveredEvent    += OnUnhovered;

        startLocalScale = rootRect.localScale;

        var anim = new UIButtonAnimation()
        {
            onPointerClick = e => 
            {
                // Recorded so that onUnhovered can skip its reset shortly after a click.
                lastClickTime = Time.time;

                e.rootRect.DOComplete();
                
                // A zero delay still passes through a coroutine yield, so the reset and punch run
                // after this handler returns and after the DOComplete above.
                SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() =>
                {
                    e.rootRect.localScale = startLocalScale;
                    // The punch is a fraction of the resting scale: scale 1 and amplitude 0.03
                    // punch by 0.03 for 0.15 s times speedMul.
                    e.rootRect.DOPunchScale(startLocalScale * punchAmplitude, punchDuration * speedMul, punchVibrato, punchElasticity);
                    e.backgroundImage.DOColor(normalColor, punchDuration * 1.2F * speedMul);
                    
                }, 0F);
                                                
            },

            onPointerDown = e => 
            {   
                e.rootRect.DOComplete();
                // Presses in to 97.5 percent of the resting scale with an elastic ease.
                e.rootRect.DOScale(startLocalScale * onDownScaleMul, 0.8F * speedMul).SetEase(Ease.OutElastic);       
                e.backgroundImage.DOColor(pressedColor, 0.25F * speedMul);
            },

            onUnhovered = e =>
            {
                // An unhover within 0.1 s of a click does nothing and leaves the punch and color
                // return running: with a click at 3.00, an unhover at 3.05 is ignored and one at
                // 3.20 resets.
                if (Time.time > lastClickTime + 0.1F) 
                {  
                    e.rootRect.DOComplete();
                    e.rootRect.DOScale(startLocalScale, 0.7F * speedMul).SetEase(Ease.OutElastic);
                    e.backgroundImage.DOColor(normalColor, 0.25F * speedMul);
                }    
                
            }, 

            onHovered = e =>
            {
                e.rootRect.DOComplete();
                e.backgroundImage.DOColor(hoveredColor, 0.25F * speedMul);
                
            },    


        };

        SetAnimationBehaviour(anim);
    } 
    
    public void ShowButton(bool show, bool instantly = false) 
    {
        // Blocks pointer animations until the show or hide finishes, so hover and press tweens
        // cannot fight the fade or shrink.
        pointerStateAnimationsAllowed = false;

        if (show) 
        {
            canvasGroup.alpha = 0;

            if (gameObj == null) 
            {
                gameObj = this.gameObject;
            }

            gameObj.SetActive(true);

            if (instantly) 
            {
                canvasGroup.alpha = 1;
                pointerStateAnimationsAllowed = true;
            } else 
            {
                canvasGroup.DOFade(1F, 0.35F * speedMul).OnComplete(() =>
                {
                    pointerStateAnimationsAllowed = true;

                });
            }
            
            // Stops a running hide and restores the size that a previous hide shrank to zero.
            rootRect.DOKill();
            rootRect.localScale = startLocalScale;
        } else 
        {
            if (instantly) 
            {
                // The instant hide leaves the scale at zero; a later show resets it to
                // startLocalScale.
                rootRect.localScale = new Vector3(0, 0, 0);
                pointerStateAnimationsAllowed = true;
                gameObj.SetActive(false);
            } else 
            {
                rootRect.DOScale(0, 0.11F * speedMul).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    pointerStateAnimationsAllowed = true;
                    gameObj.SetActive(false);
                });
            }
        }
    }

    public void SetAnimationBehaviour(UIButtonAnimation anim) 
    {
        currentAnimationBehaviour = anim;
    }

    protected override void Update() 
    {
        base.Update();         
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // The base click logic, with its delay and click events, runs before the gate, so a click
        // during a show or hide still fires events but plays no animation.
        base.OnPointerClick(eventData);  
        
        if (!pointerStateAnimationsAllowed) 
        {
            return;
        }

        var m = animationElements;
        {
            m.eventData = eventData;
        }; 

        currentAnimationBehaviour.onPointerClick?.Invoke(m);            
    }

    public override void OnPointerDown(PointerEventData eventData)
    { 
        base.OnPointerDown(eventData);

        if (!pointerStateAnimationsAllowed)
        {
            return;
        }

        var m = animationElements;
        {
            m.eventData = eventData;
        }; 

        currentAnimationBehaviour.onPointerDown?.Invoke(m); 
    }

    public override void OnPointerUp(PointerEventData eventData)
    { 
        base.OnPointerUp(eventData);

        if (!pointerStateAnimationsAllowed) 
        {
            return;
        }

        var m = animationElements;
        {
            m.eventData = eventData;
        };
        
        currentAnimationBehaviour.onPointerUp?.Invoke(m);   
    
    }

    public override void OnPointerEnter(PointerEventData eventData)
    { 
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    { 
        base.OnPointerExit(eventData);
    }

    private void OnHovered(PointerEventData e) 
    {
        if (!pointerStateAnimationsAllowed) 
        {
            return;
        }

        var m = animationElements;
            m.eventData = e;

        currentAnimationBehaviour.onHovered?.Invoke(m); 
        

    }

    private void OnUnhovered(PointerEventData e)
    { 
        if (!pointerStateAnimationsAllowed) 
        {
            return;
        }

        var m = animationElements;
            m.eventData = e;

        currentAnimationBehaviour.onUnhovered?.Invoke(m);   
        
    }
}
