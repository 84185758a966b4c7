using UnityEngine;

public class AIPool : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetAllAIStop()
    {

    }
}
