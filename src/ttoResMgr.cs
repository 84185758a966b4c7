using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Singleton holding an unassigned sprite atlas field. It has no behaviour.
/// </summary>
public class ttoResMgr : GameInst<ttoResMgr>
{
    SpriteAtlas carItems;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
