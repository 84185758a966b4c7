/*
 * Holds UI references for one material entry (an icon, a fill image and a count label) with no
 * behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakingsItem : MonoBehaviour
{
	public Image makingImage;

	public Image makingSlider;

	public Text makingCountText;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
