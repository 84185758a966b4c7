using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class W_MakingData : UIPanelData
	{
		public static int priceCount;
	}

	/// <summary>
	/// Plays the making animation for a moment, then shows the made car and how many were made.
	/// </summary>
	public class W_Making : UIPanel
	{
		[SerializeField]
		public Image MakingAni;
		[SerializeField]
		public Image CarImage;
		[SerializeField]
		public Text CountText;
		[SerializeField]
		public Button CloseButton;

		public float makingTime = 1.5f;

		protected override void InitUI(IUIData uiData = null)
		{
			CarImage.gameObject.SetActive(false);
			CountText.gameObject.SetActive(false);
			CloseButton.gameObject.SetActive(false);
			CloseButton.onClick.AddListener(() =>
			{
				UIMgr.ClosePanel("Resources/UI/W_Making");
				if (UIMgr.GetPanel("Resources/UI/W_Study") != null)
				{
					UIMgr.GetPanel("Resources/UI/W_Study").GetComponent<W_Study>().SetStudyType(W_Study.StudyType.GetMakeCar);
				}
			});
		}

		private void Update()
		{
			// priceCount is set by the shop after it opens this panel, so it is read only here.
			if (makingTime <= 0)
			{
				return;
			}
			makingTime -= Time.deltaTime;
			if (makingTime <= 0)
			{
				MakingAni.gameObject.SetActive(false);
				CarImage.sprite = GameDataMgr.GetCarSprite(MainUIManager.car.sprite);
				CountText.text = "x" + W_MakingData.priceCount;
				CarImage.gameObject.SetActive(true);
				CountText.gameObject.SetActive(true);
				CloseButton.gameObject.SetActive(true);
			}
		}
	}
}
