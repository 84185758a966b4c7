using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	/// <summary>
	/// Shown after a crash or a fall: retry while a life remains, otherwise offer the lives ad.
	/// </summary>
	public class W_GameOver : UIPanel
	{
		[SerializeField]
		public Button retryButton;
		[SerializeField]
		public Button CarButton;

		protected override void InitUI(IUIData uiData = null)
		{
			retryButton.onClick.AddListener(() =>
			{
				GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton);
				if (DataInst<UserInfo>.Inst.GetVIP - DataInst<UserInfo>.Inst.spendLifeCount > 0)
				{
					DataInst<UserInfo>.Inst.SenpLife();
					GameInst<MainUIManager>.Inst.GameContinue();
				}
				else
				{
					UIMgr.OpenPanel("Resources/UI/W_HeartTip", UILevel.AlwayTop);
				}
			});
			CarButton.onClick.AddListener(() =>
			{
				GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton);
				UIMgr.OpenPanel("Resources/UI/W_CarShop");
				UIMgr.HidePanel("Resources/UI/W_GameOver");
			});
		}
	}
}
