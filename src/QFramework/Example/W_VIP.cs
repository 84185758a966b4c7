using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	/// <summary>
	/// VIP level from the watched-ad count: 5 ads give VIP1, 20 give VIP2.
	/// </summary>
	public class W_VIP : UIPanel
	{
		[SerializeField]
		public Text VipText;
		[SerializeField]
		public Button CloseButton;

		protected override void InitUI(IUIData uiData = null)
		{
			int watchCount = PlayerPrefs.GetInt(UserInfo.WATCHADCOUNT, 0);
			int vip = watchCount >= 20 ? 2 : watchCount >= 5 ? 1 : 0;
			VipText.text = $"VIP{vip}\n已观看{watchCount}次广告";
			CloseButton.onClick.AddListener(() => UIMgr.ClosePanel("Resources/UI/W_VIP"));
		}
	}
}
