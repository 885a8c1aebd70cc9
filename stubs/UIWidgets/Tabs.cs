// Stand-in for the UIWidgets asset's Tabs: a set of named tabs, one shown at a time.
using System.Linq;
using UnityEngine;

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

        /// <summary>Takes these tabs and shows the first.</summary>
        public void setTabHeader(Tab[] tabs)
        {
            foreach (var t in TabObjects.Where(t => !tabs.Contains(t))) t.TabObject.SetActive(false);
            TabObjects = tabs;
            if (tabs.Length > 0) SelectTab(tabs[0].Name);
        }

        /// <summary>Shows the tab of that name and hides the others.</summary>
        public void SelectTab(string tabName)
        {
            foreach (var t in TabObjects) t.TabObject.SetActive(t.Name == tabName);
            SelectedTab = TabObjects.FirstOrDefault(t => t.Name == tabName);
        }
    }
}
