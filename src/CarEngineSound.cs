/*
 * Plays a car's engine, skid, drift and grind loops through AudioSource components that it adds to
 * its own GameObject, and shapes them from an engine state that other code sets through SetEngine.
 * StartSound picks a clip folder from the current car and loads the clips from Resources. It
 * creates looping sources at zero volume and then applies the saved sound level. Each frame,
 * Update eases volumes and pitches toward targets chosen by curEngineState, but only while time
 * runs and the level is positive; it also advances the times counter that SetEngine resets. Other
 * code reaches the instance through GetInst and uses the public methods to pause, halve, stop or
 * restart the audio for a match.
 */
using NORNETIA;
using UnityEngine;

public class CarEngineSound : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Start with the component on the same GameObject; only its curSpeed is read,
    /// in the jiansu state, to decide whether the skid loop is heard.
    /// </summary>
    public CurvyMyCarTranslate curvyMyCar;
    /// <summary>
    /// lowAccelClip, highDecelClip, paioyiClip and grindClip are read only in StartSound's
    /// FourChannel branch; lowDecelClip, skidClip and speedDownClip are overwritten there by
    /// Resources loads.
    /// </summary>
    public AudioClip lowAccelClip;
    public AudioClip lowDecelClip;
    public AudioClip highAccelClip;
    public AudioClip highDecelClip;
    public AudioClip paioyiClip;
    public AudioClip grindClip;
    public AudioClip accelClip;
    public AudioClip skidClip;
    public AudioClip speedDownClip;

    [Tooltip("How far the car engine can be heard")]
    public float maxRolloffDistance = 500;
    /// <summary>
    /// Set from PlayerPrefs by SetVolum and halved by pvpMatchVolumeChange; at zero or below,
    /// Update changes no source and times stops advancing.
    /// </summary>
    public float volum = 1;
    public enum EngineAudioOptions // Options for the engine audio
    {
        Simple, // Simple style audio
        FourChannel // four Channel audio
    }
    public EngineAudioOptions engineSoundStyle = EngineAudioOptions.FourChannel; // Set the default audio options to be four channel

    private AudioSource m_LowAccel; // Source for the low accel sounds
    private AudioSource m_LowDecel; // Source for the low decel sounds
    private AudioSource m_HighAccel; // Source for the high accel sounds
    private AudioSource m_HighDecel; // Source for the high decel sounds
    private AudioSource m_Accel; // Source for the accel sounds
    private AudioSource m_Skid; // Source for the skid sounds
    public AudioSource m_PlayOneShot; // Source for playOneShot				
    private AudioSource m_piaoyi; // Source for the drift sounds
    private AudioSource m_grind; // Source for the grind sounds


    public static CarEngineSound GetInst()
    {
        return inst;
    }

    /// <summary>
    /// Holds the same saved level as volum, but it is the target only for the drift and grind
    /// loops.
    /// </summary>
    float sound;
    public enum EngineState
    {
        jiasu,
        huandang,
        jiansu,
        piaoyi,
        grind,
        None
    }

    /// <summary>
    /// Assigning this field directly skips SetEngine, so times is not reset.
    /// </summary>
    public EngineState curEngineState = EngineState.None;
    bool m_StartedSound; // flag for knowing if we have started sounds

    /// <summary>
    /// Each Awake overwrites this, so with several instances GetInst returns the one whose Awake
    /// ran last.
    /// </summary>
    static CarEngineSound inst;
    float engineSpeed;
    int maxSpeed;
    int secondSpeed;

    private void Awake()
    {
        inst = this;
    }

    // Use this for initialization
    public void StartSound()
    {
        // Fallback folder name used when MainUIManager.car is null; for example, it gives the path
        // "Sound/CarEngine/sanling/2/sound_002" below.
        string engSond = "sanling";

        if (MainUIManager.car != null)
        {
            engSond = MainUIManager.car.engineSound;
        }

        // The as cast yields null when the resource is missing or is not an AudioClip, and the
        // source is then created with no clip.
        AudioClip highClip = Resources.Load("Sound/CarEngine/" + engSond + "/2/sound_002") as AudioClip;

        m_HighAccel = SetUpEngineAudioSource(highClip);
        // The high-accel source exists in both styles and is raised to full volume here, but its
        // pitch is zeroed further down.
        m_HighAccel.volume = 1;
        speedDownClip = Resources.Load("Sound/CarEngine/" + engSond + "/2/sound_003") as AudioClip;

        lowDecelClip = Resources.Load("Sound/engine/DecelerationLow") as AudioClip;

        //漂移
        skidClip = Resources.Load("Sound/engine/Skid") as AudioClip;

        // Skid and one-shot sources exist in both styles; Update writes m_Skid.volume without a
        // null check, and m_StartedSound keeps it from doing so before this point.
        m_Skid = SetUpEngineAudioSource(skidClip);// Set up the sound for skidding by using the crash
        // With no clip, the looping Play started on this source is silent.
        m_PlayOneShot = SetUpEngineAudioSource(null); // Set up the sound for all action

        // Only FourChannel creates the low, decel, drift, grind and accel sources; with Simple
        // they stay null, which is why the methods that touch them null-check each one.
        if (engineSoundStyle == EngineAudioOptions.FourChannel)
        {
            m_LowAccel = SetUpEngineAudioSource(lowAccelClip);
            m_LowDecel = SetUpEngineAudioSource(lowDecelClip);
            m_HighDecel = SetUpEngineAudioSource(highDecelClip);


            //漂移
            m_piaoyi = SetUpEngineAudioSource(paioyiClip);
            //相撞
            m_grind = SetUpEngineAudioSource(grindClip);
            //加速
            AudioClip accelSoundClip = Resources.Load("Sound/CarEngine/" + engSond + "/2/sound_001") as AudioClip;

            m_Accel = SetUpEngineAudioSource(accelSoundClip);
            // Pitch 0 is the value that jiasu ramps up from and that None and jiansu ease back to.
            m_Accel.pitch = 0;
            m_Accel.volume=1;
            m_Accel.playOnAwake = false;
        }

        SetVolum();

        // These lines override the levels SetVolum just set: with a positive level, low-decel goes
        // to a full 1 regardless of volum and low-accel goes to 0. A null m_LowDecel means Simple
        // style, where only the high-accel pitch is zeroed.
        if (m_LowDecel == null)
        {
            m_HighAccel.pitch = 0;
        }
        else if (volum <= 0)
        {
            m_LowDecel.volume=0;
            m_LowAccel.volume=0;
            m_HighAccel.pitch = 0;
        }
        else
        {
            m_LowDecel.volume=1;
            m_LowAccel.volume=0;
            m_HighAccel.pitch = 0;
        }

        // Set last, so Update handles no state before the sources exist.
        m_StartedSound = true;
    }

    private void StopSound()
    {
        // Destroy all audio sources on this object:
        foreach (var source in GetComponents<AudioSource>())
        {
            // GetComponents returns every AudioSource on this GameObject, not only those that
            // SetUpEngineAudioSource added.
            Destroy(source);
        }

        // With the flag cleared, Update skips all state handling.
        m_StartedSound = false;
    }

    // Use this for initialization
    private void Start()
    {
        StartSound();
        // Returns at once when curEngineState is already None, its default, so it only resets
        // times if the Inspector chose another state.
        SetEngine(EngineState.None);
        // Calling SetVolum again replaces StartSound's closing levels with SetVolum's own:
        // low-decel at volum and low-accel at half of volum.
        SetVolum();
        curvyMyCar = GetComponent<CurvyMyCarTranslate>();
    }

    /// <summary>
    /// Snapshots that pvpMatchVolumeChange(false) restores; SetVolum also refreshes them.
    /// </summary>
    float oldPauseCarVolum;
    float oldPauseSoundVolum;

    public void setMatchPauseVolume(bool isPause = true)
    {
        if (isPause)
        {
            // Only sources that are playing get paused, so stopped ones stay stopped.
            if (m_LowAccel != null && m_LowAccel.isPlaying)
            {
                m_LowAccel.Pause();
            }
            if (m_LowDecel != null && m_LowDecel.isPlaying)
            {
                m_LowDecel.Pause();
            }
            if (m_HighAccel != null && m_HighAccel.isPlaying)
            {
                m_HighAccel.Pause();
            }
            if (m_HighDecel != null && m_HighDecel.isPlaying)
            {
                m_HighDecel.Pause();
            }
            if (m_piaoyi != null && m_piaoyi.isPlaying)
            {
                m_piaoyi.Pause();
            }
            if (m_grind != null && m_grind.isPlaying)
            {
                m_grind.Pause();
            }
            if (m_Accel != null && m_Accel.isPlaying)
            {
                m_Accel.Pause();
            }

        }
        else
        {
            // No isPlaying check here, since a paused AudioSource reports that it is not playing.
            if (m_LowAccel != null)
            {
                m_LowAccel.UnPause();
            }
            if (m_LowDecel != null)
            {
                m_LowDecel.UnPause();
            }
            if (m_HighAccel != null)
            {
                m_HighAccel.UnPause();
            }
            if (m_HighDecel != null)
            {
                m_HighDecel.UnPause();
            }
            if (m_piaoyi != null)
            {
                m_piaoyi.UnPause();
            }
            if (m_grind != null)
            {
                m_grind.UnPause();
            }
            if (m_Accel != null)
            {
                m_Accel.UnPause();
            }
        }
    }
    private void Update()
    {
        // With timeScale 0, the skid volume and the huandang timeout stay as they were.
        if (Time.timeScale == 0)
        {
            return;
        }
        // handle the engine audio differently depending on the engine sound style the user has chosen
        if (m_StartedSound)
        {
            if (volum > 0)
            {
                switch (curEngineState)
                {
                    case EngineState.None:
                        if (m_Accel != null)
                        {
                            // Lerp by deltaTime*2 closes about 3.3% of the gap per frame at 60
                            // fps, so a pitch of 1.0 drops to about 0.967 after one frame.
                            m_Accel.pitch = Mathf.Lerp(m_Accel.pitch, 0, Time.deltaTime * 2);
                        }
                        m_Skid.volume = 0;

                        break;

                    case EngineState.jiasu:
                        if (m_Accel != null)
                        {
                            // The rate is about 5% of the remaining gap per second. From pitch 0
                            // the clamp lifts it at once to 0.2, and after one second it is about
                            // 0.24.
                            m_Accel.pitch = Mathf.Lerp(m_Accel.pitch, 1, Time.deltaTime * 0.05f);
                            m_Accel.pitch = Mathf.Clamp(m_Accel.pitch, 0.2f, 1);
                        }
                        m_Skid.volume = 0;
                        break;

                    case EngineState.huandang:
                        m_LowAccel.volume = Mathf.Lerp(m_LowAccel.volume, 0, 1 * Time.deltaTime);
                        m_LowAccel.pitch = Mathf.Lerp(m_LowAccel.pitch, 1, 1 * Time.deltaTime);

                        m_LowDecel.volume = Mathf.Lerp(m_LowDecel.volume, volum, 1 * Time.deltaTime);
                        m_LowDecel.pitch = Mathf.Lerp(m_LowDecel.pitch, 1, 1 * Time.deltaTime);


                        // Pitch follows engineSpeed/maxSpeed scaled by 0.7, so 100 of 200 gives
                        // 0.35 and full speed gives 0.7.
                        m_HighAccel.pitch = (engineSpeed / maxSpeed) * 0.7f;
                        m_HighDecel.volume = Mathf.Lerp(m_HighDecel.volume, volum, 1 * Time.deltaTime);
                        m_HighDecel.pitch = Mathf.Lerp(m_HighDecel.pitch, 1, 1 * Time.deltaTime);

                        // SetEngine zeroes times when this state begins, so huandang falls back to
                        // None after about one second of running, unmuted play.
                        if (times >= 1)
                        {
                            SetEngine(EngineState.None);
                        }
                        break;

                    case EngineState.jiansu:
                        if (m_Accel != null)
                        {
                            m_Accel.pitch = Mathf.Lerp(m_Accel.pitch, 0, Time.deltaTime * 2);
                        }
                        // Skid plays at 1, not scaled by volum, while the car moves forward; at
                        // zero or negative curSpeed it is silenced.
                        if (curvyMyCar.curSpeed > 0)
                        {
                            m_Skid.volume = 1;
                        }
                        else
                        {
                            m_Skid.volume = 0;
                        }


                        break;

                    case EngineState.piaoyi:
                        // Everything eases toward half of volum at pitch 1.5, with the drift loop
                        // fading fastest: 5*deltaTime is about 0.083 per frame at 60 fps.
                        m_LowAccel.volume = Mathf.Lerp(m_LowAccel.volume, 0.5f * volum, 0.5f * Time.deltaTime);
                        m_LowAccel.pitch = Mathf.Lerp(m_LowAccel.pitch, 1.5f, 0.5f * Time.deltaTime);
                        m_HighAccel.volume = (engineSpeed / maxSpeed) * volum * 0.5f;
                        m_HighAccel.pitch = (engineSpeed / maxSpeed) * 0.7f;
                        m_LowDecel.volume = Mathf.Lerp(m_LowDecel.volume, 0.5f * volum, 0.1f * Time.deltaTime);
                        m_LowDecel.pitch = Mathf.Lerp(m_LowDecel.pitch, 1.5f, 0.1f * Time.deltaTime);
                        m_HighDecel.volume = Mathf.Lerp(m_HighDecel.volume, 0.5f * volum, 0.5f * Time.deltaTime);
                        m_HighDecel.pitch = Mathf.Lerp(m_HighDecel.pitch, 1.5f, 0.05f * Time.deltaTime);
                        m_piaoyi.volume = Mathf.Lerp(m_piaoyi.volume, sound, 5 * Time.deltaTime);
                        break;
                    case EngineState.grind:
                        // The grind state reuses Jiansu's blend, then fades the grind loop toward
                        // half of sound.
                        Jiansu();
                        m_grind.volume = Mathf.Lerp(m_grind.volume, 0.5f * sound, 5 * Time.deltaTime);

                        break;
                }
                // times advances in every state, but only while volum is positive.
                times += Time.deltaTime;
            }
        }
    }


    private AudioSource SetUpEngineAudioSource(AudioClip clip)
    {
        // create the new audio source component on the game object and set up its properties
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        // Every source loops from creation at volume 0, so it is heard only through the volume and
        // pitch set later.
        source.volume = 0;
        source.loop = true;

        source.Play();
        source.minDistance = 5;
        source.maxDistance = maxRolloffDistance;
        // Rolloff runs from 5 to maxRolloffDistance, and a dopplerLevel of 0 stops relative motion
        // from shifting the pitch this script sets.
        source.dopplerLevel = 0;

        return source;
    }


    // unclamped version of Lerp, to allow value to exceed the from-to range
    private static float ULerp(float from, float to, float value)
    {
        return (1.0f - value) * from + value * to;
    }


    float times;
    float sin;
    public void SetEngine(EngineState state)
    {
        // A repeated call for the current state returns here without restarting times, so it does
        // not extend huandang's one-second timeout.
        if (state == curEngineState)
        {
            return;
        }
        curEngineState = state;
        times = 0;
    }

    void Jiansu()
    {
        // High-accel volume is the speed ratio times volum, and low-accel eases toward volum minus
        // that, so once settled the two add up to volum. Its rate scales with engineSpeed: at 100,
        // t is about 0.0167 per frame at 60 fps.
        m_HighAccel.volume = (engineSpeed / maxSpeed) * volum;
        m_HighAccel.pitch = (engineSpeed / maxSpeed) * 0.7f;
        m_LowAccel.volume = Mathf.Lerp(m_LowAccel.volume, volum - m_HighAccel.volume, 0.01f * Time.deltaTime * engineSpeed);
        m_LowAccel.pitch = Mathf.Lerp(m_LowAccel.pitch, 1, 1 * Time.deltaTime);
        // Unlike the high-accel line, these decel targets are a fixed 1, not scaled by volum.
        m_LowDecel.volume = Mathf.Lerp(m_LowDecel.volume, 1, 0.3f * Time.deltaTime);
        m_LowDecel.pitch = Mathf.Lerp(m_LowDecel.pitch, 1, 0.3f * Time.deltaTime);
        m_HighDecel.volume = Mathf.Lerp(m_HighDecel.volume, 1, 1 * Time.deltaTime);
        m_HighDecel.pitch = Mathf.Lerp(m_HighDecel.pitch, 1, 0.1f * Time.deltaTime);
    }

    public void SetVolum()
    {
        // Missing keys default to 1; this also drops any halving done by pvpMatchVolumeChange.
        volum = sound = PlayerPrefs.GetFloat(UserInfo.SOUND, 1);
        if (m_LowDecel == null)
        {
            m_HighAccel.pitch = 0;
        }
        else if (volum > 0)
        {
            m_LowDecel.volume = 1 * volum;
            m_LowAccel.volume = 0.5f * volum;
            m_HighAccel.pitch = 0;
        }
        else
        {
            m_LowDecel.volume = 0;
            m_LowAccel.volume = 0;
            m_HighAccel.pitch = 0;
        }

        // Refreshing the snapshots means a later restore brings back this level rather than an
        // older one.
        oldPauseCarVolum = volum;
        oldPauseSoundVolum = sound;
    }

    public void pvpMatchVolumeChange(bool isPasue)
    {
        // No source is written here; the new levels reach sources only through Update branches
        // that read volum or sound. Two true calls in a row save the halved value: 0.8 becomes
        // 0.4, then 0.2, and false restores 0.4.
        if (isPasue)
        {
            oldPauseCarVolum = volum;
            oldPauseSoundVolum = sound;
            volum *= 0.5f;
            sound *= 0.5f;
        }
        else
        {
            volum = oldPauseCarVolum;
            sound = oldPauseSoundVolum;
        }
    }

    public void pauseMatchAudio(bool isPause = true)
    {
        setMatchPauseVolume(isPause);
    }

    public void stopMatchAudio()
    {
        // Stopping also covers m_Skid, which setMatchPauseVolume does not touch.
        if (m_LowAccel != null)
        {
            m_LowAccel.Stop();
        }
        if (m_LowDecel != null)
        {
            m_LowDecel.Stop();
        }
        if (m_HighAccel != null)
        {
            m_HighAccel.Stop();
        }
        if (m_HighDecel != null)
        {
            m_HighDecel.Stop();
        }
        if (m_piaoyi != null)
        {
            m_piaoyi.Stop();
        }
        if (m_grind != null)
        {
            m_grind.Stop();
        }
        if (m_Accel != null)
        {
            m_Accel.Stop();
        }
        if (m_Skid != null)
        {
            m_Skid.Stop();
        }
    }

    public void PlayMatchAudio()
    {
        // Only the low-decel, accel and skid loops are started again; every other source is
        // stopped.
        if (m_LowAccel != null)
        {
            m_LowAccel.Stop();
        }
        if (m_LowDecel != null)
        {
            m_LowDecel.Play();
        }
        if (m_HighAccel != null)
        {
            m_HighAccel.Stop();
        }
        if (m_HighDecel != null)
        {
            m_HighDecel.Stop();
        }
        if (m_piaoyi != null)
        {
            m_piaoyi.Stop();
        }
        if (m_grind != null)
        {
            m_grind.Stop();
        }
        if (m_Accel != null)
        {
            m_Accel.Play();
        }
        if (m_Skid != null)
        {
            m_Skid.Play();
        }
        // This is a no-op when the state is already None, so the accel pitch and skid volume are
        // zeroed directly to make the restarted loops begin silent.
        SetEngine(EngineState.None);
        if (m_Accel != null)
        {
            m_Accel.pitch = 0;
        }
        if (m_Skid != null)
        {
            m_Skid.volume = 0;
        }
    }
}
