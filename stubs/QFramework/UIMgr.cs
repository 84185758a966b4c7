// Stand-in for QFramework UIKit's UIMgr: opens panel prefabs under "UIRoot" and keeps them by path ("Resources/UI/W_X" -> prefab "UI/W_X").
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    public static class UIMgr
    {
        static readonly List<KeyValuePair<string, UIPanel>> panels = new List<KeyValuePair<string, UIPanel>>();
        static GameObject root;

        static UIMgr() { Host.Resetting += panels.Clear; }

        // The live registered panels, in the order they were opened.
        public static IEnumerable<UIPanel> Panels
        {
            get { Prune(); return panels.ConvertAll(kv => kv.Value); }
        }

        public static UIPanel OpenPanel(string path, UILevel level = UILevel.Common)
        {
            var panel = GetPanel(path);
            if (panel != null) { panel.Show(); return panel; }
            if (root == null)
            {
                root = new GameObject("UIRoot");
                root.transform.position = new Vector3(960, 540, 0);
            }
            string prefabPath = path.StartsWith("Resources/") ? path.Substring("Resources/".Length) : path;
            var prefab = (GameObject)Resources.Load(prefabPath);
            var go = (GameObject)Object.Instantiate(prefab);
            go.name = prefab.name;
            go.transform.SetParent(root.transform, false);
            panel = go.GetComponent<UIPanel>();
            panels.Add(new KeyValuePair<string, UIPanel>(path, panel));
            panel.Open();
            return panel;
        }

        // The registered panel, or null when none is registered or it has been destroyed.
        public static UIPanel GetPanel(string path)
        {
            Prune();
            foreach (var kv in panels)
                if (kv.Key == path) return kv.Value;
            return null;
        }

        public static void ShowPanel(string path)
        {
            var panel = GetPanel(path);
            if (panel != null) panel.Show();
            else OpenPanel(path);
        }

        public static void HidePanel(string path)
        {
            var panel = GetPanel(path);
            if (panel != null) panel.Hide();
        }

        public static void ClosePanel(string path)
        {
            var panel = GetPanel(path);
            if (panel == null) return;
            panel.Close();
            panels.RemoveAll(kv => kv.Key == path);
        }

        static void Prune() { panels.RemoveAll(kv => kv.Value == null); }
    }
}
