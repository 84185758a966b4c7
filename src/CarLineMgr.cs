using UnityEngine;

public class CarLineMgr : GameInst<CarLineMgr>
{
    /// <summary>
    /// Shared tuning values read from this singleton; nothing here changes them.
    /// </summary>
    public bool isZhongli = true;
    public float hor;
    public float EffectX_hip_d;
    public float EffectXiShu;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
