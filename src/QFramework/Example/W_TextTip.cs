/*
 * A tip panel whose only behaviour is closing itself, by its resource path, when CloseButton is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class W_TextTip : UIPanel
	{
		[SerializeField]
		public Text TipText;
		[SerializeField]
		public Button CloseButton;

		protected override void InitUI(IUIData uiData = null)
		{
			CloseButton.onClick.AddListener(() => UIMgr.ClosePanel("Resources/UI/W_TextTip"));
		}
	}
}
