using Xunit;

namespace Tests
{
    public class StatusTests : SceneTest
    {
        [Fact]
        public void StateUpdates_ReachEveryListenerAsJson()
        {
            this.Scene.Simulation.SafeUpdateValve(true);
            this.Status.UpdateMotorInstruction(new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, int>>());
            Assert.Equal("[{\"valveID\":1,\"state\":1}]", this.Updates.ToArray()[^1]);
            Assert.Equal(4, this.Updates.Count);
        }

        [Fact]
        public void Logging_WritesLevelAndMessageToTheConsole()
        {
            SingletonBase<Logger>.Instance.CombinedLog("arm ready", LogLevel.Warn);
            Assert.Contains("[Warn] arm ready", this.Logged());
        }
    }
}
