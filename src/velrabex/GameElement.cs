namespace velrabex
{
    /// <summary>
    /// Injection names of the scene views, cameras and pools ([Inject(GameElement.X)], ToName).
    /// </summary>
    public enum GameElement
    {
        GAME_VIEW,
        GAME_CAMERA,
        UI_CAMERA,
        RECORD_CAMERA,
        PLAYER_VIEW,
        BOSS_BULLET,
        SPHERE_ELEMENT
    }
}
