using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One car in the garage list: its sprite, owned count and the can-make tip.
/// </summary>
public class CarItem : MonoBehaviour
{
	public Image carImage;

	public Text CarCountText;

	public int carID;

	public Image RedTip;
}
