/// <summary>
/// Music tracks; Empty means no music.
/// </summary>
public enum Music
{
    Empty,
    Start,
    Back1
}
