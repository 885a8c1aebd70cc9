// Stand-in for the UIWidgets asset's Tabs: a set of named tabs, one shown at a time, with a header button per tab
// (named and labelled by the tab) that selects it; a selection raises OnTabSelect.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UIWidgets
{
    public class Tab
    {
        public string Name;
        public GameObject TabObject;
    }

    public class Tabs : MonoBehaviour
    {
        public Tab[] TabObjects = new Tab[0];
        public Tab SelectedTab { get; private set; }
        readonly List<GameObject> buttons = new List<GameObject>();
        /// <summary>Raised with the selected tab's index.</summary>
        public UnityEvent<int> OnTabSelect = new UnityEvent<int>();

        /// <summary>The tabs a scene holds: their header, and the first one selected.</summary>
        void Start()
        {
            if (SelectedTab == null) setTabHeader(TabObjects);
        }

        /// <summary>Takes these tabs, makes their header buttons and shows the first.</summary>
        public void setTabHeader(Tab[] tabs)
        {
            foreach (var t in TabObjects.Where(t => !tabs.Contains(t))) t.TabObject.SetActive(false);
            foreach (var old in buttons) Destroy(old);
            buttons.Clear();
            foreach (var t in tabs)
            {
                var button = new GameObject(t.Name);
                button.transform.SetParent(transform, false);
                buttons.Add(button);
                button.AddComponent<Text>().text = t.Name;
                button.AddComponent<Button>().onClick.AddListener(() => SelectTab(t.Name));
            }
            TabObjects = tabs;
            if (tabs.Length > 0) SelectTab(tabs[0].Name);
        }

        /// <summary>Shows the tab of that name and hides the others.</summary>
        public void SelectTab(string tabName)
        {
            foreach (var t in TabObjects) t.TabObject.SetActive(t.Name == tabName);
            SelectedTab = TabObjects.FirstOrDefault(t => t.Name == tabName);
            if (SelectedTab != null) OnTabSelect.Invoke(System.Array.IndexOf(TabObjects, SelectedTab));
        }
    }
}
