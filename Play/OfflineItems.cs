// The start: scene Offline's seat controls (the gun's - and + buttons, its picker), the items (lightning, the bomb and
// the bait one drags out), the item shop, the free-coin counter and the radial menu, as the Unity scene would hold
// them. Taps on the controls' layer "UI" are theirs, not shots. Only what the code looks up is here.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static void OfflineItems(PlayOffline play, GameObject seat)
        {
            var gun = seat.GetComponent<PlayerController>().Gun;
            play.btnChangeGun = new[] { GunButton(seat, "btnGunDown", -1), GunButton(seat, "btnGunUp", 1) };
            var picker = Child(seat, "ChangeGun").AddComponent<ChangeGun>();
            picker.Angle = new Vector2(0, 180);
            for (int i = 1; i <= 6; i++) Tappable(picker.gameObject, "gunIcon" + i, 0, 0).AddComponent<ItemGunController>();
            gun.GetComponent<GunController>().ChangeGun = picker;

            var light = Item(play, "ItemLight", 1.2f);
            light.AddComponent<LightningItemComponent>();
            light.AddComponent<Button>().onClick.AddPersistentListener(play, "LightningAction");
            var bombs = Item(play, "ItemBomd", 0);
            bombs.AddComponent<BomdItemComponent>();
            var bomb = Child(bombs, "Bomb").AddComponent<Bomb>();
            bomb.playOffline = play;
            bomb.radius = 2;
            Set(bomb, "BomdExplore", Engine.BuildAsset(() => Effect("BomdExplore")));
            DragEnds["Bomb"] = g => g.GetComponent<Bomb>().Boom();
            var food = Item(play, "ItemFood", -1.2f);
            Child(food, "Bait");
            Set(food.AddComponent<FoodItemComponent>(), "food", Engine.BuildAsset(() =>
            {
                var bait = new GameObject("food");
                var reach = bait.AddComponent<CircleCollider2D>();
                reach.radius = 2;
                reach.isTrigger = true;
                bait.AddComponent<Food>();
                return bait;
            }));
            DragEnds["Bait"] = g => g.transform.parent.GetComponent<FoodItemComponent>().OnFoodPlace(g);

            ItemShop(play);
            var gift = Item(play, "giftShop", 4.4f);
            var counter = gift.AddComponent<FreeCointOfflineController>();
            Set(counter, "lblTime", Label(gift, "lblTime", "").GetComponent<Text>());
            Set(counter, "playOffline", play);
            gift.AddComponent<Button>().onClick.AddPersistentListener(counter, "GetFreeCoin");

            var menu = Tappable(play.gameObject, "Menu", 9, 0).AddComponent<MenuPlayController>();
            menu.listMenu = new[] { ("btnShop", "ShopAction"), ("btnMoney", "MoneyAction"), ("btnExit", "Exit") }.Select(b =>
            {
                var item = Tappable(menu.gameObject, b.Item1, 0, 0);
                item.AddComponent<Button>().onClick.AddPersistentListener(play, b.Item2);
                item.SetActive(false);
                return item;
            }).ToArray();
        }

        static GameObject GunButton(GameObject seat, string name, int step)
        {
            var button = Tappable(seat, name, 1.2f * step, -0.1f).AddComponent<ChangeGunOffline>();
            button.pos = 4;
            button.directon = step;
            return button.gameObject;
        }

        /// <summary>An object on layer UI with a collider, at a place under its parent.</summary>
        static GameObject Tappable(GameObject parent, string name, float x, float y)
        {
            var g = Child(parent, name);
            g.layer = LayerMask.NameToLayer("UI");
            g.transform.localPosition = new Vector3(x, y, 0);
            g.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            return g;
        }

        /// <summary>An item of the bar down the left edge, set on the controller's field of its name.</summary>
        static GameObject Item(PlayOffline play, string name, float y)
        {
            var item = Child(play.gameObject, name);
            item.transform.position = new Vector3(-9, y, 0);
            Set(play, name, item);
            return item;
        }

        /// <summary>The item shop, hidden until ShopAction: a tab toggle an item, its labels and the buy button.</summary>
        static void ItemShop(PlayOffline play)
        {
            var root = Child(play.gameObject, "popupShop");
            var dialog = Child(root, "Dialog");
            dialog.AddComponent<DialogManager>();
            root.AddComponent<CanvasManager>().Dialog = dialog;
            var shop = root.AddComponent<ShopOfflineController>();
            var tabs = dialog.AddComponent<ToggleGroup>();
            foreach (var name in new[] { "Bomd", "MoiCau", "Lightning" })
            {
                var tab = Child(dialog, name).AddComponent<Toggle>();
                tab.group = tabs;
                tab.isOn = name == "Bomd";
                tab.onValueChanged.AddPersistentListener(shop, "SelectTabAction", tab);
            }
            foreach (var name in new[] { "lblDetail", "lblNumb", "lblPrice", "lblPlayerGold", "lblPlayerDiamon" })
                Set(shop, name, Label(dialog, name, "").GetComponent<Text>());
            Child(dialog, "btnBuy").AddComponent<Button>().onClick.AddPersistentListener(shop, "BuyItemAction");
            root.SetActive(false);
            Set(play, "popupShop", root);
        }
    }
}
