// The start: scene GamePlay's content (an online table), as the Unity scene would hold it. Only what the code looks
// up is here; the dialogs, the notice and the popups it copies are blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static void GamePlay() => Table<GameLayerController>("GamePlay");

        /// <summary>A table (online or arena): the controller with the tap surface, the borders, the four seats with
        /// their gun pickers, and the chat dialog with its input, emoticons and ready-made lines.</summary>
        static T Table<T>(string name) where T : BaseGameController
        {
            var play = Controller<T>(name);
            var icons = new List<GameObject>();
            Board(play, () => Set(play, "fishMap", Empty(new GameObject("fishMap").AddComponent<RandomFishMap>())), (seat, i) =>
            {
                icons.AddRange(GunPicker(seat, i));
                seat.GetComponent<PlayerController>().Profile = Empty(new GameObject("Profile"));
            });
            Set(play, "btnChangeGun", icons.ToArray());
            var chat = Child(play.gameObject, "DialogChat");
            chat.AddComponent<DialogManager>();
            chat.AddComponent<Animator>();
            chat.AddComponent<ChatController>();
            Child(chat, "txtChat").AddComponent<InputField>();
            for (int i = 1; i <= 4; i++)
                Child(chat, "emotion" + i).AddComponent<Button>().onClick.AddPersistentListener(play, "playerChat");
            foreach (var line in new[] { "Xin chào", "Bắn hay quá" })
            {
                var button = Child(chat, line);
                var text = Child(button, "Text").AddComponent<Text>();
                text.text = line;
                button.AddComponent<Button>().onClick.AddPersistentListener(play, "ChatMsgAction", text);
            }
            chat.SetActive(false);
            Set(play, "DialogChat", chat);
            return play;
        }

        /// <summary>A field the scene leaves empty, for the code to fill at run time (the map, a seat's profile
        /// popup): a destroyed object, which is null to the code as in Unity.</summary>
        static T Empty<T>(T obj) where T : Object
        {
            Object.DestroyImmediate(obj is Component c ? c.gameObject : obj);
            return obj;
        }

        /// <summary>A seat's gun picker: one icon a gun, fanned out over the table (below the top seats, above the
        /// bottom ones), in front of the fish, on layer UI.</summary>
        static List<GameObject> GunPicker(GameObject seat, int pos)
        {
            var picker = Child(seat, "ChangeGun");
            picker.transform.localPosition = new Vector3(0, 0, -1);
            var icons = new List<GameObject>();
            for (int gun = 1; gun <= 6; gun++)
            {
                var icon = Child(picker, "gun" + gun);
                icon.layer = LayerMask.NameToLayer("UI");
                icon.AddComponent<SpriteRenderer>();
                icon.AddComponent<BoxCollider2D>();
                var c = icon.AddComponent<ChangeGunController>();
                c.directon = gun;
                c.pos = pos;
                icons.Add(icon);
            }
            var change = picker.AddComponent<ChangeGun>();
            change.Angle = pos <= 2 ? new Vector2(180, 360) : new Vector2(0, 180);
            seat.GetComponent<PlayerController>().Gun.GetComponent<GunController>().ChangeGun = change;
            return icons;
        }
    }
}
