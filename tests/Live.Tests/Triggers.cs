/*
 * Tests how the form reacts to keyboard, MIDI, calendar and DMX triggers by driving its private
 * handlers directly. Each test adds or edits settings with ini_add or ini_replace, then calls
 * start(), then sends input and checks state with on(page, button), where both indices are
 * zero-based, so on(0, 1) is page1_button2. Keys go through Form1_KeyDown, Form1_KeyUp and
 * ProcessCmdKey. MIDI bytes are written to a named pipe whose path is given in LIVE_MIDI_IN.
 * Calendar rules are checked by firing timer_calendar_Tick, and DMX frames arrive as a copy-data
 * message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Live.Tests
{
    // Triggers: keyboard, MIDI, calendar and DMX input
    public class Triggers : Live_test
    {
        private void key_down(Keys key)
        {
            // No real key event is raised: the KeyEventArgs goes straight to the form's handler
            // through call.
            call("Form1_KeyDown", form, new KeyEventArgs(key));
        }

        [Fact]
        public void A_key_starts_and_stops_its_button()
        {
            start();
            // No setting is added here, yet A toggles the first button: the first press starts it
            // and the second stops it.
            key_down(Keys.A);
            Assert.True(on(0, 0));
            key_down(Keys.A);
            Assert.False(on(0, 0));
        }

        [Fact]
        public void Keyboard_rules_flash_macro_and_shift()
        {
            ini_add("page1_button2", "trigger_keyboard=b\nflash=yes\n");
            ini_add("page1_button3", "trigger_keyboard=C\n");
            start();
            // Shift+A leaves button 1 off, but Shift+C starts button 3, whose trigger is an
            // uppercase C.
            key_down(Keys.A | Keys.Shift);
            Assert.False(on(0, 0));
            key_down(Keys.C | Keys.Shift);
            Assert.True(on(0, 2));
            // Button 2 is a flash button: a second key down keeps it on, and only the key up at 42
            // stops it.
            key_down(Keys.B);
            key_down(Keys.B);
            Assert.True(on(0, 1));
            call("Form1_KeyUp", form, new KeyEventArgs(Keys.B));
            Assert.False(on(0, 1));
            // Ctrl+A starts button 1 and stops button 3, which Shift+C left on. A second Ctrl+A at
            // 47 leaves button 1 on instead of toggling it.
            key_down(Keys.A | Keys.Control);
            Assert.True(on(0, 0));
            Assert.False(on(0, 2));
            key_down(Keys.A | Keys.Control);
            Assert.True(on(0, 0));
        }

        private bool command_key(Keys key)
        {
            // 0x100 is the Windows WM_KEYDOWN message. ProcessCmdKey is non-public, so it is found
            // and invoked through reflection, and its bool result tells whether the form handled
            // the key.
            object[] arguments = { Message.Create(form.Handle, 0x100, IntPtr.Zero, IntPtr.Zero), key };
            return (bool)typeof(Form1).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, arguments);
        }

        [Fact]
        public void Navigation_keys_move_between_buttons_pages_and_boards()
        {
            write_scene("presets", (levels(5, 50), levels(), 10), (levels(5, 150), levels(), 10));
            // Adds a second page holding one preset button that points at the scene written above.
            File.AppendAllText(Path.Combine(folder, "Live", "Live.ini"),
                "[page2]\nname=second\nnb_buttons=1\n[page2_button1]\nname=presets\nline=1\ncolumn=1\npreset=yes\n");
            ini_add("page", "number=2\n");
            // Leaves the [page] section with a single number=2 and sets [board] to 2, so Tab and
            // Ctrl+Right below have a page and a board to move to.
            ini_replace("number=2\nnumber=1", "number=2");
            ini_replace("[board]\nnumber=1", "[board]\nnumber=2");
            start();
            form.Activate();
            button(0, 0, 0).Focus();
            // Pumps messages so the focus set above takes effect before keys are sent.
            pump(100);
            Assert.True(command_key(Keys.Down));
            Assert.True(button(0, 0, 1).Focused);
            // With this layout, Right from button 2 lands on button 4, and Left returns to button
            // 2.
            command_key(Keys.Right);
            Assert.True(button(0, 0, 3).Focused);
            command_key(Keys.Left);
            Assert.True(button(0, 0, 1).Focused);
            command_key(Keys.Tab);
            Assert.Equal(1, tab(0).SelectedIndex);
            Assert.True(button(0, 1, 0).Focused);
            // On the preset button, PageUp moves selected_preset from 0 to 1 and PageDown moves it
            // back to 0.
            command_key(Keys.PageUp);
            Assert.Equal(1, (int)button_field(1, 0, "selected_preset"));
            command_key(Keys.PageDown);
            Assert.Equal(0, (int)button_field(1, 0, "selected_preset"));
            command_key(Keys.Shift | Keys.Left);
            Assert.Equal(0, tab(0).SelectedIndex);
            command_key(Keys.Control | Keys.Right);
            Assert.True(button(1, 0, 0).Focused);
            command_key(Keys.Control | Keys.Left);
            Assert.True(button(0, 0, 0).Focused);
            // Space is handled and counts as one manual BPM press.
            Assert.True(command_key(Keys.Space));
            Assert.Equal(1, (int)get("nb_press_manual_bpm"));
        }

        [Fact]
        public void Midi_notes_start_and_stop_buttons_and_show_in_the_trigger_dialog()
        {
            string pipe = Path.Combine(folder, "midi");
            // mkfifo creates a Unix named pipe. The variable at 98 must be set before start() so
            // the form reads MIDI from it.
            Process.Start("mkfifo", pipe).WaitForExit();
            Environment.SetEnvironmentVariable("LIVE_MIDI_IN", pipe);
            ini_add("page1_button1", "trigger_midi_channel=1\ntrigger_midi_note=60\n");
            ini_add("page1_button2", "trigger_midi_channel=all\ntrigger_midi_note=62\nflash=yes\n");
            try
            {
                start();
                // Opening a FIFO for writing blocks until a reader has it open, so this must come
                // after start().
                FileStream midi = new FileStream(pipe, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
                {
                    // Writes one three-byte MIDI message, then pumps for 300 ms so the form can
                    // handle it before the next check.
                    Action<int, int, int> send = (status, note, velocity) => { midi.Write(new[] { (byte)status, (byte)note, (byte)velocity }, 0, 3); midi.Flush(); pump(300); };
                    Assert.Equal(1, (int)get("nb_midi_device"));
                    Assert.True(((bool[])get("midi_channel_is_used"))[0]);
                    send(0x90, 60, 100);
                    Assert.True(wait(() => on(0, 0)));
                    // A Note On with velocity 20 leaves button 1 on, while the Note On with
                    // velocity 100 at 113 stops it.
                    send(0x90, 60, 20);
                    Assert.True(on(0, 0));
                    send(0x90, 60, 100);
                    Assert.True(wait(() => !on(0, 0)));
                    // 0x93 is Note On on channel 4. Button 2 listens on all channels, and the
                    // velocity 0 at 117 releases the flash.
                    send(0x93, 62, 100);
                    Assert.True(wait(() => on(0, 1)));
                    send(0x93, 62, 0);
                    Assert.True(wait(() => !on(0, 1)));
                    send(0x90, 62, 100);
                    Assert.True(wait(() => on(0, 1)));
                    // 0x80 is Note Off on channel 1, which also releases the flash button.
                    send(0x80, 62, 0);
                    Assert.True(wait(() => !on(0, 1)));

                    right_click(0, 0);
                    click("trigger_ToolStripMenuItemButton_Click");
                    form_trigger_button trigger = dialog<form_trigger_button>();
                    Assert.Equal("midi", ((ComboBox)dialog_get(trigger, "comboBox_midi_device")).Text);
                    send(0x92, 64, 90);
                    // 0x92 is Note On on channel 3, and the label shows the channel as 3.
                    Assert.True(wait(() => ((Label)dialog_get(trigger, "label_midi_message")).Text == "NoteOn  3 64 90"));
                    trigger.Close();
                    midi.Dispose();
                }
            }
            finally
            {
                // Clears the variable even when the test fails, so later tests do not read this
                // pipe.
                Environment.SetEnvironmentVariable("LIVE_MIDI_IN", null);
            }
        }

        private static string weekday(DateTime date)
        {
            // Gives the lowercase enum name, such as "monday", in the same form as the day values
            // in the settings.
            return date.DayOfWeek.ToString().ToLower();
        }

        [Fact]
        public void A_calendar_trigger_for_every_year_starts_its_button_on_that_weekday()
        {
            DateTime now = DateTime.Now;
            // Button 1 matches today's weekday and button 2 matches tomorrow's, so one tick starts
            // only button 1.
            ini_add("page1_button1", "trigger_calendar_year=all\ntrigger_calendar_month=all\ntrigger_calendar_day=" + weekday(now) +
                "\ntrigger_calendar_hour=all\ntrigger_calendar_minute=all\ntrigger_calendar_second=all\n");
            ini_add("page1_button2", "trigger_calendar_year=all\ntrigger_calendar_month=all\ntrigger_calendar_day=" + weekday(now.AddDays(1)) +
                "\ntrigger_calendar_hour=all\ntrigger_calendar_minute=all\ntrigger_calendar_second=all\n");
            start();
            click("timer_calendar_Tick");
            Assert.True(on(0, 0));
            Assert.False(on(0, 1));
        }

        [Fact]
        public void A_calendar_trigger_stops_its_button_at_its_off_time_and_leaves_flash_buttons_alone()
        {
            DateTime now = DateTime.Now;
            // The on hour is the next hour, wrapping from 23 to 0, so it never matches now. The
            // off fields are all "all", so the tick stops the pressed button.
            ini_add("page1_button1", "trigger_calendar_year=" + now.Year + "\ntrigger_calendar_month=" + now.Month + "\ntrigger_calendar_day=all\ntrigger_calendar_hour=" +
                (now.Hour + 1) % 24 + "\ntrigger_calendar_minute=all\ntrigger_calendar_second=all\ntrigger_calendar_hour_off=all\ntrigger_calendar_minute_off=all\ntrigger_calendar_second_off=all\n");
            // A flash button matching every field is still off after the tick.
            ini_add("page1_button2", "flash=yes\ntrigger_calendar_year=all\ntrigger_calendar_month=all\ntrigger_calendar_day=all\n" +
                "trigger_calendar_hour=all\ntrigger_calendar_minute=all\ntrigger_calendar_second=all\n");
            start();
            press(0, 0);
            Assert.True(on(0, 0));
            click("timer_calendar_Tick");
            Assert.False(on(0, 0));
            Assert.False(on(0, 1));
        }

        private void dmx_input(int channel, int level)
        {
            byte[] frame = new byte[512];
            // Channels are one-based: channel 3 sets frame[2], and every other channel is 0.
            frame[channel - 1] = (byte)level;
            send_copydata(0x20, frame);
        }

        [Fact]
        public void A_dmx_input_channel_rising_through_127_toggles_its_button()
        {
            // With swap=yes, starting button 2 at 194 stops button 1.
            ini_add("page1", "swap=yes\n");
            ini_add("page1_button1", "trigger_dmx=3\n");
            ini_add("page1_button2", "trigger_dmx=4\nflash=yes\n");
            start();
            dmx_input(3, 200);
            Assert.True(on(0, 0));
            // Going from 200 to 255 to 0 never rises through 127, so button 1 stays on.
            dmx_input(3, 255);
            dmx_input(3, 0);
            Assert.True(on(0, 0));
            dmx_input(4, 130);
            Assert.True(on(0, 1));
            Assert.False(on(0, 0));
            dmx_input(4, 0);
            Assert.False(on(0, 1));
            // Rising from 0 to 127 turns button 1 on again, and the later rise from 0 to 128 turns
            // it off.
            dmx_input(3, 127);
            Assert.True(on(0, 0));
            dmx_input(3, 0);
            dmx_input(3, 128);
            Assert.False(on(0, 0));
        }
    }
}
