/*
 * Moves an AI vehicle along a Curvy spline by distance and returns it to the spawn pool at the
 * spline's end. Each frame dis grows by Speed times frame time and becomes a position and, through
 * its TF, an orientation. Outside play a train's audio is stopped.
 */
using FluffyUnderware.Curvy;
using UnityEngine;

public class CurvyAI : MonoBehaviour
{
    public CurvySpline spline;

    [HideInInspector]
    public float Speed;

    public float defaultSeed = 10f;

    public AIBorn aiBorn;
    public bool isCollider;
    public float dis = 0f;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (UserInfo.Inst.curGameState != UserInfo.GameState.Gaming)
        {
            if (aiBorn.isTrain && GetComponent<AudioSource>() != null)
            {
                if (GetComponent<AudioSource>().isPlaying)
                {
                    GetComponent<AudioSource>().Stop();
                }
            }
        }
        // At game end a car flagged isCollider is left to physics and any other is made kinematic;
        // the return skips all spline movement.
        if (UserInfo.Inst.curGameState == UserInfo.GameState.GameEnd)
        {
            if (!isCollider)
            {
                GetComponent<Rigidbody>().isKinematic = true;
            }
            else
            {
                GetComponent<Rigidbody>().isKinematic = false;
            }
            return;
        }
        // Example: Speed 10 at 0.02 s per frame adds 0.2 units of spline distance.
        dis = dis + Time.deltaTime * Speed;

        Vector3 pos = spline.InterpolateByDistanceFast(dis);
        float cutF = spline.DistanceToTF(dis);
        Quaternion qua = spline.GetOrientationFast(cutF);
        transform.position = pos;
        transform.rotation = qua;
        // TF reaches 1 at the spline's end; dis is reset before despawning so a reused instance
        // starts again from the beginning.
        if (cutF >= 1f)
        {
            dis = 0f;
            UserInfo.spawnAIPool.Despawn(transform);
            if (aiBorn.isTrain)
            {
                aiBorn.trainTip.GetComponent<Animator>().SetTrigger("RedLightOff");
                if (aiBorn.trainTip.GetComponent<TrainTip>() == null)
                {
                    aiBorn.trainTip.AddComponent<TrainTip>();
                }
                aiBorn.trainTip.GetComponent<TrainTip>().StopTrainTip();

            }
        }
    }
}
