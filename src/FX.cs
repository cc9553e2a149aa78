/// <summary>
/// Sound effects; SoundManager maps each value to the AudioClip field of the same name.
/// </summary>
public enum FX
{
    ButtonClick,
    BoosterOn,
    BoosterOff,
    Copy,
    Cristal,
    Laser,
    Lose,
    Pause,
    PlayerDie,
    Portal,
    Win,
    Menu,
    Star1,
    Star2,
    Star3,
    BossHaha,
    BossOuch1,
    BossOuch2,
    BossSpeak,
    BossDie,
    CubeDie,
    CubeDrop,
    Firework,
    Cage,
    Buy
}
