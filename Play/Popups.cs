// The start: the Home popups' content as their prefabs and the Home scene would hold it (free gold, missions, partner
// account, gem transfer). Only what the code looks up is here; every other serialized field gets a blank placeholder.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static void HomePrefabs()
        {
            AddPrefabs(path =>
            {
                switch (path)
                {
                    case "Prefab/PopupFreeGold": return FreeGold();
                    case "UI/PopupSyncIxvetro": return Popup<Vip68Component>("PopupSyncIxvetro");
                    case "UI/PopupLoginSolrenex": return Popup<LoginVip68Controller>("PopupLoginSolrenex");
                    case "UI/PopupRegisterSolrenex": return Popup<LoginVip68Controller>("PopupRegisterSolrenex");
                    case "UI/Popupbai68": return ChuyenGem();
                }
                return null;
            });
        }

        /// <summary>Home's missions popup, hidden until MissionAction shows it.</summary>
        static void Missions(HomeController home)
        {
            var popup = Popup<MissionController>("PopupMission");
            popup.transform.SetParent(home.transform, false);
            popup.SetActive(false);
            Set(home, "PopupMission", popup);
        }

        /// <summary>A popup root (CanvasManager) whose Dialog carries the DialogManager and T.</summary>
        static GameObject Popup<T>(string name) where T : Component
        {
            var root = Popup(name);
            root.GetComponent<CanvasManager>().Dialog.AddComponent<T>();
            return root;
        }

        /// <summary>A popup root (CanvasManager) whose Dialog carries the DialogManager.</summary>
        static GameObject Popup(string name)
        {
            var root = new GameObject(name);
            var dialog = Child(root, "Dialog");
            dialog.AddComponent<DialogManager>();
            root.AddComponent<CanvasManager>().Dialog = dialog;
            return root;
        }

        /// <summary>The gem transfer popup: ChuyenGemComponent on its root, and its dialog with the three labels it fills.</summary>
        static GameObject ChuyenGem()
        {
            var root = Popup("Popupbai68");
            var gem = root.AddComponent<ChuyenGemComponent>();
            foreach (var label in new[] { "txtUserName", "txtMoney", "txtJoinDay" })
                Set(gem, label, Label(root.GetComponent<CanvasManager>().Dialog, label, "").GetComponent<Text>());
            return root;
        }

        /// <summary>Free gold: its controller, the cell each reward gets and the coins a claim sends flying.</summary>
        static GameObject FreeGold()
        {
            var root = new GameObject("PopupFreeGold");
            root.AddComponent<CanvasManager>();
            var gold = root.AddComponent(typeof(HomeController).Assembly.GetType("FreeGoldController"));
            Set(gold, "FreeCellInstance", Engine.BuildAsset(FreeCell));
            var coins = Child(root, "_CoinGroup");
            coins.AddComponent<CoinAnim>();
            for (int i = 0; i < 5; i++) Child(coins, "coin" + i).AddComponent<AudioSource>();
            Set(gold, "_CoinGroup", coins);
            return root;
        }

        /// <summary>A reward's cell: Done shows it can be claimed, Status (hidden at first) that it was.</summary>
        static GameObject FreeCell()
        {
            var cell = new GameObject("FreeCell");
            var controller = cell.AddComponent<FreeCellController>();
            Set(controller, "Done", Label(cell, "Done", "Nhận"));
            var status = Label(cell, "Status", "Đã nhận");
            status.SetActive(false);
            Set(controller, "Status", status);
            cell.AddComponent<Button>().onClick.AddPersistentListener(controller, "onclick");
            return cell;
        }

        static GameObject Label(GameObject parent, string name, string text)
        {
            var g = Child(parent, name);
            g.AddComponent<Text>().text = text;
            return g;
        }
    }
}
