using UnityEngine;

/// <summary>
/// Tutorial mask over the whole screen with one hole; the hole is (xMin, yMin, xMax, yMax) in
/// screen pixels, zero for none.
/// </summary>
public class UserGuidance : MonoBehaviour
{
	private Vector4 hole;

	public void maskCull(Vector4 cull)
	{
		hole = cull;
	}

	public void OnMaskRectShow(RectTransform rt)
	{
		Vector3 center = rt.position;
		Vector2 half = rt.sizeDelta * 0.5f;
		maskCull(new Vector4(center.x - half.x, center.y - half.y, center.x + half.x, center.y + half.y));
	}

	public bool IsRaycastLocationValidd(Vector2 screenPoint)
	{
		return screenPoint.x >= hole.x && screenPoint.x <= hole.z && screenPoint.y >= hole.y && screenPoint.y <= hole.w && hole != Vector4.zero;
	}
}
