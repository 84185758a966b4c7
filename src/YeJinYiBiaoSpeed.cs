/*
 * Shows the car's speed as text, adding a small wobble while the car is at its top speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class YeJinYiBiaoSpeed : MonoBehaviour
{
	private Text t_speed;

	private float sin;

	private void Start()
	{
		t_speed = base.gameObject.GetComponent<Text>();
	}

	private void Update()
	{
		if (!(t_speed != null))
		{
			return;
		}
		if (GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.curSpeed != GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.maxSpeed)
		{
			// Below top speed the value is rounded with f0; for example, curSpeed 0.5 shows 100.
			t_speed.text = (GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.curSpeed * 200f).ToString("f0");
			return;
		}
		float num = GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.curSpeed * 200f;
		sin += Time.deltaTime * 3f;
		// Adds 0.5 to 1.5 along a sine whose phase advances 3 radians a second, then truncates: at
		// 200 the display moves between 200 and 201.
		num += Mathf.Sin(sin) * 0.5f + 1f;
		t_speed.text = ((int)num).ToString();
	}
}
