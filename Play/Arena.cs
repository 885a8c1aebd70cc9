// The start: the arena's scenes as the Unity scenes would hold them: ArenaRoomScene (the room list by tab) and
// ArenaGamePlayScene (a table with the ranking, the countdown and the results). Only what the code looks up is here.
using System;
using System.Collections.Generic;
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static void Arena()
        {
            Engine.Scenes["ArenaRoomScene"] = ArenaRoom;
            Engine.Scenes["ArenaGamePlayScene"] = ArenaGamePlay;
        }

        /// <summary>The room list: the player's panel, a page a tab holding its list, and the room cell prefab.</summary>
        static void ArenaRoom()
        {
            var rooms = Controller<ArenaListRoomController>("ArenaRoomScene");
            PlayerPanel(rooms.gameObject);
            foreach (var tab in new[] { "TaDien", "DiaChu", "Vip" })
            {
                var page = Child(rooms.gameObject, "Tab" + tab);
                Set(rooms, "Tab" + tab, page);
                Set(rooms, "list" + tab + "UI", Child(page, "list" + tab + "UI"));
            }
            rooms.RoomCell = Engine.BuildAsset(() =>
            {
                var cell = new GameObject("RoomCell");
                cell.AddComponent<RoomCellController>();
                cell.AddComponent<Button>();
                return cell;
            });
        }

        /// <summary>The "Player"-tagged panel with the player's name, money, diamonds and avatar.</summary>
        static GameObject PlayerPanel(GameObject parent)
        {
            var player = Child(parent, "Player");
            player.tag = "Player";
            player.AddComponent<HomePlayerController>();
            player.AddComponent<ListViewImagesComponent>();
            return player;
        }

        /// <summary>An arena table: the online table's content, the ranking's four rows and, hidden at first, the
        /// results with four rows and the countdown popup.</summary>
        static void ArenaGamePlay()
        {
            var play = Table<ArenaGamePlayController>("ArenaGamePlayScene");
            var ranking = Child(play.gameObject, "ListPointUI");
            Set(ranking.AddComponent<ArenaTablePointManager>(), "PlayerPoints", Rows(ranking, "row", row =>
            {
                row.AddComponent<Image>();
                row.AddComponent<PlayerPointController>();
            }));
            ranking.SetActive(false);
            Set(play, "ListPointUI", ranking);
            var results = Hidden<ArenaMatchDetailController>(play, "MatchDetailUI");
            Set(results, "_ListPlayer", Rows(results.gameObject, "player", row => row.AddComponent<MatchEndDetailPlayer>()));
            Hidden<PopupStartArenaController>(play, "PopupMatchStart");
        }

        static List<GameObject> Rows(GameObject parent, string name, Action<GameObject> make)
        {
            var rows = new List<GameObject>();
            for (int i = 1; i <= 4; i++)
            {
                rows.Add(Child(parent, name + i));
                make(rows[i - 1]);
            }
            return rows;
        }

        /// <summary>A dialog of the controller's, hidden until the code shows it; its message is its countdown.</summary>
        static T Hidden<T>(Component controller, string name) where T : Component
        {
            var dialog = Child(controller.gameObject, name);
            var counter = Label(dialog, "CounterTime", "").GetComponent<Text>();
            dialog.AddComponent<DialogManager>().contentText = counter;
            var c = dialog.AddComponent<T>();
            Set(c, "CounterTime", counter);
            dialog.SetActive(false);
            Set(controller, name, dialog);
            return c;
        }
    }
}
