/*
 * Spawns reward icons on an overlay canvas and flies each one along a curved path to a target
 * point, then runs a callback and destroys it. Positions given as 0–1 fractions of the canvas go
 * through ScreenPercentToWorld, which needs Initialize to have set the static instance first.
 * ValuesEffect and SpawnItemEffect instantiate a prefab, fill in a copy of the serialized
 * CurvedMotionAnimationArgs and start the curvedMotionAnimation coroutine. AddValuesWithAnimation
 * adds the amount to GameData before the flight and asks ProcessTab to animate the counter from
 * the old to the new total when the icon lands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FXManager : MonoBehaviour
{
    /// <summary>
    /// Set only by Initialize; the static ScreenPercentToWorld reads it.
    /// </summary>
    public static FXManager instance;
    public Canvas fxCanvas;
    /// <summary>
    /// Used as the canvas centre and scale in all position math, combined with fxCanvas's
    /// sizeDelta, and as the parent of every spawned icon.
    /// </summary>
    public Transform fxCanvasT;

    public ValuesCurvedAnimators coinsAnimator;
    public ValuesCurvedAnimators gemsAnimator;
    public ValuesCurvedAnimators expAnimator;

    public void Initialize()
    {
        instance = this;
    }

    void Update()
    {
        // Keypad 4, 5 and 6 show a +10 coins, gems or experience effect at the canvas centre
        // without adding any value.
        if (Input.GetKeyDown(KeyCode.Keypad4))
        {
            ValuesEffectScreenPos(new Vector2(0.5f, 0.5f), 10, ValuesType.COINS);
        }
        if (Input.GetKeyDown(KeyCode.Keypad5))
        {
            ValuesEffectScreenPos(new Vector2(0.5f, 0.5f), 10, ValuesType.GEMS);
        }
        if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            ValuesEffectScreenPos(new Vector2(0.5f, 0.5f), 10, ValuesType.EXP_LEVEL);
        }
    }

    /// <summary>
    /// percentPosition runs from (0,0) at the canvas's bottom-left to (1,1) at its top-right. Types
    /// other than COINS, GEMS and EXP_LEVEL spawn nothing, and onComplete is then never called.
    /// </summary>
    public void ValuesEffectScreenPos(Vector2 percentPosition, int amount, ValuesType effectType, System.Action onComplete = null)
    {
        Vector3 position = ScreenPercentToWorld(percentPosition);

        if (effectType == ValuesType.COINS)
            ValuesEffect(position, amount, coinsAnimator, onComplete);
        else if (effectType == ValuesType.GEMS)
            ValuesEffect(position, amount, gemsAnimator, onComplete);
        else if (effectType == ValuesType.EXP_LEVEL)
            ValuesEffect(position, amount, expAnimator, onComplete);
    }

    public void ValuesEffect(Vector3 position, int amount, ValuesCurvedAnimators animator, System.Action onComplete = null)
    {
        Transform t = Transform.Instantiate(animator.effectPrefab, position, Quaternion.identity);
        // Scales the prefab with screen width against a 350-pixel reference: at 1050 pixels wide
        // the icon is three times its prefab scale.
        t.localScale *= (Screen.width / 350f);
        t.GetChild(0).GetComponent<TextMeshProUGUI>().text = "+" + amount;

        // CurvedMotionAnimationArgs is a struct, so this is a copy: the assignments below leave
        // the animator's serialized settings unchanged, while speed and both curves come from
        // them.
        CurvedMotionAnimationArgs animationArgs = animator.animationArgs;
        animationArgs.target = t;
        animationArgs.startPos = position;
        // The end point is read once here, so the icon does not follow endRect if it moves during
        // the flight.
        animationArgs.endPos = animator.endRect.position;
        animationArgs.scaleModifier = animator.scaleModifier;
        animationArgs.OnComplete = onComplete;
        // Bends the path through the top-centre of the canvas.
        animationArgs.curvePointScreenPercent = new Vector2(0.5f, 1f);
        CurvedMotionAnimation(animationArgs);
    }

    public void AddValuesWithAnimationScreenSpace(ValuesType valuesType, int value, Vector2 percentPosition)
    {
        Vector3 position = ScreenPercentToWorld(percentPosition);
        AddValuesWithAnimation(valuesType, value, position);
    }

    /// <summary>
    /// startPosition and endPosition are world positions; curvePointScreenPercent uses the same 0–1
    /// canvas fractions as ScreenPercentToWorld.
    /// </summary>
    public struct ItemSpawnEffectArgs
    {
        public Vector3 startPosition, endPosition;
        public Vector2 curvePointScreenPercent;
        public float itemScale;
        public Sprite itemSprite;
        public string itemText;
        public System.Action OnComplete;
        public float speed;

        public ItemSpawnEffectArgs(string text, Sprite sprite, Vector3 a, Vector3 b, Vector2 _curvePoint, float _speed, System.Action onComplete, float _itemScale = 1f)
        {
            startPosition = a;
            endPosition = b;
            curvePointScreenPercent = _curvePoint;
            itemSprite = sprite;
            itemText = text;
            OnComplete = onComplete;
            itemScale = _itemScale;
            speed = _speed;
        }
    }

    public void SpawnItemEffect(ItemSpawnEffectArgs args)
    {
        // Reuses the coins prefab and its animation settings for any item, swapping in the sprite
        // on the root Image and the text on the first child's TextMeshProUGUI.
        Transform t = Transform.Instantiate(coinsAnimator.effectPrefab, args.startPosition, Quaternion.identity);
        // itemScale multiplies the screen-width factor: 0.5 at 700 pixels wide gives exactly the
        // prefab scale.
        t.localScale *= (Screen.width / 350f) * args.itemScale;
        t.GetChild(0).GetComponent<TextMeshProUGUI>().text = args.itemText;
        t.GetComponent<Image>().sprite = args.itemSprite;
        CurvedMotionAnimationArgs animationArgs = coinsAnimator.animationArgs;
        animationArgs.target = t;
        animationArgs.startPos = args.startPosition;
        animationArgs.endPos = args.endPosition;
        animationArgs.curvePointScreenPercent = args.curvePointScreenPercent;
        animationArgs.OnComplete = args.OnComplete;
        animationArgs.speed = args.speed;
        CurvedMotionAnimation(animationArgs);
    }

    public void AddValuesWithAnimation(ValuesType valueType, int value, Vector3 effectSpawnPosition, float scaleModifier = 1f)
    {
        int cachedValue;
        ValuesCurvedAnimators curv;
        if (valueType == ValuesType.COINS)
        {
            // The total before the addition, captured so the callback counts from it: 50 coins
            // plus 10 animates the text from 50 to 60.
            cachedValue = GameData.Coins;
            curv = coinsAnimator;
        }
        else if (valueType == ValuesType.GEMS)
        {
            cachedValue = GameData.Gems;
            curv = gemsAnimator;
        }
        else if (valueType == ValuesType.EXP)
        {
            cachedValue = GameData.Exp;
            curv = expAnimator;
        }
        else
        {
            // Any other type reads ExpLevel and returns with nothing added or shown.
            cachedValue = GameData.ExpLevel;
            return;
        }

        ValuesCurvedAnimators anim = curv;
        // ValuesCurvedAnimators is a struct, so scaleModifier is set on a copy passed to
        // ValuesEffect; the serialized animator keeps its value.
        anim.scaleModifier = scaleModifier;
        // The value goes to GameData before the icon starts, while the displayed text only changes
        // in the completion callback.
        GameData.AddValueSilent(valueType, value);
        ValuesEffect(effectSpawnPosition, value, anim, () => 
        {
            ProcessTab.instance.SetValueTextAnimated(cachedValue, cachedValue + value, valueType);
        });
    }

    [Serializable]
    public struct CurvedMotionAnimationArgs
    {
        /// <summary>
        /// The NonSerialized fields are filled per call; speed, scaleModifier and the curves come
        /// from the inspector.
        /// </summary>
        [NonSerialized] public Vector3 startPos;
        [NonSerialized] public Vector3 endPos;
        [NonSerialized] public Transform target;
        [NonSerialized] public Vector2 curvePointScreenPercent;
        public float speed;
        public float scaleModifier;
        public AnimationCurve scaleCurve;
        public AnimationCurve positionCurve;
        [NonSerialized] public System.Action OnComplete;
    }

    [Serializable]
    public struct ValuesCurvedAnimators
    {
        public Transform effectPrefab;
        public RectTransform endRect;
        public float scaleModifier;
        public CurvedMotionAnimationArgs animationArgs;
    }

    void OnCraftedItemAnimComplete(CurvedMotionAnimationArgs args)
    {
        // Runs the caller's callback, if any, just before the icon is destroyed.
        if (args.OnComplete != null)
            args.OnComplete();
    }

    void CurvedMotionAnimation(CurvedMotionAnimationArgs args)
    {
        StartCoroutine(curvedMotionAnimation(args));
    }

    IEnumerator curvedMotionAnimation(CurvedMotionAnimationArgs args)
    {
        float t = 0;

        args.target.SetParent(fxCanvasT);
        // Moving it to the last sibling draws it above the canvas's other children.
        args.target.SetAsLastSibling();
        args.target.position = args.startPos;
        // Curve control point: canvas centre plus canvas size times (percent − 0.5) on each axis,
        // the same mapping as ScreenPercentToWorld, so (0.5, 1) is the top-centre.
        Vector3 middle = fxCanvasT.position +
            Vector3.up * fxCanvas.GetComponent<RectTransform>().sizeDelta.y * fxCanvasT.transform.localScale.y * (args.curvePointScreenPercent.y - 0.5f) +
            Vector3.right * fxCanvas.GetComponent<RectTransform>().sizeDelta.x * fxCanvasT.transform.localScale.x * (args.curvePointScreenPercent.x - 0.5f);
        Vector3 targetPosition = args.endPos;
        Vector3 startPsoition = args.startPos;
        Vector3 startLocalScale = args.target.localScale;

        // An unset serialized scaleModifier of 0 would shrink the icon to nothing, so 0 is treated
        // as 1.
        if (args.scaleModifier == 0)
            args.scaleModifier = 1f;

        // t grows by deltaTime × speed each frame, so speed 2 finishes in about half a second.
        // With c the positionCurve value, the two lerps give (1−c)·start + c(1−c)·middle + c²·end,
        // which heads toward middle first and reaches endPos when c is 1.
        while (t <= 1)
        {
            t += Time.deltaTime * args.speed;
            targetPosition = Vector3.Lerp(middle, args.endPos, args.positionCurve.Evaluate(t));
            args.target.position = Vector3.Lerp(startPsoition, targetPosition, args.positionCurve.Evaluate(t));
            args.target.localScale = startLocalScale * args.scaleCurve.Evaluate(t) * args.scaleModifier;
            yield return null;
        }

        OnCraftedItemAnimComplete(args);
        Destroy(args.target.gameObject);
    }

    /// <summary>
    /// The z offset is 0, so the result lies in the canvas plane through fxCanvasT's position.
    /// </summary>
    public static Vector3 ScreenPercentToWorld(Vector2 percentPosition)
    {
        return instance.fxCanvasT.position +
                        new Vector3(instance.fxCanvas.GetComponent<RectTransform>().sizeDelta.x * instance.fxCanvasT.transform.localScale.x * (percentPosition.x - 0.5f),
                                    instance.fxCanvas.GetComponent<RectTransform>().sizeDelta.y * instance.fxCanvasT.transform.localScale.y * (percentPosition.y - 0.5f),
                                    0f);
    }
}
