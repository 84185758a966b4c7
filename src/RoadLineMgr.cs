using UnityEngine;
using DG.Tweening;

public class RoadLineMgr : GameInst<RoadLineMgr>
{
    /// <summary>
    /// Current car speed, starting at 0 and set from outside this class.
    /// </summary>
    public float CurCarSpeed = 0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
