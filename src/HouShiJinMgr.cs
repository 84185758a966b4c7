/*
 * A component whose Start, Update and public SetActive all have empty bodies, so calling SetActive
 * changes nothing.
 */
using UnityEngine;

public class HouShiJinMgr : MonoBehaviour
{
    private void Start()
    {
    }

    public void SetActive()
    {
    }

    private void Update()
    {
    }
}
