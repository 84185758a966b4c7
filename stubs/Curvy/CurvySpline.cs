// Stand-in for the Curvy spline plug-in: a spline is a polyline through its control-point children, TF 0..1 spread evenly over its length.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public enum CurvyClamping { Clamp }

    // Marks a child of a CurvySpline as a control point.
    public class CurvySplineSegment : MonoBehaviour { }

    public class CurvySpline : MonoBehaviour
    {
        // The children carrying a CurvySplineSegment, in child order.
        public List<CurvySplineSegment> ControlPointsList
        {
            get
            {
                var list = new List<CurvySplineSegment>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    var cp = transform.GetChild(i).GetComponent<CurvySplineSegment>();
                    if (cp != null) list.Add(cp);
                }
                return list;
            }
        }

        public float Length
        {
            get
            {
                var p = Points();
                float len = 0;
                for (int i = 1; i < p.Count; i++) len += Vector3.Distance(p[i - 1], p[i]);
                return len;
            }
        }

        public Vector3 Interpolate(float tf) => InterpolateByDistance(TFToDistance(tf));

        public Vector3 InterpolateByDistance(float distance) { Locate(distance, out Vector3 pos, out _); return pos; }

        public Vector3 InterpolateByDistanceFast(float distance) => InterpolateByDistance(distance);

        public float TFToDistance(float tf, CurvyClamping clamping = CurvyClamping.Clamp) => Mathf.Clamp(tf, 0, 1) * Length;

        public float DistanceToTF(float distance, CurvyClamping clamping = CurvyClamping.Clamp)
        {
            float len = Length;
            return len > 0 ? Mathf.Clamp(distance, 0, len) / len : 0;
        }

        // Looks along the segment at tf, up being world up.
        public Quaternion GetOrientationFast(float tf)
        {
            Locate(TFToDistance(tf), out _, out Vector3 dir);
            return Quaternion.LookRotation(dir, Vector3.up);
        }

        List<Vector3> Points()
        {
            var p = new List<Vector3>();
            foreach (var cp in ControlPointsList) p.Add(cp.transform.position);
            return p;
        }

        // Position and segment direction at a distance from the start, clamped to the ends.
        void Locate(float distance, out Vector3 pos, out Vector3 dir)
        {
            var p = Points();
            pos = p.Count > 0 ? p[0] : transform.position;
            dir = Vector3.forward;
            float d = Mathf.Max(distance, 0);
            for (int i = 0; i + 1 < p.Count; i++)
            {
                float seg = Vector3.Distance(p[i], p[i + 1]);
                if (seg > 0) dir = p[i + 1] - p[i];
                if (d < seg || i + 2 == p.Count)
                {
                    pos = seg > 0 ? p[i] + dir * Mathf.Clamp(d / seg, 0, 1) : p[i + 1];
                    return;
                }
                d -= seg;
            }
        }
    }
}
