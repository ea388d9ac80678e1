// Stand-in for DOTween Pro's TextMesh Pro shortcuts (DG.Tweening.ShortcutExtensionsTMPText): DOFade
// on TMP_Text. The tween target is the text component.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration)
        {
            return DOTweenModuleUI.FadeGraphic(target, endValue, duration);
        }
    }
}
