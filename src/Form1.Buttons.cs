/*
 * Handles the live board's scene buttons: plain clicks, flash releases, right-click menu actions,
 * the pause/go fade and the display toggles. A click is resolved into the shared selected_button
 * coordinates, then the button is switched on through add_button or off through remove_button;
 * swap pages first switch off the page's other buttons, and pause mode only marks buttons so that
 * release_paused_buttons flips them later. add_button and remove_button choose by file extension:
 * a name without one is a binary scene kept in the scene array, a .tml name goes to a window
 * titled "TimeLine" by WM_COPYDATA, and other names go to the screen-control peer as LOAD, PLAY
 * and OFF UDP messages. Button and display settings are written to the ini file, and removing a
 * button also renumbers the later buttons' ini sections and closes the gap in its column. One
 * timer runs the pause fade, one waits for the peer before sending PLAY, and one draws a four-beat
 * indicator.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using Multimedia.Midi;

namespace Live
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Scans every board, page and button for the control that raised the event and stores its
        /// board, page and index in the shared selected_button field, which the click and mouse-up
        /// handlers read afterwards. The scan does not stop at a match, so the last match wins;
        /// when the sender is not a scene button it returns false and selected_button keeps its
        /// previous value.
        /// </summary>
        private bool get_selected_button(object sender)
        {
            int b, p, k;

            bool found = false;

            for (b = 0; b < nb_boards; b++)
            {
                for (p = 0; p < nb_pages; p++)
                {
                    // The bound is the page's nb_buttons, so button_scene[b][p] is only read up to
                    // the number of buttons that page holds.
                    for (k = 0; k < struct_tabpage[p].nb_buttons; k++)
                    {
                        if (sender == button_scene[b][p][k])
                        {
                            selected_button.board = b;
                            selected_button.page = p;
                            selected_button.button = k;
                            
                            found = true;
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Toggles the clicked button's content on or off, or in pause mode only marks it, then
        /// redraws it on every board. Clicks do nothing while frozen, and flash buttons are not
        /// toggled here.
        /// </summary>
        private void button_scene_Click(object sender, EventArgs e)
        {
            //Click
            //Start or stop a scene
            if (frozen) { return; }
            
            int b;

            if(get_selected_button(sender))
            {
            // Flash buttons are not toggled by a click; button_scene_MouseUp switches them off
            // when the left button is released.
            if(struct_tabpage[selected_button.page].struct_button[selected_button.button].flash) { return; }
            
            if (!pause) //normal behavior
            {
                // swap mode
                if (struct_tabpage[selected_button.page].swap)
                {
                    // A copy of selected_button, so changing its button and board here leaves
                    // selected_button pointing at the clicked button for the toggle below.
                    STRUCT_COORD coo = selected_button;

                    for (b = 0; b < struct_tabpage[selected_button.page].nb_buttons; b++)
                    {
                        // The clicked button is skipped so the toggle below still acts on it.
                        // Example: on a swap page with button 2 on, clicking button 5 switches
                        // button 2 off and removes its content, then turns button 5 on.
                        if(struct_tabpage[selected_button.page].struct_button[b].on && b!= selected_button.button)
                        {
                            struct_tabpage[selected_button.page].struct_button[b].on = false;
                            remove_button(struct_tabpage[selected_button.page].struct_button[b].name);
                            //refresh
                            coo.button = b;
                            refresh_button(coo);
                            for (int j = 0; j < nb_boards; j++)
                            {
                                coo.board = j;
                                refresh_button(coo);
                            }
                        }
                    }
                }

                if (!struct_tabpage[selected_button.page].struct_button[selected_button.button].on)
                {
                    // The on flag is set whatever add_button returns. add_button excludes this
                    // page and button when it stops other buttons that have an extension, so the
                    // clicked one is not switched off by it.
                    add_button(struct_tabpage[selected_button.page].struct_button[selected_button.button].name, selected_button.page ,selected_button.button);
                    struct_tabpage[selected_button.page].struct_button[selected_button.button].on = true;
                }
                else
                {
                    struct_tabpage[selected_button.page].struct_button[selected_button.button].on = false;
                    remove_button(struct_tabpage[selected_button.page].struct_button[selected_button.button].name);
                }
               
            }
            else // pause is checked
            {
                // In pause mode the on state is not touched: paused only records a pending flip,
                // applied by release_paused_buttons once Go is pressed and the fade ends. A second
                // click clears the mark.
                if (!struct_tabpage[selected_button.page].struct_button[selected_button.button].paused)
                {
                    struct_tabpage[selected_button.page].struct_button[selected_button.button].paused = true; // paused
                    struct_tabpage[selected_button.page].struct_button[selected_button.button].preset_paused = false; // preset button is not choosen to be paused
                }
                else
                {
                    struct_tabpage[selected_button.page].struct_button[selected_button.button].paused = false; // button is no more paused
                }

            }

                // The same page can be shown on several boards, so the button is redrawn on each;
                // this leaves selected_button.board at nb_boards - 1.
                for (b = 0; b < nb_boards; b++)
                {
                    selected_button.board = b;
                    refresh_button(selected_button);
                }
            }
        }


        /// <summary>
        /// Releasing the left mouse button on a flash button switches it off, removes its content
        /// and redraws it on every board. Unlike a click, this is not blocked by frozen or pause.
        /// </summary>
        private void button_scene_MouseUp(object sender, MouseEventArgs e)
        {
            //on flash button released : turn scene off and refresh buttons

            if(get_selected_button(sender))
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (struct_tabpage[selected_button.page].struct_button[selected_button.button].flash)
                    {
                        struct_tabpage[selected_button.page].struct_button[selected_button.button].on = false;
                        remove_button(struct_tabpage[selected_button.page].struct_button[selected_button.button].name);
                        STRUCT_COORD coo = selected_button;
                        
                        for (int b = 0; b < nb_boards; b++)
                        {
                            coo.board = b;
                            refresh_button(coo);
                        }
                    }
                }
            }
        }

        private void contextMenuStrip_button_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            
        }

        /// <summary>
        /// Asks for confirmation, then removes the right-clicked button from the page's button
        /// array, from the ini file and from the grid layout. Later buttons move down one index and
        /// their ini sections are renamed to match. Buttons below it in its column move up one
        /// line, and if its column becomes empty, the columns to its right move left.
        /// </summary>
        private void remove_ToolStripMenuItemButton_Click(object sender, EventArgs e)
        {
            
            // right_clicked_button is reset to -1 at the end of this handler, so choosing Remove
            // again without a new right-click does nothing.
            if(right_clicked_button.button < 0) { return; }

            int b, bb, p, k;
            int[] line;

            p = right_clicked_button.page;
            k = right_clicked_button.button;
            bb = struct_tabpage[p].nb_buttons;

            string button_short_name = Path.GetFileNameWithoutExtension(struct_tabpage[p].struct_button[k].name);

            DialogResult result = MessageBox.Show(Messages.MB_remove_button[lang] + " \"" + button_short_name + "\"", "Remove button", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (result == DialogResult.No)
            {
                return;
            }

            // Captured before the array shift below, which overwrites slot k with the next button.
            int removed_button_line = struct_tabpage[p].struct_button[k].line;
            int removed_button_column = struct_tabpage[p].struct_button[k].column;

            //get line number for each column

            line = new int[50]; //for each column
            for (b = 0; b < 50; b++)
            {
                line[b] = -1;

            }
            for (b = 0; b < bb; b++)
            {
                if (struct_tabpage[p].struct_button[b].line > line[struct_tabpage[p].struct_button[b].column])
                {
                    line[struct_tabpage[p].struct_button[b].column] = struct_tabpage[p].struct_button[b].line;
                }
            }

            // Example: with bb = 5 and k = 1, slots 2 to 4 move to 1 to 3; slot 4 keeps a copy of
            // the old last button, which falls outside the count once nb_buttons is decremented.
            for (b = k; b < bb - 1; b++)
            {
                struct_tabpage[p].struct_button[b] = struct_tabpage[p].struct_button[b + 1];
            }


            // Section k + 1 is deleted before the later sections are renamed, so renaming section
            // k + 2 to k + 1 does not meet the old entries.
            remove_button_from_ini(p, k);

            ArrayList list = new ArrayList();
            StreamReader sr = new StreamReader(original_path + LIVE_INI_FILE);
            string s = null;

            // Reads the whole ini into memory and renames each line naming a later button on this
            // page. Example: removing k = 2 (section 3) turns "page1_button4" into
            // "page1_button3", "page1_button5" into "page1_button4", and so on.
            while ((s = sr.ReadLine()) != null)
            {
                if (s.Contains("page" + (p + 1) + "_button"))
                {
                    string[] ssplit, ssplit2;
                    // Example: "[page1_button4]" split on 'n' gives "[page1_butto" and "4]", and
                    // splitting the second part on ']' leaves "4".
                    ssplit = s.Split('n');
                    ssplit2 = ssplit[1].Split((']'));
                    int buttonnumber = Convert.ToInt32(ssplit2[0]);
                    if (buttonnumber > (k + 1))
                    {
                        s = s.Replace("_button" + buttonnumber, "_button" + (buttonnumber - 1));
                    }
                }
                list.Add(s);
            }
            sr.Close();

            // The file is rewritten in full from the collected lines, in their original order.
            StreamWriter sw = new StreamWriter(original_path + LIVE_INI_FILE);
            for (b = 0; b < list.Count; b++)
            {
                sw.WriteLine(list[b]);
            }
            sw.Close();

            //update displayed board
            
            struct_tabpage[p].nb_buttons--;
            bb = struct_tabpage[p].nb_buttons;

            // The stored count follows the in-memory count so both agree before the layout is
            // corrected.
            set_int_from_ini("page" + (p + 1), "nb_buttons", bb);

            // Closes the gap in the removed button's column: each button below it moves up one
            // line. The ini holds 1-based lines and sections, hence the + 1 on both; b + 1 is the
            // button's index after the shift, which matches the renamed sections.
            for (b = 0; b < bb; b++)
            {
                if (struct_tabpage[p].struct_button[b].column == removed_button_column)
                {
                    if (struct_tabpage[p].struct_button[b].line > removed_button_line)
                    {
                        struct_tabpage[p].struct_button[b].line--;
                        //update ini
                        set_int_from_ini("page" + (p + 1) + "_button" + (b + 1), "line", struct_tabpage[p].struct_button[b].line + 1);
                    }

                }
            }

            // The column is dropped only when no remaining button is still in it.
            bool remove_a_column = true;
            for (b = 0; b < bb; b++)
            {
                if (struct_tabpage[p].struct_button[b].column == removed_button_column)
                {
                    remove_a_column = false;
                }
            }
            if (remove_a_column)
            {
                for (b = 0; b < bb; b++)
                {
                    // No remaining button has removed_button_column itself, so this moves every
                    // column to its right one step left, again writing the 1-based value to the
                    // ini.
                    if (struct_tabpage[p].struct_button[b].column >= removed_button_column)
                    {
                        struct_tabpage[p].struct_button[b].column--;
                        set_int_from_ini("page" + (p + 1) + "_button" + (b + 1), "column", struct_tabpage[p].struct_button[b].column + 1);
                    }
                }

                //refresh board
                refresh_board();
            }

            // Clears the right-click target so later menu handlers see no selected button.
            right_clicked_button.board = -1;
            right_clicked_button.page = -1;
            right_clicked_button.button = -1;
            
            refresh_board();

        }

        /// <summary>
        /// Toggles frozen, which makes button_scene_Click ignore clicks, and shows the state by the
        /// button's back colour; the board is redrawn either way.
        /// </summary>
        private void button_freeze_Click(object sender, EventArgs e)
        {
            if(!frozen)
            {
                frozen = true;
                button_freeze.BackColor = color_button_on;
            }
            else
            {
                frozen = false;
                button_freeze.UseVisualStyleBackColor = true;
            }
            refresh_board();

        }

        /// <summary>
        /// Opens the trigger settings window for the right-clicked button, centred over the first
        /// board, and hands it the button's current triggers. trigger_button_screen_is_on stops a
        /// second window from opening; this handler sets it and does not clear it.
        /// </summary>
        private void trigger_ToolStripMenuItemButton_Click(object sender, EventArgs e)
        {
            //show trigger form window

            int p = right_clicked_button.page;
            int k = right_clicked_button.button;
            
            if(p < 0 || k < 0) { return; }

            if (trigger_button_screen_is_on) { return; }

            form_trigger_button = new form_trigger_button(this);
            form_trigger_button.Owner = this;
            form_trigger_button.StartPosition = FormStartPosition.Manual;

            form_trigger_button.Location = Location;

            Point p_board = tabControl_board[0].Location;
            p_board = tabControl_board[0].PointToScreen(p_board);
            // Each offset is added only when positive, so a window larger than the board keeps the
            // board's corner on that axis instead of being pushed left or up.
            if (tabControl_board[0].Left + tabControl_board[0].Width / 2 - form_trigger_button.Width / 2 > 0)
            {
                p_board.X += tabControl_board[0].Left + tabControl_board[0].Width / 2 - form_trigger_button.Width / 2;
            }
            if (tabControl_board[0].Top + tabControl_board[0].Height / 2 - form_trigger_button.Height / 2 > 0)
            {
                p_board.Y += tabControl_board[0].Top + tabControl_board[0].Height / 2 - form_trigger_button.Height / 2;
            }

            form_trigger_button.Location = new Point(p_board.X, p_board.Y);

            // The settings are copied field by field from the button into a separate struct before
            // being passed to the window.
            STRUCT_TRIGGER tri;

            tri.keyboard = struct_tabpage[p].struct_button[k].keyboard;
            tri.dmx = struct_tabpage[p].struct_button[k].dmx;
            tri.midi_channel = struct_tabpage[p].struct_button[k].midi_channel;
            tri.midi_note = struct_tabpage[p].struct_button[k].midi_note;
            // The MIDI device is the form-wide selection, not a per-button setting.
            tri.midi_device = selected_midi_device;
            tri.struct_calendar = struct_tabpage[p].struct_button[k].struct_calendar;


            // The settings are handed over before Show, so the window shows them when it opens.
            form_trigger_button.current_trigger_struct(tri);

            form_trigger_button.Show();

            trigger_button_screen_is_on = true;

        }

        /// <summary>
        /// Maps the trackbar position to a label and to fade_time in tenths of a second. Any value
        /// outside 2 to 7 is treated like position 1, a zero fade.
        /// </summary>
        private void trackBar_fade_Scroll(object sender, EventArgs e)
        {
            switch (trackBar_fade.Value)
            {

                // The fade timer ticks every fade_time * 10 ms and stops after ten ticks, so the
                // fade lasts fade_time * 100 ms: position 5 gives 50, a 500 ms interval and 5 s,
                // as the label reads.
                case 1:
                    label_fade.Text = "0 s";
                    fade_time = 0;
                    // Setting the counter to 10 makes a fade timer that is already running stop
                    // and release the paused buttons on its next tick.
                    fade_time_counter = 10; // for progress bar
                    progressBar_fade.Increment(10);
                    break;
                case 2:
                    label_fade.Text = "0,5 s";
                    fade_time = 5;
                    break;
                case 3:
                    label_fade.Text = "1 s";
                    fade_time = 10;
                    break;
                case 4:
                    label_fade.Text = "2 s";
                    fade_time = 20;
                    break;
                case 5:
                    label_fade.Text = "5 s";
                    fade_time = 50;
                    break;
                case 6:
                    label_fade.Text = "10 s";
                    fade_time = 100;
                    break;
                case 7:
                    label_fade.Text = "20 s";
                    fade_time = 200;
                    break;
                default:
                    label_fade.Text = "0 s";
                    fade_time = 0;
                    fade_time_counter = 10; // for progress bar
                    progressBar_fade.Increment(10);
                    break;
            }
        }

        /// <summary>
        /// Advances the progress bar one step per tick; after the tenth tick (counter counting up
        /// from 0) the timer stops and the paused buttons are released.
        /// </summary>
        private void timer_refresh_progressBar_fade_Tick(object sender, EventArgs e)
        {
            fade_time_counter++;
            progressBar_fade.PerformStep();
            // end of timer : release paused buttons
            if (fade_time_counter >= 10)
            {
                timer_refresh_progressBar_fade.Stop();
                release_paused_buttons();
            }
        }
        /// <summary>
        /// Applies the changes queued during pause on every page: each paused button has its on
        /// state flipped, with add_button or remove_button called to match, and each preset_paused
        /// button gets its queued preset. Both marks are cleared.
        /// </summary>
        private void release_paused_buttons()
        {
            int p, k, b;
            for (p = 0; p < nb_pages; p++)
            {
                for(k = 0; k < struct_tabpage[p].nb_buttons; k++)
                {
                    if (struct_tabpage[p].struct_button[k].paused)
                    {

                        struct_tabpage[p].struct_button[k].paused = false;

                        // Flipping rather than setting means a pause-marked button that was on
                        // goes off, and one that was off goes on.
                        if (struct_tabpage[p].struct_button[k].on)
                        {
                            struct_tabpage[p].struct_button[k].on = false;
                            remove_button(struct_tabpage[p].struct_button[k].name);
                        }
                        else
                        {
                            struct_tabpage[p].struct_button[k].on = true;
                            add_button(struct_tabpage[p].struct_button[k].name, p, k);
                        }

                        for (b = 0; b < nb_boards; b++)
                        {

                            // Only boards currently showing page p are redrawn; other boards pick
                            // up the change when that page is shown.
                            if (tabControl_board[b].SelectedIndex == p)
                            {
                                STRUCT_COORD coo;
                                coo.board = b;
                                coo.page = p;
                                coo.button = k;
                                refresh_button(coo);
                            }
                        }

                    }
                    if (struct_tabpage[p].struct_button[k].preset_paused)
                    {
                        struct_tabpage[p].struct_button[k].preset_paused = false;
                        // selected_preset_paused holds the preset chosen during pause; it becomes
                        // the active one only now.
                        struct_tabpage[p].struct_button[k].selected_preset = struct_tabpage[p].struct_button[k].selected_preset_paused;

                        for (b = 0; b < nb_boards; b++)
                        {

                            if (tabControl_board[b].SelectedIndex == p)
                            {
                                STRUCT_COORD coo;
                                coo.board = b;
                                coo.page = p;
                                coo.button = k;
                                refresh_button(coo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Toggles between pause, where clicks only mark buttons, and go, which releases the marks
        /// either at once or after the fade chosen on the trackbar.
        /// </summary>
        private void button_pause_go_Click(object sender, EventArgs e)
        {
            //run scenes prepared on keyboard
            if (!pause) // go to pause
            {
                button_pause_go.BackColor = color_button_on;
                //use the fade time  in timer to wait before launching all scenes
                progressBar_fade.Value = 1;
                // Stopping the timer keeps a fade still running from an earlier Go from releasing
                // buttons during the new pause.
                timer_refresh_progressBar_fade.Stop();
                pause = true;

            }
            else // pass to pause mode off
            {
                
                button_pause_go.UseVisualStyleBackColor = true;
                
                pause = false;
                //release paused buttons
                if (fade_time != 0)
                {
                    // The counter restarts from 0 so the timer runs its full ten ticks; e.g.
                    // fade_time 20 gives 200 ms ticks and 2 s in total.
                    fade_time_counter = 0;
                    timer_refresh_progressBar_fade.Interval = fade_time * 10;
                    timer_refresh_progressBar_fade.Start();
                }
                else
                {
                    // With no fade the bar is shown full and the buttons are released at once.
                    progressBar_fade.Value = 10;
                    release_paused_buttons();
                }


            }

        }

        /// <summary>
        /// Toggles swap mode for the page returned by get_focused_page (a negative value means
        /// none). Turning it off deletes the ini key instead of writing "no".
        /// </summary>
        private void swap_ToolStripMenuItemPage_Click(object sender, EventArgs e)
        {
            int p = get_focused_page();
            if(p >= 0)
            {
                if (swap_ToolStripMenuItemPage.Checked)
                {
                    swap_ToolStripMenuItemPage.Checked = false;
                    struct_tabpage[p].swap = false;
                    remove_key_from_ini("page" + (p + 1), "swap");
                }
                else
                {
                    swap_ToolStripMenuItemPage.Checked = true;
                    struct_tabpage[p].swap = true;
                    set_string_from_ini("page" + (p + 1), "swap", "yes");
                }
            }
        }

        /// <summary>
        /// Toggles the flash setting of the right-clicked button in the ini (1-based page and
        /// button sections); the in-memory flash flag is not changed by this handler.
        /// </summary>
        private void flash_ToolStripMenuItemButton_Click(object sender, EventArgs e)
        {
            int p = right_clicked_button.page;
            int k = right_clicked_button.button;

            if(right_clicked_button.button < 0) { return; }

            if (!struct_tabpage[p].struct_button[k].flash)
            {
                set_string_from_ini("page" + (p + 1) + "_button" + (k + 1), "flash", "yes");
            }
            else
            {
                remove_key_from_ini("page" + (p + 1) + "_button" + (k + 1), "flash");
            }
        }

        /// <summary>
        /// Toggles the no_loop ini key of the right-clicked button the same way; add_button reads
        /// the in-memory no_loop flag to pick the loop value sent with PLAY.
        /// </summary>
        private void no_loop_ToolStripMenuItemButton_Click(object sender, EventArgs e)
        {
            int p = right_clicked_button.page;
            int k = right_clicked_button.button;

            if (right_clicked_button.button < 0) { return; }

            if (!struct_tabpage[p].struct_button[k].no_loop)
            {
                set_string_from_ini("page" + (p + 1) + "_button" + (k + 1), "no_loop", "yes");
            }
            else
            {
                remove_key_from_ini("page" + (p + 1) + "_button" + (k + 1), "no_loop");
            }

        }

        /// <summary>
        /// Opens the speed window for the right-clicked button, guarded by
        /// speed_button_screen_is_on like the trigger window. Here the centring offsets are always
        /// added, even when negative.
        /// </summary>
        private void speed_ToolStripMenuItemButton_Click(object sender, EventArgs e)
        {
            int p = right_clicked_button.page;
            int k = right_clicked_button.button;

            if (right_clicked_button.page < 0 || right_clicked_button.button < 0) { return; }

            if (speed_button_screen_is_on) { return; }

            form_speed_button = new form_speed_button(this);
            form_speed_button.Owner = this;
            form_speed_button.StartPosition = FormStartPosition.Manual;

            form_speed_button.Location = Location;

            Point p_board = tabControl_board[0].Location;
            p_board = tabControl_board[0].PointToScreen(p_board);

            p_board.X += tabControl_board[0].Left + tabControl_board[0].Width / 2 - form_speed_button.Width / 2;
            p_board.Y += tabControl_board[0].Top + tabControl_board[0].Height / 2 - form_speed_button.Height / 2;

            form_speed_button.Location = new Point(p_board.X, p_board.Y);


            form_speed_button.current_speed_info(struct_tabpage[p].struct_button[k].speed);

            form_speed_button.Show();

            speed_button_screen_is_on = true;

        }

        /// <summary>
        /// Writes the opposite of the menu item's current Checked state to the display section and
        /// redraws the board; this handler itself does not change Checked. The four handlers below
        /// follow the same pattern for their own keys.
        /// </summary>
        private void keyboard_triggerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(!keyboard_triggerToolStripMenuItem.Checked)
            {
                set_string_from_ini("display", "trigger_keyboard", "yes");
            }
            else
            {
                set_string_from_ini("display", "trigger_keyboard", "no");
            }

            refresh_board();
        }

        /// <summary>
        /// Same pattern for the calendar trigger display key.
        /// </summary>
        private void calendar_triggerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!calendar_triggerToolStripMenuItem.Checked)
            {
                set_string_from_ini("display", "trigger_calendar", "yes");
            }
            else
            {
                set_string_from_ini("display", "trigger_calendar", "no");
            }

            refresh_board();
        }

        /// <summary>
        /// Same pattern for the MIDI trigger display key.
        /// </summary>
        private void midi_triggerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!midi_triggerToolStripMenuItem.Checked)
            {
                set_string_from_ini("display", "trigger_midi", "yes");
            }
            else
            {
                set_string_from_ini("display", "trigger_midi", "no");
            }

            refresh_board();
        }

        /// <summary>
        /// Same pattern for the DMX trigger display key.
        /// </summary>
        private void dmx_triggerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!dmx_triggerToolStripMenuItem.Checked)
            {
                set_string_from_ini("display", "trigger_dmx", "yes");
            }
            else
            {
                set_string_from_ini("display", "trigger_dmx", "no");
            }

            refresh_board();
        }

        /// <summary>
        /// Same pattern for the speed info display key.
        /// </summary>
        private void speed_infoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!speed_infoToolStripMenuItem.Checked)
            {
                set_string_from_ini("display", "speed_info", "yes");
            }
            else
            {
                set_string_from_ini("display", "speed_info", "no");
            }

            refresh_board();
        }




        /// <summary>
        /// Fills rscene from the file light\&lt;name&gt;.sce under original_path and ties it to the
        /// given page and button. Also sets the form-wide nb_channels as a side effect. Any read or
        /// format error is caught: the first failure shows one message, and later failures stay
        /// silent once loading_scenes_problem is set; it returns false on failure.
        /// </summary>
        private bool read_scene(ref STRUCT_SCENE rscene, string name, int page, int button)
        {
            //
            // Load a scene from its binary .sce file
            //

            int i;

            bool ok = false;
            try
            {
                string[] ssplit;
                ASCIIEncoding ascii = new ASCIIEncoding();
                byte[] step_name;

                byte[] data = File.ReadAllBytes(original_path + "\\light\\" + name + ".sce");
                MemoryStream ms = new MemoryStream(data);
                BinaryReader br = new BinaryReader(ms);

                rscene.type = br.ReadInt32();
                rscene.number_of_steps = br.ReadInt32();
                // Files with more steps than NB_STEPS are cut to the first NB_STEPS steps; the
                // bytes after them are not read.
                if (rscene.number_of_steps > NB_STEPS) { rscene.number_of_steps = NB_STEPS; }
                // Header layout: type, step count, then 16 bytes and two integers that are
                // skipped.
                br.ReadBytes(16); // to be ignored
                br.ReadInt32(); // to be ignored
                br.ReadInt32(); // to be ignored

                // Type 1 steps hold NB_CHANNELS_PER_UNIVERSE channels each; every other type holds
                // 1024, and each level and fade block is read with that size.
                switch (rscene.type)
                {
                    case 1:
                        nb_channels = NB_CHANNELS_PER_UNIVERSE;
                        break;
                    default:
                        nb_channels = 1024;
                        break;
                }

                // Types 1 and 2 carry one extra step block before the steps. It is read into
                // step[0], and the loop below writes step[0] again when number_of_steps is at
                // least 1.
                if (rscene.type == 1 || rscene.type == 2)
                {
                    br.ReadBytes(nb_channels).CopyTo(rscene.step[0].level, 0);
                    br.ReadBytes(nb_channels).CopyTo(rscene.step[0].fade, 0);
                    rscene.step[0].length = br.ReadInt32();
                    rscene.step[0].length_modified = rscene.step[0].length;
                    step_name = br.ReadBytes(16);
                    rscene.step[0].name = ascii.GetString(step_name);
                    // The 16-byte name is cut at its first NUL, so "AB" followed by 14 zero bytes
                    // becomes "AB".
                    ssplit = rscene.step[0].name.Split('\0');
                    rscene.step[0].name = ssplit[0];
                    br.ReadInt32(); // to be ignored
                    br.ReadInt32(); // to be ignored
                }

                for (i = 0; i < rscene.number_of_steps; i++)
                {
                    br.ReadBytes(nb_channels).CopyTo(rscene.step[i].level, 0);
                    br.ReadBytes(nb_channels).CopyTo(rscene.step[i].fade, 0);
                    rscene.step[i].length = br.ReadInt32();
                    step_name = br.ReadBytes(16);
                    rscene.step[i].name = ascii.GetString(step_name);
                    ssplit = rscene.step[i].name.Split('\0');
                    rscene.step[i].name = ssplit[0];
                    // An unnamed step is given its 1-based number, e.g. "3" for i = 2; every
                    // loop-read name then gets one NUL appended.
                    if (rscene.step[i].name.Length == 0) { rscene.step[i].name = (i + 1).ToString(); }
                    rscene.step[i].name = rscene.step[i].name + '\0';
                    br.ReadInt32(); // to be ignored
                    br.ReadInt32(); // to be ignored
                    // length_modified starts equal to the stored length.
                    rscene.step[i].length_modified = rscene.step[i].length;
                }

                rscene.name = name;
                rscene.counter = 0;
                rscene.counter_step = 0;
                // The scene takes its speed from the button and starts at counter 0, step 0.
                rscene.speed = struct_tabpage[page].struct_button[button].speed;
                rscene.page = page;
                rscene.button = button;
                // The current dmx output is copied into dmx_previous when the scene is loaded.
                dmx.CopyTo(rscene.dmx_previous, 0);
                ok = true;
            }
            catch
            {
                // Failure with reading file
                if (loading_scenes_problem == false)
                {
                    loading_scenes_problem = true;
                    MessageBox.Show(Messages.can_not_read_scene[lang] + " '" + name + "'", Messages.problem[lang], MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            
            return ok;
        }

        /// <summary>
        /// Starts a button's content, chosen by the extension of name. No extension loads the scene
        /// and appends it to scene[]; this is the only case that returns true. .tml asks the
        /// TimeLine window to play it; any other extension asks the screen-control peer to load it,
        /// then a timer sends PLAY.
        /// </summary>
        unsafe private bool add_button(string name, int page, int button)
        {
            int k, p;
            string extension = Path.GetExtension(name);
            bool finish = false;
            COPYDATASTRUCT cds;

            switch (extension.ToLower())
            {
                case "": // assigner une scene
                    if (read_scene(ref scene_buffer, name, page, button))
                    {
                        //copy buffer to scene[]
                        copy_scene(ref scene_buffer, ref scene[nb_scenes]);
                        // nb_scenes counts the active entries of scene[]; remove_button shifts
                        // entries down to keep them contiguous.
                        nb_scenes++;
                        finish = true;
                    }
                    break;

                case ".tml": // TimeLine (.tml) pour le son et animation + videos
                    
                    //stop all buttons with a name having an extension
                    for (p = 0; p < nb_pages; p++)
                    {
                        for ( k = 0; k < struct_tabpage[p].nb_buttons; k++)
                        {
                            // stop button avec extension
                            extension = Path.GetExtension(struct_tabpage[p].struct_button[k].name);

                            // Any other button that is on and has an extension is switched off and
                            // redrawn. Only its flag changes; remove_button is not called for it.
                            if (struct_tabpage[p].struct_button[k].on == true && extension != "")
                            {
                                if (page != p || button != k)
                                {
                                    struct_tabpage[p].struct_button[k].on = false;
                                    refresh_button_for_all_boards(p, k);
                                }
                            }
                        }
                    }
                    
                    
                    IntPtr hWnd_timeline;
                    // If no window titled "TimeLine" with class CLASSNAME_PB exists, nothing is
                    // sent.
                    hWnd_timeline = FindWindow(CLASSNAME_PB, "TimeLine");
                    if (hWnd_timeline != IntPtr.Zero)
                    {
                        cds.dwData = TIMELINE_PLAYTIMELINE;
                        // The name goes as code page 1252 bytes with a NUL terminator, and cbData
                        // counts the terminator.
                        byte[] bytes = Encoding.GetEncoding(1252).GetBytes(name + '\0');
                        cds.cbData = bytes.Length;
                        // fixed pins the byte array so lpData stays valid while SendMessage runs;
                        // the call returns only after the target window has handled the message.
                        fixed (byte* ptrStr = bytes)
                        {
                            cds.lpData = (IntPtr)ptrStr;
                            SendMessage(hWnd_timeline, WM_COPYDATA, 0, ref cds);
                        }
                    }
                    break;

                default:
                    {
                        // stop all buttons with a name having an extension
                        if (screencontrol_com_is_ok)
                        {
                            // Nothing happens for these names unless screencontrol_com_is_ok is
                            // set; otherwise other extension buttons are switched off as in the
                            // .tml case.
                            for (p = 0; p < nb_pages; p++)
                            {
                                for (k = 0; k < struct_tabpage[p].nb_buttons; k++)
                                {
                                    // stop button avec extension
                                    extension = Path.GetExtension(struct_tabpage[p].struct_button[k].name);

                                    if (struct_tabpage[p].struct_button[k].on == true && extension != "")
                                    {
                                        if (page != p || button != k)
                                        {
                                            struct_tabpage[p].struct_button[k].on = false;
                                            refresh_button_for_all_boards(p, k);
                                        }
                                    }
                                }
                            }

                            // The name and loop flag are kept in fields because PLAY is sent later
                            // by timer_screencontrol_play_Tick, not here.
                            screencontrol_file_name = name;
                            if (struct_tabpage[page].struct_button[button].no_loop) { screencontrol_loop = false; }
                            else { screencontrol_loop = true; }

                            string s;

                            s = "LOAD" + '|' + name;
                            buffer_udp_send = Encoding.ASCII.GetBytes(s);
                            // The send and the receive are both started asynchronously, with the
                            // callbacks send_udp_callback and receive_udp_callback.
                            socket_screencontrol.BeginSendTo(buffer_udp_send, 0, buffer_udp_send.Length, SocketFlags.None, ep_screencontrol, new AsyncCallback(send_udp_callback), null);
                            socket_screencontrol.BeginReceiveFrom(buffer_udp_receive, 0, buffer_udp_receive.Length, SocketFlags.None, ref ep_screencontrol, new AsyncCallback(receive_udp_callback), null);

                            
                            // wait to be ready to play
                            timer_screencontrol_play.Interval = 300;
                            // The first check is after 300 ms; the tick handler shortens the wait
                            // to 200 ms between later checks.
                            timer_screencontrol_play.Start();
                        }
                    }
                    break;
            }
            return finish;
        }

        /// <summary>
        /// Polls screencontrol_is_ready_to_play. Once it is set, the timer stops, the flag is
        /// cleared and PLAY is sent for the stored file name.
        /// </summary>
        private void timer_screencontrol_play_Tick(object sender, EventArgs e)
        {
            if (screencontrol_is_ready_to_play)
            {
                timer_screencontrol_play.Stop();
                screencontrol_is_ready_to_play = false;

                //play video in loop
                string s = "PLAY" + '|' + screencontrol_file_name;
                // The last field is 1 to loop and 0 when the button has no_loop set.
                if (screencontrol_loop) { s += "|0|0|1"; }
                else { s += "|0|0|0"; }

                buffer_udp_send = Encoding.ASCII.GetBytes(s);
                socket_screencontrol.BeginSendTo(buffer_udp_send, 0, buffer_udp_send.Length, SocketFlags.None, ep_screencontrol, new AsyncCallback(send_udp_callback), null);

            }
            else
            {
                timer_screencontrol_play.Interval = 200;
            }

        }

        /// <summary>
        /// Stops a button's content, chosen by extension as in add_button. A scene is removed from
        /// scene[] by name; .tml sends TIMELINE_STOP to the TimeLine window; other names send OFF
        /// to the screen-control peer. It returns true when something was removed or sent.
        /// </summary>
        unsafe private bool remove_button(string name)
        {

            string extension = Path.GetExtension(name);
            bool finish = false;
            COPYDATASTRUCT cds;

            switch (extension.ToLower())
            {
                case "": // assigner une scene
                    // Only the first scene with this name is removed.
                    for (int i = 0; i < nb_scenes; i++)
                    {
                        if (scene[i].name == name)
                        {
                            //move scenes on the right of the scene to remove
                            if (nb_scenes > 1)
                            {
                                // Example: with nb_scenes = 3 and a match at i = 0, scene[1] moves
                                // to 0 and scene[2] to 1; nb_scenes becomes 2 and slot 2 is
                                // cleared below.
                                for (int z = i; z < (nb_scenes - 1); z++)
                                {
                                    copy_scene(ref scene[z + 1], ref scene[z]);
                                }
                            }
                            nb_scenes--;

                            // reset data in buffer
                            scene[nb_scenes].counter = 0;
                            scene[nb_scenes].counter_step = 0;
                            // The freed last slot is cleared over all 1024 channels, the largest
                            // channel count read_scene uses.
                            for (int z = 0; z < 1024; z++)
                            {
                                scene[nb_scenes].dmx_next[z] = 0;
                                scene[nb_scenes].dmx_previous[z] = 0;
                            }
                            scene[nb_scenes].name = "";
                            scene[nb_scenes].number_of_steps = 0;
                            scene[nb_scenes].speed = 0;
                            scene[nb_scenes].type = 0;
                            scene[nb_scenes].is_already_on = false;
                            
                            // Setting i to the new count ends the loop after this match.
                            i = nb_scenes; // to exit the loop

                            finish = true;
                        }
                    }

                    break;

                case ".tml": // TimeLine (.tml) pour le son et animation + videos
                    IntPtr hWnd_timeline;
                    hWnd_timeline = FindWindow(CLASSNAME_PB, "TimeLine");
                    if (hWnd_timeline != IntPtr.Zero)
                    {
                        cds.dwData = TIMELINE_STOP;
                        byte[] bytes = Encoding.GetEncoding(1252).GetBytes(name + '\0');
                        cds.cbData = bytes.Length;
                        fixed (byte* ptrStr = bytes )
                        {
                            cds.lpData = (IntPtr)ptrStr;
                            SendMessage(hWnd_timeline, WM_COPYDATA, 0, ref cds);
                        }
                        // Returns true only when the TimeLine window was found and the message was
                        // sent.
                        finish = true;
                    }
                    break;

                default:
                    {
                        if (screencontrol_com_is_ok)
                        {
                            string s;

                            // Returns true only when screencontrol_com_is_ok is set and the OFF
                            // message was sent.
                            s = "OFF" + '|' + name;
                            buffer_udp_send = Encoding.ASCII.GetBytes(s);
                            socket_screencontrol.BeginSendTo(buffer_udp_send, 0, buffer_udp_send.Length, SocketFlags.None, ep_screencontrol, new AsyncCallback(send_udp_callback), null);
                            finish = true;
                        }
                    }
                    break;
            }


            return finish;
        }

        /// <summary>
        /// Draws four stacked bars in pictureBox_manual_bpm and lights the one for the current
        /// beat, then advances the beat. Drawing is done straight onto the control on each tick.
        /// </summary>
        private void timer_manual_bpm_Tick(object sender, EventArgs e)
        {
            Brush bgr = new SolidBrush(color_background);
            Brush dark_red = new SolidBrush(Color.DarkRed);
            Brush red = new SolidBrush(Color.Red);
            Graphics g = pictureBox_manual_bpm.CreateGraphics();

            Rectangle clientRectangle = pictureBox_manual_bpm.ClientRectangle;

            Rectangle r1 = new Rectangle();
            Rectangle r2 = new Rectangle();
            Rectangle r3 = new Rectangle();
            Rectangle r4 = new Rectangle();

            // The 10 pixels are the 2-pixel top and bottom margins plus three 2-pixel gaps. Each
            // bar takes an even share of the height still left, so rounding leftovers go to the
            // lower bars; for a height of 51 the bars are 10, 10, 10 and 11.
            r1.Height = (clientRectangle.Height - 10) / 4;
            r2.Height = (clientRectangle.Height - (r1.Height + 10)) / 3;
            r3.Height = (clientRectangle.Height - (r1.Height + r2.Height + 10)) / 2;
            r4.Height = clientRectangle.Height - (r1.Height + r2.Height + r3.Height + 10);

            r1.Y = clientRectangle.Top + 2;
            r2.Y = clientRectangle.Top + r1.Height + 4;
            r3.Y = clientRectangle.Top + r1.Height + r2.Height + 6;
            r4.Y = clientRectangle.Top + r1.Height + r2.Height + r3.Height + 8;

            r1.X = clientRectangle.Left + 2;
            r2.X = clientRectangle.Left + 2;
            r3.X = clientRectangle.Left + 2;
            r4.X = clientRectangle.Left + 2;

            r1.Width = clientRectangle.Width - 4;
            r2.Width = r1.Width;
            r3.Width = r1.Width;
            r4.Width = r1.Width;


            // The whole area is cleared to the background colour first so the previous beat's
            // drawing does not remain.
            g.FillRectangle(bgr, clientRectangle.Left, clientRectangle.Top, clientRectangle.Width, clientRectangle.Height);

            // Beats 1 to 4 light bars 1 to 4 in bright red; any other value leaves all four dark.
            switch (manual_bpm_beat)
            {
                case 1:
                    g.FillRectangle(red, r1.Left, r1.Top, r1.Width, r1.Height);
                    g.FillRectangle(dark_red, r2.Left, r2.Top, r2.Width, r2.Height);
                    g.FillRectangle(dark_red, r3.Left, r3.Top, r3.Width, r3.Height);
                    g.FillRectangle(dark_red, r4.Left, r4.Top, r4.Width, r4.Height);
                    break;
                case 2:
                    g.FillRectangle(dark_red, r1.Left, r1.Top, r1.Width, r1.Height);
                    g.FillRectangle(red, r2.Left, r2.Top, r2.Width, r2.Height);
                    g.FillRectangle(dark_red, r3.Left, r3.Top, r3.Width, r3.Height);
                    g.FillRectangle(dark_red, r4.Left, r4.Top, r4.Width, r4.Height);
                    break;
                case 3:
                    g.FillRectangle(dark_red, r1.Left, r1.Top, r1.Width, r1.Height);
                    g.FillRectangle(dark_red, r2.Left, r2.Top, r2.Width, r2.Height);
                    g.FillRectangle(red, r3.Left, r3.Top, r3.Width, r3.Height);
                    g.FillRectangle(dark_red, r4.Left, r4.Top, r4.Width, r4.Height);
                    break;
                case 4:
                    g.FillRectangle(dark_red, r1.Left, r1.Top, r1.Width, r1.Height);
                    g.FillRectangle(dark_red, r2.Left, r2.Top, r2.Width, r2.Height);
                    g.FillRectangle(dark_red, r3.Left, r3.Top, r3.Width, r3.Height);
                    g.FillRectangle(red, r4.Left, r4.Top, r4.Width, r4.Height);
                    break;
                default:
                    g.FillRectangle(dark_red, r1.Left, r1.Top, r1.Width, r1.Height);
                    g.FillRectangle(dark_red, r2.Left, r2.Top, r2.Width, r2.Height);
                    g.FillRectangle(dark_red, r3.Left, r3.Top, r3.Width, r3.Height);
                    g.FillRectangle(dark_red, r4.Left, r4.Top, r4.Width, r4.Height);
                    break;
            }
            // The Graphics and the three brushes are created on every tick and released here.
            g.Dispose(); bgr.Dispose(); dark_red.Dispose(); red.Dispose();
            // The beat runs 1, 2, 3, 4 and back to 1.
            manual_bpm_beat++;
            if (manual_bpm_beat > 4) { manual_bpm_beat = 1; }
        }
    }
}
