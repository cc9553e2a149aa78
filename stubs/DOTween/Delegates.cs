// Replaces DOTween's (Demigiant) delegates TweenCallback, DOGetter<T> and DOSetter<T>. They sit in
// DG.Tweening (not DG.Tweening.Core as in DOTween), so that GameOverScreen.cs, which names
// DOSetter<float> with only `using DG.Tweening`, finds them, and the files that also import
// DG.Tweening.Core still do.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
