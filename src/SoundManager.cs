/*
 * Plays game sound effects and music through one scene SoundManager reached by static calls.
 * Effects play on pooled AudioSource components added to the manager's own object, and each
 * playing effect is tracked by its FX type in _playingSounds. A coroutine per play watches the
 * source, restarting loops and raising SoundFinished when a clip ends, while stopping raises
 * SoundStopped. Music is handed to MusicManager, with the current track remembered so that a new
 * track stops the old one. Mute is stored through StorageService and applied to the sources and to
 * MusicManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{

    /// <summary>
    /// Basic sound manager methods
    /// </summary>
    private static SoundManager _instance;
    public static SoundManager Instance
    {
        get
        {
            // Found lazily in the scene on first use and then cached; with no SoundManager present
            // it stays null and every static call below throws.
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }

    private const string AppSoundKey = "app_sound";
    /// <summary>
    /// Static, so the static IsMute reaches it; the sources are the manager's own components, so
    /// OnDestroy empties it. The 16 is only an initial capacity.
    /// </summary>
    private static List<AudioSource> _sources = new List<AudioSource>(16);
    private static StorageService _storage = new StorageService();
    public static bool IsMute
    {
        get
        {
			// The stored flag means sound on, so it is inverted, and a missing key counts as not
			// muted.
			if(!_storage.Exists(AppSoundKey))
				return false;
			return !_storage.GetBool(AppSoundKey);
        }
        set
        {
			_storage.SetBool(AppSoundKey, !value, false);
            
            // Only sources created so far are changed here; GetSource gives later ones the current
            // IsMute.
            foreach (AudioSource src in _sources)
            {
                src.mute = value;
            }
            MusicManager.IsMute = value;
        }
    }


    /// <summary>
    /// Sound type and clips
    /// </summary>
    public AudioClip ButtonClick;
    public AudioClip BoosterOn;
    public AudioClip BoosterOff;    
    public AudioClip Copy;    
    public AudioClip Cristal;
    public AudioClip Laser;
    public AudioClip Lose;
    public AudioClip Pause;
    public AudioClip PlayerDie;
    public AudioClip Portal;
    public AudioClip Win;
    public AudioClip Menu;
    public AudioClip Star1;
    public AudioClip Star2;
    public AudioClip Star3;
    public AudioClip BossHaha;
    public AudioClip BossOuch1;
    public AudioClip BossOuch2;
    public AudioClip BossSpeak;
    public AudioClip BossDie;
    public AudioClip CubeDie;
    public AudioClip CubeDrop;
    public AudioClip Firework;
    public AudioClip Cage;
    public AudioClip Buy;
    public AudioClip Back1;
    public AudioClip Start;

    /// <summary>
    /// Manipulates with sounds
    /// </summary>
    Dictionary<FX, ClipData> _playingSounds = new Dictionary<FX, ClipData>(32);
    
    // story of sound completition, who was canceled and what was stoped
    public event System.Action<SoundManager, FX> SoundFinished = delegate { }; 
    public event System.Action<SoundManager, FX> SoundStopped = delegate { };


    Music _lastMusic = Music.Empty;
    MusicPlayer _lastMusicPlayer = null;
    Dictionary<Music, MusicPlayer> _playingMusic = new Dictionary<Music, MusicPlayer>(32);
    public static void Play(Music m, float fadeOut = 0.5f, float fadeIn = 0.5f)
    {
        // A track already in _playingMusic is left alone. After Stop removes it, it is still
        // _lastMusic, so PlayClip restarts it only once its old player reports it is not playing.
        if (!Instance._playingMusic.ContainsKey(m))
        {
            Instance.PlayClip(m, fadeOut, fadeIn);
        }
    }

    public static void Play(FX s, bool isLoop = false)
    {
        Instance.PlayClip(s, isLoop);
    }

    public static void Stop(FX s)
    {
        Instance.StopClip(s);
    }

    /// <summary>
    /// Hands the player to MusicManager to fade out; a track that is not tracked only logs a
    /// warning.
    /// </summary>
    public static void Stop(Music m, float fadeOut = 0.5f) {
        MusicPlayer player;
        if (Instance._playingMusic.TryGetValue(m, out player))
        {
            MusicManager.stop(player, fadeOut);
            Instance._playingMusic.Remove(m);
        }
        else
        {
            Debug.LogWarning("Music " + m + " is not playing");
        }
    }

    public static void StopAll()
    {
        // Stops effects only, not music. Entries are cleared after the loop because the dictionary
        // cannot change while enumerated, and the waiting coroutines then find no entry and end
        // without SoundFinished.
        foreach (var kvp in Instance._playingSounds)
        {
            kvp.Value.Source.Stop();
            Instance.SoundStopped(Instance, kvp.Key);
        }
        Instance._playingSounds.Clear();
    }

    public bool IsPlaying(FX s)
    {
        // Also true while an effect is paused, since pausing keeps its entry.
        return _playingSounds.ContainsKey(s);
    }

    public static AudioClip GetClip(Music m)
    {
        // Only Back1 and Start have clips, and any other Music gives null.
        switch (m)
        {
            case Music.Back1:
                return Instance.Back1;
            case Music.Start:
                return Instance.Start;
            default:
                return null;
        }
    }

    void PlayClip(Music m, float fadeOut = 0.5f, float fadeIn = 0.5f)
    {
        var clip = GetClip(m);
        bool shouldReplay = _lastMusic == m && _lastMusicPlayer != null && !_lastMusicPlayer.IsPlaying();
        // Example: with Back1 as the last track, playing Start stops Back1 with a 0.5 second fade,
        // starts Start, and records it as the last track and player.
        if (_lastMusic != m || shouldReplay)
        {
            if (!shouldReplay && _lastMusic != Music.Empty)
            {
                Stop(_lastMusic, 0.5f);
            }
            var player = MusicManager.play(clip, fadeOut, fadeIn);
            if (!_playingMusic.ContainsKey(m))
            {
                _playingMusic.Add(m, player);
                _lastMusic = m;
                _lastMusicPlayer = player;
            }
        }
    }

    void PlayClip(FX s, bool isLoop)
    {
        AudioClip clip = null;
        // Any FX without a case here leaves clip null.
        switch (s)
        {
	        case FX.ButtonClick:	clip = ButtonClick;	 break;
	        case FX.BoosterOn:      clip = BoosterOn;    break;
	        case FX.BoosterOff:     clip = BoosterOff;   break;
	        case FX.Copy:        	clip = Copy;   		 break;
	        case FX.Cristal:        clip = Cristal;   	 break;
	        case FX.Laser:          clip = Laser;   	 break;
	        case FX.Lose:        	clip = Lose;    	 break;
	        case FX.Pause:          clip = Pause;   	 break;
	        case FX.PlayerDie:      clip = PlayerDie;    break;
	        case FX.Portal:      	clip = Portal;  	 break;
	        case FX.Win:            clip = Win;          break;
            case FX.Menu:           clip = Menu;          break;
            case FX.Star1:          clip = Star1;          break;
            case FX.Star2:          clip = Star2;          break;
            case FX.Star3:          clip = Star3;          break;
            case FX.BossHaha:       clip = BossHaha;          break;
            case FX.BossOuch1:      clip = BossOuch1;          break;
            case FX.BossOuch2:      clip = BossOuch2;          break;
            case FX.BossSpeak:      clip = BossSpeak;          break;
            case FX.BossDie:        clip = BossDie;          break;
            case FX.CubeDie:        clip = CubeDie;          break;
            case FX.CubeDrop:       clip = CubeDrop;          break;
            case FX.Firework:       clip = Firework;          break;
            case FX.Cage:           clip = Cage;          break;
            case FX.Buy:            clip = Buy;          break;
        }
        SetPlaying(s, clip, isLoop);
    }

    void SetPlaying(FX s, AudioClip clip, bool isLoop)
    {
        var source = GetSource();
        source.clip = clip;
        source.Play();
        ClipData playedClip = new ClipData(source, clip, s, isLoop);
        // Replaces an earlier entry of the same FX; that earlier source plays on untracked, and
        // its coroutine, finding a different Id, ends without an event.
        _playingSounds[s] = playedClip;
        StartCoroutine(WaitSoundFinished(playedClip));
    }

    IEnumerator WaitSoundFinished(ClipData clipData)
    {
        while (true)
        {
			// Polls every frame until the source stops playing (a finished clip stops and its time
			// goes back to zero); a paused clip is still waited for.
			if (clipData.Source.isPlaying || clipData.IsOnPause)
            {
                yield return null;
                continue;
            }

            ClipData cd = null;
            // The Id check lets only the coroutine of the current entry act: playing Laser twice
            // gives Ids 1 and 2, so the first coroutine finds 2 and just exits.
            if (_playingSounds.TryGetValue(clipData.Type, out cd) && cd.Id == clipData.Id)
            {
                if (cd.IsLoop)
                {
                    // Rewinds and restarts the same source, keeping the entry and its Id for the
                    // next pass.
                    cd.Source.time = 0;
                    cd.Source.Stop();
                    cd.Source.Play();
                    // Loops back without yielding, relying on the restarted source to be playing
                    // on the next check.
                    continue;
                }

                cd.Source.Stop();
                _playingSounds.Remove(cd.Type);
                // Raised after removal, so handlers see IsPlaying false and may start the same FX
                // again.
                SoundFinished(this, cd.Type);
            }
            break;
        }
    }

    void StopClip(FX s)
    {
        // Raises SoundStopped, not SoundFinished; the coroutine later finds no entry and ends
        // quietly.
        if (_playingSounds.ContainsKey(s))
        {
            ClipData clip = _playingSounds[s];
            clip.Source.Stop();
            _playingSounds.Remove(s);
            SoundStopped(this, s);
        }
    }

    public static void PauseClip(FX s)
    {
        if (Instance._playingSounds.ContainsKey(s))
        {
            ClipData clip = Instance._playingSounds[s];
            // The entry stays, so GetSource will not hand out this paused source and the coroutine
            // keeps waiting.
            clip.Pause();
        }
    }

    public static void UnPauseClip(FX s)
    {
        if (Instance._playingSounds.ContainsKey(s))
        {
            ClipData clip = Instance._playingSounds[s];
            clip.UnPause();
        }
    }

    void OnDestroy()
    {
        _sources.Clear();
    }

    AudioSource GetSource()
    {
        // A source is reused only if it is not playing and no tracked entry, paused ones included,
        // holds it; otherwise a new AudioSource is added to this object.
        for (int i = 0; i < _sources.Count; i++)
        {
            var src = _sources[i];
            if (!src.isPlaying)
            {
                bool isBusy = false;
                foreach (var playedClip in _playingSounds.Values)
                {
                    if (playedClip.Source == src)
                    {
                        isBusy = true;
                        break;
                    }
                }

                if (!isBusy)
                {
                    return src;
                }
            }
        }

        var newSource = gameObject.AddComponent<AudioSource>();
        newSource.mute = IsMute;
        _sources.Add(newSource);
        return newSource;
    }

    // one sound clip cache
    class ClipData
    {
        /// <summary>
        /// Shared by all instances and incremented on each construction, so each play gets a
        /// distinct Id.
        /// </summary>
        private static int _idCounter = 0;

        public readonly int Id;
        public readonly AudioClip Clip;
        public readonly AudioSource Source;
        public readonly FX Type;
        public readonly bool IsLoop;

        System.DateTime _startPauseTime;
        public float ClipLenght { get; private set; }
        public bool IsOnPause { get; private set; }

        public ClipData(AudioSource source, AudioClip clip, FX type, bool isloop)
        {
			Id = ++_idCounter;
            Clip = clip;
            Source = source;
            Type = type;
            IsLoop = isloop;
            ClipLenght = Clip.length;
        }

        public void Pause()
        {
            _startPauseTime = System.DateTime.Now;
            IsOnPause = true;
            Source.Pause();
        }

        public void UnPause()
        {
            // Wall-clock time from DateTime.Now, not game time. Example: a 2 second clip paused
            // for 1.5 seconds ends with ClipLenght 3.5.
            float secondsPaused = (float)(System.DateTime.Now - _startPauseTime).TotalSeconds;
            ClipLenght += secondsPaused;
            Source.Play();
            IsOnPause = false;
        }
    }
}
