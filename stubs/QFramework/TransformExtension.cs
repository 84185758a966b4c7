// Stand-in for QFramework's Transform/RectTransform extension helpers.
using UnityEngine;

namespace QFramework
{
    public static class TransformExtension
    {
        public static void DestroyAllChild(this Transform transform)
        {
            for (int i = 0; i < transform.childCount; i++) Object.Destroy(transform.GetChild(i).gameObject);
        }

        public static Transform FindByPath(this Transform transform, string path) => transform.Find(path);
    }

    public static class RectTransformExtension
    {
        public static void SetSizeHeight(this RectTransform rectTransform, float height)
        {
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
        }
    }
}
