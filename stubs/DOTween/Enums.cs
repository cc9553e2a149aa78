// Replaces DOTween's (Demigiant) enums Ease, LoopType and RotateMode, with every value in
// DOTween's order (Ease fields are serialized by the game, so any of them can come from scene data).
namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash,
        INTERNAL_Zero,
        INTERNAL_Custom
    }

    /// <summary>How a tween with several loops plays them.</summary>
    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Every other loop plays backwards.</summary>
        Yoyo,
        /// <summary>Each loop goes on from where the last one ended, by the same change.</summary>
        Incremental
    }

    /// <summary>How a rotation tween reads its end value.</summary>
    public enum RotateMode
    {
        /// <summary>The end is an absolute rotation, reached the short way (never beyond 360).</summary>
        Fast,
        /// <summary>The end is an absolute rotation, reached angle by angle, so 0 to 360 spins a whole turn.</summary>
        FastBeyond360,
        /// <summary>The end is a turn added about the world (or parent) axes.</summary>
        WorldAxisAdd,
        /// <summary>The end is a turn added about the object's own axes.</summary>
        LocalAxisAdd
    }
}
