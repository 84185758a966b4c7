using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	/// <summary>
	/// Frame counter and the hearts: one heart per remaining life.
	/// </summary>
	public class W_FPS : UIPanel
	{
		[SerializeField]
		public Text FpsText;
		[SerializeField]
		public RectTransform Hearts;

		protected override void InitUI(IUIData uiData = null)
		{
			SetHeart();
		}

		public void SetHeart()
		{
			int lifeCount = Mathf.Max(0, DataInst<UserInfo>.Inst.GetVIP - DataInst<UserInfo>.Inst.spendLifeCount);
			for (int i = 0; i < Hearts.childCount; i++)
			{
				Hearts.GetChild(i).gameObject.SetActive(i < lifeCount);
			}
		}
	}
}
