/*
 * Keeps a camera rig locked to a car's position by a fixed world offset and turns it from the
 * device's tilt (accelerometer x). SetInit captures the offset and a snapped car heading, then
 * detaches the rig. SetEularAngle recaptures the heading and aligns the rig to the car. LateUpdate
 * runs after the car has moved each frame.
 */
using UnityEngine;

public class ThirdCamera : GameInst<ThirdCamera>
{

    public Transform target;
    public Camera camera;
    public Transform car;
    public Vector3 pos;

    private float m_screenInput;
    public float nextY;
    private Vector3 disPos = Vector3.zero;
    public Vector3 disEularAngle = Vector3.zero;
    void Start()
    {
        SetInit();
    }

    public void SetInit()
    {
        // The offset is taken once in world space and is not rotated later, so the rig follows the
        // car's position but not its turns.
        disPos = transform.position - car.position;
        disEularAngle = car.eulerAngles;
        // Headings between 160 and 200 snap to exactly 180. Headings within 20 of 0 snap to 0.
        if (disEularAngle.y > 160 && disEularAngle.y < 200)
        {
            disEularAngle = new Vector3(disEularAngle.x, 180, disEularAngle.z);
        }
        else if (Mathf.Abs(UserInfo.EulerangleToFloat(disEularAngle.y)) < 20)
        {
            disEularAngle = new Vector3(disEularAngle.x, 0, disEularAngle.z);
        }
        // Once detached, the rig no longer inherits the car's rotation; LateUpdate copies only the
        // position.
        transform.SetParent(null);
        target.localEulerAngles = Vector3.zero;
    }

    public void SetEularAngle()
    {

        disEularAngle = car.eulerAngles;
        if (disEularAngle.y > 160 && disEularAngle.y < 200)
        {
            disEularAngle = new Vector3(disEularAngle.x, 180, disEularAngle.z);
        }
        else if (Mathf.Abs(UserInfo.EulerangleToFloat(disEularAngle.y)) < 20)
        {
            disEularAngle = new Vector3(disEularAngle.x, 0, disEularAngle.z);
        }
        // The rig takes the car's exact rotation, while disEularAngle keeps the snapped heading
        // that the yaw branch in LateUpdate aims at.
        transform.eulerAngles = car.eulerAngles;
        target.localEulerAngles = Vector3.zero;
    }

    void LateUpdate()
    {
        transform.position = car.position + disPos;
        m_screenInput = Input.acceleration.x;

        if (GameInst<MainUIManager>.Inst != null)
        {
            // For example, a tilt of 0.3 gives 15 degrees; any tilt beyond ±1 clamps to ±50.
            var range = Mathf.Clamp(m_screenInput * 50f, -50f, 50f);
            // Lerp by a deltaTime fraction closes part of the remaining gap each frame. Angles are
            // mapped to -180..180 first, so a value just below 360 counts as a small negative
            // angle.
            target.localEulerAngles = new Vector3(Mathf.Lerp(UserInfo.EulerangleToFloat(target.localEulerAngles.x), UserInfo.EulerangleToFloat(car.eulerAngles.x), Time.deltaTime), Mathf.Lerp(UserInfo.EulerangleToFloat(target.localEulerAngles.y), range, Time.deltaTime * 2), 0);
        }
        else
        {
            // Worked case: a heading of 0 and a tilt of 0.5 give 35 + 180 = 215, which maps to
            // -145 as the yaw target.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, Mathf.Lerp(UserInfo.EulerangleToFloat(transform.localEulerAngles.y), UserInfo.EulerangleToFloat(m_screenInput * 70f + 180 + disEularAngle.y), Time.deltaTime * 2), transform.localEulerAngles.z);
        }

    }
}
