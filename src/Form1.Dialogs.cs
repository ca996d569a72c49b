/*
 * Holds the main form's handlers that take back values chosen in option, trigger, color, speed,
 * page-name and move screens. Each one updates the in-memory page and button data and mirrors it
 * into the INI file through set_string_from_ini, set_int_from_ini and remove_key_from_ini, where a
 * default or "off" value is stored by removing its key. Per-button handlers act on
 * right_clicked_button, and the *_screen_is_off handlers clear their own flag and then call
 * check_right_button, which drops that selection once no such screen is open. Indices are 0-based
 * in memory but written 1-based, as in "page1_button3" for page 0, button 2.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Collections;
using Multimedia.Midi;


namespace Live
{
	public partial class Form1 : Form
	{
        /// <summary>
        /// Returns the lang field unchanged.
        /// </summary>
        public int get_language()
        {
            return (lang);
        }






        /// <summary>
        /// Copies every option into its field first, then persists them one by one in section
        /// "live", and ends with refresh_board so the redraw sees the new values. s_p must not be
        /// null, because its Length is read.
        /// </summary>
        public void save_options(bool m, bool d_r, bool a_s, bool l_s, string s_p, bool dmx, int velocity)
        {
            maximize = m;
            disable_resizing = d_r;
            allow_shutdown = a_s;
            lock_screen = l_s;
            dmx_on_at_launch = dmx;
            midi_on_velocity = velocity;

            // Each boolean option is written as "yes" when set and its key is removed when
            // cleared, so a missing key reads as off.
            if (maximize)
                set_string_from_ini("live", "maximize", "yes");
            else
                remove_key_from_ini("live", "maximize");

            if (disable_resizing)
                set_string_from_ini("live", "disable_resizing", "yes");
            else
                remove_key_from_ini("live", "disable_resizing");

            if (allow_shutdown)
                set_string_from_ini("live", "allow_shutdown", "yes");
            else
                remove_key_from_ini("live", "allow_shutdown");

            if (dmx_on_at_launch)
                set_string_from_ini("live", "dmx_on", "yes");
            else
                remove_key_from_ini("live", "dmx_on");

            // Only a positive velocity other than 32 gets its own key. For example, 64 is written
            // as 64, while 32, 0 or -5 remove the key.
            if (midi_on_velocity > 0 && midi_on_velocity != 32)
                set_int_from_ini("live", "midi_on_velocity", midi_on_velocity);
            else
                remove_key_from_ini("live", "midi_on_velocity");

            if (lock_screen)
                set_string_from_ini("live", "lock_screen", "yes");
            else
                remove_key_from_ini("live", "lock_screen");

            // A password of exactly four characters is stored with its halves exchanged. Index 0
            // swaps with 2 and 1 with 3, so "abcd" becomes "cdab". Applying the same swap again
            // gives "abcd" back. The swapped form goes into both screen_password and the INI file.
            if (s_p.Length == 4)
            {
                char[] tmp=s_p.ToCharArray();
                char swap;

                swap=tmp[0];
                tmp[0]=tmp[2];
                tmp[2]=swap;

                swap=tmp[1];
                tmp[1]=tmp[3];
                tmp[3]=swap;

                String new_string_password=new string(tmp);
                s_p=new_string_password;
                screen_password=s_p;
                set_string_from_ini("live", "screen_password", screen_password);
            }
            else
            {
                // Any other length, including an empty string, clears the password and deletes its
                // key.
                screen_password="";
                remove_key_from_ini("live", "screen_password");
            }

            refresh_board();
        }





        /// <summary>
        /// Clears the trigger screen flag and recomputes the used MIDI channels, since triggers may
        /// have changed. The board is redrawn only when refresh is true. check_right_button runs
        /// last so the selection is dropped only after this flag is already false.
        /// </summary>
        public void trigger_button_screen_is_off(bool refresh)
        {
            trigger_button_screen_is_on=false;
            check_used_midi_channels();
            if (refresh)
                refresh_board();
            check_right_button();
        }





        /// <summary>
        /// Marks in midi_channel_is_used every channel that a button on any page listens to.
        /// Entries are only ever set to true here, never reset, so a flag that is already true
        /// stays true. Channels outside 0..16 mark nothing.
        /// </summary>
        public void check_used_midi_channels()
        {
                int i;

                for (int iPage = 0; iPage < nb_pages; iPage++)
                    for (int iButton = 0; iButton < struct_tabpage[iPage].nb_buttons; iButton++)
                    {
                            // Channel 0 stands for all channels, the same value written as "all"
                            // by new_struct_trigger, so it marks all 16 entries.
                            if (struct_tabpage[iPage].struct_button[iButton].midi_channel==0)
                                for (i=0;i<16;i++)
                                    midi_channel_is_used[i]=true;
                            // Channels 1..16 map to indices 0..15. For example, channel 10 sets
                            // midi_channel_is_used[9].
                            if (struct_tabpage[iPage].struct_button[iButton].midi_channel>=1 && struct_tabpage[iPage].struct_button[iButton].midi_channel<=16)
                                midi_channel_is_used[struct_tabpage[iPage].struct_button[iButton].midi_channel-1]=true;
                    }
        }





        /// <summary>
        /// Clears the move screen flag, then lets check_right_button drop the selection if no other
        /// screen is still open.
        /// </summary>
        public void move_button_screen_is_off()
        {
            move_button_screen_is_on=false;
            check_right_button();
        }





        /// <summary>
        /// Same pattern for the color screen: clear its flag, then call check_right_button.
        /// </summary>
        public void color_button_screen_is_off()
        {
            color_button_screen_is_on=false;
            check_right_button();
        }





        /// <summary>
        /// Applies a color to the right-clicked button. A negative page or button means nothing is
        /// selected, and the call then does nothing.
        /// </summary>
        public void new_color_button(Color color)
        {
            int page=right_clicked_button.page;
            int button=right_clicked_button.button;

            if (page >= 0 && button >= 0)
            {
                string section="page" + (page+1) + "_button" + (button+1);

                struct_tabpage[right_clicked_button.page].struct_button[right_clicked_button.button].color=color;

                // SystemColors.Control counts as the default, so it removes the key. Any other
                // color is stored as a 24-bit RGB value with alpha masked off. For example, opaque
                // red, 0xFFFF0000, is stored as 0xFF0000 (16711680).
                if (color!=SystemColors.Control)
                    set_int_from_ini(section, "color", color.ToArgb() & 0xffffff);
                else
                    remove_key_from_ini(section, "color");

                // Only the affected button is redrawn, not the whole board.
                refresh_button(right_clicked_button);
            }
        }





        /// <summary>
        /// Redraws the right-clicked button before check_right_button can reset the selection to
        /// -1. That way the redraw still uses valid coordinates.
        /// </summary>
        public void speed_button_screen_is_off(bool refresh)
        {
            speed_button_screen_is_on=false;
            refresh_button(right_clicked_button);
            check_right_button();
        }





        /// <summary>
        /// Drops the right-click selection only when none of the four screen flags is set. This
        /// lets one screen close while another keeps working on the same button.
        /// </summary>
        void check_right_button()
        {
            // Keeps the coordinates that were selected so that button can be redrawn without its
            // highlight after the reset.
            STRUCT_COORD old_right_clicked_button=right_clicked_button;

            if (!trigger_button_screen_is_on && !move_button_screen_is_on && !speed_button_screen_is_on && !color_button_screen_is_on)
            {
                right_clicked_button.board=-1;
				right_clicked_button.page=-1;
				right_clicked_button.button=-1;
                refresh_button(old_right_clicked_button);
            }
        }




        
        /// <summary>
        /// Renames the focused page in memory and in section "pageN" (1-based). The board is
        /// redrawn only when the INI write reports success. A negative focused page leaves
        /// everything untouched.
        /// </summary>
        public void new_page_name(String name)
        {
            int focused_page=get_focused_page();

            if (focused_page>=0)
            {
                struct_tabpage[focused_page].name=name;

                if (set_string_from_ini("page" + (focused_page+1), "name", name))
                    refresh_board();
            }
        }





        /// <summary>
        /// Swaps the focused page with its left or right neighbor in three places: the INI file,
        /// struct_tabpage, and the per-board arrays of buttons and trackbars. All three are kept in
        /// step so each page's settings and controls stay together.
        /// </summary>
        public void move_page(String direction)
        {
            int focused_page=get_focused_page();

            if (focused_page>=0)
            {
                // Validates before touching anything. "left" needs index > 0, "right" needs index
                // < nb_pages-1, and any other string returns.
                switch (direction)
                {
                    case "left":
                        if (focused_page<=0)
                            return;
                        break;
                    case "right":
                        if (focused_page>=nb_pages-1)
                            return;
                        break;
                    default:
                        return;
                }

                switch (direction)
                {
                    case "left":
                        {
                            ArrayList list=new ArrayList();

                            // The whole file is read into a list before it is written. Opening the
                            // same path with a StreamWriter truncates it, so it cannot be read and
                            // written at once.
                            StreamReader file_reader=new StreamReader(original_path + LIVE_INI_FILE);
                            string line_in_file=null;

                            while ((line_in_file=file_reader.ReadLine())!=null)
                            {
                                // Memory index focused_page is INI page focused_page+1, so "left"
                                // exchanges INI numbers focused_page and focused_page+1. For
                                // example, with focused_page 2, "[page2" and "[page3" trade
                                // places. The "]" or "_" test stops "[page2" from matching
                                // "[page21]". The else-if prevents a renamed line from being
                                // renamed back.
                                if (line_in_file.Contains("[page" + focused_page + "]") || line_in_file.Contains("[page" + focused_page + "_"))
                                    line_in_file=line_in_file.Replace("[page" + focused_page, "[page" + (focused_page+1));
                                else if (line_in_file.Contains("[page" + (focused_page+1) + "]") || line_in_file.Contains("[page" + (focused_page+1) + "_"))
                                    line_in_file=line_in_file.Replace("[page" + (focused_page+1), "[page" + focused_page);

                                list.Add(line_in_file);
                            }

                            file_reader.Close();

                            StreamWriter file_writer=new StreamWriter(original_path + LIVE_INI_FILE);

                            for (int i=0; i<list.Count; i++)
                                file_writer.WriteLine(list[i]);

                            file_writer.Close();
                            
                            // The in-memory swap mirrors the file edit, so struct_tabpage order
                            // again matches the INI page numbers.
                            STRUCT_TABPAGE swap=struct_tabpage[focused_page];
                            struct_tabpage[focused_page]=struct_tabpage[focused_page-1];
                            struct_tabpage[focused_page-1]=swap;

                            // Points the selected tab at the page's new position, so the moved
                            // page stays selected after refresh_board.
                            index_of_selected_tab[0]=focused_page-1;

                            int nb_of_controls=struct_tabpage[focused_page].nb_buttons;

                            Button[] button_inter=new Button[nb_of_controls];
                            TrackBar[] trackbar_inter=new TrackBar[nb_of_controls];

                            for (int i=0; i<nb_of_controls; i++)
                            {
                                button_inter[i]=new Button();
                                trackbar_inter[i] =new TrackBar();
                            }

                            // Each board keeps its own array of controls per page. Swapping these
                            // references moves the existing controls with their page instead of
                            // rebuilding them.
                            for (int board=0; board<nb_boards; board++)
                            {
                                button_inter=button_scene[board][focused_page];
                                button_scene[board][focused_page]=button_scene[board][focused_page-1];
                                button_scene[board][focused_page-1]=button_inter;

                                trackbar_inter=trackbar_scene[board][focused_page];
                                trackbar_scene[board][focused_page]=trackbar_scene[board][focused_page-1];
                                trackbar_scene[board][focused_page-1]=trackbar_inter;
                            }
                        }
                        refresh_board();
                        break;
                    case "right":
                        {
                            ArrayList list=new ArrayList();
                            
                            StreamReader file_reader=new StreamReader(original_path + LIVE_INI_FILE);
                            string line_in_file=null;

                            while ((line_in_file=file_reader.ReadLine())!=null)
                            {
                                // "right" exchanges INI numbers focused_page+1 and focused_page+2.
                                // For example, with focused_page 0, "[page1" and "[page2" are
                                // swapped.
                                if (line_in_file.Contains("[page" + (focused_page+1) + "]") || line_in_file.Contains("[page" + (focused_page+1) + "_"))
                                    line_in_file=line_in_file.Replace("[page" + (focused_page+1), "[page" + (focused_page+2));
                                else if (line_in_file.Contains("[page" + (focused_page+2) + "]") || line_in_file.Contains("[page" + (focused_page+2) + "_"))
                                    line_in_file=line_in_file.Replace("[page" + (focused_page+2), "[page" + (focused_page+1));

                                list.Add(line_in_file);
                            }

                            file_reader.Close();

                            StreamWriter file_writer=new StreamWriter(original_path + LIVE_INI_FILE);

                            for (int i=0; i<list.Count; i++)
                                file_writer.WriteLine(list[i]);

                            file_writer.Close();
                            
                            // Swaps the focused page with the next one in memory to match the
                            // file.
                            STRUCT_TABPAGE swap=struct_tabpage[focused_page];
                            struct_tabpage[focused_page]=struct_tabpage[focused_page+1];
                            struct_tabpage[focused_page+1]=swap;

                            // Keeps the moved page selected at its new index.
                            index_of_selected_tab[0]=focused_page+1;

                            int nb_of_controls=struct_tabpage[focused_page].nb_buttons;

                            Button[] button_inter=new Button[nb_of_controls];
                            TrackBar[] trackbar_inter=new TrackBar[nb_of_controls];

                            for (int i=0; i<nb_of_controls; i++)
                            {
                                button_inter[i]=new Button();
                                trackbar_inter[i] =new TrackBar();
                            }

                            // Swaps each board's control arrays for the two pages, as in the
                            // "left" case.
                            for (int board=0; board<nb_boards; board++)
                            {
                                button_inter=button_scene[board][focused_page];
                                button_scene[board][focused_page]=button_scene[board][focused_page+1];
                                button_scene[board][focused_page+1]=button_inter;

                                trackbar_inter=trackbar_scene[board][focused_page];
                                trackbar_scene[board][focused_page]=trackbar_scene[board][focused_page+1];
                                trackbar_scene[board][focused_page+1]=trackbar_inter;
                            }
                        }
                        refresh_board();
                        break;
                }
            }
        }





        /// <summary>
        /// Moves the right-clicked button within a grid of columns and lines on its page. Both are
        /// 0-based in memory and written +1 to the INI file. With do_refresh_board set, the call
        /// only redraws and ignores direction. Nothing happens unless the selected button is on the
        /// focused page.
        /// </summary>
        public void move_button(String direction, bool do_refresh_board)
        {
            int grid_width=1;

            if (do_refresh_board)
            {
                refresh_board();
                return;
            }

		    if (right_clicked_button.button >= 0)
            {
                int page=right_clicked_button.page;
                int button=right_clicked_button.button;

                if (page != get_focused_page())
                    return;



                int nb_buttons=struct_tabpage[page].nb_buttons;

                for (int i=0; i<nb_buttons; i++)
                {
                    // grid_width becomes the highest used column plus one, with a minimum of 1.
                    if (struct_tabpage[page].struct_button[i].column>=grid_width)
                        grid_width=struct_tabpage[page].struct_button[i].column+1;
                }

                // max_column[c] holds the lowest line (the highest line index) used in column c,
                // or -1 if the column is empty. The fixed size of 50 means columns must stay below
                // 50.
                int[] max_column=new int[50];

                for (int x=0; x<50; x++)
                    max_column[x]=-1;

                for (int i=0; i<nb_buttons; i++)
                {
                    if (struct_tabpage[page].struct_button[i].line>max_column[struct_tabpage[page].struct_button[i].column])
                        max_column[struct_tabpage[page].struct_button[i].column]=struct_tabpage[page].struct_button[i].line;
                }





                switch (direction)
                {
                    case "left":
                        {
                            // A button already in column 0 cannot move left.
                            if (struct_tabpage[page].struct_button[button].column<=0)
                                return;




                            // The old line is kept so the gap left in the old column can be closed
                            // afterwards.
                            int old_order=struct_tabpage[page].struct_button[button].line;

                            struct_tabpage[page].struct_button[button].column--;
                            set_int_from_ini("page" + (page+1) + "_button" + (button+1), "column", struct_tabpage[page].struct_button[button].column+1);

                            // The button goes to the bottom of the column on its left, one line
                            // past that column's last button.
                            struct_tabpage[page].struct_button[button].line=max_column[struct_tabpage[page].struct_button[button].column]+1;
                            set_int_from_ini("page" + (page+1) + "_button" + (button+1), "line", struct_tabpage[page].struct_button[button].line+1);

                            // Buttons below the old position in the old column (now column+1) move
                            // up one line to close the gap.
                            for (int i=0; i<nb_buttons; i++)
                            {
                                if (struct_tabpage[page].struct_button[i].column==struct_tabpage[page].struct_button[button].column+1 && struct_tabpage[page].struct_button[i].line>old_order)
                                {
                                    struct_tabpage[page].struct_button[i].line--;
                                    set_int_from_ini("page" + (page+1) + "_button" + (i+1), "line", struct_tabpage[page].struct_button[i].line+1);
                                }
                            }




                            bool old_column_is_free=true;

                            for (int i=0; i<nb_buttons; i++)
                            {
                                if (struct_tabpage[page].struct_button[i].column==struct_tabpage[page].struct_button[button].column+1)
                                    old_column_is_free=false;
                            }

                            // If the old column is now empty, every column from it rightward
                            // shifts left by one. For example, a lone button moved out of column 1
                            // makes column 2 become column 1, so no empty column remains.
                            if (old_column_is_free)
                            {
                                int start_scan=struct_tabpage[page].struct_button[button].column+1;

                                for (int i=0; i<nb_buttons; i++)
                                {
                                    if (struct_tabpage[page].struct_button[i].column>=start_scan)
                                    {
                                        struct_tabpage[page].struct_button[i].column--;
                                        set_int_from_ini("page" + (page+1) + "_button" + (i+1), "column", struct_tabpage[page].struct_button[i].column+1);
                                    }
                                }
                            }
                        }
                        break;
                    case "right":
                        {
                            if (struct_tabpage[page].struct_button[button].column+1>grid_width)
                                return;

                            // True when no button sits in a column to the right of this one,
                            // meaning the move opens a new rightmost column.
                            bool old_column_contains_only_this_button=true;

                            for (int i=0; i<nb_buttons; i++)
                            {
                                if (struct_tabpage[page].struct_button[i].column>struct_tabpage[page].struct_button[button].column)
                                    old_column_contains_only_this_button=false;
                            }





                            struct_tabpage[page].struct_button[button].column++;
                            set_int_from_ini("page" + (page+1) + "_button" + (button+1), "column", struct_tabpage[page].struct_button[button].column+1);

                            int old_order=struct_tabpage[page].struct_button[button].line;

                            if (old_column_contains_only_this_button)
                                struct_tabpage[page].struct_button[button].line=0;
                            else
                                struct_tabpage[page].struct_button[button].line=max_column[struct_tabpage[page].struct_button[button].column]+1;

                            set_int_from_ini("page" + (page+1) + "_button" + (button+1), "line", struct_tabpage[page].struct_button[button].line+1);

                            // Closes the gap in the column just left (new column - 1) by moving
                            // the buttons below the old line up one.
                            for (int i=0; i<nb_buttons; i++)
                            {
                                if (struct_tabpage[page].struct_button[i].column==struct_tabpage[page].struct_button[button].column-1 && struct_tabpage[page].struct_button[i].line>old_order)
                                {
                                    struct_tabpage[page].struct_button[i].line--;
                                    set_int_from_ini("page" + (page+1) + "_button" + (i+1), "line", struct_tabpage[page].struct_button[i].line+1);
                                }
                            }





                            bool old_column_is_free=true;

                            for (int i=0; i<nb_buttons; i++)
                            {
                                if (struct_tabpage[page].struct_button[i].column==struct_tabpage[page].struct_button[button].column-1)
                                    old_column_is_free=false;
                            }

                            if (old_column_is_free)
                            {
                                int start_scan=struct_tabpage[page].struct_button[button].column-1;

                                for (int i=0; i<nb_buttons; i++)
                                {
                                    if (struct_tabpage[page].struct_button[i].column>=start_scan)
                                    {
                                        struct_tabpage[page].struct_button[i].column--;
                                        set_int_from_ini("page" + (page+1) + "_button" + (i+1), "column", struct_tabpage[page].struct_button[i].column+1);
                                    }
                                }
                            }
                        }
                        break;
                    case "top":
                        {
                            // A button at the top line cannot move up.
                            if (struct_tabpage[page].struct_button[button].line<=0)
                                return;

                            struct_tabpage[page].struct_button[button].line--;
                            set_int_from_ini("page" + (page+1) + "_button" + (button+1), "line", struct_tabpage[page].struct_button[button].line+1);

                            int new_order=struct_tabpage[page].struct_button[button].line;

                            for (int i=0; i<nb_buttons; i++)
                            {
                                if (i!=button && struct_tabpage[page].struct_button[i].column==struct_tabpage[page].struct_button[button].column && struct_tabpage[page].struct_button[i].line==new_order)
                                {
                                    struct_tabpage[page].struct_button[i].line++;
                                    set_int_from_ini("page" + (page+1) + "_button" + (i+1), "line", struct_tabpage[page].struct_button[i].line+1);
                                }
                            }
                        }
                        break;
                    case "bottom":
                        {
                            // max_buttons is the number of lines in this column: its highest line
                            // plus one, at least 1.
                            int max_buttons=1;

                            for (int i=0; i<nb_buttons; i++)
                            {
                                if (struct_tabpage[page].struct_button[i].column==struct_tabpage[page].struct_button[button].column && struct_tabpage[page].struct_button[i].line+1>max_buttons)
                                    max_buttons=struct_tabpage[page].struct_button[i].line+1;
                            }

                            // Only a button that is not already last can move down. It then swaps
                            // with the button below, which moves up one line.
                            if (struct_tabpage[page].struct_button[button].line<max_buttons-1)
                            {
                                struct_tabpage[page].struct_button[button].line++;
                                set_int_from_ini("page" + (page+1) + "_button" + (button+1), "line", struct_tabpage[page].struct_button[button].line+1);

                                int new_order=struct_tabpage[page].struct_button[button].line;

                                for (int i=0; i<nb_buttons; i++)
                                {
                                    if (i!=button && struct_tabpage[page].struct_button[i].column==struct_tabpage[page].struct_button[button].column && struct_tabpage[page].struct_button[i].line==new_order)
                                    {
                                        struct_tabpage[page].struct_button[i].line--;
                                        set_int_from_ini("page" + (page+1) + "_button" + (i+1), "line", struct_tabpage[page].struct_button[i].line+1);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }





        /// <summary>
        /// Writes the trigger settings for the right-clicked button to its INI section. It may
        /// switch the MIDI input device, then redraws the whole board. Each trigger kind is removed
        /// from the file when its "off" value is given.
        /// </summary>
        public void new_struct_trigger(STRUCT_TRIGGER new_struct_trigger)
        {
            int page=right_clicked_button.page;
            int button=right_clicked_button.button;

            if (page >= 0 && button >= 0)
            {
                string section="page" + (page+1) + "_button" + (button+1);

                // An empty keyboard string removes the keyboard trigger.
                if (new_struct_trigger.keyboard != "")
                    set_string_from_ini(section, "trigger_keyboard", new_struct_trigger.keyboard);
                else
                    remove_key_from_ini(section, "trigger_keyboard");



                // A DMX value of 0 or below removes the DMX trigger.
                if (new_struct_trigger.dmx > 0)
                    set_int_from_ini(section, "trigger_dmx", new_struct_trigger.dmx);
                else
                    remove_key_from_ini(section, "trigger_dmx");



                // A negative MIDI channel disables the MIDI trigger and removes both keys. Channel
                // 0 is written as "all", and 1..16 as the number. The note is written as given.
                if (new_struct_trigger.midi_channel >= 0)
                {
                    if (new_struct_trigger.midi_channel == 0)
                        set_string_from_ini(section, "trigger_midi_channel", "all");
                    else
                        set_int_from_ini(section, "trigger_midi_channel", new_struct_trigger.midi_channel);

                    set_int_from_ini(section, "trigger_midi_note", new_struct_trigger.midi_note);


                    // A trigger that uses a different device makes it the global input. The
                    // current device is stopped and reset, and any error is ignored so the switch
                    // goes ahead. The new device is then opened and its name stored under "live".
                    // selected_midi_device must be a valid index into midi_device_name.
                    if (new_struct_trigger.midi_device!=selected_midi_device)
                    {
                        try
                        {
                            inDevice.StopRecording();
                            inDevice.Reset();
                        }
                        catch
                        {
                        }
                        selected_midi_device=new_struct_trigger.midi_device;

                        open_midi_device(selected_midi_device);
                        set_string_from_ini("live", "midi_device", midi_device_name[selected_midi_device]);
                    }



            }
                else
                {
                    remove_key_from_ini(section, "trigger_midi_channel");
                    remove_key_from_ini(section, "trigger_midi_note");

                    
                }

                // A negative year disables the calendar trigger and removes all nine calendar
                // keys. Otherwise each field is written, and 0 for year or month means "all".
                if (new_struct_trigger.struct_calendar.year >= 0)
                {
                    if (new_struct_trigger.struct_calendar.year==0)
                        set_string_from_ini(section, "trigger_calendar_year", "all");
                    else
                        set_int_from_ini(section, "trigger_calendar_year", new_struct_trigger.struct_calendar.year);


                    if (new_struct_trigger.struct_calendar.month==0)
                        set_string_from_ini(section, "trigger_calendar_month", "all");
                    else
                        set_int_from_ini(section, "trigger_calendar_month", new_struct_trigger.struct_calendar.month);


                    // With a specific year, day is a day of the month and is written as a number.
                    // With year "all" (0), day is a weekday: 1 is "monday", 7 is "sunday", 0 is
                    // "all", and any other value writes an empty string.
                    if (new_struct_trigger.struct_calendar.year>0)
                        set_int_from_ini(section, "trigger_calendar_day", new_struct_trigger.struct_calendar.day);
                    else
                    {
                        switch (new_struct_trigger.struct_calendar.day)
                        {
                            case 0:
                                set_string_from_ini(section, "trigger_calendar_day", "all");
                                break;
                            case 1:
                                set_string_from_ini(section, "trigger_calendar_day", "monday");
                                break;
                            case 2:
                                set_string_from_ini(section, "trigger_calendar_day", "tuesday");
                                break;
                            case 3:
                                set_string_from_ini(section, "trigger_calendar_day", "wednesday");
                                break;
                            case 4:
                                set_string_from_ini(section, "trigger_calendar_day", "thursday");
                                break;
                            case 5:
                                set_string_from_ini(section, "trigger_calendar_day", "friday");
                                break;
                            case 6:
                                set_string_from_ini(section, "trigger_calendar_day", "saturday");
                                break;
                            case 7:
                                set_string_from_ini(section, "trigger_calendar_day", "sunday");
                                break;
                            default:
                                set_string_from_ini(section, "trigger_calendar_day", "");
                                break;
                        }
                    }


                    // Hour 25 and minute or second 60 lie outside the valid ranges and mean "all".
                    // For example, hour 25 with minute 0 writes hour "all" and minute 0.
                    if (new_struct_trigger.struct_calendar.hour==25)
                        set_string_from_ini(section, "trigger_calendar_hour", "all");
                    else
                        set_int_from_ini(section, "trigger_calendar_hour", new_struct_trigger.struct_calendar.hour);

                    if (new_struct_trigger.struct_calendar.minute==60)
                        set_string_from_ini(section, "trigger_calendar_minute", "all");
                    else
                        set_int_from_ini(section, "trigger_calendar_minute", new_struct_trigger.struct_calendar.minute);

                    if (new_struct_trigger.struct_calendar.second==60)
                        set_string_from_ini(section, "trigger_calendar_second", "all");
                    else
                        set_int_from_ini(section, "trigger_calendar_second", new_struct_trigger.struct_calendar.second);

                    // The off-time fields follow the same 25/60 "all" rule. A negative value
                    // removes its key, so each off-time part can be left unset on its own.
                    if (new_struct_trigger.struct_calendar.hour_off >= 0)
                    {
                        if (new_struct_trigger.struct_calendar.hour_off==25)
                            set_string_from_ini(section, "trigger_calendar_hour_off", "all");
                        else
                            set_int_from_ini(section, "trigger_calendar_hour_off", new_struct_trigger.struct_calendar.hour_off);
                    }
                    else
                        remove_key_from_ini(section, "trigger_calendar_hour_off");

                    if (new_struct_trigger.struct_calendar.minute_off >= 0)
                    {
                        if (new_struct_trigger.struct_calendar.minute_off==60)
                            set_string_from_ini(section, "trigger_calendar_minute_off", "all");
                        else
                            set_int_from_ini(section, "trigger_calendar_minute_off", new_struct_trigger.struct_calendar.minute_off);
                    }
                    else
                        remove_key_from_ini(section, "trigger_calendar_minute_off");

                    if (new_struct_trigger.struct_calendar.second_off >= 0)
                    {
                        if (new_struct_trigger.struct_calendar.second_off==60)
                            set_string_from_ini(section, "trigger_calendar_second_off", "all");
                        else
                            set_int_from_ini(section, "trigger_calendar_second_off", new_struct_trigger.struct_calendar.second_off);
                    }
                    else
                        remove_key_from_ini(section, "trigger_calendar_second_off");

                }
                else
                {
                    remove_key_from_ini(section, "trigger_calendar_year");
                    remove_key_from_ini(section, "trigger_calendar_month");
                    remove_key_from_ini(section, "trigger_calendar_day");
                    remove_key_from_ini(section, "trigger_calendar_hour");
                    remove_key_from_ini(section, "trigger_calendar_minute");
                    remove_key_from_ini(section, "trigger_calendar_second");
                    remove_key_from_ini(section, "trigger_calendar_hour_off");
                    remove_key_from_ini(section, "trigger_calendar_minute_off");
                    remove_key_from_ini(section, "trigger_calendar_second_off");
                }

                // refresh_board redraws the board after the trigger keys are written.
                refresh_board();
            }
        }





        /// <summary>
        /// Stores a speed on the right-clicked button and redraws only that button. Two negative
        /// values select tempo modes: -1 is "auto_bpm" and -2 is "manual_bpm".
        /// </summary>
        public void new_speed_info(int speed)
        {
            int page=right_clicked_button.page;
            int button=right_clicked_button.button;

            if (page >= 0 && button >= 0)
            {
                string section="page" + (page+1) + "_button" + (button+1);

                struct_tabpage[right_clicked_button.page].struct_button[right_clicked_button.button].speed=speed;

                switch (speed)
                {
                    case -1:
                        set_string_from_ini(section, "speed", "auto_bpm");
                        break;
                    case -2:
                        set_string_from_ini(section, "speed", "manual_bpm");
                        break;
                    default:
                        // 100 is the default and removes the key. Any other number is written as
                        // is, so 150 is stored as 150.
                        if (speed!=100)
                            set_int_from_ini(section, "speed", speed);
                        else
                            remove_key_from_ini(section, "speed");
                        break;
                }

                refresh_button(right_clicked_button);
            }
        }




		/// <summary>
		/// Stores the given value in test_int.
		/// </summary>
		public void get_int(int value)
		{
			test_int=value;
		}
    }
}
