using UnityEngine;

/// <summary>
/// One music track started by MusicManager: its AudioSource and the fade running on it.
/// </summary>
public class MusicPlayer
{
    public AudioSource Source { get; private set; }

    private float _fromVolume;
    private float _toVolume;
    private float _fadeTime;
    private float _fadeElapsed;
    private bool _isStopping;

    public MusicPlayer(AudioSource source)
    {
        Source = source;
    }

    /// <summary>
    /// True while the track plays and is not being stopped.
    /// </summary>
    public bool IsPlaying()
    {
        return !_isStopping && Source.isPlaying;
    }

    public void FadeIn(float seconds)
    {
        StartFade(1, seconds);
    }

    public void FadeOut(float seconds)
    {
        _isStopping = true;
        StartFade(0, seconds);
    }

    /// <summary>
    /// Moves the fade on; true once a stopping track has faded out and stopped.
    /// </summary>
    public bool Update(float deltaTime)
    {
        _fadeElapsed += deltaTime;
        float t = _fadeTime > 0 ? Mathf.Clamp01(_fadeElapsed / _fadeTime) : 1;
        Source.volume = Mathf.Lerp(_fromVolume, _toVolume, t);
        if (_isStopping && t >= 1)
        {
            Source.Stop();
            return true;
        }
        return false;
    }

    private void StartFade(float toVolume, float seconds)
    {
        _fromVolume = Source.volume;
        _toVolume = toVolume;
        _fadeTime = seconds;
        _fadeElapsed = 0;
    }
}
