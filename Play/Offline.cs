// The start: scene Offline's content, and the prefabs the play scenes copy (bullets, coins, fish of bundle
// "mapfish", the money popup), as the Unity project would hold them. Only what the code looks up is here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        /// <summary>The table: the controller with the tap surface, the four border triggers and the four seats.</summary>
        static void Offline()
        {
            var play = Controller<PlayOffline>("Offline");
            OfflineItems(play, Board(play)[3]);
        }

        /// <summary>A table's board, seats 1 to 4 returned: the controller's sound and tap surface, MyPlace, the four
        /// borders and the seats. fields sets what the scene holds between MyPlace and the borders; seated furnishes
        /// each seat as soon as it is made.</summary>
        static GameObject[] Board(BaseGameController play, Action fields = null, Action<GameObject, int> seated = null)
        {
            play.gameObject.AddComponent<AudioSource>();
            play.gameObject.AddComponent<TouchScreenController>();
            Set(play, "MyPlace", new List<GameObject> { null, null, null, null });
            fields?.Invoke();
            Set(play, "borderTop", Border("borderTop", 0, 5.9f, 21.2f, 1));
            Set(play, "borderBottom", Border("borderBottom", 0, -5.9f, 21.2f, 1));
            Set(play, "borderLeft", Border("borderLeft", -10.1f, 0, 1, 11.8f));
            Set(play, "borderRight", Border("borderRight", 10.1f, 0, 1, 11.8f));
            var seats = new GameObject[4];
            for (int i = 1; i <= 4; i++)
            {
                seats[i - 1] = Seat(i);
                seated?.Invoke(seats[i - 1], i);
            }
            return seats;
        }

        static GameObject Border(string name, float x, float y, float width, float height)
        {
            var g = new GameObject(name) { tag = "BOUNDARY" };
            g.transform.position = new Vector3(x, y, 0);
            var c = g.AddComponent<BoxCollider2D>();
            c.size = new Vector2(width, height);
            c.isTrigger = true;
            return g;
        }

        /// <summary>Seats 1 and 2 at the top, 3 and 4 at the bottom; the gun, a child on layer UI (a tap on it is no
        /// shot), has its muzzle "Bullet".</summary>
        static GameObject Seat(int i)
        {
            var seat = new GameObject("Seat" + i) { tag = "GUN_CONTAIN_" + i };
            seat.transform.position = new Vector3(i % 2 == 1 ? -4.8f : 4.8f, i <= 2 ? 4.9f : -4.9f, 0);
            var gun = Child(seat, "Gun");
            gun.layer = LayerMask.NameToLayer("UI");
            gun.AddComponent<SpriteRenderer>();
            gun.AddComponent<BoxCollider2D>();
            var muzzle = Child(gun, "Bullet");
            muzzle.transform.localPosition = new Vector3(0, 0.8f, 0);
            gun.AddComponent<GunController>().Bullet = muzzle;
            seat.AddComponent<PlayerController>().Gun = gun;
            return seat;
        }

        static void PlayPrefabs() => AddPrefabs(Prefab);

        /// <summary>The play scenes' prefab for a Resources path or a bundle asset, or null.</summary>
        static GameObject Prefab(string path)
        {
            if (path.StartsWith("Prefab/Bullet")) return Bullet(path.Substring(7));
            if (path.StartsWith("mapfish/fish")) return Fish(int.Parse(path.Substring(12)));
            switch (path)
            {
                case "Prefab/Coin":
                    var coin = new GameObject("Coin");
                    coin.AddComponent<SpriteRenderer>();
                    coin.AddComponent<CoinController>();
                    return coin;
                case "prefab/money_text":
                    var money = new GameObject("money_text");
                    money.AddComponent<MeshRenderer>();
                    var number = new GameObject("number");
                    number.AddComponent<SpriteRenderer>();
                    var c = money.AddComponent<MoneyController>();
                    Set(c, "numberInstance", number);
                    c.numberSprite = new Sprite[10];
                    return money;
            }
            return null;
        }

        static GameObject Bullet(string name)
        {
            var g = new GameObject(name) { tag = "BULLET" };
            g.AddComponent<SpriteRenderer>();
            g.AddComponent<CircleCollider2D>().radius = 0.2f;
            g.GetComponent<CircleCollider2D>().isTrigger = true;
            Set(g.AddComponent<BulletController>(), "MyTransform", g.transform);
            return g;
        }

        /// <summary>A fish of a type: on layer Fish, tagged FISH_0, its size by type (100 and up big, 140 and up a boss).</summary>
        static GameObject Fish(int type)
        {
            if (!LayerMask.Names.Contains("Fish")) LayerMask.Names.Add("Fish");
            var g = new GameObject("fish" + type) { tag = "FISH_0", layer = LayerMask.NameToLayer("Fish") };
            g.AddComponent<SpriteRenderer>();
            var body = g.AddComponent<CircleCollider2D>();
            body.radius = type >= 140 ? 1.5f : type >= 100 ? 1f : 0.5f;
            body.isTrigger = true;
            if (type >= 140) g.AddComponent<AudioSource>();
            var fish = g.AddComponent<FishController>();
            fish.netsFish = Effect("netsFish");
            fish.fishCatched = Effect("fishCatched");
            return g;
        }

        /// <summary>A hit or catch effect: it swells, shrinks and removes itself.</summary>
        static GameObject Effect(string name)
        {
            var g = new GameObject(name);
            g.AddComponent<ExplodeController>();
            return g;
        }
    }
}
