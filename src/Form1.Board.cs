/*
 * Rebuilds the scene board from Live.ini: it reads window, lock and password settings, then page
 * and button layout, and recreates every board control from that data. `refresh_board` loads the
 * settings into `struct_tabpage` first, then replaces the four tab controls. It shows one, two or
 * four of them and tiles them inside `groupBox_board`. For each shown board it builds one TabPage
 * per page and one Button per configured button. A button gets a TrackBar when it is a preset
 * whose scene loads. Only on the first call does it also check MIDI channels and switch on the
 * START scene.
 */
using System;
using System.Collections.Generic;           // To use List<>
using System.Windows.Forms;                 // To call Form Windows.
using System.IO;                            // To call StreamWriter
using System.Net.NetworkInformation;        // To find out the ip address
using System.Text.RegularExpressions;       // To call Regex
using Multimedia.Midi;

namespace Live {
    public partial class Form1 : Form {

        /// <summary>
        /// Parsing problems only show a message box naming the field, and loading carries on with
        /// whatever value was read. The first loop must finish filling `struct_tabpage` before the
        /// control loops run, because button counts, positions and names are all read back from it.
        /// </summary>
        private void refresh_board() {

            // Variables
            int i, j;
            // `k` indexes buttons and `m` indexes steps of a preset scene.
            int k, m;
            // Holds the selected tab of each of the four boards across the rebuild.
            int[] saved_index_of_selected_tab = new int[4];


            // ######## Read Live values in Live.ini #######

            // Load pages
            nb_pages = get_int_from_ini("page", "number", LIVE_INI_FILE);
            // A page count outside 1..39 is reported but not corrected, so the loops below still
            // run with that value.
            if (nb_pages < 1 || nb_pages > 39)
                MessageBox.Show("struct_tabpage[j].index", Messages.problem[lang]);
            
            // Each yes/no key counts as true only for the exact string "yes"; any other value,
            // including an empty one, gives false.
            if (get_string_from_ini("live", "maximize", LIVE_INI_FILE) == "yes")
                maximize = true;
            else
                maximize = false;

            if (get_string_from_ini("live", "disable_resizing", LIVE_INI_FILE) == "yes")
                disable_resizing = true;
            else
                disable_resizing = false;

            // Exactly one of the two menu items stays enabled: shutdown when shutdown is allowed,
            // exit otherwise.
            if (get_string_from_ini("live", "allow_shutdown", LIVE_INI_FILE) == "yes") {
                allow_shutdown = true;
                exit_ToolStripMenuItem.Enabled = false;
                shutdown_computer_ToolStripMenuItem.Enabled = true;
            } else {
                allow_shutdown = false;
                exit_ToolStripMenuItem.Enabled = true;
                shutdown_computer_ToolStripMenuItem.Enabled = false;
            }

            if (get_string_from_ini("live", "lock_screen", LIVE_INI_FILE) == "yes")
                lock_screen = true;
            else
                lock_screen = false;

            // Cleared first, so a stored value that is not exactly four characters leaves no
            // password set.
            screen_password = "";
            string temp = get_string_from_ini("live", "screen_password", LIVE_INI_FILE);
            if (temp.Length == 4) {
                // The stored value is turned into the password by swapping characters 0 with 2 and
                // 1 with 3; for example "abcd" becomes "cdab".
                char[] text = temp.ToCharArray();
                char letter;
                letter = text[0];
                text[0] = text[2];
                text[2] = letter;
                letter = text[1];
                text[1] = text[3];
                text[3] = letter;
                string newtext = new string(text);
                temp = newtext;
                if (temp.Length == 4) {
                    screen_password = temp;
                }
            }

            // Load pages
            for (j = 0; j < nb_pages; j++) {

                // Title of page
                struct_tabpage[j].name = get_string_from_ini("page" + (j + 1), "name", LIVE_INI_FILE);
                // Each page's keys come from section "page" + (j + 1), so page index 0 reads
                // section "page1".
                if (struct_tabpage[j].name.Length <= 0)
                    MessageBox.Show("struct_tabpage[j].name", Messages.problem[lang]);

                // Number of buttons in the page
                struct_tabpage[j].nb_buttons = get_int_from_ini("page" + (j + 1), "nb_buttons", LIVE_INI_FILE);
                // A negative button count is reported; the button loop below then does no
                // iterations.
                if (struct_tabpage[j].nb_buttons < 0 || struct_tabpage[j].name.Length <= 0)
                    MessageBox.Show("struct_tabpage[j].nb_buttons", Messages.problem[lang]);

                // Set random
                temp = get_string_from_ini("page" + (j + 1), "random", LIVE_INI_FILE);
                if (temp == "yes")
                    struct_tabpage[j].random = true;
                else
                    struct_tabpage[j].random = false;

                // Set sequential
                temp = get_string_from_ini("page" + (j + 1), "sequential", LIVE_INI_FILE);
                if (temp == "yes")
                    struct_tabpage[j].sequential = true;
                else
                    struct_tabpage[j].sequential = false;

                // Set swap
                temp = get_string_from_ini("page" + (j + 1), "swap", LIVE_INI_FILE);
                if (temp == "yes")
                    struct_tabpage[j].swap = true;
                else
                    struct_tabpage[j].swap = false;

                // Load buttons
                for (k = 0; k < struct_tabpage[j].nb_buttons; k++) {

                    // Get button name
                    struct_tabpage[j].struct_button[k].name = get_string_from_ini("page" + (j + 1) + "_button" + (k + 1), "name", LIVE_INI_FILE);  
                    // Button keys come from section "page{j+1}_button{k+1}"; for example, page
                    // index 1 and button index 2 read "page2_button3".
                    if (struct_tabpage[j].struct_button[k].name == "") 
                        MessageBox.Show("struct_tabpage[j].struct_button[k].name", Messages.problem[lang]);

                    // Line
                    struct_tabpage[j].struct_button[k].line = get_int_from_ini("page" + (j + 1) + "_button" + (k + 1), "line", LIVE_INI_FILE) - 1;
                    // Line and column are stored 1-based in the file and kept 0-based here. An
                    // accepted line is 0..50 and an accepted column is 0..49, which keeps columns
                    // inside the 50-entry arrays used for layout.
                    if (struct_tabpage[j].struct_button[k].line < 0 || struct_tabpage[j].struct_button[k].line > 50)
                        MessageBox.Show("struct_tabpage[j].struct_button[k].line", Messages.problem[lang]);

                    // Column
                    struct_tabpage[j].struct_button[k].column = get_int_from_ini("page" + (j + 1) + "_button" + (k + 1), "column", LIVE_INI_FILE) - 1;
                    if (struct_tabpage[j].struct_button[k].column < 0 || struct_tabpage[j].struct_button[k].column > 49)
                        MessageBox.Show("struct_tabpage[j].struct_button[k].column", Messages.problem[lang]);
                }
            }


            // Save selected tab
            for (i = 0; i < 4; i++)
                saved_index_of_selected_tab[i] = index_of_selected_tab[i];

            // Dispose and unload the boards
            for (i = 0; i < 4; i++) {
                // All four old boards are disposed and taken out of the group box, whatever count
                // was shown before.
                tabControl_board[i].Dispose();
                groupBox_board.Controls.Remove(tabControl_board[i]);
            }

            // Recreate
            for (i = 0; i < 4; i++) {
                // All four tab controls are always recreated, even though only the first
                // `nb_boards` are added below. They share one SelectedIndexChanged handler and
                // differ by name, "board0" to "board3".
                tabControl_board[i] = new System.Windows.Forms.TabControl();
                tabControl_board[i].Name = "board" + i;
                tabControl_board[i].SelectedIndexChanged += new System.EventHandler(this.tabControl_board_SelectedIndexChanged);
            }

            // Set triggers
            if (get_string_from_ini("display", "trigger_keyboard", LIVE_INI_FILE) == "yes")
                keyboard_triggerToolStripMenuItem.Checked = true;
            else
                keyboard_triggerToolStripMenuItem.Checked = false;

            if (get_string_from_ini("display", "trigger_dmx", LIVE_INI_FILE) == "yes")
                dmx_triggerToolStripMenuItem.Checked = true;
            else
                dmx_triggerToolStripMenuItem.Checked = false;

            if (get_string_from_ini("display", "trigger_midi", LIVE_INI_FILE) == "yes")
                midi_triggerToolStripMenuItem.Checked = true;
            else
                midi_triggerToolStripMenuItem.Checked = false;

            if (get_string_from_ini("display", "trigger_calendar", LIVE_INI_FILE) == "yes")
                calendar_triggerToolStripMenuItem.Checked = true;
            else
                calendar_triggerToolStripMenuItem.Checked = false;

            // Set speed info
            if (get_string_from_ini("display", "speed_info", LIVE_INI_FILE) == "yes")
                speed_infoToolStripMenuItem.Checked = true;
            else
                speed_infoToolStripMenuItem.Checked = false;

            // Set boards
            nb_boards = get_int_from_ini("board", "number", LIVE_INI_FILE);
            // Any value other than 1, 2 or 4, such as 0 or 3, falls back to a single board.
            switch (nb_boards) {

                case 1:
                    board1_ToolStripMenuItem.Checked = true;
                    board2_ToolStripMenuItem.Checked = false;
                    board4_ToolStripMenuItem.Checked = false;
                    break;

                case 2:
                    board1_ToolStripMenuItem.Checked = false;
                    board2_ToolStripMenuItem.Checked = true;
                    board4_ToolStripMenuItem.Checked = false;
                    break;

                case 4:
                    board1_ToolStripMenuItem.Checked = false;
                    board2_ToolStripMenuItem.Checked = false;
                    board4_ToolStripMenuItem.Checked = true;
                    break;

                default:
                    nb_boards = 1;
                    board1_ToolStripMenuItem.Checked = true;
                    board2_ToolStripMenuItem.Checked = false;
                    board4_ToolStripMenuItem.Checked = false;
                    break;
            }
            // Only the first `nb_boards` controls are placed in the group box; the rest stay
            // created but are not shown.
            for (i = 0; i < nb_boards; i++) {
                groupBox_board.Controls.Add(tabControl_board[i]);
            }

            // Menu right click on the page
            if (lock_screen == false && screen_password.Length != 4) {
                // The page menu is attached to board 0 only. It is attached only when the screen
                // is unlocked and no four-character password is set.
                tabControl_board[0].ContextMenuStrip = contextMenuStrip_page;  
            } else {
                tabControl_board[0].ContextMenuStrip = null;  
            }

            // Set size
            int w = groupBox_board.Size.Width, h = groupBox_board.Size.Height;
            // Layout example for a group box of 800x600: after these trims `w` = 798 and `h` =
            // 594. One board then gets 788x584 at (7,11).
            w -= 2;
            h -= 6;
            switch (nb_boards) {
                case 1:
                    w -= 10;
                    h -= 10;
                    int x = 7, y = 11;
                    int width = w;
                    int height = h;
                    tabControl_board[0].Location = new System.Drawing.Point(x, y);
                    tabControl_board[0].Size = new System.Drawing.Size(width, height);
                    break;
                case 2:
                    // Two boards sit side by side when the area is wider than tall, otherwise one
                    // above the other. Side by side with `w` = 798: each gets (798-15)/2 = 391
                    // wide, and the second starts at x = 7+391+5 = 403.
                    if (w > h) {
                        w -= 15;
                        w /= 2;
                        h -= 10;
                        x = 7;
                        y = 11;
                        width = w;
                        height = h;
                        tabControl_board[0].Location = new System.Drawing.Point(x, y);
                        tabControl_board[0].Size = new System.Drawing.Size(width, height);
                        x += w + 5;
                        tabControl_board[1].Location = new System.Drawing.Point(x, y);
                        tabControl_board[1].Size = new System.Drawing.Size(width, height);
                    } else {
                        w -= 10;
                        h -= 15;
                        h /= 2;
                        x = 7;
                        y = 11;
                        width = w;
                        height = h;
                        tabControl_board[0].Location = new System.Drawing.Point(x, y);
                        tabControl_board[0].Size = new System.Drawing.Size(width, height);
                        y += h + 5;
                        tabControl_board[1].Location = new System.Drawing.Point(x, y);
                        tabControl_board[1].Size = new System.Drawing.Size(width, height);
                    }
                    break;
                case 4:
                    // Four boards form a 2x2 grid. With `w` = 798 and `h` = 594, each is 391x289,
                    // placed at (7,11), (403,11), (7,305) and (403,305).
                    w -= 15;
                    w /= 2;
                    h -= 15;
                    h /= 2;
                    x = 7;
                    y = 11;
                    width = w;
                    height = h;
                    tabControl_board[0].Location = new System.Drawing.Point(x, y);
                    tabControl_board[0].Size = new System.Drawing.Size(width, height);
                    x += w + 5;
                    tabControl_board[1].Location = new System.Drawing.Point(x, y);
                    tabControl_board[1].Size = new System.Drawing.Size(width, height);
                    x = 7;
                    y += h + 5;
                    tabControl_board[2].Location = new System.Drawing.Point(x, y);
                    tabControl_board[2].Size = new System.Drawing.Size(width, height);
                    x += w + 5;
                    tabControl_board[3].Location = new System.Drawing.Point(x, y);
                    tabControl_board[3].Size = new System.Drawing.Size(width, height);
                    break;
            }


            // Dynamic arrays can't be resized
            // Create a TabPage for each of the pages, for each of the boards
            tabPage_page = new System.Windows.Forms.TabPage[nb_boards][];
            for (i = 0; i < nb_boards; i++)
                tabPage_page[i] = new System.Windows.Forms.TabPage[nb_pages];
            // Create button/trackbar for each of the buttons, for each of the pages, for each of the boards
            button_scene = new System.Windows.Forms.Button[nb_boards][][];
            // Entries stay null for buttons that do not get a trackbar.
            trackbar_scene = new System.Windows.Forms.TrackBar[nb_boards][][];
            for (i = 0; i < nb_boards; i++) {
                button_scene[i] = new System.Windows.Forms.Button[nb_pages][];
                trackbar_scene[i] = new System.Windows.Forms.TrackBar[nb_pages][];
                for (j = 0; j < nb_pages; j++) {
                    button_scene[i][j] = new System.Windows.Forms.Button[struct_tabpage[j].nb_buttons];
                    trackbar_scene[i][j] = new System.Windows.Forms.TrackBar[struct_tabpage[j].nb_buttons];
                }
            }

            // Var to store START scene
            START_SCENE start_scene;
            // Every field is set so the struct is fully assigned before it is read after the
            // loops.
            start_scene.exists = false;
            start_scene.name = "";
            start_scene.page = -1;
            start_scene.button = -1;

            // Create the TabPages
            for (i = 0; i < nb_boards; i++) {    // For each of the boards
                for (j = 0; j < nb_pages; j++) { // For each pages

                    // TabPages
                    tabPage_page[i][j] = new TabPage();
                    tabPage_page[i][j].Location = new System.Drawing.Point(tabControl_board[i].Left, tabControl_board[i].Right);
                    tabPage_page[i][j].Padding = new System.Windows.Forms.Padding(3);
                    // The tab page takes the board's size, and that size drives the button grid
                    // computed below.
                    tabPage_page[i][j].Size = new System.Drawing.Size(tabControl_board[i].Width, tabControl_board[i].Height);
                    tabPage_page[i][j].TabIndex = 0;
                    tabPage_page[i][j].Text = struct_tabpage[j].name;
                    tabPage_page[i][j].UseVisualStyleBackColor = true;
                    tabPage_page[i][j].AllowDrop = true;
                    tabControl_board[i].Controls.Add(tabPage_page[i][j]);

                    // Get max number of columns
                    int nb_columns = 1, nb_buttons = struct_tabpage[j].nb_buttons;
                    for (k = 0; k < nb_buttons; k++)
                        if ((struct_tabpage[j].struct_button[k].column + 1) > nb_columns)
                            nb_columns = (struct_tabpage[j].struct_button[k].column + 1);

                    // Get max number of lines for each columns
                    int[] nb_lines = new int[50];
                    for (k = 0; k < 50; k++)
                        nb_lines[k] = 1;
                    for (k = 0; k < nb_buttons; k++)
                        if ((struct_tabpage[j].struct_button[k].line + 1) > nb_lines[struct_tabpage[j].struct_button[k].column])
                            nb_lines[struct_tabpage[j].struct_button[k].column] = (struct_tabpage[j].struct_button[k].line + 1);

                    // Calcule the height of buttons for each line
                    int[] button_height = new int[50];
                    // Row height is worked out per column, so columns can have different button
                    // heights, while all columns share one width. A page 300 high gives
                    // `max_height` 294, and a 4-line column then uses 294/4 = 73.
                    int max_height = tabPage_page[i][j].Height - 6;
                    int max_width = tabPage_page[i][j].Width - 6;
                    for (k = 0; k < nb_columns; k++)
                        button_height[k] = (max_height) / nb_lines[k];

                    // For example, a `max_width` of 394 over 3 columns gives 131-pixel-wide
                    // buttons.
                    int button_width = max_width / nb_columns;

                    // Create the buttons in the TabPages
                    for (k = 0; k < nb_buttons; k++) {

                        // Get position
                        int column = struct_tabpage[j].struct_button[k].column;
                        int line = struct_tabpage[j].struct_button[k].line;

                        // Buttons (also reset event, even if created below)
                        button_scene[i][j][k] = new Button();
                        tabPage_page[i][j].Controls.Add(button_scene[i][j][k]);
                        button_scene[i][j][k].Left = (button_width * column + 3);
                        button_scene[i][j][k].Top = (button_height[column] * line + 3);
                        button_scene[i][j][k].Width = button_width;
                        button_scene[i][j][k].Height = button_height[column];

                        // Is a preset ? If yes, add a trackbar
                        if (get_string_from_ini("page" + (j + 1) + "_button" + (k + 1), "preset", LIVE_INI_FILE) == "yes") {

                            // Steps are copied and a trackbar added only when `read_scene`
                            // succeeds. If it fails, no trackbar is created and the stored preset
                            // flag keeps its earlier value.
                            if (read_scene(ref scene_buffer, struct_tabpage[j].struct_button[k].name, j, k)) {

                                // Store names of steps
                                struct_tabpage[j].struct_button[k].number_of_steps = scene_buffer.number_of_steps;
                                // Step names are copied from `scene_buffer`, which `read_scene`
                                // fills and which is overwritten by each preset read.
                                for (m = 0; m < struct_tabpage[j].struct_button[k].number_of_steps; m++)
                                    struct_tabpage[j].struct_button[k].name_of_steps[m] = scene_buffer.step[m].name;

                                // Is a preset
                                struct_tabpage[j].struct_button[k].preset = true; // Must be reset after an add_button(name, page, button)

                                // New trackbar
                                trackbar_scene[i][j][k] = new TrackBar();
                                trackbar_scene[i][j][k].Scroll += new System.EventHandler(trackbar_scene_Scroll);
                                trackbar_scene[i][j][k].MouseUp += new System.Windows.Forms.MouseEventHandler(trackbar_scene_MouseUp);
                                trackbar_scene[i][j][k].KeyUp += new System.Windows.Forms.KeyEventHandler(trackbar_scene_KeyUp);
                                // The trackbar is a child of the button, not of the tab page, so
                                // it moves with the button.
                                button_scene[i][j][k].Controls.Add(trackbar_scene[i][j][k]);

                            }
                        } else {
                            struct_tabpage[j].struct_button[k].preset = false; // Except in an add_button(name, page, button)
                            button_scene[i][j][k].Controls.Clear();
                        }

                        // Board, page and button indices tell `refresh_button` which of the new
                        // controls to update.
                        STRUCT_COORD coord;
                        coord.board = i;
                        coord.page = j;
                        coord.button = k;

                        // Refresh button and possibly trackbar
                        refresh_button(coord);

                        // Event on buttons
                        button_scene[i][j][k].Click += new System.EventHandler(button_scene_Click);
                        button_scene[i][j][k].MouseDown += new System.Windows.Forms.MouseEventHandler(button_scene_MouseDown);
                        button_scene[i][j][k].MouseUp += new System.Windows.Forms.MouseEventHandler(button_scene_MouseUp);

                        // The button menu is attached on board 0 only and only when the screen is
                        // unlocked; unlike the page menu, it does not check the password.
                        if (i == 0 && lock_screen == false) {
                            button_scene[i][j][k].ContextMenuStrip = contextMenuStrip_button;
                        } else {
                            button_scene[i][j][k].ContextMenuStrip = null;
                        }

                        // START scene
                        if (struct_tabpage[j].struct_button[k].name == START_SCENE_NAME) {
                            // To load at the end of refresh_board
                            start_scene.exists = true;
                            start_scene.page = j;
                            start_scene.button = k;
                            start_scene.name = START_SCENE_NAME;
                        }
                    }
                }
            }

            // Restore selected tab
            for (i = 0; i < nb_boards; i++)
                tabControl_board[i].SelectedIndex = saved_index_of_selected_tab[i];
            // Copying back all four saved values leaves `index_of_selected_tab` as it was before
            // the rebuild, whatever the handler wrote meanwhile.
            for (i = 0; i < 4; i++)
                index_of_selected_tab[i] = saved_index_of_selected_tab[i];// It's better to use index_of_selected_tab than .SelectedIndex !

            // Only first of all, we can't call this lower, I don't know why...
            if (first_refresh_board == true) { // Refresh for all the boards

                // Refresh check used channels
                check_used_midi_channels();

                // Start scene
                if (start_scene.exists) {

                    // Refresh button
                    add_button(start_scene.name, start_scene.page, start_scene.button);
                    // After `add_button` loads the START scene, the button is marked on and
                    // redrawn on every board.
                    struct_tabpage[start_scene.page].struct_button[start_scene.button].on = true;
                    refresh_button_for_all_boards(start_scene.page, start_scene.button);
                }
            }

            // Cleared on every call, so the MIDI check and START scene above run only on the first
            // rebuild.
            first_refresh_board = false;
        }
    }
}
