/*
 * Tilts this object's local x angle after the input of the CurvyMyCarTranslate instance: easing
 * toward -3.9 degrees on input 1, toward 3 on -1 while moving, and back to 0 with no input.
 */
using System;
using UnityEngine;

public class carHip : GameInst<carHip>
{
    public float EffectX;
    public float EffectY;
    public float EffectZ;
    public float AddSpeedX;
    public float x;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float input = GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.m_input;
        // Only exact matches act; any other input value leaves x unchanged.
        if (1f.Equals(input))
        {
            x = Mathf.Lerp(x, -3.9f, Time.deltaTime * 1);
        }
        else if ((-1f).Equals(input))
        {
            if (GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.curSpeed != 0)
            {
                x = Mathf.Lerp(x, 3f, Time.deltaTime * 3f);
            }
        }
        else if (0f.Equals(input))
        {
            x = Mathf.Lerp(x, 0f, Time.deltaTime * 0.5f);
        }
        transform.localEulerAngles = new Vector3(x, 0, 0);
    }
}
