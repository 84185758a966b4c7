using UnityEngine.UI;
using UnityEngine;
using QFramework;
using QFramework.Example;
using Tianti;

/// <summary>
/// Holds the last instance to run Awake; GetInst returns null before that.
/// </summary>
public class AnalyticsInit : MonoBehaviour
{

    private static AnalyticsInit inst;
    public static AnalyticsInit GetInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }
    public enum QUDAO
    {
        Main,
        _4399,
        YingYongBao,
        _360,
        TapTap,
        IOS,
        QQqun,
        HaoyouKuaibao3839
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
