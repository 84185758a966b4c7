using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	/// <summary>
	/// Offers to continue from the saved mission; ContinueUpdata on the button tracks the ad.
	/// </summary>
	public class W_Continue : UIPanel
	{
		[SerializeField]
		public Button ContinueButton;

		protected override void InitUI(IUIData uiData = null)
		{
			ContinueButton.onClick.AddListener(() =>
			{
				GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton);
				GameInst<AdsTest>.Inst.ShowStartContinueAd();
			});
		}
	}
}
