// Stand-in for Curvy's SplineController: keeps its object at AbsolutePosition (a distance) along Spline.
using UnityEngine;

namespace FluffyUnderware.Curvy.Controllers
{
    public class SplineController : MonoBehaviour
    {
        public CurvySpline Spline;
        float absolutePosition;

        public float AbsolutePosition
        {
            get => absolutePosition;
            set { absolutePosition = value; Place(); }
        }

        void Update() { Place(); }

        void Place()
        {
            if (Spline != null) transform.position = Spline.InterpolateByDistance(absolutePosition);
        }
    }
}
