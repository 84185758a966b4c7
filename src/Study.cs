/*
 * Builds tutorial guide objects from prefabs under Resources/Study and parents them to this
 * object. Each property creates its object on first access and reuses it after that. SetStudyType
 * writes a greeting with the user's name into the narrator text when the current step is Welcome,
 * the enum's default value.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Study : MonoBehaviour 
{
    private UserGuidance _mMask;
    private UserGuidance mask
    {
        get
        {
            if (_mMask == null)
            {
                _mMask = UserGuidance.Instantiate<UserGuidance>(Resources.Load<GameObject>("Study/mask").GetComponent<UserGuidance>());
                // SetParent without a second argument keeps the mask's world position.
                _mMask.transform.SetParent(transform);
            }
            return _mMask;
        }
    }

    private Transform _mHand;
    private Transform hand
    {
        get
        {
            if (_mHand == null)
            {
                _mHand = Transform.Instantiate<Transform>(Resources.Load<GameObject>("Study/Hand").transform);
                _mHand.transform.SetParent(transform);
            }
            return _mHand;
        }
    }

    private Text _mMeinv01;
    private Text Meinv01
    {
        get
        {
            if (_mMeinv01 == null)
            {
                // Instantiating the asideText component clones its whole GameObject; only the Text
                // component is kept.
                _mMeinv01 = Text.Instantiate<Text>(Resources.Load<GameObject>("Study/meinv01").GetComponent<Aside>().asideText);
                _mMeinv01.transform.SetParent(transform);
            }
            return _mMeinv01;
        }
    }

    private StudyType curStudyType;
    public enum StudyType
    {
        Welcome,//welcome
        StartGame,

    }
	
	void Start () 
    {
		
	}
	
	void Update () 
    {
		
	}

    public void SetStudyType()
    {
        switch (curStudyType)
        {
            case StudyType.Welcome:
                // The user's name comes first, followed by a fixed greeting.
                Meinv01.text = DataInst<UserInfo>.Inst.UserName + "同学,欢迎来到跑跑停停世界";
                break;
        }
    }
}
