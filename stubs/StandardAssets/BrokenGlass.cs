// Stand-in for the BrokenGlass image effect from Unity's Standard Assets: draws nothing here.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BrokenGlass : MonoBehaviour { }
}
