/*
 * Turns a gauge needle each frame in proportion to the car's current speed.
 */
using UnityEngine;

public class Instrument : MonoBehaviour
{
	public bool isMinus;

	public float maxSpeed;

	private void Start()
	{
	}

	private void Update()
	{
		// curSpeed * 200 is the speed shown as text, so maxSpeed is in display units. For example,
		// curSpeed 0.5 with maxSpeed 200 gives 100 / 200 * 360 = 180 degrees on z, negated when
		// isMinus is set; x and y are kept.
		base.transform.eulerAngles = new Vector3(base.transform.eulerAngles.x, base.transform.eulerAngles.y, GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.curSpeed * 200f / maxSpeed * 360f * (float)((!isMinus) ? 1 : (-1)));
	}
}
