using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	/// <summary>
	/// Shows a won car card; closing it moves the tutorial on from its draw.
	/// </summary>
	public class W_ImageTip : UIPanel
	{
		[SerializeField]
		public Image PriceImage;
		[SerializeField]
		public Text PirceCountText;
		[SerializeField]
		public Button CloseButton;

		protected override void InitUI(IUIData uiData = null)
		{
			CloseButton.onClick.AddListener(() =>
			{
				UIMgr.ClosePanel("Resources/UI/W_ImageTip");
				if (UIMgr.GetPanel("Resources/UI/W_Study") != null && UIMgr.GetPanel("Resources/UI/W_Study").GetComponent<W_Study>().curStudyType == W_Study.StudyType.Lottering)
				{
					UIMgr.GetPanel("Resources/UI/W_Study").GetComponent<W_Study>().SetStudyType(W_Study.StudyType.GetCarItem);
				}
			});
		}
	}
}
