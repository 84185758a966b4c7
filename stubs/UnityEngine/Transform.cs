// Stand-in for Unity's Transform and RectTransform: a hierarchy of local positions and rotations, no
// scale. A RectTransform's position is in screen pixels.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT || (p != null && p.IsChildOf(this))) return;
            Vector3 wp = position;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; }
            if (gameObject.live) EngineLoop.AwakeTree(gameObject);
        }
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentT) if (t == p) return true;
            return false;
        }
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);

        // Child by name, or a "a/b" path of child names.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void Translate(Vector3 translation) => position += rotation * translation;
        /// <summary>
        /// relativeTo is ignored, so the turn is always about local axes, where Unity with
        /// Space.World turns about world axes.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => lr = lr * Quaternion.Euler(eulers);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        /// <summary>
        /// With no scale, points map by position and rotation only, where Unity's TransformPoint
        /// also scales them.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * p;
        public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, Vector3.one);

        // Turns this object's Transform into a RectTransform (AddComponent<RectTransform>()).
        internal RectTransform MakeRect()
        {
            if (this is RectTransform rt) return rt;
            rt = new RectTransform { go = go, lp = lp, lr = lr, parentT = parentT, awakened = awakened };
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = rt;
            rt.children.AddRange(children);
            foreach (var c in children) c.parentT = rt;
            go.components[0] = rt;
            destroyed = true;
            return rt;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// Just the local x and y, as if anchors and pivot sat at the parent's origin, where Unity
        /// measures it from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(lp.x, lp.y);
            set => lp = new Vector3(value.x, value.y, lp.z);
        }
    }
}
