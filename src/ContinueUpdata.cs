/*
 * Keeps a continue button in step with whether the ads component reports the start-continue ad as
 * ready. Start sets the button once, then Update polls each frame and redraws only when the
 * reported value differs from the one cached in isLastEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueUpdata : MonoBehaviour
{
    public GameObject continueButton;

    bool isLastEnable;
    // Start is called before the first frame update
    void Start()
    {
        SetContinueButton(AdsTest.Inst.isShowStartContinueAD());
    }

    // Update is called once per frame
    void Update()
    {
        if (AdsTest.Inst.isShowStartContinueAD() != isLastEnable)
        {
            SetContinueButton(AdsTest.Inst.isShowStartContinueAD());
        }
    }

    void SetContinueButton(bool isEnable)
    {
        // Expects child 0 of the button to hold a Text and child 1 an Image.
        continueButton.GetComponent<Button>().interactable = isEnable;
        if (isEnable)
        {
            continueButton.transform.GetChild(0).GetComponent<Text>().text = "继续游戏";
            continueButton.transform.GetChild(1).GetComponent<Image>().color = Color.white;
        }
        else
        {
            continueButton.transform.GetChild(0).GetComponent<Text>().text = "加载中,\n请稍等";
            continueButton.transform.GetChild(1).GetComponent<Image>().color = Color.gray;
        }
        // Caches a fresh reading rather than isEnable, so the next Update compares against what
        // the ads component reports now.
        isLastEnable = (AdsTest.Inst.isShowStartContinueAD());
    }
}
