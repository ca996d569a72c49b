/*
 * Checks Live's tempo sources and its options dialog. Manual bpm comes from taps or typed values
 * and sets timer_manual_bpm, whose ticks advance scenes with speed=manual_bpm. The beat detector
 * enabled through LIVE_BPM advances scenes with speed=auto_bpm. Other tests open form_options, set
 * its controls by reflection and check Live.ini and a fresh Form1; the last ones cover exit,
 * shutdown and help.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Live.Tests
{
    // Tempo, options and closing
    public class Tempo : Live_test
    {
        private int step_of_first_scene()
        {
            // counter_step is the step that entry 0 of Form1's scene array is on, the scene the
            // test pressed.
            object scene = ((Array)get("scene")).GetValue(0);
            return (int)scene.GetType().GetField("counter_step").GetValue(scene);
        }

        [Fact]
        public void Two_taps_on_the_drum_set_the_manual_bpm()
        {
            start();
            click("button_manual_bpm_Click");
            // Taps 400 ms apart would give 60000 / 400 = 150 bpm; call overhead can only lengthen
            // the gap, hence the range down to 30. The timer interval is 60000 / bpm ms.
            System.Threading.Thread.Sleep(400);
            click("button_manual_bpm_Click");
            int bpm = int.Parse(control("textBox_manual_bpm").Text);
            Assert.InRange(bpm, 30, 150);
            Assert.Equal(bpm, (int)get("manual_bpm"));
            Assert.Equal(60000 / bpm, ((Timer)get("timer_manual_bpm")).Interval);
        }

        [Fact]
        public void Manual_bpm_rules_pause_typed_values_beat_display_and_scene_steps()
        {
            ini_add("page1_button1", "speed=manual_bpm\n");
            start();
            ((Timer)get("timer_manual_bpm")).Stop();
            set("manual_time1", DateTime.Now.AddSeconds(-3));
            set("nb_press_manual_bpm", 1);
            // A second tap three seconds after the first leaves the box at 120 and resets the tap
            // count to 0.
            click("button_manual_bpm_Click");
            Assert.Equal("120", control("textBox_manual_bpm").Text);
            Assert.Equal(0, (int)get("nb_press_manual_bpm"));

            control("textBox_manual_bpm").Text = "90";
            // 90 bpm gives an interval of 60000 / 90 = 666 ms after integer division. Text that is
            // not a number, or 0, is refused and the box goes back to 90.
            click("textBox_manual_bpm_Leave");
            Assert.Equal(666, ((Timer)get("timer_manual_bpm")).Interval);
            control("textBox_manual_bpm").Text = "fast";
            click("textBox_manual_bpm_Leave");
            Assert.Equal("90", control("textBox_manual_bpm").Text);
            control("textBox_manual_bpm").Text = "0";
            click("textBox_manual_bpm_Leave");
            Assert.Equal("90", control("textBox_manual_bpm").Text);
            Assert.Equal(90, (int)get("manual_bpm"));

            set("manual_bpm_beat", 3);
            // From beat 3, two ticks reach 1, so the beat count wraps round.
            click("timer_manual_bpm_Tick");
            click("timer_manual_bpm_Tick");
            Assert.Equal(1, (int)get("manual_bpm_beat"));

            hold_dmx_timer();
            press(0, 0);
            tick(1);
            int step = step_of_first_scene();
            // 30 DMX ticks without a beat leave the step unchanged; one beat and one tick then
            // move it. The check against 1 - step holds only for a move between 0 and 1.
            tick(30);
            Assert.Equal(step, step_of_first_scene());
            click("timer_manual_bpm_Tick");
            tick(1);
            Assert.Equal(1 - step, step_of_first_scene());
        }

        [Fact]
        public void The_beat_detector_draws_the_beat_and_moves_auto_bpm_scenes()
        {
            // LIVE_BPM is set before start() and cleared in finally, so it affects only this test.
            Environment.SetEnvironmentVariable("LIVE_BPM", "600");
            ini_add("page1_button1", "speed=auto_bpm\n");
            try
            {
                start();
                hold_dmx_timer();
                int spectra = (int)get("test_bpm_freq");
                int beat = (int)get("auto_bpm_beat");
                // The wait needs both a new beat and test_bpm_freq growing by at least 2, showing
                // the detector is running.
                Assert.True(wait(() => (int)get("auto_bpm_beat") != beat && (int)get("test_bpm_freq") > spectra + 1, 2000));
                press(0, 0);
                tick(1);
                int step = step_of_first_scene();
                beat = (int)get("auto_bpm_beat");
                // After a new beat, one DMX tick moves the auto_bpm scene to another step.
                Assert.True(wait(() => (int)get("auto_bpm_beat") != beat, 2000));
                tick(1);
                Assert.NotEqual(step, step_of_first_scene());
            }
            finally
            {
                Environment.SetEnvironmentVariable("LIVE_BPM", null);
            }
        }

        private form_options open_options()
        {
            // The handler returns while form_options is still visible, so the dialog is open
            // without blocking and is found by type among the open forms.
            click("options_ToolStripMenuItem_Click");
            return dialog<form_options>();
        }

        private static void check(Form dialog, string name, bool value)
        {
            ((CheckBox)dialog_get(dialog, name)).Checked = value;
        }

        [Fact]
        public void Options_are_kept_in_the_live_section_and_applied()
        {
            start();
            form_options options = open_options();
            check(options, "checkBox_maximize", true);
            check(options, "checkBox_resizing", true);
            check(options, "checkBox_shutdown", true);
            check(options, "checkBox_dmx_on", true);
            check(options, "checkBox_lock", true);
            ((NumericUpDown)dialog_get(options, "numericUpDown_velocity")).Value = 64;
            // Keys go to [live]: the resizing box is stored as disable_resizing and the velocity
            // as midi_on_velocity. After OK, Exit is disabled, shutdown is enabled and the tabs
            // and buttons have no context menus.
            dialog_click(options, "button_ok_Click");
            Assert.Equal("yes", ini("live", "maximize"));
            Assert.Equal("yes", ini("live", "disable_resizing"));
            Assert.Equal("yes", ini("live", "dmx_on"));
            Assert.Equal("64", ini("live", "midi_on_velocity"));
            Assert.False(control<ToolStripMenuItem>("exit_ToolStripMenuItem").Enabled);
            Assert.True(control<ToolStripMenuItem>("shutdown_computer_ToolStripMenuItem").Enabled);
            Assert.Null(tab(0).ContextMenuStrip);
            Assert.Null(button(0, 0, 0).ContextMenuStrip);

            close();
            // A Form1 that is built but not shown already applies the saved maximize and no-resize
            // options.
            form = new Form1();
            Assert.Equal(FormWindowState.Maximized, form.WindowState);
            Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
        }

        [Fact]
        public void A_password_locks_the_screen_and_only_that_password_unlocks_it()
        {
            start();
            var boxes = answer(DialogResult.OK);
            form_options options = open_options();
            check(options, "checkBox_password", true);
            // Each OK runs the checks in order: an empty password, then non-digits, then a
            // confirmation that differs. Each answered box is recorded, and the dialog stays open
            // until one passes.
            dialog_click(options, "button_ok_Click");
            ((TextBox)dialog_get(options, "textBox_enter")).Text = "12a4";
            dialog_click(options, "button_ok_Click");
            ((TextBox)dialog_get(options, "textBox_enter")).Text = "1234";
            ((TextBox)dialog_get(options, "textBox_confirm")).Text = "1243";
            dialog_click(options, "button_ok_Click");
            Assert.True(options.Visible);
            ((TextBox)dialog_get(options, "textBox_confirm")).Text = "1234";
            dialog_click(options, "button_ok_Click");
            Assert.Equal(new[] { "Please enter a password", "Please use 4 digits for the password", "Please confirm the password", "The screen is locked with password" }, boxes);
            // 1234 is written to Live.ini as 3412, not as typed, and a locked screen has no tab
            // context menu.
            Assert.Equal("3412", ini("live", "screen_password"));
            Assert.Null(tab(0).ContextMenuStrip);

            options = open_options();
            check(options, "checkBox_password", false);
            ((TextBox)dialog_get(options, "textBox_enter")).Text = "4321";
            // Unchecking with a wrong password keeps the lock and its stored value; the box that
            // answers it comes before the unlock message in boxes[5].
            dialog_click(options, "button_ok_Click");
            Assert.Equal("3412", ini("live", "screen_password"));
            ((TextBox)dialog_get(options, "textBox_enter")).Text = "1234";
            dialog_click(options, "button_ok_Click");
            Assert.Equal("The screen is unlocked", boxes[5]);
            Assert.Null(ini("live", "screen_password"));
            Assert.NotNull(tab(0).ContextMenuStrip);
        }

        [Fact]
        public void Exit_stops_the_show_and_keeps_the_window_size_for_the_next_start()
        {
            start();
            press(0, 0);
            // At 700 by 500 the layout still fits: the fade group ends inside the client width and
            // the board group ends left of it.
            form.ClientSize = new Size(700, 500);
            pump(200);
            Assert.True(control("groupBox_fade").Right <= 700);
            Assert.True(control("groupBox_board").Right <= control("groupBox_fade").Left);
            // Exit stops the scenes, saves the client size as width*height and disposes the form;
            // close() afterwards still disposes Form1's timers.
            click("exit_ToolStripMenuItem_Click");
            Assert.True(form.IsDisposed);
            Assert.Equal(0, (int)get("nb_scenes"));
            Assert.Equal("700*500", ini("live", "screensize"));
            close();
            // A new Form1 reads screensize back into ClientSize before it is shown.
            form = new Form1();
            Assert.Equal(new Size(700, 500), form.ClientSize);
        }

        [Fact]
        public void Shutdown_needs_the_option_and_a_confirmation_and_help_survives_a_missing_viewer()
        {
            start();
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            // Console output is captured to check the shutdown notice; both the console and PATH
            // are restored in finally.
            Console.SetOut(printed);
            string path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                var boxes = answer(DialogResult.Yes);
                // Without allow_shutdown the menu item shows no box; with it, one Yes-answered
                // confirmation leads to the printed notice.
                click("shutdown_computer_ToolStripMenuItem_Click");
                pump(300);
                Assert.Empty(boxes);
                set("allow_shutdown", true);
                click("shutdown_computer_ToolStripMenuItem_Click");
                Assert.Single(boxes);
                Assert.Contains("ShutDown asked for", printed.ToString());

                // With PATH pointing at the test folder there is no help viewer to launch; the
                // test passes if the handler returns without throwing.
                Environment.SetEnvironmentVariable("PATH", folder);
                click("help_ToolStripMenuItem_Click");
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Console.SetOut(console);
            }
        }
    }
}
