using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	/// <summary>
	/// No lives left: an ad restores them all.
	/// </summary>
	public class W_HeartTip : UIPanel
	{
		[SerializeField]
		public Button WatchButton;
		[SerializeField]
		public Button CloseButton;

		protected override void InitUI(IUIData uiData = null)
		{
			WatchButton.onClick.AddListener(() => GameInst<AdsTest>.Inst.ShowAllLifeAd());
			CloseButton.onClick.AddListener(() => UIMgr.ClosePanel("Resources/UI/W_HeartTip"));
		}
	}
}
