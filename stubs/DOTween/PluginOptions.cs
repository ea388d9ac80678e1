// Stand-in for DOTween (DG.Tweening.Plugins.Options): the option types that appear as the third
// type argument of TweenerCore in the shortcut return types. They carry nothing here.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct NoOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct QuaternionOptions
    {
    }
}
