/*
 * Plays a train-warning clip from a fully 3D audio source that is created on first use. The clip
 * fades in to half volume, or out to silence, over one second using DOTween.
 */
using DG.Tweening;
using UnityEngine;

public class TrainTip : MonoBehaviour
{
    private AudioSource _mAudioSource;

    AudioSource audioSource
    {
        get
        {
            if (_mAudioSource == null)
            {
                // The source is created silent and set to linear falloff, so it is inaudible at 50
                // units and beyond.
                _mAudioSource = gameObject.AddComponent<AudioSource>();
                _mAudioSource.volume = 0;
                _mAudioSource.Play();
                _mAudioSource.spatialBlend = 1;
                _mAudioSource.rolloffMode = AudioRolloffMode.Linear;
                _mAudioSource.minDistance = 0;
                _mAudioSource.maxDistance = 50;
                _mAudioSource.dopplerLevel = 0;
            }
            return _mAudioSource;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void PlayerTrainTip()
    {
        audioSource.clip = GameInst<SoundManager>.Inst.trainTip;
        audioSource.Play();
        // The fade starts from the current volume, so calling this during a fade-out fades back up
        // from wherever the volume has reached.
        DOTween.To(() => audioSource.volume, v => audioSource.volume = v, .5f, 1);
    }

    public void StopTrainTip()
    {
        // Only the volume is faded; the source keeps playing silently.
        DOTween.To(() => audioSource.volume, v => audioSource.volume = v, 0, 1);
    }

}
