/*
 * Drives Form1's scene buttons and reads the DMX levels they produce. Some tests read the frames
 * the control_board stub prints. Others call timer_dmx_Tick by hand after hold_dmx_timer. Each
 * test edits the copied Live.ini or writes scene files before start(), then presses buttons
 * through press and reads state back with on, get and button_field. Tests that tick by hand count
 * in timer ticks, so their expected levels follow the step lengths of the scenes in the data
 * folder; tests that read control_board wait on its printed lines instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Live.Tests
{
    // Playing light scenes to the DMX output through control_board
    public class Dmx : Live_test
    {
        [Fact]
        public void A_scene_button_plays_its_steps_to_the_dmx_output_and_stops()
        {
            // The stub runs before start() so that Live's DMX button can reach it; its printed
            // lines are the only output this test checks.
            Stub control_board = start_stub("control_board.exe");
            start();
            click("button_dmx_Click");
            Assert.NotNull(control_board.wait_for("dmx on"));
            press(0, 0);
            Assert.NotNull(control_board.wait_for("frame 1=255"));
            // A frame with channel 2 still below its final 200 and channel 1 strictly between 0
            // and 255 shows a fade in progress rather than a jump between steps.
            var fading = frame(control_board.wait_for(line => line.Contains(" 2=") && frame(line)[2] < 200, 3000));
            Assert.True(fading[1] > 0 && fading[1] < 255);
            Assert.NotNull(control_board.wait_for("frame 2=200", 3000));
            press(0, 0);
            Assert.NotNull(control_board.wait_for("frame"));
            Assert.False(on(0, 0));
        }

        [Fact]
        public void Several_scenes_mix_and_frames_flow_only_while_dmx_or_3d_is_on()
        {
            Stub control_board = start_stub("control_board.exe");
            start();
            press(0, 1);
            press(0, 0);
            // Both scenes are on but DMX output is off, so half a second of pumping must leave
            // control_board with nothing printed.
            pump(500);
            Assert.Empty(control_board.printed());
            click("button_dmx_Click");
            // Channel 14 at 255 in the same frame as channel 1 at 255 shows the two playing scenes
            // are mixed into one frame.
            var mixed = frame(control_board.wait_for(line => line.StartsWith("frame 1=255")));
            Assert.Equal(255, mixed[14]);
            click("button_dmx_Click");
            Assert.NotNull(control_board.wait_for("dmx off"));
            // Lines printed so far are counted so that the next 1.5 s can be checked for silence;
            // a single new frame would change the count.
            int count = control_board.printed().Length;
            pump(1500);
            Assert.Equal(count, control_board.printed().Length);

            click("button_3d_Click");
            Assert.NotNull(control_board.wait_for("3d show"));
            // Skip(count) drops everything printed before the 3D button, so open must be the very
            // next line and show the one after it.
            Assert.Equal(new[] { "3d open", "3d show" }, control_board.printed().Skip(count).Take(2));
            Assert.NotNull(control_board.wait_for(line => line.StartsWith("frame"), 3000));
            click("button_3d_Click");
            Assert.NotNull(control_board.wait_for("3d off"));
        }

        [Fact]
        public void The_dmx_button_starts_control_board_and_dmx_on_at_launch_presses_it()
        {
            // One second of slack lets processes started by Live during this test be told apart
            // from older ones by StartTime.
            DateTime started = DateTime.Now.AddSeconds(-1);
            string path = Environment.GetEnvironmentVariable("PATH");
            // Putting stubs/bin first on PATH lets Live find the control_board stub by name when
            // it launches it itself; the old value is restored in finally.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs", "bin") + ":" + path);
            ini_add("page1", "");
            // dmx_on=yes in a new [live] section makes Live press its DMX button at launch, which
            // can take up to the 8 s waited below.
            File.AppendAllText(Path.Combine(folder, "Live", "Live.ini"), "[live]\ndmx_on=yes\n");
            try
            {
                start();
                Assert.True(wait(() => (bool)get("live_dmx_is_on"), 8000));
                Assert.True((bool)get("dmx_on_at_launch"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                // Processes Live launched are collected into processes so that Dispose kills them,
                // even when the asserts above fail.
                foreach (Process process in Process.GetProcessesByName("control_board").Concat(Process.GetProcessesByName("ScreenControl")))
                    if (process.StartTime > started)
                        processes.Add(process);
            }
            Assert.Contains(processes, process => process.ProcessName == "control_board");
        }

        [Fact]
        public void Speed_scales_the_step_length_and_no_loop_stops_after_the_last_step()
        {
            // page1_button1 is the button press(0, 0) plays.
            ini_add("page1_button1", "speed=200\nno_loop=yes\n");
            start();
            hold_dmx_timer();
            press(0, 0);
            // Levels are read after given numbers of timer_dmx_Tick calls. After 16 ticks in all,
            // the no_loop scene has ended, turned its button off and left nb_scenes at 0.
            Assert.Equal(255, tick(5)[0]);
            byte[] dmx = tick(5);
            Assert.Equal(128, dmx[0]);
            Assert.Equal(100, dmx[1]);
            tick(5);
            Assert.True(on(0, 0));
            tick(1);
            Assert.False(on(0, 0));
            Assert.Equal(0, (int)get("nb_scenes"));
        }

        [Fact]
        public void Flash_solo_preset_and_start_buttons()
        {
            // swap=yes makes the page solo: pressing one button turns the START button off below.
            ini_add("page1", "swap=yes\n");
            ini_add("page1_button2", "flash=yes\n");
            // Two 10-tick steps set channel 5 to 50 and then to 150, with no fades; as a preset,
            // only the selected step is played.
            write_scene("presets", (levels(5, 50), levels(), 10), (levels(5, 150), levels(), 10));
            ini_add("page1_button1", "name=presets\npreset=yes\n");
            // START.sce is a copy of chase.sce, and a button named START is on at launch without
            // being pressed.
            File.Copy(Path.Combine(folder, "light", "chase.sce"), Path.Combine(folder, "light", "START.sce"));
            ini_add("page1_button4", "name=START\n");
            // Each ini_replace drops the key that followed the line just added, so the new name or
            // preset line is the only one left in that section.
            ini_replace("name=START\nname=clip.avi", "name=START");
            ini_replace("preset=yes\nname=chase", "preset=yes");
            start();
            Assert.True(on(0, 3));
            hold_dmx_timer();

            var left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            // A flash button plays only while the left mouse button is held: MouseDown turns it on
            // and channel 14 reaches 255 in one tick, MouseUp turns it off.
            call("button_scene_MouseDown", button(0, 0, 1), left);
            Assert.True(on(0, 1));
            Assert.Equal(255, tick(1)[13]);
            call("button_scene_MouseUp", button(0, 0, 1), left);
            Assert.False(on(0, 1));

            // set_button_field stores the struct back into the array, so the next ticks play the
            // chosen preset: step 1 gives 150 on channel 5 and step 0 gives 50.
            set_button_field(0, 0, "selected_preset", 1);
            press(0, 0);
            Assert.False(on(0, 3));
            Assert.Equal(150, tick(30)[4]);
            set_button_field(0, 0, "selected_preset", 0);
            Assert.Equal(50, tick(30)[4]);
        }

        [Fact]
        public void Chase_and_random_pages_start_another_button_when_a_scene_ends()
        {
            ini_add("page1", "sequential=yes\n");
            start();
            hold_dmx_timer();
            press(0, 0);
            // 31 ticks finish the first button's scene on a sequential page, which then hands over
            // to the next button instead of looping.
            tick(31);
            Assert.False(on(0, 0));
            Assert.True(on(0, 1));

            click("random_ToolStripMenuItemPage_Click");
            tick(41);
            Assert.False(on(0, 1));
            // A random page also hands over when a scene ends, and exactly one of the four buttons
            // is playing afterwards.
            Assert.Equal(1, Enumerable.Range(0, 4).Count(k => on(0, k)));
        }

        [Fact]
        public void Freeze_holds_the_show_and_pause_go_starts_the_marked_buttons_together()
        {
            start();
            hold_dmx_timer();
            press(0, 0);
            tick(1);
            // While frozen, the scene buttons are disabled and pressing does not stop the scene. A
            // level written straight into the dmx array also survives three ticks, so the output
            // is not recomputed.
            click("button_freeze_Click");
            Assert.False(button(0, 0, 0).Enabled);
            press(0, 0);
            Assert.True(on(0, 0));
            ((byte[])get("dmx"))[0] = 77;
            Assert.Equal(77, tick(3)[0]);
            click("button_freeze_Click");
            Assert.True(button(0, 0, 0).Enabled);

            // With pause/go on, an off button that is pressed is marked paused instead of
            // starting. The second click toggles every marked button at once, so button 0 stops
            // and button 1 starts together.
            click("button_pause_go_Click");
            press(0, 0);
            press(0, 1);
            Assert.True(on(0, 0));
            Assert.False(on(0, 1));
            Assert.True((bool)button_field(0, 1, "paused"));
            click("button_pause_go_Click");
            Assert.False(on(0, 0));
            Assert.True(on(0, 1));
        }

        [Fact]
        public void Sixteen_bit_fixtures_fade_both_bytes_and_clockwise_moves_along_a_quarter_circle()
        {
            // The first step puts channels 10 and 12 at 0. The second puts both at 200, with fade
            // value 3 on channel 12, the setting the test name calls the clockwise move.
            write_scene("circle", (levels(10, 0, 12, 0), levels(), 10), (levels(10, 200, 12, 200), levels(12, 3), 10));
            ini_add("page1_button1", "name=circle\n");
            ini_replace("name=circle\nname=chase", "name=circle");
            start();
            hold_dmx_timer();
            // press(0, 1) plays pan_tilt; channels 10 to 13 are checked after 25 ticks so that
            // both bytes of the 16-bit fades are covered, then a second press stops it.
            press(0, 1);
            byte[] dmx = tick(25);
            Assert.Equal(100, dmx[9]);
            Assert.Equal(178, dmx[10]);
            Assert.Equal(75, dmx[11]);
            Assert.Equal(25, dmx[12]);
            press(0, 1);

            press(0, 0);
            // Fifteen ticks are 10 of the first step and 5 of the second, half the fade. The
            // levels match a point at 45 degrees on the quarter circle: 200 × sin 45 ≈ 141 on
            // channel 10 and 200 × (1 − cos 45) ≈ 59 on channel 12, where a straight fade would
            // give 100 on both.
            dmx = tick(15);
            Assert.Equal(141, dmx[9]);
            Assert.Equal(59, dmx[11]);
        }

        [Fact]
        public void A_scene_that_cannot_be_read_is_told_once_and_plays_nothing()
        {
            ini_add("page1_button1", "name=ghost\n");
            ini_add("page1_button2", "name=phantom\n");
            ini_replace("name=ghost\nname=chase", "name=ghost");
            ini_replace("name=phantom\nname=pan_tilt", "name=phantom");
            start();
            // answer OKs every message box from here on; only one box for two unreadable scenes
            // shows the error is told once.
            var boxes = answer(DialogResult.OK);
            press(0, 0);
            press(0, 1);
            pump(300);
            Assert.Single(boxes);
            Assert.Contains("can not read that scene", boxes[0]);
            Assert.Equal(0, (int)get("nb_scenes"));
        }

        [Fact]
        public void The_3d_button_tells_when_control_board_cannot_start()
        {
            start();
            // No control_board stub runs in this test, so the 3D button must report it in a box
            // and leave live_3d_is_on false.
            var boxes = answer(DialogResult.OK);
            click("button_3d_Click");
            Assert.Contains("control_board.exe", Assert.Single(boxes));
            Assert.False((bool)get("live_3d_is_on"));
        }
    }
}
