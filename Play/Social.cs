// The start: the scenes of friends, messages, top users and the profile, reached from Home by name.
using System.Linq;
using UIWidgets;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static void Social()
        {
            Engine.Scenes["FriendsScene"] = Friends;
            Engine.Scenes["InboxScene"] = () => Controller<InboxController>("Inbox");
            Engine.Scenes["TopUserScene"] = TopUser;
            Engine.Scenes["MyProfileScene"] = MyProfile;
            // the friend list pulled up past its end by how far the drag went up the screen, then let go
            DragEnds["tab1"] = g =>
            {
                // The further up the screen the drag ends, the lower the position goes, below the
                // end at 0. For example, y 0 gives 0.5, y 2.7 gives 0, and y 5.4 gives -0.5.
                g.GetComponent<ScrollRect>().verticalNormalizedPosition = 0.5f - g.transform.position.y / 5.4f;
                // The list goes back to the origin, so the next drag is measured from there.
                g.transform.position = Vector3.zero;
            };
        }

        static void Friends()
        {
            var c = Controller<FriendsController>("Friends");
            // Page i+1 belongs to the i-th name, so the panels array and these names must stay in
            // the same order.
            var panels = TabPages(c.gameObject, "tab", c.OnTabSelect, "Ban Be", "Dang Online", "Them Ban", "Ket Ban");
            Set(c, "listTabUI", panels);
            Set(c, "listFriendUI", Child(panels[0], "listFriend"));
            Set(c, "listFriendOnlineUI", Child(panels[1], "listOnline"));
            Set(c, "listFriendRequestUI", Child(panels[3], "listRequest"));
            Child(panels[2], "searchField").AddComponent<InputField>();
            var scroll = panels[0].AddComponent<ScrollRect>();
            // The handler is given the ScrollRect itself, not the new position.
            scroll.onValueChanged.AddListener(_ => c.OnScrollRectChange(scroll));
            var popup = Child(c.gameObject, "popupSearch");
            Set(c, "listSearchFriendUI", Child(popup, "listSearch"));
            popup.SetActive(false);
            Set(c, "popupSearchFriend", popup);
        }

        static void TopUser()
        {
            var c = Controller<TopUserController>("TopUser");
            var tabs = Child(c.gameObject, "Tabs").AddComponent<Tabs>();
            c._Tabs = tabs.gameObject;
            tabs.TabObjects = new[] { "Đại Gia", "Cao Thủ", "Diệt Boss", "Đấu Trường" }.Select((name, i) =>
            {
                // These pages are numbered from 0, unlike TabPages, which numbers from 1. listTab
                // gets them in the same order as the tabs.
                var page = Child(c.gameObject, "page" + i);
                page.AddComponent<TabCustom>().list = Child(page, "list");
                c.listTab.Add(page);
                return new Tab { Name = name, TabObject = page };
            }).ToArray();
            // The selected tab is ignored, and changeTab is called for every selection.
            tabs.OnTabSelect.AddListener(_ => c.changeTab());
        }

        static void MyProfile()
        {
            var c = Controller<MyProfileController>("MyProfile");
            var pages = TabPages(c.gameObject, "_Tab", c.changeTab, MyProfileController.TAP1, MyProfileController.TAP2, MyProfileController.TAP3, MyProfileController.TAP4);
            (c._Tab1, c._Tab2, c._Tab3, c._Tab4) = (pages[0], pages[1], pages[2], pages[3]);
            var diamon = Child(pages[3], "diamon").AddComponent<InputField>();
            diamon.onValueChanged.AddListener(_ => c.DiamonTextChange());
            Set(c, "diamon", diamon);
            Set(c, "lblXu", Child(pages[3], "lblXu").AddComponent<Text>());
            c.popupChangePass = Child(c.gameObject, "popupChangePass");
            c.popupChangePass.AddComponent<ChangePassComponent>();
            // The popup starts hidden and only the change-password button shows it.
            c.popupChangePass.SetActive(false);
            c.btnChangePass = Child(c.gameObject, "btnChangePass");
            c.btnChangePass.AddComponent<Button>().onClick.AddListener(() => c.popupChangePass.SetActive(true));
        }

        /// <summary>Toggles of one group, named as the code matches them, each showing its page (page1, page2...; the first on).</summary>
        static GameObject[] TabPages(GameObject root, string page, System.Action<Toggle> onSelect, params string[] names)
        {
            var group = root.AddComponent<ToggleGroup>();
            return names.Select((name, i) =>
            {
                var t = Child(root, name).AddComponent<Toggle>();
                t.group = group;
                t.isOn = i == 0;
                // Fires on every change, so onSelect runs for the toggle turning off as well as
                // the one turning on.
                t.onValueChanged.AddListener(_ => onSelect(t));
                // Pages are numbered from 1, as in _Tab1.._Tab4.
                var p = Child(root, page + (i + 1));
                p.SetActive(i == 0);
                return p;
            }).ToArray();
        }
    }
}
