using UnityEngine;
using UnityEngine.UI;

public class MakingAni : MonoBehaviour
{
    // Start is called before the first frame update
    Material mat;
    float maskFloat = 1;
    void Start()
    {
        mat = gameObject.GetComponent<Image>().material;
    }

    // Update is called once per frame
    void Update()
    {
        // The offset falls from 1 to -1 over two seconds, then wraps to 1, scrolling the mask
        // texture in a loop.
        maskFloat -= Time.deltaTime;
        if (maskFloat < -1)
        {
            maskFloat = 1;
        }
        mat.SetTextureOffset("_MakingMaskTex", new Vector2(maskFloat, 0));
    }
}
