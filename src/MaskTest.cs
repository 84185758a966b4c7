/*
 * Each frame, while the car shop panel exists, calls its RefreshSuccess and points this Image
 * material's _Center at the shop's start button.
 */
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.UI;

public class MaskTest : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>() != null)
		{
			UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().RefreshSuccess();
			// The button's anchored position, shifted by (960, 540), goes into x and y of _Center,
			// with z 0 and w 1.
			GetComponent<Image>().material.SetVector("_Center", new Vector4(UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().StartButton.GetComponent<RectTransform>().anchoredPosition.x - 960f, UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().StartButton.transform.GetComponent<RectTransform>().anchoredPosition.y - 540f, 0f, 1f));
		}
	}
}
