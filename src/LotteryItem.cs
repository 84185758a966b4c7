/*
 * Drives one face-down car card in a lottery. SetLottery deals it with flip and slide tweens and
 * only then enables its button. A click while W_CarShopData.isLottery is set grants the card's
 * car, closes the round for every card and flips this one face up. Cards share the static
 * isLottery flag and lotteryCount, so only the first card clicked in a round pays out. Child 0 is
 * the face image and child 1 the back.
 */
using DG.Tweening;
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LotteryItem : MonoBehaviour
{
	public int carID;

	public float initX;

	private void Start()
	{
		GetComponent<Button>().onClick.AddListener(delegate
		{
			if (W_CarShopData.isLottery)
			{
				// While the study panel is open, the card awards car 0 whatever carID it was
				// given.
				if (UIMgr.GetPanel("Resources/UI/W_Study") != null)
				{
					carID = 0;
				}
				int @int = PlayerPrefs.GetInt(UserInfo.CARCOUNT + carID, 0);
				// The car is credited before any animation, so the reward stands even if the
				// tweens never finish.
				PlayerPrefs.SetInt(UserInfo.CARCOUNT + carID, @int + 1);
				W_CarShopData.lotteryCount++;
				// Clearing the shared flag makes every other card's click handler do nothing until
				// a new round sets it again.
				W_CarShopData.isLottery = false;
				base.GetComponent<Button>().enabled = false;
				Transform obj = base.transform;
				// At 270 degrees the card is edge-on, which hides the sprite swap made when this
				// tween completes.
				Vector3 endValue = new Vector3(0f, 270f, 0f);
				float duration = 1f;
				RotateMode mode = RotateMode.Fast;
				obj.DORotate(endValue, duration, mode).OnComplete(delegate
				{
					GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.fanpai);
					base.transform.GetChild(0).GetComponent<Image>().sprite = GameDataMgr.GetCarSprite(DataInst<Car>.Inst.GetInfoByID(carID).sprite);
					base.transform.GetChild(0).gameObject.SetActive(value: true);
					base.transform.GetChild(1).gameObject.SetActive(value: false);
					Transform obj2 = base.transform;
					Vector3 endValue2 = new Vector3(0f, 360f, 0f);
					float duration2 = 1f;
					RotateMode mode2 = RotateMode.Fast;
					obj2.DORotate(endValue2, duration2, mode2).OnComplete(delegate
					{
						GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.haveCar);
						W_ImageTip w_ImageTip = UIMgr.OpenPanel("Resources/UI/W_ImageTip").GetComponent<W_ImageTip>();
						w_ImageTip.PriceImage.sprite = GameDataMgr.GetCarSprite(DataInst<Car>.Inst.GetInfoByID(carID).sprite);
						w_ImageTip.PirceCountText.text = "1";
						// After five draws only Refresh is shown again; below five, Lottery is
						// offered as well.
						if (W_CarShopData.lotteryCount < 5)
						{
							UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().Refresh.gameObject.SetActive(value: true);
							UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().Lottery.gameObject.SetActive(value: true);
						}
						else
						{
							UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().Refresh.gameObject.SetActive(value: true);
						}
					});
				});
			}
		});
		// The button starts disabled; SetLottery enables it only after the deal animation.
		GetComponent<Button>().enabled = false;
	}

	private void Update()
	{
	}

	public void SetLottery()
	{
		Transform obj = base.transform;
		// At 90 degrees the card is edge-on, so the face is hidden and the back shown unseen
		// before it turns on to 180.
		Vector3 endValue = new Vector3(0f, 90f, 0f);
		float duration = 0.7f;
		RotateMode mode = RotateMode.Fast;
		obj.DORotate(endValue, duration, mode).OnComplete(delegate
		{
			base.GetComponent<Button>().enabled = false;
			GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.fapai);
			base.transform.GetChild(0).gameObject.SetActive(value: false);
			base.transform.GetChild(1).gameObject.SetActive(value: true);
			Transform obj2 = base.transform;
			Vector3 endValue2 = new Vector3(0f, 180f, 0f);
			float duration2 = 0.7f;
			RotateMode mode2 = RotateMode.Fast;
			obj2.DORotate(endValue2, duration2, mode2).OnComplete(delegate
			{
				// The layout group is turned off so it cannot reposition the card during the
				// slide; initX records the laid-out x to return to.
				base.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
				initX = base.transform.localPosition.x;
				base.transform.DOLocalMoveX(0f, 1f).OnComplete(delegate
				{
					GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.fapai);
					base.transform.DOLocalMoveX(initX, 0.7f);
					// Clicks are accepted from the moment the return slide begins.
					base.GetComponent<Button>().enabled = true;
				});
			});
		});
	}
}
