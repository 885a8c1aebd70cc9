// The start: the tool scenes, reached from Home by name: CreateMap (two fish placed by hand, saved as a map),
// TestMap (a saved map replayed), FishSchool (a boids school) and FollowPath (an object on line 1), with the
// line prefab "prefab/Line1". Only what the code looks up is here.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static void MapTools()
        {
            Engine.Scenes["CreateMap"] = () =>
            {
                MapName(new GameObject("CreateMap").AddComponent<CreateMap>());
                PlacedFish(1, -4, 2, 60, 0, 0, 0);
                PlacedFish(2, 4, -2, 20, 2, 2, 1.5f);
            };
            Engine.Scenes["TestMap"] = () => MapName(new GameObject("TestMap").AddComponent<TestMapController>());
            Engine.Scenes["FishSchool"] = () =>
            {
                var school = new GameObject("School").AddComponent<Fish>();
                school.Fishs = Enumerable.Range(0, 15).Select(i => Drawn(school.gameObject, "boid" + i)).ToList();
            };
            // an object on line 1, as the code that gives a FollowPath its line does
            Engine.Scenes["FollowPath"] = () => Drawn(null, "mover").AddComponent<FollowPath>().setLinePath(1);
            AddPrefabs(path => path == "prefab/Line1" ? Line(new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 0, 0)) : null);
        }

        /// <summary>The map name's input field, tagged MAP, beside the tool.</summary>
        static void MapName(Component tool)
        {
            Child(tool.gameObject, "MapName").AddComponent<InputField>().gameObject.tag = "MAP";
        }

        /// <summary>A copy of bundle mapfish's fish of that type, placed with its inspector values.</summary>
        static void PlacedFish(int type, float x, float y, int direction, float timeStart, int loop, float delayLoop)
        {
            var g = (GameObject)Object.Instantiate(Engine.LoadPrefab("mapfish/fish" + type));
            g.name = "fish" + type;
            g.transform.position = new Vector3(x, y, 0);
            var fish = g.GetComponent<FishController>();
            (fish.fishType, fish.direction, fish.timeStart, fish.loop, fish.delayLoop) = (type, direction, timeStart, loop, delayLoop);
        }

        /// <summary>A sprite, with a trigger so that `show` gives where it is.</summary>
        static GameObject Drawn(GameObject parent, string name)
        {
            var g = parent == null ? new GameObject(name) : Child(parent, name);
            g.AddComponent<SpriteRenderer>();
            g.AddComponent<CircleCollider2D>().isTrigger = true;
            return g;
        }

        static GameObject Line(params Vector3[] points)
        {
            var g = new GameObject("Line1");
            g.AddComponent<Bezier>().bezierPoint = points.ToList();
            return g;
        }
    }
}
