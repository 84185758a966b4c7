/*
 * A scene singleton component whose Start does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FangXiangPanMgr : GameInst<FangXiangPanMgr>
{
	private void Start()
	{
	}
}
