/*
 * Runs the mission-won panel: InitUI pays REWARD coins at once and wires three buttons. The double
 * button goes to AdsTest, and WatchMovieSuccess pays REWARD again and hides that button so it
 * cannot be used twice. Next closes this panel, shows the race HUD and sets GameStart; Car swaps
 * to the car shop.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	/// <summary>
	/// Mission reward: granted once when the panel opens, and once more after the double ad, offered
	/// only when it can show.
	/// </summary>
	public class W_GameSuccess : UIPanel
	{
		public const string REWARD = "100";

		[SerializeField]
		public Image MoviePrice;
		[SerializeField]
		public Text PriceText;
		[SerializeField]
		public Button DoubleButton;
		[SerializeField]
		public Button CarButton;
		[SerializeField]
		public Button NextButton;

		protected override void InitUI(IUIData uiData = null)
		{
			DataInst<UserInfo>.Inst.myCoin(REWARD);
			MoviePrice.sprite = GameDataMgr.GetCoinsSprite("coin");
			PriceText.text = REWARD;
			// The double button appears only when AdsTest reports the double ad is available.
			DoubleButton.gameObject.SetActive(GameInst<AdsTest>.Inst.IsDoubleAD());
			DoubleButton.onClick.AddListener(() =>
			{
				GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton);
				GameInst<AdsTest>.Inst.WatchDoubleAD();
			});
			NextButton.onClick.AddListener(() =>
			{
				GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton);
				UIMgr.ClosePanel("Resources/UI/W_GameSuccess");
				UIMgr.ShowPanel("Resources/UI/W_GameIn");
				DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameStart);
			});
			CarButton.onClick.AddListener(() =>
			{
				GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton);
				UIMgr.OpenPanel("Resources/UI/W_CarShop");
				UIMgr.HidePanel("Resources/UI/W_GameSuccess");
			});
			// The tutorial moves to its Success step only when its panel exists.
			if (UIMgr.GetPanel("Resources/UI/W_Study") != null)
			{
				UIMgr.GetPanel("Resources/UI/W_Study").GetComponent<W_Study>().SetStudyType(W_Study.StudyType.Success);
			}
		}

		public void WatchMovieSuccess()
		{
			DataInst<UserInfo>.Inst.myCoin(REWARD);
			PriceText.text = NumberTool.AddOrReduceStrings(REWARD, "*2");
			DoubleButton.gameObject.SetActive(false);
		}
	}
}
