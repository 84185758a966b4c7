using DG.Tweening;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
namespace NORNETIA
{
    [RequireComponent(typeof(Rigidbody))]
    public class CurvyMyCarTranslate : GameInst<CurvyMyCarTranslate>
    {
        public float maxSpeed = 100; //速度
        [HideInInspector] public float addSpeed = 1000;
        [HideInInspector] public float brakeSpeed = 5;
        public float HSpeed = 0.5f;
        [HideInInspector] public float dragSpeed = 300;
        public float CenterDrag = 0.5f;
        public float JumpForce = 10;
        public bool _isGround;
        private float m_screenInput;
        public GameObject firstScreen;
        public GameObject thirdScreen;
        public BrokenGlass brokenGlass;
        [HideInInspector]
        public Transform cameraManager;
        public CurvySpline spline;
        public SplineController CameraController;
        public float curSpeed;
        [HideInInspector] public float m_input;
        private Rigidbody mRigidBody;
        private float mTF;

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

        private float velocity;
        Vector3 lastRotation;
        Transform luntaiR;
        Transform luntaiL;
        Transform houLuntai;
        public int carID;
        public GameObject thirdCameraManager01;
        public GameObject thirdCameraManager02;
        public float dis;
        Quaternion lastEularAngle;
        private bool isRot = true;
        private void Start()
        {
            Init();
        }

        public void Init()
        {
            carID = MainUIManager.car != null ? MainUIManager.car.id : 0;
            curSpeed = 0;
            if (MainUIManager.car != null)
            {
                maxSpeed = MainUIManager.car.maxSpeed;
                addSpeed = MainUIManager.car.addSpeed;
                brakeSpeed = MainUIManager.car.brakeSpeed;
                dragSpeed = MainUIManager.car.dragSpeed;
            }
            else
            {
                maxSpeed = 2f;
                addSpeed = 0.5f;
                brakeSpeed = 2;
                dragSpeed = 0.3f;
            }
            transform.position = spline.InterpolateByDistance(0);
            transform.rotation = spline.GetOrientationFast(0);


            if (MainUIManager.Inst == null)
            {
                return;
            }
            firstScreen = Instantiate(Resources.Load("Car/car_" + MainUIManager.car.name + "_game")) as GameObject;
            firstScreen.transform.SetParent(transform, false);
            firstScreen.transform.position += new Vector3(0, MainUIManager.car.height, 0);
            thirdScreen = Instantiate(Resources.Load("Car/car_" + MainUIManager.car.name)) as GameObject;
            thirdScreen.transform.SetParent(transform, false);

            thirdScreen.transform.Find("Shadow").gameObject.SetActive(false);
            luntaiL = thirdScreen.transform.GetChild(0).Find("luntai_L");
            luntaiR = thirdScreen.transform.GetChild(0).Find("luntai_R");
            houLuntai = thirdScreen.transform.GetChild(0).Find("luntai_B");
            luntaiL.localEulerAngles = luntaiR.localEulerAngles = Vector3.zero;
            MainUIManager.myCar = gameObject;
            GameObject target = new GameObject("Target");
            target.transform.SetParent(transform, false);
            gameObject.AddComponent<BoxCollider>().center = Vector3.up * 0.5f;
            GetComponent<BoxCollider>().size = new Vector3(1.5f, 1f, 4);
            gameObject.GetComponent<Rigidbody>().isKinematic = true;
            cameraManager = firstScreen.transform.FindByPath("hip/Camera");
            brokenGlass = firstScreen.transform.FindByPath("hip/Camera").gameObject.AddComponent<BrokenGlass>();
            Destroy(firstScreen.GetComponent<BoxCollider>());
            thirdCameraManager01 = Instantiate(Resources.Load("ThirdCameraManager")) as GameObject;
            thirdCameraManager01.GetComponent<ThirdCamera>().car = transform;
            if (UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>() !=null)
            {
                UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera = thirdCameraManager01.GetComponent<ThirdCamera>();
            }

            thirdCameraManager01.transform.SetParent(thirdScreen.transform, false);
            thirdCameraManager01.GetComponent<ThirdCamera>().SetInit();
            mRigidBody = GetComponent<Rigidbody>();
            mRigidBody.isKinematic = true;
            mRigidBody.useGravity = false;
            transform.rotation = spline.GetOrientationFast(0);
            if (thirdCameraManager01.GetComponent<ThirdCamera>()!=null)
            {
                thirdCameraManager01.GetComponent<ThirdCamera>().SetEularAngle();
            }
            thirdCameraManager02 = Instantiate(Resources.Load("ThirdCameraManager02")) as GameObject;
            thirdCameraManager02.GetComponent<ThirdCamera>().car = transform;
            if (UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>() != null)
            {
                UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera02 = thirdCameraManager02.GetComponent<ThirdCamera>();
            }
            thirdCameraManager02.transform.SetParent(thirdScreen.transform, false);
            thirdCameraManager02.GetComponent<ThirdCamera>().SetInit();
            UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().CameraType(false, false);
            if (thirdCameraManager02.GetComponent<ThirdCamera>() != null)
            {
                thirdCameraManager02.GetComponent<ThirdCamera>().SetEularAngle();
            }
            
        }

        void LateUpdate()
        {
            if (CameraController)
            {
                float distance = spline.TFToDistance(mTF) - 5f;
                CameraController.AbsolutePosition = Mathf.SmoothDamp(CameraController.AbsolutePosition, distance, ref velocity, 0.5f);
            }
        }

        void Update()
        {
            
            if (DataInst<UserInfo>.Inst.curGameState!=UserInfo.GameState.Gaming)
            {
                return;
            }
            Debug.DrawRay(transform.position + new Vector3(0, 2, 0), -transform.up * 2.5F, Color.red);
            isGround = Physics.Raycast(transform.position + new Vector3(0, 2, 0), -transform.up, 2.5F, 1 << 11) ? true : false;
            if (spline)
            {
                m_screenInput = Input.acceleration.x * 5;
                float disH = 0;
                float tmpInput = Input.acceleration.z;

                float inputT = m_input +
                disH;
                if (inputT > 0 && !isFly)
                {
                    curSpeed += Time.deltaTime * addSpeed;
                }
                else if (inputT < 0 && !isFly)
                {
                    curSpeed -= Time.deltaTime * brakeSpeed;
                }
                else if (!isFly)
                {
                    curSpeed -= Time.deltaTime * dragSpeed;
                }

                curSpeed = Mathf.Clamp(curSpeed, 0, maxSpeed);
                dis += curSpeed * Time.deltaTime * 30;

                Vector3 pos = spline.InterpolateByDistanceFast(dis);
                mTF = spline.DistanceToTF(dis, CurvyClamping.Clamp);

                Quaternion det = spline.GetOrientationFast(mTF);
                Quaternion lastDet = spline.GetOrientationFast(lastmTF);
                if (FangXiangPanMgr.Inst != null)
                {
                    Debug.Log(det.y+"&&"+lastDet.y);
                    FangXiangPanMgr.Inst.transform.localEulerAngles = 
                        new Vector3(FangXiangPanMgr.Inst.transform.localEulerAngles.x, FangXiangPanMgr.Inst.transform.localEulerAngles.y, lastDet.eulerAngles.y - det.eulerAngles.y);
                }

                if (!isFly &&UserInfo.EulerangleToFloat(det.eulerAngles.x) - UserInfo.EulerangleToFloat(lastDet.eulerAngles.x) >= 10 && curSpeed >= 0.5f)
                {
                    isFlyStart = true;
                    isFly = true;
                    gravy = 0;
                    upSpeed = curSpeed* Mathf.Cos(lastDet.eulerAngles.x * Mathf.Deg2Rad)*20;
                    Debug.LogError(Mathf.Cos(lastDet.x) + "---" + lastDet.x+ "---" + upSpeed+"---"+ curSpeed);
                    gravy -= upSpeed;
                }
                if (isGround)
                {
                    if (isFlying)
                    {
                        isFly=false;
                        isFlying = false;
                        SoundManager.Inst.PlaySound(SoundManager.AudioClips.flyDown);
                        Handheld.Vibrate();
                    }
                }
                else if (isFly)
                {
                    isFlying = true;
                }
                if (isFly)
                {
                    transform.position = new Vector3(pos.x, transform.position.y, pos.z);
                    if (isFlying)
                    {
                        gravy += Time.deltaTime * 30;
                    }
                    transform.Translate(Vector3.down * Time.deltaTime * gravy);
                    transform.eulerAngles = new Vector3(Mathf.Lerp(UserInfo.EulerangleToFloat(transform.eulerAngles.x),10,Time.deltaTime*0.2f), det.eulerAngles.y,0);
                }
                else if(isGround)
                {
                    if (Mathf.Abs(pos.y - transform.position.y) < 1 || transform.position.y < pos.y)
                    {
                        transform.position = pos;
                        transform.localEulerAngles = new Vector3(det.eulerAngles.x, det.eulerAngles.y, 0);
                    }
                    else
                    {
                        transform.position = new Vector3(pos.x, transform.position.y, pos.z);
                        gravy += Time.deltaTime * 7;
                        transform.Translate(Vector3.down * Time.deltaTime * gravy);
                        transform.localEulerAngles = new Vector3(det.eulerAngles.x, det.eulerAngles.y, 0);
                    }
                }
                else if(isFlying)
                {
                    gravy += Time.deltaTime * 7;
                    transform.Translate(Vector3.down * Time.deltaTime * gravy);
                    transform.localEulerAngles = new Vector3(transform.eulerAngles.x, det.eulerAngles.y, 0);
                    transform.position = new Vector3(pos.x, transform.position.y, pos.z);
                }
                else if (dis != 0)
                {
                    gravy += Time.deltaTime * 7;
                    transform.Translate(Vector3.down * Time.deltaTime * gravy);
                    transform.localEulerAngles = new Vector3(transform.eulerAngles.x, det.eulerAngles.y, 0);
                    transform.position = new Vector3(pos.x, transform.position.y, pos.z);
                }
            }
            if (lastmTF != mTF)
            {
                lastmTF = mTF;
            }

            if (cameraManager != null)
            {
                float tmpScreeninput = Mathf.Clamp(m_screenInput*25, -50, 50);
                cameraManager.localEulerAngles = new Vector3(cameraManager.localEulerAngles.x,
                    Mathf.Lerp(UserInfo.EulerangleToFloat(cameraManager.localEulerAngles.y),
                      tmpScreeninput , Time.deltaTime*2),cameraManager.localEulerAngles.z);
            }
            if (transform.position.y<=-3)
            {
                DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameEnd);
            }
            if (luntaiR != null)
            {
                luntaiR.Rotate(Vector3.right * Time.deltaTime * curSpeed * 1000, Space.Self);
                luntaiL.Rotate(Vector3.right * Time.deltaTime * curSpeed * 1000, Space.Self); 
                houLuntai.Rotate(Vector3.right * Time.deltaTime * curSpeed * 1000, Space.Self);
            }
        } 

        float TestDot(Vector3 a, Vector3 b)
        {
            Vector3 c = Vector3.Cross(a, b);
            float determin = Vector2.Angle(Vector2.zero, new Vector2(b.x, b.z));
           Debug.Log(Vector2.Angle(Vector2.zero, new Vector2(b.x, b.z)));

            determin = (c.z > 0) ? -determin : determin;
            return determin;
        }

        public void Broke()
        {
            SoundManager.Inst.PlaySound(SoundManager.AudioClips.broke);
            UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().CameraType(false, true);
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.layer == 9)
            {
                enabled = false;
                collision.gameObject.GetComponent<CurvyAI>().enabled = false ;
                collision.gameObject.GetComponent<CurvyAI>().isCollider = true;
                DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameEnd);
                if (collision.gameObject.GetComponent<AudioSource>() != null && collision.gameObject.GetComponent<AudioSource>().isPlaying)
                {
                    collision.gameObject.GetComponent<AudioSource>().Stop();
                }
            }
        }

        //碰到终点 Game Complete
        private void OnTriggerEnter(Collider other)
        {
            if (MainUIManager.Inst == null ||DataInst<UserInfo>.Inst.curGameState != UserInfo.GameState.Gaming)
            {
                return;
            }
            if (other.gameObject.layer == 10)
            {
                MainUIManager.Inst.curMission++;
                MainUIManager.Inst.MissionSceneCount(true);
                DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameSuccess);
                   
            }
            if (other.gameObject.layer == 13)
            {
                enabled = false;
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameEnd);
            }
        }
        Vector3 lastRot;
        float rotX;
        public float lastmTF;
        public bool isFly;
        public bool isFlying;
        public bool isClick;
        public float gravy;
        public bool isFlyStart;
        Vector3 p;
        Vector3 angle;
        Vector3 pos;
        public Vector3 tan;
        public float upSpeed;
        Quaternion rotation;
    }
}
