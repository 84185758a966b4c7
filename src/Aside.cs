using UnityEngine;
using UnityEngine.UI;

public class Aside : MonoBehaviour {

    public Text asideText;
    public Text nextText;
    public GameObject shakeImage;
    public RectTransform kuang;
    public GameObject meinv;
    private void Start()
    {
    }
    // Update is called once per frame
    void Update () {
		
	}
}
