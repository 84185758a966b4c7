using PathologicalGames;
using UnityEngine;

public class Born : MonoBehaviour {

    public SpawnPool spawnPool;
    // Use this for initialization
    void Start() {
        // Throws if no pool named "AI" has been registered when this starts.
        spawnPool = PoolManager.Pools["AI"];
    }

    // Update is called once per frame
    void Update () {
        
	}

}
