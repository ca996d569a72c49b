/*
 * Reads each scene button's settings from the live ini file and shows them on the board buttons,
 * and handles the page and button menus that edit that file. refresh_button is the hub: it parses
 * one "pageN_buttonM" section into struct_tabpage and then redraws that button's label, icon,
 * colors and preset trackbar on one board. struct_tabpage is indexed only by page and button, so
 * one set of settings is shared by every board, while button_scene and trackbar_scene are indexed
 * by board, page and button. For this reason, handlers that change a setting call refresh_button
 * once per board. The page menu handlers write sections and counters to the ini file and then call
 * refresh_board. The trackbar and mouse handlers first map a sender back to coordinates, held in
 * selected_trackbar and selected_button, before they act.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using Multimedia.Midi;

namespace Live
{
    public partial class Form1 : Form
    {
		
		
		/// <summary>
		/// Section names are 1-based while p and s are 0-based. Every value read here is rewritten
		/// on each call, so a key that was deleted from the file falls back to its default. The
		/// whole body sits in a try with an empty catch, so an exception ends the refresh at that
		/// point and keeps whatever was already assigned.
		/// </summary>
		private void refresh_button(STRUCT_COORD coord)
        {
            int b = coord.board;
            int p = coord.page;
            int s = coord.button;

            // A negative coordinate is the "no button" marker, for example right_clicked_button
            // after button_scene_MouseDown resets it to -1.
            if (coord.board < 0 || coord.page < 0 || coord.button < 0) return;

            // Only buttons on the page currently shown on board b are redrawn, unless
            // first_refresh_board is true, which lets the initial build reach pages that are not
            // selected.
            if (tabControl_board[b].SelectedIndex != p && first_refresh_board != true) return;

            string section;
            string value;
            int bkcol;

            Point p2 = new Point();

            try
            {
                //read the ini file
                section = "page" + (p + 1) + "_button" + (s + 1);

                // Only the exact text "yes" turns the option on. Any other value, including an
                // empty one, turns it off.
                if (get_string_from_ini(section, "flash", LIVE_INI_FILE) == "yes") struct_tabpage[p].struct_button[s].flash = true;
                else struct_tabpage[p].struct_button[s].flash = false;

                if (get_string_from_ini(section, "no_loop", LIVE_INI_FILE) == "yes") struct_tabpage[p].struct_button[s].no_loop = true;
                else struct_tabpage[p].struct_button[s].no_loop = false;

                // Speed encoding: 100 is the default, -1 means auto_bpm, -2 means manual_bpm, and
                // any other integer is kept as is. "75" becomes 75, while an unparsable value such
                // as "fast" falls back to 100.
                struct_tabpage[p].struct_button[s].speed = 100;
                value = get_string_from_ini(section, "speed", LIVE_INI_FILE);
                if (value.Length > 0)
                    switch (value)
                    {
                        case "auto_bpm": struct_tabpage[p].struct_button[s].speed = -1; break;
                        case "manual_bpm": struct_tabpage[p].struct_button[s].speed = -2; break;
                        default:
                            try { struct_tabpage[p].struct_button[s].speed = Convert.ToInt32(value); }
                            catch { struct_tabpage[p].struct_button[s].speed = 100; }
                            break;
                    }

                // The keyboard trigger is kept as raw text. The label shows it between angle
                // brackets when it is not empty.
                struct_tabpage[p].struct_button[s].keyboard = get_string_from_ini(section, "trigger_keyboard", LIVE_INI_FILE);
                // The DMX trigger value is shown on the label only when it is greater than 0.
                struct_tabpage[p].struct_button[s].dmx = get_int_from_ini(section, "trigger_dmx", LIVE_INI_FILE);

                // A channel of -1 means no MIDI trigger and 0 means "all". The note is read only
                // when a channel value is present, even if that value failed to parse and the
                // channel stayed -1.
                struct_tabpage[p].struct_button[s].midi_channel = -1;
                struct_tabpage[p].struct_button[s].midi_note = -1;
                value = get_string_from_ini(section, "trigger_midi_channel", LIVE_INI_FILE);
                if (value.Length > 0)
                {
                    if (value == "all") struct_tabpage[p].struct_button[s].midi_channel = 0;
                    else
                        try { struct_tabpage[p].struct_button[s].midi_channel = Convert.ToInt32(value); }
                        catch { struct_tabpage[p].struct_button[s].midi_channel = -1; }
                    struct_tabpage[p].struct_button[s].midi_note = get_int_from_ini(section, "trigger_midi_note", LIVE_INI_FILE);
                }

                // A year below 0 means the button has no calendar trigger. Every calendar field is
                // reset to -1 first, so an unparsable value stays -1 because the empty catch
                // blocks leave it unchanged.
                struct_tabpage[p].struct_button[s].struct_calendar.year = -1;
                struct_tabpage[p].struct_button[s].struct_calendar.month = -1;
                struct_tabpage[p].struct_button[s].struct_calendar.day = -1;
                struct_tabpage[p].struct_button[s].struct_calendar.hour = -1;
                struct_tabpage[p].struct_button[s].struct_calendar.minute = -1;
                struct_tabpage[p].struct_button[s].struct_calendar.second = -1;
                struct_tabpage[p].struct_button[s].struct_calendar.hour_off = -1;
                struct_tabpage[p].struct_button[s].struct_calendar.minute_off = -1;
                struct_tabpage[p].struct_button[s].struct_calendar.second_off = -1;
                value = get_string_from_ini(section, "trigger_calendar_year", LIVE_INI_FILE);
                if (value.Length > 0)
                {
                    // A year of "all" is stored as 0.
                    if (value == "all") struct_tabpage[p].struct_button[s].struct_calendar.year = 0;
                    else
                        try { struct_tabpage[p].struct_button[s].struct_calendar.year = Convert.ToInt32(value); }
                        catch{}
                    // The other calendar keys are read only when a year was accepted. If the year
                    // text failed to parse, the year is still -1 and this block is skipped.
                    if (struct_tabpage[p].struct_button[s].struct_calendar.year >= 0)
                    {
                        value = get_string_from_ini(section, "trigger_calendar_month", LIVE_INI_FILE);
                        // A month of "all" is stored as 0. An unparsable month stays -1.
                        if (value == "all") struct_tabpage[p].struct_button[s].struct_calendar.month = 0;
                        else
                            try { struct_tabpage[p].struct_button[s].struct_calendar.month = Convert.ToInt32(value); }
                            catch{}
                        value = get_string_from_ini(section, "trigger_calendar_day", LIVE_INI_FILE);
                        // Day names map to DayOfWeek numbers, Monday 1 through Saturday 6. Sunday
                        // is stored as 7 because 0 is already taken by "all". Any other text is
                        // parsed as a number, and if parsing fails the day stays -1.
                        switch (value)
                        {
                            case "monday": struct_tabpage[p].struct_button[s].struct_calendar.day = (int)DayOfWeek.Monday; break;
                            case "tuesday": struct_tabpage[p].struct_button[s].struct_calendar.day = (int)DayOfWeek.Tuesday; break;
                            case "wednesday": struct_tabpage[p].struct_button[s].struct_calendar.day = (int)DayOfWeek.Wednesday; break;
                            case "thursday": struct_tabpage[p].struct_button[s].struct_calendar.day = (int)DayOfWeek.Thursday; break;
                            case "friday": struct_tabpage[p].struct_button[s].struct_calendar.day = (int)DayOfWeek.Friday; break;
                            case "saturday": struct_tabpage[p].struct_button[s].struct_calendar.day = (int)DayOfWeek.Saturday; break;
                            case "sunday": struct_tabpage[p].struct_button[s].struct_calendar.day = 7; break;
                            case "all": struct_tabpage[p].struct_button[s].struct_calendar.day = 0; break;
                            default: try { struct_tabpage[p].struct_button[s].struct_calendar.day = Convert.ToInt32(value); } catch{} break;
                        }
                        value = get_string_from_ini(section, "trigger_calendar_hour", LIVE_INI_FILE);
                        // "all" is stored as a value outside the normal clock range: 25 for hours
                        // and 60 for minutes and seconds. Numbers pass through unchanged.
                        if (value == "all") struct_tabpage[p].struct_button[s].struct_calendar.hour = 25;
                        else
                            try { struct_tabpage[p].struct_button[s].struct_calendar.hour = Convert.ToInt32(value); }
                            catch{}
                        value = get_string_from_ini(section, "trigger_calendar_minute", LIVE_INI_FILE);
                        if (value == "all") struct_tabpage[p].struct_button[s].struct_calendar.minute = 60;
                        else
                            try { struct_tabpage[p].struct_button[s].struct_calendar.minute = Convert.ToInt32(value); }
                            catch{}
                        value = get_string_from_ini(section, "trigger_calendar_second", LIVE_INI_FILE);
                        if (value == "all") struct_tabpage[p].struct_button[s].struct_calendar.second = 60;
                        else
                            try { struct_tabpage[p].struct_button[s].struct_calendar.second = Convert.ToInt32(value); }
                            catch{}
                        // The off time uses the same encoding as the on time: 25 for hours, 60 for
                        // minutes and seconds, and -1 when unparsable.
                        value = get_string_from_ini(section, "trigger_calendar_hour_off", LIVE_INI_FILE);
                        if (value == "all") struct_tabpage[p].struct_button[s].struct_calendar.hour_off = 25;
                        else
                            try { struct_tabpage[p].struct_button[s].struct_calendar.hour_off = Convert.ToInt32(value); }
                            catch{}
                        value = get_string_from_ini(section, "trigger_calendar_minute_off", LIVE_INI_FILE);
                        if (value == "all") struct_tabpage[p].struct_button[s].struct_calendar.minute_off = 60;
                        else
                            try { struct_tabpage[p].struct_button[s].struct_calendar.minute_off = Convert.ToInt32(value); }
                            catch{}
                        value = get_string_from_ini(section, "trigger_calendar_second_off", LIVE_INI_FILE);
                        if (value == "all") struct_tabpage[p].struct_button[s].struct_calendar.second_off = 60;
                        else
                            try { struct_tabpage[p].struct_button[s].struct_calendar.second_off = Convert.ToInt32(value); }
                            catch{}
                    }
                }
                // Preset buttons get a step trackbar laid inside the button near its bottom edge.
                // For a 100x80 button the trackbar is 90 wide at X = 5, and Y = 80 - (its actual
                // Height + 5). The actual Height is used because the control may not keep the
                // requested height of 10.
                if (struct_tabpage[p].struct_button[s].preset)
                {
                    p2.X = 5;
                    this.trackbar_scene[b][p][s].Size = new System.Drawing.Size(button_scene[b][p][s].Size.Width - 10, 10);
                    p2.Y = button_scene[b][p][s].Size.Height - (this.trackbar_scene[b][p][s].Height + 5);
                    this.trackbar_scene[b][p][s].Location = p2;
                    this.trackbar_scene[b][p][s].TickStyle = TickStyle.Both;
                    this.trackbar_scene[b][p][s].Minimum = 0;
                    // The range is 0 to number_of_steps - 1, with one tick and one small or large
                    // change per step. A preset with 4 steps therefore gives values 0 to 3.
                    this.trackbar_scene[b][p][s].Maximum = struct_tabpage[p].struct_button[s].number_of_steps - 1;
                    this.trackbar_scene[b][p][s].TickFrequency = 1;
                    this.trackbar_scene[b][p][s].SmallChange = 1;
                    this.trackbar_scene[b][p][s].LargeChange = 1;
                    // While the button is preset-paused the trackbar shows the held selection,
                    // selected_preset_paused. Otherwise it shows the live selected_preset.
                    if (struct_tabpage[p].struct_button[s].preset_paused == false)
                        this.trackbar_scene[b][p][s].Value = struct_tabpage[p].struct_button[s].selected_preset;
                    else this.trackbar_scene[b][p][s].Value = struct_tabpage[p].struct_button[s].selected_preset_paused;
                }

                // The label starts with the file name without folder or extension, so
                // "lights\intro.sce" gives "intro".
                string text = Path.GetFileNameWithoutExtension(struct_tabpage[p].struct_button[s].name);

                // The step name comes from the live selected_preset, even when a paused selection
                // is being shown on the trackbar.
                if (struct_tabpage[p].struct_button[s].preset) text += " -> " + struct_tabpage[p].struct_button[s].name_of_steps[struct_tabpage[p].struct_button[s].selected_preset];

                // The speed line appears only when its menu option is checked and the speed
                // differs from the default of 100.
                if (speed_infoToolStripMenuItem.Checked == true && struct_tabpage[p].struct_button[s].speed != 100)
                {
                    switch (struct_tabpage[p].struct_button[s].speed)
                    {
                        case -1: text += "\nauto bpm"; break;
                        case -2: text += "\nmanual bpm"; break;
                        default:
                            try { text += "\n" + struct_tabpage[p].struct_button[s].speed + "%"; }
                            catch{}
                            break;
                    }
                }

                if (keyboard_triggerToolStripMenuItem.Checked == true && struct_tabpage[p].struct_button[s].keyboard != "") text += "\n< " + struct_tabpage[p].struct_button[s].keyboard + " >";

                if (dmx_triggerToolStripMenuItem.Checked == true && struct_tabpage[p].struct_button[s].dmx > 0) text += "\ndmx " + struct_tabpage[p].struct_button[s].dmx + "";

                // A channel of 0 ("all") shows only the note, for example "midi 36". Channel 2
                // with note 36 shows "midi 2-36".
                if (midi_triggerToolStripMenuItem.Checked == true && struct_tabpage[p].struct_button[s].midi_channel >= 0)
                {
                    text += "\nmidi ";
                    if (struct_tabpage[p].struct_button[s].midi_channel != 0) text += struct_tabpage[p].struct_button[s].midi_channel + "-";
                    text += struct_tabpage[p].struct_button[s].midi_note;
                }

                // The calendar line shows the fixed text "hh:mm:ss", not the configured time.
                if (calendar_triggerToolStripMenuItem.Checked == true && struct_tabpage[p].struct_button[s].struct_calendar.year >= 0) text += "\nhh:mm:ss";

                // Preset labels end with three blank lines, the same padding that
                // trackbar_scene_Scroll appends.
                if (struct_tabpage[p].struct_button[s].preset) text += "\n\n\n";
                button_scene[b][p][s].Text = text;

                // The background is cleared first so that an icon from an earlier refresh does not
                // remain. The icon is then chosen from the file type, and the overlays further
                // below can replace it.
                button_scene[b][p][s].BackgroundImage = null;

                // A frozen board disables the button, and the file type icon is skipped.
                if (frozen) button_scene[b][p][s].Enabled = false;
                else
                {
                    string extension = Path.GetExtension(struct_tabpage[p].struct_button[s].name);
                    // The extension is compared in lower case. ".sce" and any unknown or empty
                    // extension leave the background empty.
                    switch (extension.ToLower())
                    {
                        case ".sce": break;
                        case ".tml": button_scene[b][p][s].BackgroundImage = Properties.Resources.timeline_32; button_scene[b][p][s].BackgroundImageLayout = ImageLayout.Zoom; break;
                        case ".avi": case ".mpg": case ".mpeg": case ".mov": case ".wmv": button_scene[b][p][s].BackgroundImage = Properties.Resources.video_16; button_scene[b][p][s].BackgroundImageLayout = ImageLayout.Zoom; break;
                        case ".bmp": case ".ico": case ".jpg": case ".png": case ".gif": button_scene[b][p][s].BackgroundImage = Properties.Resources.picture_16; button_scene[b][p][s].BackgroundImageLayout = ImageLayout.Zoom; break;
                        case ".mp3": case ".wav": button_scene[b][p][s].BackgroundImage = Properties.Resources.sound_16; button_scene[b][p][s].BackgroundImageLayout = ImageLayout.Zoom; break;
                        default: break;
                    }
                }

                // The color is a packed 0xRRGGBB integer: the low byte is blue, the next byte
                // green and the next red. 0xFF8000 gives r = 255, g = 128, b = 0. A value of 0 or
                // less uses the default off colors.
                bkcol = get_int_from_ini(section, "color", LIVE_INI_FILE);
                if (bkcol > 0)
                {
                    byte r, g, b2;
                    b2 = (byte)bkcol;
                    g = (byte)(bkcol >> 8);
                    r = (byte)(bkcol >> 16);
                    // The stored color applies only while the button is off. A button that is on
                    // always uses color_button_on.
                    if (struct_tabpage[p].struct_button[s].on)
                    {
                        button_scene[b][p][s].BackColor = color_button_on;
                        button_scene[b][p][s].ForeColor = color_text_button_on;
                    }
                    else
                    {
                        button_scene[b][p][s].BackColor = Color.FromArgb(255, r, g, b2);
                        button_scene[b][p][s].ForeColor = color_text_button_off;
                    }

                }
                else
                {
                    if (struct_tabpage[p].struct_button[s].on)
                    {
                        button_scene[b][p][s].BackColor = color_button_on;
                        button_scene[b][p][s].ForeColor = color_text_button_on;
                    }
                    else
                    {
                        button_scene[b][p][s].BackColor = color_button_off;
                        button_scene[b][p][s].ForeColor = color_text_button_off;
                    }
                }

                // Overlays are applied in order, and the last one that matches wins: pause, then
                // preset pause, then the checkmark for the right-clicked button.
                if (struct_tabpage[p].struct_button[s].paused == true)
                {
                    button_scene[b][p][s].BackgroundImage = Properties.Resources.pause;
                    button_scene[b][p][s].BackgroundImageLayout = ImageLayout.Zoom;
                }
                if (struct_tabpage[p].struct_button[s].preset_paused == true)
                {
                    button_scene[b][p][s].BackgroundImage = Properties.Resources.preset_paused;
                    button_scene[b][p][s].BackgroundImageLayout = ImageLayout.Zoom;
                }
                // The checkmark appears only on board 0, the only board that has the right-click
                // menu. Page and button are compared, but board is not.
                if (b == 0 && right_clicked_button.page == p && right_clicked_button.button == s)
                {
                    button_scene[b][p][s].BackgroundImage = Properties.Resources.checkmark;
                    button_scene[b][p][s].BackgroundImageLayout = ImageLayout.Zoom;
                }



            }
            catch { }

        }

        /// <summary>
        /// Releasing the mouse commits the trackbar value. Scroll only previews it.
        /// </summary>
        private void trackbar_scene_MouseUp(object sender, MouseEventArgs e)
        {
            trackbar_scene_up(sender);
        }
        private void trackbar_scene_KeyUp(object sender, KeyEventArgs e)
        {
            // Only arrow key releases commit a value. Other keys do nothing here.
            switch (e.KeyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    trackbar_scene_up(sender);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// This handler previews the step name for the current trackbar value on that board's
        /// button and leaves struct_tabpage unchanged. The full label is rebuilt later, when
        /// trackbar_scene_up calls refresh_button.
        /// </summary>
        private void trackbar_scene_Scroll(object sender, EventArgs e)
        {
            if (get_selected_trackbar(sender) == true)
            {
                int b = selected_trackbar.board;
                int p = selected_trackbar.page;
                int s = selected_trackbar.button;

                button_scene[b][p][s].Text = struct_tabpage[p].struct_button[s].name_of_steps[trackbar_scene[b][p][s].Value];
                button_scene[b][p][s].Text += "\n\n\n";
            }
        }
        /// <summary>
        /// Commits a preset choice. When the global pause is off, the value becomes
        /// selected_preset. When pause is on and this button is not itself paused, the value is
        /// held in selected_preset_paused and preset_paused is set. When both are paused, nothing
        /// is stored.
        /// </summary>
        private void trackbar_scene_up(object sender)
        {
            int i;
            if (get_selected_trackbar(sender) == true)
            {
                int b = selected_trackbar.board;
                int p = selected_trackbar.page;
                int s = selected_trackbar.button;

                if (pause == false)
                    struct_tabpage[p].struct_button[s].selected_preset = trackbar_scene[b][p][s].Value;
                else
                {
                    if (struct_tabpage[p].struct_button[s].paused == false)
                    {
                        struct_tabpage[p].struct_button[s].preset_paused = true;
                        struct_tabpage[p].struct_button[s].selected_preset_paused = trackbar_scene[b][p][s].Value;
                    }
                }
                // The button is redrawn on every board because the settings are shared. This
                // reuses selected_trackbar and overwrites its board, so after the loop board
                // equals nb_boards - 1.
                for (i = 0; i < nb_boards; i++)
                {
                    selected_trackbar.board = i;
                    refresh_button(selected_trackbar);
                }
            }
        }

        /// <summary>
        /// Finds the sender by comparing references across every board, page and button. The scan
        /// continues after a match, so the last match wins. If nothing matches, selected_trackbar
        /// keeps its previous value and the method returns false.
        /// </summary>
        private bool get_selected_trackbar(object sender)
        {
            int b, p, s;
            bool found_it = false;

            for (b = 0; b < nb_boards; b++)
                for (p = 0; p < nb_pages; p++)
                    for (s = 0; s < struct_tabpage[p].nb_buttons; s++)
                        if (sender == trackbar_scene[b][p][s])
                        {
                            selected_trackbar.board = b;
                            selected_trackbar.page = p;
                            selected_trackbar.button = s;
                            found_it = true;
                        }
            return found_it;
        }




    
        /// <summary>
        /// Records the newly selected page for the board that raised the event and redraws each
        /// button on that page for that board. A SelectedIndex of -1 means no tab is selected, and
        /// nothing is redrawn.
        /// </summary>
        private void tabControl_board_SelectedIndexChanged(object sender, EventArgs e)
        {
            int b, s;
            STRUCT_COORD coord;
            for (b = 0; b < nb_boards; b++)
            {
                if (sender == tabControl_board[b])
                {
                    index_of_selected_tab[b] = tabControl_board[b].SelectedIndex;
                    if (index_of_selected_tab[b] >= 0)
                        for (s = 0; s < struct_tabpage[index_of_selected_tab[b]].nb_buttons; s++)
                        {
                            coord.board = b;
                            coord.page = index_of_selected_tab[b];
                            coord.button = s;
                            refresh_button(coord);
                        }
                }
            }
        }

        /// <summary>
        /// Pages are capped at 40. nb_pages is incremented before the ini writes, so "page" +
        /// nb_pages names the new section. For example, with 3 pages the name is "page_4", the
        /// struct index is 3 and the section is "page4". The counters are written only if
        /// create_section_from_ini reports success.
        /// </summary>
        private void add_ToolStripMenuItemPage_Click(object sender, EventArgs e)
        {
            if (nb_pages < 40)
            {

                string name = "page_" + (nb_pages + 1);
                struct_tabpage[nb_pages].name = name;
                nb_pages++;

                if (create_section_from_ini("page" + nb_pages) == true)
                {
                    set_int_from_ini("page", "number", nb_pages);
                    set_string_from_ini("page" + nb_pages, "name", name);
                    set_int_from_ini("page" + nb_pages, "nb_buttons", 0);
                }

                refresh_board();

                // The new page is selected on board 0 so that the rename dialog, which reads the
                // focused page, targets it.
                if (tabControl_board[0].Created == true)
                {
                    tabControl_board[0].SelectedIndex = nb_pages - 1;
                    // The sender is passed as false and the event args as null. The rename handler
                    // uses neither.
                    rename_ToolStripMenuItemPage_Click(false, null);
                }
            }
        }
        /// <summary>
        /// Opens the rename dialog for board 0's selected page and centers it over board 0's tab
        /// control.
        /// </summary>
        private void rename_ToolStripMenuItemPage_Click(object sender, EventArgs e)
        {
            int page = get_focused_page();
            if (page >= 0)
            {
                form_rename_page form = new form_rename_page(this);
                form.Owner = this; //Form1
                form.StartPosition = FormStartPosition.Manual;
                form.Location = this.Location;
                // t starts as the tab control's Location converted with its PointToScreen. The
                // control's Left and Top are then added, plus half the difference between the
                // control's size and the form's size.
                Point t = this.tabControl_board[0].Location;
                t = this.tabControl_board[0].PointToScreen(t);
                t.X += this.tabControl_board[0].Left + (this.tabControl_board[0].Width / 2) - (form.Width / 2);
                t.Y += this.tabControl_board[0].Top + (this.tabControl_board[0].Height / 2) - (form.Height / 2);
                form.Location = new Point(t.X, t.Y);
                form.setValue(5);
                // The dialog receives the page's current name.
                form.current_page_name(struct_tabpage[page].name);
                form.Show();
                form.getval();
            }
        }
        private void remove_ToolStripMenuItemPage_Click(object sender, EventArgs e)
        {
            int i, s;

            int page = get_focused_page();
            if (page >= 0 && nb_pages > 1)
            {
                // Removal stops if the user answers No.
                if (MessageBox.Show(Messages.MB_remove_page[lang] + " \"" + struct_tabpage[page].name + "\"", Messages.warning[lang], MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;

                // All button sections of the page are removed, then the page section, and then the
                // page count in the ini file is lowered.
                for (s = 0; s < struct_tabpage[page].nb_buttons; s++)
                    remove_button_from_ini(page, s);

                remove_page_from_ini(page);
                nb_pages--;
                set_int_from_ini("page", "number", nb_pages);

                // Renumbers the sections of later pages in the file. nb_pages is already lowered,
                // so i runs up to the old count. Removing page index 1 of 3 turns "[page3]" and
                // "[page3_..." into "[page2]" and "[page2_...". The match needs "]" or "_" after
                // the number, so "[page1]" does not match "[page10]". Because i rises, a header
                // that was renamed to a lower number is not matched again.
                ArrayList lines = new ArrayList();
                StreamReader myfile = new StreamReader(original_path + LIVE_INI_FILE);
                string line;
                while ((line = myfile.ReadLine()) != null)
                {
                    for (i = 0; i <= nb_pages; i++)
                    {
                        if ((line.Contains("[page" + (i + 1) + "]"))
                        || (line.Contains("[page" + (i + 1) + "_")))
                        {
                            if (i >= page)
                                line = line.Replace("[page" + (i + 1), "[page" + (i));


                        }
                    }
                    lines.Add(line);
                }
                myfile.Close();

                // The whole ini file is rewritten from the lines collected above, in the same
                // order.
                StreamWriter nfile = new StreamWriter(original_path + LIVE_INI_FILE);
                for (i = 0; i < lines.Count; i++)
                {
                    nfile.WriteLine(lines[i]);
                }
                nfile.Close();

                refresh_board();
            }
        }

        /// <summary>
        /// Opens the move-page dialog centered over board 0's tab control. It needs at least two
        /// pages.
        /// </summary>
        private void move_ToolStripMenuItemPage_Click(object sender, EventArgs e)
        {
            int page = get_focused_page();
            if (page >= 0 && nb_pages > 1)
            {
                form_move_page form = new form_move_page(this);
                form.Owner = this; //Form1
                form.StartPosition = FormStartPosition.Manual;
                form.Location = this.Location;
                Point t = this.tabControl_board[0].Location;
                t = this.tabControl_board[0].PointToScreen(t);
                t.X += this.tabControl_board[0].Left + (this.tabControl_board[0].Width / 2) - (form.Width / 2);
                t.Y += this.tabControl_board[0].Top + (this.tabControl_board[0].Height / 2) - (form.Height / 2);
                form.Location = new Point(t.X, t.Y);
                form.Show();

            }
        }

        /// <summary>
        /// The focused page is whatever tab is selected on board 0. The method returns -1 when
        /// there are no pages or no tab is selected.
        /// </summary>
        private int get_focused_page()
        {
            int page = -1;
            if (nb_pages > 0)
            {
                page = tabControl_board[0].SelectedIndex;
            }
            return page;
        }

        private void refresh_page()
        {
        }
        /// <summary>
        /// Opens the scene file dialog in the "light" folder, but only while the page has fewer
        /// than 200 buttons. The insertion itself happens in openFileDialog_light_scene_FileOk.
        /// </summary>
        private void insert_scene_ToolStripMenuItemPage_Click(object sender, EventArgs e)
        {
            int page = get_focused_page();
            int n = struct_tabpage[page].nb_buttons;
            if (n < 200)
            {
                openFileDialog_light_scene.InitialDirectory = original_path + "\\light";
                openFileDialog_light_scene.ShowDialog();
            }
        }
        /// <summary>
        /// New buttons go into a fresh column. column_max becomes the highest existing column + 1
        /// and is incremented again, so columns 0, 1 and 2 give column 4, and an empty page gives
        /// column 1. Lines count up from 1, and at most the first 50 files are used.
        /// </summary>
        private void openFileDialog_light_scene_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {

            int i;
            string[] filenames_to_insert = new string[100];
            int p = get_focused_page();

            int column_max, n, line, column;
            n = struct_tabpage[p].nb_buttons;
            column_max = 0;
            for (i = 0; i < n; i++)
            {
                if (struct_tabpage[p].struct_button[i].column >= column_max) column_max = struct_tabpage[p].struct_button[i].column + 1;
            }
            line = 1;
            column = ++column_max;


            for (i = 0; i < openFileDialog_light_scene.FileNames.Length; i++)
            {

                if (i < 50)
                {
                    String section;
                    // Sections are numbered after the existing buttons. With 5 buttons the first
                    // file becomes "pageP_button6" and n becomes 6. n grows even when the section
                    // cannot be created.
                    section = "page" + (p + 1) + "_button" + (n++ + 1);

                    if (create_section_from_ini(section) == true)
                    {
                        filenames_to_insert[i] = openFileDialog_light_scene.FileNames[i].ToString();
                        set_int_from_ini(section, "line", line++);
                        set_int_from_ini(section, "column", column);
                        // Scene buttons store only the bare file name, without folder or
                        // extension.
                        set_string_from_ini(section, "name", Path.GetFileNameWithoutExtension(filenames_to_insert[i]));
                    }
                }
            }

            // The final n becomes the page's button count, and refresh_board then rebuilds the
            // buttons from the file.
            set_int_from_ini("page" + (p + 1), "nb_buttons", n);

            refresh_board();
        }

        /// <summary>
        /// Opens the dialog for other media, again only while the page has fewer than 200 buttons.
        /// </summary>
        private void insert_other_ToolStripMenuItemPage_Click(object sender, EventArgs e)
        {
            int p = get_focused_page();
            int n = struct_tabpage[p].nb_buttons;
            if (n < 200)
            {
                openFileDialog_other.ShowDialog();
            }
        }
        /// <summary>
        /// Uses the same column, line and section numbering as the scene insert. The difference is
        /// that the full path is stored as the name, so refresh_button can pick the video, picture
        /// or sound icon from its extension.
        /// </summary>
        private void openFileDialog_other_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {

            int i;
            string[] filenames_to_insert = new string[100];
            int p = get_focused_page();
            int line, column, n, column_max;
            n = struct_tabpage[p].nb_buttons;
            column_max = 0;
            for (i = 0; i < n; i++)
            {
                if (struct_tabpage[p].struct_button[i].column >= column_max) column_max = struct_tabpage[p].struct_button[i].column + 1;
            }
            line = 1;
            column = ++column_max;
            for (i = 0; i < openFileDialog_other.FileNames.Length; i++)
            {
                if (i < 50)
                {
                    string section;
                    section = "page" + (p + 1) + "_button" + (n++ + 1);

                    if (create_section_from_ini(section) == true)
                    {
                        filenames_to_insert[i] = openFileDialog_other.FileNames[i].ToString();
                        set_int_from_ini(section, "line", line++);
                        set_int_from_ini(section, "column", column);
                        set_string_from_ini(section, "name", filenames_to_insert[i]);
                    }
                }
            }
            set_int_from_ini("page" + (p + 1), "nb_buttons", n);

            refresh_board();
        }

        /// <summary>
        /// Opens the timeline dialog in the TimeLine\timelines folder while the page has fewer than
        /// 200 buttons.
        /// </summary>
        private void insert_timeline_ToolStripMenuItemPage_Click(object sender, EventArgs e)
        {
            int page = get_focused_page();
            int n = struct_tabpage[page].nb_buttons;
            if (n < 200)
            {
                openFileDialog_timeline.InitialDirectory = original_path + "\\TimeLine\\timelines";
                openFileDialog_timeline.ShowDialog();
            }
        }

        /// <summary>
        /// Uses the same layout and numbering as the scene insert. The name keeps its extension, so
        /// ".tml" buttons get the timeline icon.
        /// </summary>
        private void openFileDialog_timeline_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {

            int i;
            string[] filenames_to_insert = new string[100];
            int p = get_focused_page();
            int line, column, n, column_max;
            n = struct_tabpage[p].nb_buttons;
            column_max = 0;
            for (i = 0; i < n; i++)
            {
                if (struct_tabpage[p].struct_button[i].column >= column_max) column_max = struct_tabpage[p].struct_button[i].column + 1;
            }
            line = 1;
            column = ++column_max;
            for (i = 0; i < openFileDialog_timeline.FileNames.Length; i++)
            {

                if (i < 50)
                {
                    String section;
                    section = "page" + (p + 1) + "_button" + (n++ + 1);

                    if (create_section_from_ini(section) == true)
                    {
                        filenames_to_insert[i] = openFileDialog_timeline.FileNames[i].ToString();
                        set_int_from_ini(section, "line", line++);
                        set_int_from_ini(section, "column", column);
                        set_string_from_ini(section, "name", Path.GetFileName(filenames_to_insert[i]));
                    }
                }
            }

            set_int_from_ini("page" + (p + 1), "nb_buttons", n);

            refresh_board();
        }
        private void groupBox_board_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Before the page menu opens, its swap, random and sequential check marks are set from the
        /// focused page's flags.
        /// </summary>
        private void contextMenuStrip_page_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int page = get_focused_page();
            if (page >= 0)
            {
                if (struct_tabpage[page].swap == true) this.swap_ToolStripMenuItemPage.Checked = true;
                else this.swap_ToolStripMenuItemPage.Checked = false;
                if (struct_tabpage[page].random == true) this.random_ToolStripMenuItemPage.Checked = true;
                else this.random_ToolStripMenuItemPage.Checked = false;
                if (struct_tabpage[page].sequential == true) this.sequential_ToolStripMenuItemPage.Checked = true;
                else this.sequential_ToolStripMenuItemPage.Checked = false;
            }
        }

        /// <summary>
        /// Opens a single move-button dialog. The flag set below makes later clicks return early,
        /// and at least two buttons are needed on the focused page.
        /// </summary>
        private void move_ToolStripMenuItemButton_Click(object sender, EventArgs e)
        {
            if (move_button_screen_is_on == true)
                return;

            int page = get_focused_page();
            int n = struct_tabpage[page].nb_buttons;
            if (page >= 0 && n > 1)
            {
                form_move_button = new form_move_button(this);
                form_move_button.Owner = this; //Form1
                form_move_button.StartPosition = FormStartPosition.Manual;
                form_move_button.Location = this.Location;
                Point t = this.tabControl_board[0].Location;
                t = this.tabControl_board[0].PointToScreen(t);
                t.X += this.tabControl_board[0].Left + (this.tabControl_board[0].Width / 2) - (form_move_button.Width / 2);
                t.Y += this.tabControl_board[0].Top + (this.tabControl_board[0].Height / 2) - (form_move_button.Height / 2);
                form_move_button.Location = new Point(t.X, t.Y);
                form_move_button.Show();
                move_button_screen_is_on = true;
            }
        }

        /// <summary>
        /// Right-click handling applies only to board 0, only when the screen is not locked, and
        /// only when screen_password is not 4 characters long. Right-clicking a new button selects
        /// it. Right-clicking the same button again clears the selection and closes an open
        /// move-button dialog.
        /// </summary>
        private void button_scene_MouseDown(object sender, MouseEventArgs e)
        {
            int b;
            STRUCT_COORD prev_right_clicked_button;

            if (!lock_screen)
                if (get_selected_button(sender) == true)
                    if (e.Button == MouseButtons.Right)
                        if (selected_button.board == 0) //menu only for button on board 0
                            if (screen_password.Length != 4)
                            {
                                // The selection is cleared before the comparison, so a second
                                // click on the same button leaves it cleared, which acts as a
                                // deselect.
                                prev_right_clicked_button = right_clicked_button;
                                right_clicked_button.board = -1;
                                right_clicked_button.page = -1;
                                right_clicked_button.button = -1;
                                if (prev_right_clicked_button.board != selected_button.board || prev_right_clicked_button.page != selected_button.page || prev_right_clicked_button.button != selected_button.button)
                                {

                                    right_clicked_button = selected_button;
                                    // The preset check is set again further below from the preset
                                    // flag, and that later assignment decides its final state.
                                    if (struct_tabpage[selected_button.page].struct_button[selected_button.button].number_of_steps > 1)
                                        this.preset_ToolStripMenuItemButton.Checked = true;
                                    else this.preset_ToolStripMenuItemButton.Checked = false;
                                    if (struct_tabpage[selected_button.page].struct_button[selected_button.button].flash == true)
                                        this.flash_ToolStripMenuItemButton.Checked = true;
                                    else this.flash_ToolStripMenuItemButton.Checked = false;
                                    if (struct_tabpage[selected_button.page].struct_button[selected_button.button].no_loop == true)
                                        this.no_loop_ToolStripMenuItemButton.Checked = true;
                                    else this.no_loop_ToolStripMenuItemButton.Checked = false;
                                    if (struct_tabpage[selected_button.page].struct_button[selected_button.button].preset == true)
                                        this.preset_ToolStripMenuItemButton.Checked = true;
                                    else this.preset_ToolStripMenuItemButton.Checked = false;
                                    refresh_button(right_clicked_button);
                                    // An open speed dialog is updated with the newly selected
                                    // button's speed.
                                    if (speed_button_screen_is_on == true)
                                        form_speed_button.current_speed_info(struct_tabpage[right_clicked_button.page].struct_button[right_clicked_button.button].speed);
                                }
                                else if (form_move_button != null) form_move_button.Close();
                                // The previously selected button is redrawn so that its checkmark
                                // disappears.
                                if (prev_right_clicked_button.board >= 0 && prev_right_clicked_button.page >= 0 && prev_right_clicked_button.button >= 0)
                                    refresh_button(prev_right_clicked_button);
                            }

            // A left click on a flash button switches it on and starts it through add_button, then
            // redraws it on every board. This check runs whether or not the screen is locked.
            if (get_selected_button(sender) == true)
                if (e.Button == MouseButtons.Left)
                    if (struct_tabpage[selected_button.page].struct_button[selected_button.button].flash == true)
                    {

                        struct_tabpage[selected_button.page].struct_button[selected_button.button].on = true;
                        add_button(struct_tabpage[selected_button.page].struct_button[selected_button.button].name, selected_button.page, selected_button.button);

                        STRUCT_COORD coord = selected_button;
                        for (b = 0; b < nb_boards; b++)
                        {
                            coord.board = b;
                            refresh_button(coord);
                        }
                    }
        }
        
    }
}
