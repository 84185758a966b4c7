using UnityEngine;

public class PassionSpeedMgrData : DataInst<PassionSpeedMgrData>
{
    /// <summary>
    /// Selected input mode, shared through the DataInst singleton.
    /// </summary>
    public ActionType useKeyboard;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update () {
      
	}
}
