/*
 * Shows a coin reward from a skill rise: writes the count as "+N" text, then has the
 * CoroutineManager run an animated coin addition from the spawn rect, passing it a 1f argument.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CoinsSkillAttributeDrawer : SkillAttributeDrawer
{
    public TMPro.TextMeshProUGUI coinsText;
    public RectTransform coinsSpawnRect;

    public override void Draw (object attribute)
    {
        var att = (CoinsSkillRiseAttribute)attribute;
        coinsText.text = "+" + att.count;

        SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() =>
        {
            FXManager.instance.AddValuesWithAnimation(ValuesType.COINS, att.count, coinsSpawnRect.position, 1f);
        }, 1f);
    }

    public override void OnClose ()
    {
    }
}
