/*
 * Pause modes plus IsPause, which is true for every value except UnPause so callers can treat the
 * three pause variants alike.
 */
namespace velrabex
{
    public enum PauseState
    {
        Pause,
        UnPause,
        PauseWithoutInputLock,
        PauseWithoutScreen
    }

    public static class PauseStateExt
    {
        public static bool IsPause(this PauseState state)
        {
            return state == PauseState.Pause || state == PauseState.PauseWithoutInputLock || state == PauseState.PauseWithoutScreen;
        }
    }
}
