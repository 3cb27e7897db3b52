/*
 * Drives the panel by typing text commands into the scene, advancing fixed 20 ms frames, and then
 * checking three things: axis positions, whether the controls are enabled, and the JSON state
 * updates that the base class records. Type sends the commands, ControlsOn reads whether the panel
 * is enabled, and Position reads the three axes. MoveAway gives the homing and parking tests a
 * known start away from the switches. A sequence counts as finished once ControlsOn turns true
 * again.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The panel, driven through the start program's scene with fixed 20 ms frames.
    /// </summary>
    public class PanelTests : SceneTest
    {
        /// <summary>
        /// Fails the test at the first command whose reply contains "refused", so later commands
        /// never run after a rejected one.
        /// </summary>
        private void Type(params string[] lines)
        {
            foreach (string line in lines)
            {
                Assert.DoesNotContain("refused", this.Scene.Act(line));
            }
        }

        private bool ControlsOn()
        {
            // Samples one button, one field and one toggle; the grip, release, homing and parking
            // tests read false while a sequence runs and true once it ends.
            return this.Scene.Buttons["run"].interactable && this.Scene.Fields["hTicks"].interactable && this.Scene.Toggles["hOut"].interactable;
        }

        private double[] Position()
        {
            // Motors 1 to 3 in order (rotation, vertical, horizontal), rounded to three decimals
            // so simulated positions compare exactly.
            return Enumerable.Range(1, 3).Select(motor => System.Math.Round(this.Scene.Simulation.GetPosition(motor), 3)).ToArray();
        }

        /// <summary>
        /// Rotation 400 left, vertical 200 down, horizontal 300 out.
        /// </summary>
        private void MoveAway()
        {
            Type("hTicks 300", "hPace 512", "hOut on", "vTicks 200", "vPace 512", "vDown on", "rTicks 400", "rPace 512", "rLeft on", "run");
            // A single 20 ms frame is expected to leave all three axes at their requested
            // distances.
            Frames(1);
            Assert.Equal(new double[] { 400, 200, 300 }, this.Position());
        }

        [Fact]
        public void Run_ParsesClampsWritesBackAndMovesTheArm()
        {
            // 1200 ticks clamp to 950, "abc" parses to 0, pace 600 clamps to 512, and -5 ticks
            // become 0.
            Type("hTicks 1200", "hPace abc", "vTicks 100", "vPace 600", "rTicks -5", "rPace 300", "hOut on", "vDown on");
            Assert.Equal("hTicks=950 hPace=0 vTicks=100 vPace=512 rTicks=0 rPace=300", this.Scene.Act("run"));
            // With its toggle on, an axis keeps a positive pace; rLeft is off, so rotation gets
            // pace -300, and its 0 ticks are sent as 2000.
            Assert.Equal("[{\"motorID\":3,\"commandID\":0,\"pace\":0,\"ticks\":950},{\"motorID\":2,\"commandID\":0,\"pace\":512,\"ticks\":100},"
                + "{\"motorID\":1,\"commandID\":0,\"pace\":-300,\"ticks\":2000}]", this.Updates.Last());
            Frames(0.5);
            // Vertical stops at its 100 ticks with pace 0, horizontal never moves at pace 0, and
            // rotation stays at 0.
            Assert.Equal(new double[] { 0, 100, 0 }, this.Position());
            Assert.Equal(0, this.Status.GetMotorPace(2));
        }

        [Fact]
        public void Run_ZeroDistanceBecomes2000OnlyWithItsToggleOff()
        {
            // A bare "rTicks" leaves the field empty, which is written back as "0"; only hOut is
            // on, so horizontal keeps 0 ticks while vertical and rotation get 2000 at pace -10.
            Type("hTicks 0", "hPace 10", "hOut on", "vTicks 0", "vPace 10", "rTicks", "rPace 10", "run");
            Assert.Equal("0", this.Scene.Fields["rTicks"].text);
            Assert.Equal("[{\"motorID\":3,\"commandID\":0,\"pace\":10,\"ticks\":0},{\"motorID\":2,\"commandID\":0,\"pace\":-10,\"ticks\":2000},"
                + "{\"motorID\":1,\"commandID\":0,\"pace\":-10,\"ticks\":2000}]", this.Updates.Last());
        }

        [Fact]
        public void Grip_LowersPumpsThenOpensTheValveWhileRising()
        {
            // Timeline: vertical reaches 50 with the pump on by 0.2 s; the valve stays shut
            // through 0.6 s and opens by 0.8 s; by 1.0 s the axis is back at 0 and the controls
            // return.
            Type("grip");
            Assert.False(this.ControlsOn());
            Assert.StartsWith("refused", this.Scene.Act("homing"));
            Frames(0.2);
            Assert.Equal(50, this.Scene.Simulation.GetPosition(2), 3);
            Assert.Equal("[{\"pumpID\":1,\"state\":1}]", this.Updates.Last());
            Frames(0.4);
            Assert.DoesNotContain("[{\"valveID\":1,\"state\":1}]", this.Updates);
            Frames(0.2);
            Assert.Contains("[{\"valveID\":1,\"state\":1}]", this.Updates);
            Frames(0.2);
            Assert.Equal(0, this.Scene.Simulation.GetPosition(2));
            Assert.True(this.ControlsOn());
        }

        [Fact]
        public void Release_LowersSwitchesPumpAndValveOffAndRisesAtPace400()
        {
            // The pump-off and valve-off updates come just before the last one, which carries the
            // rise of 50 ticks at pace -400.
            Type("release");
            Assert.False(this.ControlsOn());
            Frames(0.2);
            string[] updates = this.Updates.ToArray();
            Assert.Equal(new[] { "[{\"pumpID\":1,\"state\":0}]", "[{\"valveID\":1,\"state\":0}]" }, updates.Skip(updates.Length - 3).Take(2));
            Assert.Contains("{\"motorID\":2,\"commandID\":0,\"pace\":-400,\"ticks\":50}", updates.Last());
            Frames(0.2);
            Assert.Equal(0, this.Scene.Simulation.GetPosition(2));
            Assert.True(this.ControlsOn());
        }

        [Fact]
        public void Homing_BringsEveryAxisToItsSwitch()
        {
            this.MoveAway();
            // After 4.9 s the homing sequence is still running; by 5.1 s every axis is at 0 with
            // its trigger switch active.
            Type("homing");
            Frames(4.9);
            Assert.False(this.ControlsOn());
            Frames(0.2);
            Assert.Equal(new double[] { 0, 0, 0 }, this.Position());
            Assert.True(this.Status.GetTriggerStatus(1) && this.Status.GetTriggerStatus(2) && this.Status.GetTriggerStatus(3));
            Assert.True(this.ControlsOn());
        }

        [Fact]
        public void Parking_HomesFirstThenParks()
        {
            this.MoveAway();
            // Homing takes the first part; parking still runs at 5.5 s and ends by 7.0 s at the
            // parking position.
            Type("parking");
            Frames(5.5);
            Assert.False(this.ControlsOn());
            Frames(1.5);
            Assert.Equal(new double[] { 890, 500, 100 }, this.Position());
            Assert.True(this.ControlsOn());
        }
    }
}
