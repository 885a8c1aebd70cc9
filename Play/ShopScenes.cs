// The start: the shop's content, as the Unity prefabs and scene would hold it: the money popup (its tab pages, the
// card inputs showing their text in the labels the code reads, the trade box), the card-pack row and the cash-out
// scene (tab buttons, pages, the reward cell, the lucky-card and captcha boxes).
using AssemblyCSharp;
using UIWidgets;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static void Shop()
        {
            // Scene builders are looked up by scene name. The prefab loader below gives null for
            // any path it does not list.
            Engine.Scenes["CashOutScene"] = CashOut;
            AddPrefabs(path =>
            {
                switch (path)
                {
                    case "Prefab/PopupMoney": return PopupMoney();
                    case "UI/CardExcharge":
                        var row = new GameObject("CardExcharge");
                        Label(row, "Text", "");
                        return row;
                }
                return null;
            });
        }

        static GameObject PopupMoney()
        {
            var root = Popup<MoneyLayerController>("PopupMoney");
            var dialog = root.GetComponent<CanvasManager>().Dialog;
            var shop = dialog.GetComponent<MoneyLayerController>();
            dialog.AddComponent<PurchaserIAP>();
            shop.TABHeader = Child(dialog, "TABHeader");
            shop.TABHeader.AddComponent<Tabs>();
            shop.SMSTab = Child(dialog, "SMSTab");
            shop.SMSList = Child(shop.SMSTab, "SMSList");
            shop.IAPTab = Child(dialog, "IAPTab");
            shop.IAPList = Child(shop.IAPTab, "IAPList");
            shop.CARDTab = Child(dialog, "CARDTab");
            shop.CARDList = Child(shop.CARDTab, "CARDList");
            shop.InputCard = Input(shop.CARDTab, "InputCard", "txtCardCode");
            // The label inside the input shows the typed text, and that label is what the
            // controller reads.
            shop.txtCardCode = shop.InputCard.textComponent;
            shop.InputSerial = Input(shop.CARDTab, "InputSerial", "txtCardSerial");
            shop.txtCardSerial = shop.InputSerial.textComponent;
            var diamon = Child(dialog, "diamon").AddComponent<InputField>();
            // A persistent listener, wired by method name as the inspector would. The name must
            // match a method on MoneyLayerController.
            diamon.onValueChanged.AddPersistentListener(shop, "DiamonTextChange");
            Set(shop, "diamon", diamon);
            return root;
        }

        static InputField Input(GameObject parent, string name, string label)
        {
            var field = Child(parent, name).AddComponent<InputField>();
            field.textComponent = Child(field.gameObject, label).AddComponent<Text>();
            return field;
        }

        static void CashOut()
        {
            var cashOut = Controller<CashOutController>("CashOut");
            foreach (var (button, page, list) in new[] { ("The Cao", "TabCardUI", "ListCardUI"), ("Vat Pham", "TabItemUI", "ListItemUI"), ("Vat Pham Hot", "TabItemHotUI", "ListItemHotUI") })
            {
                var tab = Label(cashOut.gameObject, button, button);
                tab.AddComponent<Button>().onClick.AddListener(() => cashOut.SelectTap(0));
                var content = Child(cashOut.gameObject, page);
                Set(cashOut, page, content);
                Set(cashOut, list, Child(content, list));
                // Only the card page starts active.
                content.SetActive(page == "TabCardUI");
            }
            Set(cashOut, "CashOutCell", Engine.BuildAsset(() =>
            {
                var cell = new GameObject("CashOutCell");
                cell.AddComponent<Button>();
                cell.AddComponent<CashOutCompoment>();
                return cell;
            }));
            Child(cashOut.gameObject, "LuckyCard").AddComponent<LuckyCardController>();
            Set(cashOut, "CapCha", Child(cashOut.gameObject, "CapCha").AddComponent<CapChaController>());
        }
    }
}
