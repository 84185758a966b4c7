/*
 * Drives the player car along a Curvy spline, letting physics take over when it leaves the track.
 * Update turns m_input into a clamped speed, adds it to a travelled distance, and either snaps the
 * car onto the spline or lets it fall under gravity. LateUpdate eases a camera controller to 5
 * units behind, using the TF Update stored. A layer 9 collision ends the game; a layer 10 trigger
 * loads the next mission and resets the car.
 */
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using QFramework;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[RequireComponent(typeof(Rigidbody))]
public class CurvyMyCar : GameInst<CurvyMyCar>
{
    public float maxSpeed = 10f;

    [HideInInspector]
    public float addSpeed = 10f;
    [HideInInspector]
    public float braekSpeed = 5f;
    [HideInInspector]
    public float dragSpeed = 2f;

    public float HSpeed = 0.5f;

    public float CenterDrag = 0.5f;

    public float JumpForce = 10f;

    public bool _isGround;

    /// <summary>
    /// Device tilt on x, read each frame and used only to swing the camera manager's yaw.
    /// </summary>
    private float m_screenInput;

    public GameObject firstScreen;
    public GameObject thirdScreen;
    public BrokenGlass brokenGlass;

    [HideInInspector]
    public Transform cameraManager;
    public CurvySpline spline;
    public SplineController CameraController;
    [HideInInspector]
    public float curSpeed;
    [HideInInspector]
    public float m_input;
    Rigidbody mRigidBody;
    /// <summary>
    /// Spline TF for the current distance; written by Update and read by LateUpdate.
    /// </summary>
    float mTF;
    /// <summary>
    /// SmoothDamp state for the camera, which must persist between frames.
    /// </summary>
    float velocity;
    /// <summary>
    /// True while snapped to the spline; cleared on the first airborne frame so lastRot and rotX
    /// are captured only once.
    /// </summary>
    bool isRot = true;
    public bool isGround
    {
        get
        {
            return _isGround;
        }

        set
        {
            _isGround = value;
        }
    }
    float dis = 0f;
    Quaternion lastEularAngle;

    // Start is called before the first frame update
    void Start()
    {
        mRigidBody = GetComponent<Rigidbody>();
        curSpeed = 0;
        // These overwrite inspector values, so maxSpeed is 5 and the accelerate, brake and drag
        // rates are 1, 2 and 0.3 per second whatever the scene holds.
        maxSpeed = 5;
        addSpeed = 1;
        braekSpeed = 2f;
        dragSpeed = .3f;
    }

    void LateUpdate()
    {
        if (CameraController)
        {
            // TFToDistance turns the TF back into distance, so the target is 5 units behind the
            // car: a car at 120 gives 115.
            float new_tf = spline.TFToDistance(mTF) - 5;

            CameraController.AbsolutePosition = Mathf.SmoothDamp(CameraController.AbsolutePosition, new_tf, ref velocity, .5f);
        }
    }
    Vector3 lastRot;
    float rotX;
    float lastmTF;
    // Update is called once per frame
    void Update()
    {
        if (UserInfo.Inst.curGameState == UserInfo.GameState.GameEnd)
        {
            return;
        }
        Debug.DrawRay(transform.position + new Vector3(0, 2, 0), -transform.up * 2.5f, Color.red);
        // Casts 2.5 units along the car's own down axis from 2 units above its pivot, hitting only
        // layer 11.
        isGround = Physics.Raycast(transform.position + new Vector3(0, 2, 0), -transform.up, 2.5f, 1 << 11);
        m_screenInput = Input.acceleration.x;

        if (spline)
        {
            float m_inputDrag = 0f;

            float keyInput = Input.acceleration.y;

            // m_inputDrag is 0 here, so hor is just m_input and only its sign matters.
            float hor = m_input + m_inputDrag;


            // Positive input accelerates at addSpeed, negative brakes at braekSpeed, and no input
            // coasts down at dragSpeed, all per second.
            if (hor > 0)
            {
                curSpeed += Time.deltaTime * addSpeed;
            }
            else if (hor < 0)
            {
                curSpeed -= Time.deltaTime * braekSpeed;
            }
            else
            {
                curSpeed -= Time.deltaTime * dragSpeed;
            }

            // Example: 4.99 plus 1 times 0.02 s gives 5.01, clamped to 5; speed never drops below
            // 0.
            curSpeed = Mathf.Clamp(curSpeed, 0f, maxSpeed);

            // curSpeed is added once per frame without deltaTime, so it acts as distance per
            // frame: 5 at 30 fps covers 150 units per second.
            dis = dis + curSpeed;

            Vector3 pos = spline.InterpolateByDistanceFast(dis);

            mTF = spline.DistanceToTF(dis);

            Quaternion qua = spline.GetOrientationFast(mTF);
            // Orientation at the previous frame's TF, compared below with the current one to see
            // whether the track pitches down.
            Quaternion qua_old = spline.GetOrientationFast(lastmTF);

            // Nothing is snapped or released when the car has not moved along the spline, such as
            // at zero speed.
            if (lastmTF != mTF)
            {
                // With pitch above 5 degrees after wrapping to -180..180, distance gains an extra
                // deltaTime.
                if (EulerangleToFloat(transform.eulerAngles.x) > 5)
                {
                    dis += Time.deltaTime;
                }
                // Snaps to the spline only when grounded, within 2 units of it, and not pitching
                // nose down (both pitches wrapped to -180..180); otherwise physics takes over.
                if (isGround && Vector3.Distance(transform.position, pos) < 2f && EulerangleToFloat(qua_old.eulerAngles.x) >= EulerangleToFloat(qua.eulerAngles.x))
                {
                    transform.position = pos;
                    transform.rotation = qua;
                    GetComponent<Rigidbody>().isKinematic = true;
                    GetComponent<Rigidbody>().useGravity = false;
                    isRot = true;
                }
                else
                {
                    // Captures the rotation at the moment the car leaves the spline, once per
                    // airborne spell.
                    if(isRot)
                    {
                        lastRot = transform.eulerAngles;
                        isRot = false;
                        rotX = lastRot.x;
                    }
                    // In the air the car turns about its down axis at 10 degrees per second, and
                    // only x and z follow the spline so gravity sets the height.
                    transform.Rotate(Vector3.down * Time.deltaTime * 10);
                    GetComponent<Rigidbody>().isKinematic = false;
                    GetComponent<Rigidbody>().useGravity = true;
                    transform.position = new Vector3(pos.x, transform.position.y, pos.z);
                }
            }


            // Raises pitch by 10 degrees per second up to 20; setting eulerAngles from lastRot's y
            // and z replaces the turn applied above. Example: from 0 at 0.02 s per frame, 20 is
            // reached after 2 s.
            if (isGround == false && EulerangleToFloat(rotX) < 20)
            {
                rotX = EulerangleToFloat(rotX) + (Time.deltaTime * 10f);
                transform.eulerAngles = new Vector3(rotX, lastRot.y, lastRot.z);
            }

            lastEularAngle = qua;
            if (cameraManager != null)
            {
                // Yaw eases toward tilt times 50 degrees, so a tilt of 0.5 aims at 25; the current
                // yaw is wrapped first so Lerp does not sweep across 360.
                cameraManager.localEulerAngles = new Vector3(cameraManager.localEulerAngles.x, Mathf.Lerp((EulerangleToFloat(cameraManager.localEulerAngles.y)), (m_screenInput * 50), Time.deltaTime * 2), cameraManager.localEulerAngles.z);
            }
        }

        // At game end the early return leaves lastmTF as it was.
        lastmTF = mTF;
    }

    /// <summary>
    /// Maps 0..360 Euler angles to -180..180: 350 becomes -10 and 90 stays 90.
    /// </summary>
    float EulerangleToFloat(float eulerAngle)
    {
        if (eulerAngle > 180)
        {
            return eulerAngle - 360;
        }

        return eulerAngle;
    }

    float TestDot(Vector3 a,Vector3 b)
    {
        Vector3 c = Vector3.Cross(a, b);

        float angle = Vector2.Angle(Vector2.zero, new Vector2(b.x, b.z));

        Debug.Log(Vector2.Angle(Vector2.zero, new Vector2(b.x, b.z)));
        angle = c.z > 0 ? -angle : angle;
        return angle;
    }

    public void Broke()
    {
        brokenGlass.enabled = true;
    }

    /// <summary>
    /// The layer 9 object must carry a CurvyAI; both movers are disabled, the car goes to physics,
    /// glass breaks and the game ends.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 9)
        {
            enabled = false;
            collision.gameObject.GetComponent<CurvyAI>().enabled = false;
            GetComponent<Rigidbody>().useGravity = true;
            GetComponent<Rigidbody>().isKinematic = false;
            Broke();
            UserInfo.Inst.SetGameState(UserInfo.GameState.GameEnd);//游戏结束
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Without a UI manager, or once play has stopped, the trigger is ignored.
        if (MainUIManager.Inst == null || UserInfo.Inst.curGameState != UserInfo.GameState.Gaming)
        {
            return;
        }
        if (other.gameObject.layer == 10)
        {         
            // State is set directly here, while the collision path uses SetGameState; the mission
            // object and every pooled AI are then removed.
            UserInfo.Inst.curGameState = UserInfo.GameState.GameEnd;
            Destroy(MainUIManager.missionObj);
            UserInfo.spawnAIPool.DespawnAll();
            if (MainUIManager.myCar != null)
            {
                MainUIManager.myCar.GetComponent<BoxCollider>().enabled = false;
            }

            {
                MainUIManager mainUI = MainUIManager.Inst;
                // Missions cycle: with maxMission 3, mission 3 is followed by 1. Prefabs load from
                // Resources/Missions/ by number.
                mainUI.curMission++;
                if (MainUIManager.Inst.curMission > MainUIManager.Inst.maxMission)
                {
                    MainUIManager.Inst.curMission = 1;
                }
                MainUIManager.missionObj = Instantiate(Resources.Load("Missions/" + MainUIManager.Inst.curMission)) as GameObject;
                // The mission prefab needs a child named Car_line with a CurvySpline, which
                // becomes the car's track.
                Transform cline = (MainUIManager.missionObj.transform.Find("Car_line"));
                spline = cline.GetComponent<CurvySpline>();
            }
            // The car is placed at the spline start and distance, speed and input are zeroed, so
            // the next run begins there, snapped and kinematic.
            Vector3 pts = spline.Interpolate(0f);
            Debug.LogError(pts);
            transform.position = pts;
            dis = 0f;
            isGround = true;
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().useGravity = false;
            curSpeed = 0f;
            m_input = 0f;
            CarEngineSound.GetInst().stopMatchAudio();
            UIMgr.ShowPanel("Resources/UI/W_GameSuccess");
            UIMgr.HidePanel("Resources/UI/W_GameIn");
        }
    }
}
