/*
 * Plays sound effects and background loops through several AudioSources on one GameObject. Awake
 * registers the first instance and adds two looping sources, one for background music and one for
 * the danqi loop. Start fetches an AudioSource for one-shots and applies the saved volumes.
 * PlaySound resolves an enum through SetAudioClip, which, for the danqi values, also starts or
 * stops the danqi loop. Volume writes to both the one-shot and danqi sources, so it needs Awake
 * and Start to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class SoundManager : GameInst<SoundManager>
{
    /// <summary>
    /// Caches clips loaded by name from Resources, so each name is loaded only once per manager.
    /// </summary>
    private Dictionary<string, AudioClip> Id2Clip = new Dictionary<string, AudioClip>();


    /// <summary>
    /// SetAudioClip maps each value to an inspector clip, to a file name under Resources/Sound, or,
    /// for the danqi values, to the looping source.
    /// </summary>
    public enum AudioClips
    {
        clickButton,
        slide,
        fail,
        success,
        buycar,
        score,
        daoshu3,
        daoshu2,
        daoshu1,
        go,
        startGame,
        hit,
        danqiStart,
        danqiEnd,
        danqi,
        victory,
        defeat,
        train,
        trainTip,
        flyDown,
        broke,
        fapai,
        fanpai,
        haveCar,
        xipai,
        make
    }
    public enum GroundAudioClips
    {
        zhujiemian,
        ground,
        win,
        lose,
        trainTip
    }
    /// <summary>
    /// The source for one-shot effects, also used for the looping countdown.
    /// </summary>
    private AudioSource audio;
    private AudioSource audioDanqi;
    private AudioSource audioYinxiao;
    public AudioSource backGroundAudioSource;
    
    public AudioClip audioClip;

    public AudioClip daojishi;  //倒数音效
    public AudioClip startSound;
    public AudioClip danqiStartClip;
    public AudioClip danqiEndClip;
    public AudioClip danqiClip;
    public AudioClip train;
    public AudioClip trainTip;
    public AudioClip flyDown;
    public AudioClip broke;
    public AudioClip button;
    public AudioClip fapai;
    public AudioClip fanpai;
    public AudioClip haveCar;
    public AudioClip xipai;

    private AudioClips audioClips;
    private AudioClip groundClips;
    /// <summary>
    /// Set only by the first Awake; later instances don't replace it and don't add the two looping
    /// sources.
    /// </summary>
    private static SoundManager inst;

    public static SoundManager GetInst()
    {
        return inst;
    }
    void Awake()
    {
        if (inst == null)
        {
            inst = this;
            backGroundAudioSource = SetBackGroundAudioSource();
            audioDanqi = SetBackGroundAudioSource();
        }
    }
    void Start()
    {
        audio = this.gameObject.GetComponent<AudioSource>();
        Volume();
    }
    void Update()
    {
    }

    /// <summary>
    /// Each call adds a separate AudioSource, so the two calls in Awake give two independent
    /// looping channels.
    /// </summary>
    private AudioSource SetBackGroundAudioSource()
    {
        AudioSource audio = this.gameObject.AddComponent<AudioSource>();
        audio.loop = true;

        return audio;
    }

    /// <summary>
    /// Only trainTip sets a clip; the other cases play no clip.
    /// </summary>
    public void PlayGroundMusic(GroundAudioClips groundClip)
    {
        // Resetting first stops a value without a clip from replaying the previous track.
        groundClips = null;
        switch (groundClip)
        {
            case GroundAudioClips.trainTip:
                groundClips = trainTip;
                break;
            case GroundAudioClips.zhujiemian:
                break;

            case GroundAudioClips.ground:
                break;

            case GroundAudioClips.win:
                break;

            case GroundAudioClips.lose:
                break;
        }
        backGroundAudioSource.clip = groundClips;
        backGroundAudioSource.Play();
    }

    /// <summary>
    /// Shared field that each call resets, so a clip never carries over from an earlier call.
    /// </summary>
    private AudioClip ac;
    private AudioClip SetAudioClip(AudioClips audioclip)
    {
        ac = null;
        string acName = "";
        switch (audioclip)
        {
            case AudioClips.clickButton:
                ac = button;
                break;
            case AudioClips.slide:
                acName = "UI_SquarePanel_slide_off";
                break;
            case AudioClips.fail:
                acName = "sfx_hit_beam_concrete";
                break;
            case AudioClips.success:
                acName = "shengli";
                break;
            case AudioClips.buycar:
                acName = "6528";
                break;
            case AudioClips.score:
                acName = "sfx_passby_oncoming_car_01";
                break;
            case AudioClips.daoshu3:
                acName = "sfx_countdown_3";
                break;
            case AudioClips.daoshu2:
                acName = "3";
                break;
            case AudioClips.daoshu1:
                acName = "go";
                break;
            case AudioClips.go:
                acName = "sfx_countdown_go";
                break;
            case AudioClips.startGame:
                acName = "4-Selection voiture MEDIUM";
                break;
            case AudioClips.hit:
                acName = "sfx_hit_metal_sign";
                break;
            case AudioClips.victory:
                acName = "victory";
                break;
            case AudioClips.defeat:
                acName = "defeat";
                break;
            case AudioClips.train:
                ac = train;
                break;
            case AudioClips.trainTip:
                ac = trainTip;
                break;
            case AudioClips.flyDown:
                ac = flyDown;
                break;
            case AudioClips.broke:
                ac = broke;
                break;
            case AudioClips.fapai:
                ac = fapai;
                break;
            case AudioClips.fanpai:
                ac = fanpai;
                break;
            case AudioClips.haveCar:
                ac = haveCar;
                break;
            case AudioClips.xipai:
                ac = xipai;
                break;
        }
        // Inspector clips take priority; otherwise startGame uses startSound, and named clips are
        // loaded from Resources/Sound and copied once, on their first call.
        if (ac == null)
        {
            if (audioclip == AudioClips.startGame)
            {
                ac = startSound;
            }
            else if (acName != "" && !Id2Clip.TryGetValue(acName, out ac))
            {
                ac = Instantiate(Resources.Load("Sound/" + acName)) as AudioClip;
                Id2Clip[acName] = ac;
            }
        }

        // The danqi values match no case above, so ac is still null here. danqiStart returns its
        // start clip and starts danqiClip looping on audioDanqi; danqiEnd returns its end clip and
        // stops the loop; danqi returns null.
        switch (audioclip)
        {
            case AudioClips.danqiStart:
                ac = danqiStartClip;
                audioDanqi.clip = danqiClip;
                audioDanqi.loop = true;
                audioDanqi.Play();
                break;
            case AudioClips.danqiEnd:
                ac = danqiEndClip;
                audioDanqi.Stop();
                break;
            case AudioClips.danqi:
                break;
        }

        return ac;
    }
    public void DanqiAudioPause()
    {
        audioDanqi.Pause();
    }
    public void DanqiAudioPlay()
    {
        audioDanqi.Play();
    }
    /// <summary>
    /// The requested volume is scaled by the saved sound volume, and PlayOneShot also scales by the
    /// source's volume: 0.5 with a setting of 0.8 plays at 0.5×0.8×0.8 = 0.32.
    /// </summary>
    public void PlaySound(AudioClips audioclips, float volume = 1.0f)
    {
        audio.PlayOneShot(SetAudioClip(audioclips), volume * soundVolume);
    }

    /// <summary>
    /// Uses the same source as the one-shots, setting it to loop the countdown clip.
    /// </summary>
    public void PlayTimeSound()
    {
        audio.clip = daojishi;
        audio.loop = true;
        audio.Play();
    }

    public void StopTimeSound()
    {
        audio.clip = null;
    }

    private bool isPause = false;
    private float soundVolume;
    private float groundVolume;

    /// <summary>
    /// Reads the sound and music settings from PlayerPrefs, defaulting to 1; calling it again
    /// applies newly saved values. Music plays at half its setting, e.g. 0.6 gives 0.3.
    /// </summary>
    public void Volume()
    {
        soundVolume = PlayerPrefs.GetFloat(UserInfo.SOUND, 1.0f);
        groundVolume = PlayerPrefs.GetFloat(UserInfo.MUSIC, 1.0f);

        if (backGroundAudioSource != null)
        {
            backGroundAudioSource.volume = 0.5f * groundVolume;
            oldPauseBackGroundAudioSourceVolume = backGroundAudioSource.volume;
        }

        oldPauseSoundVolume = soundVolume;
        // A setting of zero or below clears and stops the one-shot source and resets its pitch,
        // which also ends a running countdown loop.
        if (soundVolume <= 0f)
        {
            if (audio != null)
            {
                audio.clip = null;
                audio.Stop();
                audio.pitch = 1f;
            }
        }
        audio.volume = soundVolume;

        audioDanqi.volume = soundVolume;
    }

    private float oldPauseSoundVolume;
    private float oldPauseBackGroundAudioSourceVolume;
}
