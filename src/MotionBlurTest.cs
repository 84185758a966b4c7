/*
 * Post-processes the rendered frame of the attached camera, also in edit mode. It passes the two
 * public floats and a fixed distance to a material built from the assigned shader, then blits the
 * frame through it; with no shader the frame is copied unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MotionBlurTest : MonoBehaviour
{
    public float aaa;
    public float jjj;

    public Shader shader;

    Material mat;
    RenderTexture accumTexture;

    void Start()
    {
        // Without render texture support the component disables itself before creating the
        // material.
        if (!SystemInfo.supportsRenderTextures)
        {
            enabled = false;
            return;
        }
        mat = new Material(shader);
        mat.hideFlags = HideFlags.HideAndDontSave;

    }

    void Update()
    {

    }

    float distance = 0.02f;
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {


        if (shader != null)
        {
            mat.SetFloat("_aaa", aaa);
            mat.SetFloat("_jjj", jjj);
            mat.SetFloat("_distance", distance);
            Graphics.Blit(sourceTexture, destTexture, mat);
        }
        else
        {
            Graphics.Blit(sourceTexture, destTexture);
        }


    }
}
