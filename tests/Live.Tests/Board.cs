/*
 * Tests that drive the show form through its menu handlers and dialogs, then check both the stored
 * ini values and the controls on screen. Each test starts from the same setup: one board and one
 * page named show, holding four buttons (chase, pan_tilt, intro.tml, clip.avi). Buttons are
 * addressed as board, page and button index, all counted from zero. The button texts asserted here
 * show the display format: the name first, then optional lines such as a speed percentage, dmx,
 * midi channel-note or a key in angle brackets.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Live.Tests
{
    // Boards, pages and buttons: the menus that arrange the board
    public class Board : Live_test
    {
        /// <summary>
        /// Board count is kept in the board section, and the board group box holds one control per
        /// board.
        /// </summary>
        [Fact]
        public void Boards_menu_shows_one_two_or_four_boards()
        {
            start();
            click("board2_ToolStripMenuItem_Click");
            Assert.Equal("2", ini("board", "number"));
            Assert.Equal(2, control("groupBox_board").Controls.Count);
            // With two boards, the second board's tab control sits to the right of the first.
            Assert.True(tab(1).Left > tab(0).Right);
            click("board4_ToolStripMenuItem_Click");
            Assert.Equal("4", ini("board", "number"));
            Assert.Equal(4, control("groupBox_board").Controls.Count);
            // The fourth board's first button reads "chase\n< a >", the same name-then-key format
            // seen on pan_tilt in the trigger test.
            Assert.Equal("chase\n< a >", button(3, 0, 0).Text);
            click("board1_ToolStripMenuItem_Click");
            Assert.Equal(1, control("groupBox_board").Controls.Count);
        }

        /// <summary>
        /// A column of 51 is out of range, so loading reports the offending field in a message box
        /// instead of building the board.
        /// </summary>
        [Fact]
        public void A_column_past_the_fiftieth_is_told_as_a_problem()
        {
            ini_replace("line=2\ncolumn=2", "line=2\ncolumn=51");
            var boxes = answer(DialogResult.OK);
            // Any exception from start is swallowed, so that only the reported message is checked.
            Record.Exception(() => start());
            Assert.Equal("struct_tabpage[j].struct_button[k].column", boxes[0]);
        }

        [Fact]
        public void Display_menu_shows_triggers_and_speed_on_the_buttons()
        {
            // The values put in the pan_tilt section appear on its button once each display option
            // is turned on.
            ini_add("page1_button2", "trigger_dmx=5\ntrigger_midi_channel=2\ntrigger_midi_note=60\nspeed=50\ntrigger_calendar_year=all\n");
            start();
            click("dmx_triggerToolStripMenuItem_Click");
            click("midi_triggerToolStripMenuItem_Click");
            click("speed_infoToolStripMenuItem_Click");
            click("calendar_triggerToolStripMenuItem_Click");
            Assert.Equal("yes", ini("display", "trigger_dmx"));
            // The lines come in this order: name, speed as a percentage, dmx channel, midi
            // channel-note, then a calendar placeholder.
            Assert.Equal("pan_tilt\n50%\ndmx 5\nmidi 2-60\nhh:mm:ss", button(0, 0, 1).Text);
            click("keyboard_triggerToolStripMenuItem_Click");
            click("speed_infoToolStripMenuItem_Click");
            // The keyboard display option reads no after one click, so the click flips it.
            Assert.Equal("no", ini("display", "trigger_keyboard"));
            Assert.Equal("chase", button(0, 0, 0).Text);
            // With speed display off, only the 50% line drops out and the trigger lines remain.
            Assert.Equal("pan_tilt\ndmx 5\nmidi 2-60\nhh:mm:ss", button(0, 0, 1).Text);
        }

        /// <summary>
        /// A new page becomes page2 and is selected at once.
        /// </summary>
        [Fact]
        public void Pages_are_added_renamed_moved_and_removed()
        {
            start();
            click("add_ToolStripMenuItemPage_Click");
            Assert.Equal("2", ini("page", "number"));
            Assert.Equal(1, tab(0).SelectedIndex);
            form_rename_page rename = dialog<form_rename_page>();
            ((TextBox)dialog_get(rename, "textBox_name")).Text = "encore";
            dialog_click(rename, "button_ok_Click");
            Assert.Equal("encore", ini("page2", "name"));
            Assert.Equal("encore", tab(0).TabPages[1].Text);

            // Moving page2 left swaps the two page sections, including their button sections, so
            // chase now lives under page2_button1.
            click("move_ToolStripMenuItemPage_Click");
            dialog_click(dialog<form_move_page>(), "button_left_Click");
            Assert.Equal("encore", ini("page1", "name"));
            Assert.Equal("show", ini("page2", "name"));
            Assert.Equal("chase", ini("page2_button1", "name"));
            Assert.Equal("encore", tab(0).TabPages[0].Text);
            Assert.Equal(0, tab(0).SelectedIndex);

            // Removing a page first asks for confirmation, and the question names the page.
            var boxes = answer(DialogResult.Yes);
            click("remove_ToolStripMenuItemPage_Click");
            Assert.Contains("encore", boxes[0]);
            Assert.Equal("1", ini("page", "number"));
            Assert.Equal("show", ini("page1", "name"));
            Assert.Equal("chase", ini("page1_button1", "name"));
            Assert.Equal("show", tab(0).TabPages[0].Text);
        }

        /// <summary>
        /// Each of these actions on a single-page board leaves it unchanged.
        /// </summary>
        [Fact]
        public void Page_rules_refuse_an_empty_name_the_first_page_moving_left_and_removing_the_only_page()
        {
            start();
            click("rename_ToolStripMenuItemPage_Click");
            form_rename_page rename = dialog<form_rename_page>();
            ((TextBox)dialog_get(rename, "textBox_name")).Text = " ";
            dialog_click(rename, "button_ok_Click");
            // A name of only whitespace is refused, and the dialog stays open.
            Assert.True(rename.Visible);
            Assert.Equal("show", ini("page1", "name"));
            rename.Close();

            form.move_page("left");
            Assert.Equal("show", ini("page1", "name"));

            // Removing the only page asks nothing; after the pause, no message box has appeared.
            var boxes = answer(DialogResult.Yes);
            click("remove_ToolStripMenuItemPage_Click");
            pump(300);
            Assert.Empty(boxes);
            Assert.Equal("1", ini("page", "number"));
        }

        /// <summary>
        /// Each chosen file becomes a new button in the next free column, placed below the buttons
        /// already in that column.
        /// </summary>
        [Fact]
        public void Chosen_files_become_a_new_column_of_buttons()
        {
            start();
            OpenFileDialog scenes = control<OpenFileDialog>("openFileDialog_light_scene");
            // FileNames has no setter, so the dialog's private field is filled through reflection
            // before the FileOk handler runs.
            typeof(FileDialog).GetField("fileNames", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(scenes, new[] { Path.Combine(folder, "light", "chase.sce"), Path.Combine(folder, "light", "pan_tilt.sce") });
            call("openFileDialog_light_scene_FileOk", scenes, new System.ComponentModel.CancelEventArgs());
            Assert.Equal("6", ini("page1", "nb_buttons"));
            Assert.Equal("pan_tilt", ini("page1_button6", "name"));
            Assert.Equal("3", ini("page1_button6", "column"));
            Assert.Equal("2", ini("page1_button6", "line"));
            Assert.Equal("pan_tilt", button(0, 0, 5).Text);

            OpenFileDialog timelines = control<OpenFileDialog>("openFileDialog_timeline");
            timelines.FileName = Path.Combine(folder, "outro.tml");
            call("openFileDialog_timeline_FileOk", timelines, new System.ComponentModel.CancelEventArgs());
            Assert.Equal("outro.tml", ini("page1_button7", "name"));
            Assert.Equal("4", ini("page1_button7", "column"));

            OpenFileDialog media = control<OpenFileDialog>("openFileDialog_other");
            media.FileName = Path.Combine(folder, "film.avi");
            call("openFileDialog_other_FileOk", media, new System.ComponentModel.CancelEventArgs());
            // A media file keeps its full path as its name, but its button shows only the bare
            // file name, here film.
            Assert.Equal(Path.Combine(folder, "film.avi"), ini("page1_button8", "name"));
            Assert.Equal("film", button(0, 0, 7).Text);
        }

        /// <summary>
        /// The move dialog acts on the right-clicked button and stays open between moves.
        /// </summary>
        [Fact]
        public void A_button_is_moved_coloured_and_removed()
        {
            start();
            right_click(0, 0);
            click("move_ToolStripMenuItemButton_Click");
            form_move_button move = dialog<form_move_button>();
            dialog_click(move, "button_bottom_Click");
            Assert.Equal("2", ini("page1_button1", "line"));
            Assert.Equal("1", ini("page1_button2", "line"));
            Assert.True(button(0, 0, 0).Top > button(0, 0, 1).Top);
            dialog_click(move, "button_right_Click");
            Assert.Equal("2", ini("page1_button1", "column"));
            Assert.Equal("3", ini("page1_button1", "line"));
            move.Close();

            right_click(0, 1);
            click("color_ToolStripMenuItemButton_Click");
            form_color_button colors = dialog<form_color_button>();
            Control.ControlCollection swatches = ((Control)dialog_get(colors, "flowLayoutPanel_colors")).Controls;
            ((Button)swatches[1]).PerformClick();
            // The first colour swatch after index 0 stores red as the decimal form of 0xFF0000,
            // which is 16711680.
            Assert.Equal((0xFF0000).ToString(), ini("page1_button2", "color"));
            Assert.Equal(Color.Red.ToArgb(), button(0, 0, 1).BackColor.ToArgb());
            ((Button)swatches[0]).PerformClick();
            // Swatch 0 clears the colour by removing the key.
            Assert.Null(ini("page1_button2", "color"));
            colors.Close();

            right_click(0, 1);
            var boxes = answer(DialogResult.Yes);
            // Removing pan_tilt shifts the later sections down by one: intro.tml becomes button2,
            // clip.avi becomes button3, and the button4 section disappears.
            click("remove_ToolStripMenuItemButton_Click");
            Assert.Contains("pan_tilt", boxes[0]);
            Assert.Equal("3", ini("page1", "nb_buttons"));
            Assert.Equal("intro.tml", ini("page1_button2", "name"));
            Assert.Equal("clip.avi", ini("page1_button3", "name"));
            Assert.Equal("chase", ini("page1_button1", "name"));
            Assert.Equal("1", ini("page1_button1", "column"));
            Assert.Null(ini("page1_button4", "name"));
        }

        /// <summary>
        /// Each dialog control writes straight to the button's section, without any OK press.
        /// </summary>
        [Fact]
        public void Button_settings_are_kept_in_its_section()
        {
            start();
            right_click(0, 0);
            click("speed_ToolStripMenuItemButton_Click");
            form_speed_button speed = dialog<form_speed_button>();
            ((RadioButton)dialog_get(speed, "radioButton_manual_bpm")).Checked = true;
            Assert.Equal("manual_bpm", ini("page1_button1", "speed"));
            ((RadioButton)dialog_get(speed, "radioButton_manual_speed")).Checked = true;
            ((NumericUpDown)dialog_get(speed, "numericUpDown_speed")).Value = 50;
            Assert.Equal("50", ini("page1_button1", "speed"));
            // Right-clicking another button reloads the open speed dialog with that button's
            // values, here manual speed at 100.
            right_click(0, 1);
            Assert.True(((RadioButton)dialog_get(speed, "radioButton_manual_speed")).Checked);
            Assert.Equal(100m, ((NumericUpDown)dialog_get(speed, "numericUpDown_speed")).Value);
            speed.Close();

            right_click(0, 0);
            click("no_loop_ToolStripMenuItemButton_Click");
            click("flash_ToolStripMenuItemButton_Click");
            click("preset_ToolStripMenuItemButton_Click");
            Assert.Equal("yes", ini("page1_button1", "no_loop"));
            Assert.Equal("yes", ini("page1_button1", "flash"));
            Assert.Equal("yes", ini("page1_button1", "preset"));
            // The preset option adds exactly one TrackBar to the button.
            Assert.Single(button(0, 0, 0).Controls.OfType<TrackBar>());
            Assert.StartsWith("chase -> red", button(0, 0, 0).Text);

            right_click(0, 1);
            click("trigger_ToolStripMenuItemButton_Click");
            form_trigger_button trigger = dialog<form_trigger_button>();
            ((TextBox)dialog_get(trigger, "textBox_keyboard")).Text = "z";
            ((NumericUpDown)dialog_get(trigger, "numericUpDown_dmx")).Value = 7;
            ((ComboBox)dialog_get(trigger, "comboBox_midi_channel")).SelectedIndex = 3;
            ((NumericUpDown)dialog_get(trigger, "numericUpDown_midi_note")).Value = 64;
            ((CheckBox)dialog_get(trigger, "checkBox_calendar")).Checked = true;
            ((ComboBox)dialog_get(trigger, "comboBox_day")).SelectedIndex = 5;
            ((ComboBox)dialog_get(trigger, "comboBox_hour")).SelectedIndex = 21;
            // OK stores the dialog's fields and hides it. The channel and hour indexes map to
            // values one lower (3 gives 2, 21 gives 20), and day index 5 gives friday.
            dialog_click(trigger, "button_ok_Click");
            Assert.False(trigger.Visible);
            Assert.Equal("z", ini("page1_button2", "trigger_keyboard"));
            Assert.Equal("7", ini("page1_button2", "trigger_dmx"));
            Assert.Equal("2", ini("page1_button2", "trigger_midi_channel"));
            Assert.Equal("64", ini("page1_button2", "trigger_midi_note"));
            Assert.Equal("all", ini("page1_button2", "trigger_calendar_year"));
            Assert.Equal("friday", ini("page1_button2", "trigger_calendar_day"));
            Assert.Equal("20", ini("page1_button2", "trigger_calendar_hour"));
            Assert.Equal("all", ini("page1_button2", "trigger_calendar_minute"));
            // Minute and year default to all, and hour_off is left unset.
            Assert.Null(ini("page1_button2", "trigger_calendar_hour_off"));
            Assert.Equal("pan_tilt\n< z >", button(0, 0, 1).Text);
        }

        [Fact]
        public void Page_play_modes_are_kept_and_chase_and_random_exclude_each_other()
        {
            start();
            click("swap_ToolStripMenuItemPage_Click");
            click("sequential_ToolStripMenuItemPage_Click");
            Assert.Equal("yes", ini("page1", "swap"));
            Assert.Equal("yes", ini("page1", "sequential"));
            // Random and sequential exclude each other. Sequential is written as false rather than
            // removed, and the page's own field is cleared as well.
            click("random_ToolStripMenuItemPage_Click");
            Assert.Equal("yes", ini("page1", "random"));
            Assert.Equal("false", ini("page1", "sequential"));
            Assert.False((bool)page_field(0, "sequential"));
            // Opening the page menu sets its check marks from the page state.
            call("contextMenuStrip_page_Opening", null, new System.ComponentModel.CancelEventArgs());
            Assert.True(control<ToolStripMenuItem>("random_ToolStripMenuItemPage").Checked);
            Assert.False(control<ToolStripMenuItem>("sequential_ToolStripMenuItemPage").Checked);
            // A second click on swap removes the key instead of writing a no value.
            click("swap_ToolStripMenuItemPage_Click");
            Assert.Null(ini("page1", "swap"));
        }

        [Fact]
        public void A_button_menu_offers_only_what_its_kind_allows()
        {
            start();
            // With no button right-clicked yet, the button menu refuses to open.
            var opening = new System.ComponentModel.CancelEventArgs();
            call("contextMenuStrip_button_Opening", null, opening);
            Assert.True(opening.Cancel);
            // Button index 2 is intro.tml, a timeline. For it, flash and speed are disabled but no
            // loop stays on.
            right_click(0, 2);
            call("contextMenuStrip_button_Opening", null, new System.ComponentModel.CancelEventArgs());
            Assert.False(control<ToolStripMenuItem>("flash_ToolStripMenuItemButton").Enabled);
            Assert.False(control<ToolStripMenuItem>("speed_ToolStripMenuItemButton").Enabled);
            Assert.True(control<ToolStripMenuItem>("no_loop_ToolStripMenuItemButton").Enabled);
            // The chase scene allows both preset and speed.
            right_click(0, 0);
            call("contextMenuStrip_button_Opening", null, new System.ComponentModel.CancelEventArgs());
            Assert.True(control<ToolStripMenuItem>("preset_ToolStripMenuItemButton").Enabled);
            Assert.True(control<ToolStripMenuItem>("speed_ToolStripMenuItemButton").Enabled);
        }
    }
}
