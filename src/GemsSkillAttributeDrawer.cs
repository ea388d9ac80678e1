/*
 * Shows a gem reward from a skill rise in the same way as the coin drawer: writes "+N", then
 * queues an animated gems addition at the spawn rect through the CoroutineManager.
 */
using DG.Tweening;
using UnityEngine;

public class GemsSkillAttributeDrawer : SkillAttributeDrawer
{
    public TMPro.TextMeshProUGUI gemsText;
    public RectTransform gemsSpawnRect;

    public override void Draw (object attribute)
    {
        var att = (GemsSkillRiseAttribute)attribute;
        gemsText.text = "+" + att.count;

        SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() =>
        {
            FXManager.instance.AddValuesWithAnimation(ValuesType.GEMS, att.count, gemsSpawnRect.position, 1f);
        }, 1f);
    }

    public override void OnClose ()
    {
    }
}
