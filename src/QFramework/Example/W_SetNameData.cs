/*
 * Declares a panel-data class that adds nothing to UIPanelData.
 */
using QFramework;

namespace QFramework.Example
{
	public class W_SetNameData : UIPanelData
	{
	}
}
