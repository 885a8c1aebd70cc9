/*
 * Runs the game from start-up through PlayRun command scripts and checks that the Splash scene
 * hands over to Login. One run uses a server and checks the config request; the other runs without
 * one and checks that the offline branch still ends at Login with no error or dialog output.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashFetchesConfigAndReachesLogin()
        {
            using var run = new PlayRun();
            var lines = run.Run("wait 0.5", "show Splash", "wait 4", "scene");
            Assert.Equal("scene: Splash", lines[0]);
            Assert.Contains(lines, l => l.StartsWith("Splash/textLoading = Loading."));
            // The bar must have moved off its starting 0/100, so loading progress was reported
            // while the config was fetched.
            Assert.Contains(lines, l => l.StartsWith("Splash/bar = ") && l != "Splash/bar = 0/100");
            Assert.Contains(run.Requests, r => r.StartsWith("request 98"));
            Assert.Contains("scene: Login", lines);
            // The output line right after the scene change must read Login.
            Assert.Equal("Login", lines[lines.IndexOf("scene: Login") + 1]);
        }

        [Fact]
        public void WithoutServerTheOfflineBranchStillReachesLogin()
        {
            using var run = new PlayRun(withServer: false);
            var lines = run.Run("wait 3", "show", "scene");
            Assert.Contains("scene: Login", lines);
            Assert.Equal("Login", lines[lines.IndexOf("scene: Login") + 1]);
            // The offline branch must log no line that starts with error or dialog on its way to
            // Login.
            Assert.DoesNotContain(lines, l => l.StartsWith("error") || l.StartsWith("dialog"));
        }
    }
}
