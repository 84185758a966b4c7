/*
 * Keeps camera rotation fields and speed settings; Start and Update have empty bodies, so nothing
 * moves.
 */
using UnityEngine;

public class CarShopCamera : MonoBehaviour
{
    float xSpeed = 100f;
    float zoomDampening = 10f;

    float xDeg;

    Quaternion desiredRotation;
    Quaternion currentRotation;
    Quaternion rotation;
    void Start()
    {
       
    }
    void Update()
    {
   
    }
}
