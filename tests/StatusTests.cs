/*
 * Checks that RoboStatus passes state changes to listeners as JSON and that Logger writes the
 * level and message to the console.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class StatusTests : SceneTest
    {
        [Fact]
        public void StateUpdates_ReachEveryListenerAsJson()
        {
            this.Scene.Simulation.SafeUpdateValve(true);
            int count = this.Updates.Count;
            // An empty motor list sends no update, so the count stays the same and the valve
            // update remains last.
            this.Status.UpdateMotorInstruction(new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, int>>());
            Assert.Equal(count, this.Updates.Count);
            Assert.Equal("[{\"valveID\":1,\"state\":1}]", this.Updates.Last());
        }

        [Fact]
        public void Logging_WritesLevelAndMessageToTheConsole()
        {
            SingletonBase<Logger>.Instance.CombinedLog("arm ready", LogLevel.Warn);
            Assert.Contains("[Warn] arm ready", this.Logged());
        }
    }
}
