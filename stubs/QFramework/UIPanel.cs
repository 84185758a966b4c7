// Stand-in for QFramework UIKit's panel types: UIPanel (base of the W_* panels), its data and message types, UILevel, Platform.
using UnityEngine;

namespace QFramework
{
    public interface IUIData { }

    public class UIPanelData : IUIData { }

    public class QMsg { }

    public enum UILevel { Common, Guide, AlwayTop }

    // The build is a phone build.
    public static class Platform
    {
        public static bool IsEditor = false;
        public static bool IsiOS = false;
    }

    public abstract class UIPanel : MonoBehaviour
    {
        protected abstract void InitUI(IUIData uiData = null);
        protected virtual void ProcessMsg(int eventId, QMsg msg) { }
        protected virtual void RegisterUIEvent() { }
        protected virtual void OnShow() { }
        protected virtual void OnHide() { }
        protected virtual void OnClose() { }
        protected virtual void ClearUIComponents() { }

        protected virtual void OnDestroy() { ClearUIComponents(); }

        // Bridges for UIMgr, which may not call the protected hooks itself.
        internal void Open() { InitUI(); RegisterUIEvent(); OnShow(); }
        internal void Show() { gameObject.SetActive(true); OnShow(); }
        internal void Hide() { gameObject.SetActive(false); OnHide(); }
        internal void Close() { OnClose(); Destroy(gameObject); }
    }
}
