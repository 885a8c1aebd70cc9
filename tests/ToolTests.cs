/*
 * Tests the map tools, fish school, path following and spin-history row by scripting PlayRun or by
 * calling components directly. Open builds the shared script prefix that reaches a scene from
 * Login. Positions turns the logged lines for named objects into (x, y) pairs, so one test can
 * compare placements before and after a later show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ToolTests
    {
        /// <summary>
        /// The fixed prefix runs the FriendTests.Login commands, reaches Home, calls
        /// HomeController.goToScecen with the scene name, waits for that scene and pauses half a
        /// second before the test's own commands.
        /// </summary>
        static string[] Open(string scene, params string[] commands) =>
            new[] { "?scene: Login", FriendTests.Login, "?scene: Home", "call HomeController.goToScecen " + scene, "?scene: " + scene, "wait 0.5" }.Concat(commands).ToArray();

        /// <summary>
        /// Matching is by name prefix, so "fish" also counts fish1(Clone) and fish2(Clone) lines;
        /// each kept line is parsed by OfflineTests.At.
        /// </summary>
        static List<(float x, float y)> Positions(IEnumerable<string> lines, string name) =>
            lines.Where(l => l.StartsWith(name) && l.Contains(" = at (")).Select(OfflineTests.At).ToList();

        [Fact]
        public void TwoPlacedFishAreSavedAsAMapAndReplayedAtTheirTimesButNotUnderNoName()
        {
            // A random eight-character name keeps the saved map file unique, and the finally block
            // deletes it.
            var name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Map");
            using var run = new PlayRun();
            try
            {
                // The first saveMap runs before any name is typed, and the following assert
                // requires that no plain map.txt is written.
                run.Run(Open("CreateMap", "call CreateMap.saveMap", "type MapName " + name, "call CreateMap.saveMap"));
                Assert.False(File.Exists(Path.Combine(folder, "map.txt")));
                var lines = run.Run(Open("TestMap", "type MapName " + name, "call TestMapController.loadMap", "wait 1", "show", "wait 3.5", "show"));
                // The last MapName line comes from the second show, so it splits the output into
                // what the first and second shows saw.
                var later = lines.FindLastIndex(l => l.StartsWith("TestMap/MapName"));
                // fish 1 at once, fish 2 at 2 s and its loop again 1.5 s later
                float At(int fish) => float.Parse(lines.First(l => l.EndsWith($"(Fish: {fish})")).Split(':')[2].Split('s')[0], CultureInfo.InvariantCulture);
                Assert.InRange(At(1), 0, 0.2f);
                Assert.InRange(At(2), 2, 2.3f);
                Assert.InRange(At(3), 3.5f, 3.8f);
                // After one second only the first fish has been placed.
                Assert.Single(Positions(lines.Take(later), "fish"));
                // Every fish1 clone in both shows sits at y 2.
                Assert.All(Positions(lines.Skip(later), "fish1(Clone)").Concat(Positions(lines.Take(later), "fish1(Clone)")), p => Assert.Equal(2, p.y));
                // The second show holds exactly two fish2 clones, the first spawn and its loop,
                // both at y -2.
                Assert.Equal(new[] { -2f, -2f }, Positions(lines.Skip(later), "fish2(Clone)").Select(p => p.y));
            }
            finally { File.Delete(Path.Combine(folder, "map" + name + ".txt")); }
        }

        [Fact]
        public void AFishSchoolMovesEverySpriteAndStaysInItsSquare()
        {
            using var run = new PlayRun();
            var lines = run.Run(Open("FishSchool", "show School", "wait 0.5", "show School"));
            var all = Positions(lines, "School/boid");
            // Two shows of 15 boids each, all inside the 320 by 320 square.
            Assert.Equal(30, all.Count);
            Assert.All(all, p => { Assert.InRange(p.x, 0, 320); Assert.InRange(p.y, 0, 320); });
            // Boid i in the first show and boid i in the second, at index i + 15, must differ, so
            // every sprite moved in half a second.
            Assert.All(Enumerable.Range(0, 15), i => Assert.NotEqual(all[i], all[i + 15]));
        }

        [Fact]
        public void FollowPathGoesThroughTheLinesMiddlePointToItsEnd()
        {
            using var run = new PlayRun();
            // sampled every 0.2 s, so a slow frame cannot step over the middle
            var samples = Enumerable.Repeat(new[] { "show mover", "wait 0.2" }, 12).SelectMany(c => c);
            var path = Positions(run.Run(Open("FollowPath", samples.Concat(new[] { "wait 2", "show mover" }).ToArray())), "mover");
            Assert.Contains(path, p => p.y > 0.6f && p.y <= 1);
            // The last sample must be exactly the end point (2, 0).
            Assert.Equal((2f, 0f), path[^1]);
        }

        [Fact]
        public void AFollowerOnLerpClosesOnItsLineFromWhereItStartsAndAPathOfNoPointsYieldsNone()
        {
            var line = new GameObject("line").AddComponent<Bezier>();
            line.bezierPoint = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 1, 0) };
            var mover = new GameObject("mover").AddComponent<FollowPath>();
            (mover.type, mover.curvePath, mover.transform.position) = (FollowPath.FollowType.lerp, line, new Vector3(2, 0, 0));
            mover.Start();
            // After 300 direct fixed updates, the mover must be near (3, 1): the line's last point
            // (1, 1) shifted by the start (2, 0).
            for (int i = 0; i < 300; i++) mover.FixedUpdate();
            Assert.InRange(mover.transform.position.x, 2.9f, 3f);
            Assert.InRange(mover.transform.position.y, 0.9f, 1f);
            var path = new GameObject("path").AddComponent<PathDefition>();
            path.Points = new Transform[0];
            // With no points, the enumerator has nothing to yield on its first MoveNext.
            Assert.False(path.GetPathsEnumerator().MoveNext());
        }

        [Fact]
        public void ASpinHistoryRowShowsTheDayTheTimeOnTheDaysClockTheUserAndThePrize()
        {
            // The invariant culture keeps the date and time texts independent of the machine's
            // settings.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var row = new GameObject("row").AddComponent<ItemSpinHistoryController>();
            Text Label(string name) => new GameObject(name).AddComponent<Text>();
            (row.Day, row.Time, row.UserName, row.Money) = (Label("Day"), Label("Time"), Label("UserName"), Label("Money"));
            // The date splits into a day shown as 05/03/2024 and a time shown as 13:05:09, and the
            // prize name goes into the Money label.
            row.UpdateData(new ItemSpinHistoryModel { date = "2024-03-05 13:05:09", userName = "an", name = "iPhone 15" });
            Assert.Equal(new[] { "05/03/2024", "13:05:09", "an", "iPhone 15" }, new[] { row.Day.text, row.Time.text, row.UserName.text, row.Money.text });
        }
    }
}
