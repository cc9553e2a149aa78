using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays looping music on AudioSources of a hidden object that lives as long as the game: a new
/// track fades in while the one before fades out, a stopped track fades out, and IsMute mutes all
/// music.
/// </summary>
public static class MusicManager
{
    private static MusicManagerBehaviour _host;
    private static readonly List<MusicPlayer> _players = new List<MusicPlayer>();
    private static readonly List<AudioSource> _freeSources = new List<AudioSource>();
    private static MusicPlayer _current;
    private static bool _isMute;

    public static bool IsMute
    {
        set
        {
            _isMute = value;
            foreach (var player in _players)
            {
                player.Source.mute = value;
            }
        }
    }

    /// <summary>
    /// Starts the clip, fading the music playing so far out over fadeOut seconds and the clip in
    /// over fadeIn seconds.
    /// </summary>
    public static MusicPlayer play(AudioClip clip, float fadeOut, float fadeIn)
    {
        if (_current != null)
        {
            _current.FadeOut(fadeOut);
        }

        AudioSource source = GetSource();
        source.clip = clip;
        source.loop = true;
        source.mute = _isMute;
        source.volume = 0;
        source.Play();

        var player = new MusicPlayer(source);
        player.FadeIn(fadeIn);
        _players.Add(player);
        _current = player;
        return player;
    }

    /// <summary>
    /// Fades the player out over fadeOut seconds, then stops it.
    /// </summary>
    public static void stop(MusicPlayer player, float fadeOut)
    {
        player.FadeOut(fadeOut);
        if (_current == player)
        {
            _current = null;
        }
    }

    internal static void Update(float deltaTime)
    {
        for (int i = _players.Count - 1; i >= 0; i--)
        {
            var player = _players[i];
            if (player.Update(deltaTime))
            {
                _players.RemoveAt(i);
                _freeSources.Add(player.Source);
            }
        }
    }

    private static AudioSource GetSource()
    {
        if (_host == null)
        {
            // A new host (first use, or the old one was destroyed) starts with no sources.
            _players.Clear();
            _freeSources.Clear();
            _current = null;
            var go = new GameObject("MusicManager");
            Object.DontDestroyOnLoad(go);
            _host = go.AddComponent<MusicManagerBehaviour>();
        }
        if (_freeSources.Count > 0)
        {
            var source = _freeSources[_freeSources.Count - 1];
            _freeSources.RemoveAt(_freeSources.Count - 1);
            return source;
        }
        return _host.gameObject.AddComponent<AudioSource>();
    }
}

/// <summary>
/// Drives MusicManager's fades each frame.
/// </summary>
public class MusicManagerBehaviour : MonoBehaviour
{
    private void Update()
    {
        MusicManager.Update(Time.deltaTime);
    }
}
