/*
 * Handles the main window's keyboard, resize, close and timer events, and reads and writes the INI
 * settings file. Each scene button is described once per page in struct_tabpage and drawn once per
 * board in button_scene. Key handlers therefore change the shared on flag, call add_button or
 * remove_button, and then redraw that button on every board. Arrow, tab and page keys move focus
 * across the button grid by matching stored line and column numbers, while letter keys start, stop
 * or flash the scenes bound to them. Several one-shot timers defer work and stop themselves after
 * their first tick.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Xml;
using System.Xml.XPath;  // para o XPathNavigator
using Multimedia.Midi;
using System.Security.Cryptography;
using System.Security;

namespace Live
{
public partial class Form1 : Form
{
    /// <summary>
    /// Moves focus around the scene grid with navigation keys and maps Space to the manual BPM
    /// button; all other input goes to the default processing.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        int i, j, k;
        // These default to 0 and are only meaningful once buttonFocused has been set by the scan
        // below.
        int sel_line = 0, sel_column = 0, sel_board = 0, sel_page = 0, sel_button = 0;
        bool buttonFocused = false;

        if (msg.Msg == 0x100 || msg.Msg == 0x104)  // WM_KEYDOWN ou WM_SYSKEYDOWN
        {
            // Inside this block the key is always consumed by returning true, even when no scene
            // button has focus, so the form's default arrow and tab handling never runs for these
            // keys.
            if (keyData == Keys.Right || keyData == Keys.Left ||
                keyData == Keys.Up || keyData == Keys.Down ||
                keyData == (Keys.Shift | Keys.Right) ||
                keyData == (Keys.Shift | Keys.Left) ||
                keyData == (Keys.Control | Keys.Right) ||
                keyData == (Keys.Control | Keys.Left) ||
                keyData == Keys.Tab || keyData == Keys.PageUp || keyData == Keys.PageDown)
            {
                // Finds the scene button that holds focus by scanning every board, page and
                // button; if several matched, the last one in scan order would win. Line and
                // column come from the per-page layout, which all boards share.
                for (i = 0; i < nb_boards; i++)
                {
                    for (j = 0; j < nb_pages; j++)
                    {
                        for (k = 0; k < struct_tabpage[j].nb_buttons; k++)
                        {
                            if (button_scene[i][j][k].ContainsFocus)
                            {
                                sel_line = struct_tabpage[j].struct_button[k].line;
                                sel_column = struct_tabpage[j].struct_button[k].column;
                                sel_board = i;
                                sel_page = j;
                                sel_button = k;
                                buttonFocused = true;
                            }
                        }
                    }
                }

                // With no focused scene button nothing moves, but the key is still swallowed
                // below.
                if (buttonFocused)
                {
                    switch (keyData)
                    {
                        case Keys.Right:
                            for (k = 0; k < struct_tabpage[sel_page].nb_buttons; k++)
                            {
                                if (struct_tabpage[sel_page].struct_button[k].line == sel_line && struct_tabpage[sel_page].struct_button[k].column == sel_column + 1)
                                {
                                    button_scene[sel_board][sel_page][k].Focus();
                                }
                            }
                            break;
                        case Keys.Left:
                            for (k = 0; k < struct_tabpage[sel_page].nb_buttons; k++)
                            {
                                if (struct_tabpage[sel_page].struct_button[k].line == sel_line && struct_tabpage[sel_page].struct_button[k].column == sel_column - 1)
                                {
                                    button_scene[sel_board][sel_page][k].Focus();
                                }
                            }
                            break;
                        // Up and Down work like Right and Left but change the line instead of the
                        // column, again with no wrap at the grid edges.
                        case Keys.Down:
                            for (k = 0; k < struct_tabpage[sel_page].nb_buttons; k++)
                            {
                                if (struct_tabpage[sel_page].struct_button[k].line == sel_line + 1 && struct_tabpage[sel_page].struct_button[k].column == sel_column)
                                {
                                    button_scene[sel_board][sel_page][k].Focus();
                                }
                            }
                            break;
                        case Keys.Up:
                            for (k = 0; k < struct_tabpage[sel_page].nb_buttons; k++)
                            {
                                if (struct_tabpage[sel_page].struct_button[k].line == sel_line - 1 && struct_tabpage[sel_page].struct_button[k].column == sel_column)
                                {
                                    button_scene[sel_board][sel_page][k].Focus();
                                }
                            }
                            break;
                        case (Keys.Tab):
                        case (Keys.Shift | Keys.Right):
                            if (tabControl_board[sel_board].SelectedIndex + 1 < tabControl_board[sel_board].TabCount)
                            {
                                tabControl_board[sel_board].SelectedIndex = tabControl_board[sel_board].SelectedIndex + 1;
                                // sel_page is moved in step with the tab index so that the layout
                                // lookup below reads the page now shown.
                                sel_page = sel_page + 1;

                                for (k = 0; k < struct_tabpage[sel_page].nb_buttons; k++)
                                {
                                    if (struct_tabpage[sel_page].struct_button[k].line == 0 && struct_tabpage[sel_page].struct_button[k].column == 0)
                                    {
                                        button_scene[sel_board][sel_page][k].Focus();
                                    }
                                }
                            }
                            else if (keyData == Keys.Tab)
                            {
                                // Reached only for Tab when the board is already on its last tab.
                                tabControl_board[sel_board].SelectedIndex = 0;
                                sel_page = 0;

                                for (k = 0; k < struct_tabpage[sel_page].nb_buttons; k++)
                                {
                                    if (struct_tabpage[sel_page].struct_button[k].line == 0 && struct_tabpage[sel_page].struct_button[k].column == 0)
                                    {
                                        button_scene[sel_board][sel_page][k].Focus();
                                    }
                                }
                            }
                            break;
                        case (Keys.PageUp):
                            // PageUp steps a preset button to its next preset, capped at
                            // number_of_steps - 1; with 4 steps selected_preset stays within 0 to
                            // 3. Buttons that are not presets ignore the key.
                            if (struct_tabpage[sel_page].struct_button[sel_button].preset && struct_tabpage[sel_page].struct_button[sel_button].selected_preset < (struct_tabpage[sel_page].struct_button[sel_button].number_of_steps - 1))
                            {
                                struct_tabpage[sel_page].struct_button[sel_button].selected_preset++;
                                STRUCT_COORD coord;
                                coord.board = sel_board;
                                coord.page = sel_page;
                                coord.button = sel_button;
                                // Redraws only the focused board's copy of the button.
                                refresh_button(coord);
                            }
                            break;
                        case (Keys.PageDown):
                            // PageDown steps back and stops at preset 0.
                            if (struct_tabpage[sel_page].struct_button[sel_button].preset && struct_tabpage[sel_page].struct_button[sel_button].selected_preset > 0)
                            {
                                struct_tabpage[sel_page].struct_button[sel_button].selected_preset--;
                                STRUCT_COORD coord;
                                coord.board = sel_board;
                                coord.page = sel_page;
                                coord.button = sel_button;
                                refresh_button(coord);
                            }
                            break;


                        // BOARD SWAP
                        // -------------------------
                        case (Keys.Shift | Keys.Left):
                            // Left shift (flechinha acima do Ctr)
                            if (tabControl_board[sel_board].SelectedIndex - 1 >= 0)
                            {
                                // Shift+Left goes to the previous tab without wrapping and focuses
                                // its top-left button.
                                tabControl_board[sel_board].SelectedIndex = tabControl_board[sel_board].SelectedIndex - 1;
                                sel_page = sel_page - 1;
                                for (k = 0; k < struct_tabpage[sel_page].nb_buttons; k++)
                                {
                                    if (struct_tabpage[sel_page].struct_button[k].line == 0 && struct_tabpage[sel_page].struct_button[k].column == 0)
                                    {
                                        button_scene[sel_board][sel_page][k].Focus();
                                    }
                                }
                            }
                            break;
                        // Ctrl+Right and Ctrl+Left move to the neighbouring board, stopping at the
                        // first and last board, and focus the top-left button there.
                        case (Keys.Control | Keys.Right):
                            // Right board (flechinha do direita do Ctr)
                            if (sel_board + 1 < nb_boards)
                            {
                                sel_board++;
                                // The page comes from the target board's own tab selection, since
                                // each board can show a different page.
                                sel_page = tabControl_board[sel_board].SelectedIndex;
                                for (k = 0; k < struct_tabpage[sel_page].nb_buttons; k++)
                                {
                                    if (struct_tabpage[sel_page].struct_button[k].line == 0 && struct_tabpage[sel_page].struct_button[k].column == 0)
                                    {
                                        button_scene[sel_board][sel_page][k].Focus();
                                    }
                                }
                            }
                            break;
                        case (Keys.Control | Keys.Left):
                            // Left board (flechinha do esquerda do Ctr)
                            if (sel_board - 1 >= 0)
                            {
                                sel_board--;
                                sel_page = tabControl_board[sel_board].SelectedIndex;
                                for (k = 0; k < struct_tabpage[sel_page].nb_buttons; k++)
                                {
                                    if (struct_tabpage[sel_page].struct_button[k].line == 0 && struct_tabpage[sel_page].struct_button[k].column == 0)
                                    {
                                        button_scene[sel_board][sel_page][k].Focus();
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                return true;
            }
            // Space, when it is not one of the navigation keys above, acts as a click on the
            // manual BPM button and is consumed.
            if (keyData == Keys.Space)
            {
                // BPM
                button_manual_bpm_Click(null, null);
                return true;
            }

        }
        // All other keys, and any message that is not a key-down, fall through to the default
        // processing.
        return base.ProcessCmdKey( ref msg, keyData );
    }

    /// <summary>
    /// Calls the BPM callback once and then stops, so this timer acts as a one-shot delay after a
    /// paint.
    /// </summary>
    private void timer_paint_Tick( object sender, EventArgs e )
    {
        BPM_tCallBackBPM_function( '0', 0, this );
        timer_paint.Stop();
    }

    /// <summary>
    /// Each paint of the auto-BPM picture starts the one-shot timer, which moves the callback out
    /// of the paint handler; several paints before the tick still lead to a single call.
    /// </summary>
    private void pictureBox_auto_bpm_Paint( object sender, PaintEventArgs e )
    {
        timer_paint.Start();
    }

    /// <summary>
    /// Releases flash scenes: letting go of a key bound to a playing flash button switches that
    /// button off on every page where it is bound and redraws it on every board. Buttons that are
    /// not flash buttons are left alone here; Form1_KeyDown toggles them.
    /// </summary>
    private void Form1_KeyUp( object sender, KeyEventArgs e )
    {
        int k, i, j;
        // The binding is compared as text using the Keys name, such as "A" for the A key or "D1"
        // for the top-row 1 key; unlike Form1_KeyDown, no A to Z filter applies here.
        string key_code_temp = e.KeyCode.ToString();
        STRUCT_COORD coord;

        // Lower case is chosen when Shift and Caps Lock are both off or both on: Shift with Caps
        // Lock on gives "a", while Shift alone keeps "A". Bindings stored as upper and lower case
        // letters therefore act as different keys.
        if ( ( e.Shift == false && Control.IsKeyLocked( Keys.Capital ) == false ) ||
            ( e.Shift == true && Control.IsKeyLocked( Keys.Capital ) == true ) ) // se pressionado botao SHIFT ou CAPS LOCK ligado (nao os dois) apenas tem que colocar letras maisculas
        {
            // Only letter names are changed; any other key name passes through as it is.
            switch ( key_code_temp )
            {
                case "A":
                    key_code_temp = "a";
                    break;
                case "B":
                    key_code_temp = "b";
                    break;
                case "C":
                    key_code_temp = "c";
                    break;
                case "D":
                    key_code_temp = "d";
                    break;
                case "E":
                    key_code_temp = "e";
                    break;
                case "F":
                    key_code_temp = "f";
                    break;
                case "G":
                    key_code_temp = "g";
                    break;
                case "H":
                    key_code_temp = "h";
                    break;
                case "I":
                    key_code_temp = "i";
                    break;
                case "J":
                    key_code_temp = "j";
                    break;
                case "K":
                    key_code_temp = "k";
                    break;
                case "L":
                    key_code_temp = "l";
                    break;
                case "M":
                    key_code_temp = "m";
                    break;
                case "N":
                    key_code_temp = "n";
                    break;
                case "O":
                    key_code_temp = "o";
                    break;
                case "P":
                    key_code_temp = "p";
                    break;
                case "Q":
                    key_code_temp = "q";
                    break;
                case "R":
                    key_code_temp = "r";
                    break;
                case "S":
                    key_code_temp = "s";
                    break;
                case "T":
                    key_code_temp = "t";
                    break;
                case "U":
                    key_code_temp = "u";
                    break;
                case "V":
                    key_code_temp = "v";
                    break;
                case "W":
                    key_code_temp = "w";
                    break;
                case "X":
                    key_code_temp = "x";
                    break;
                case "Y":
                    key_code_temp = "y";
                    break;
                case "Z":
                    key_code_temp = "z";
                    break;
                default:
                    break;
            }
        }

        // Every page is searched, so the same key can be bound on several pages and all matches
        // react.
        for ( j = 0 ; j < nb_pages ; j++ )
        {
            for ( k = 0 ;k < struct_tabpage[j].nb_buttons ; k++ )
            {
                if ( struct_tabpage[j].struct_button[k].keyboard == key_code_temp )
                {
                    if ( struct_tabpage[j].struct_button[k].flash == true )
                    {
                        if ( struct_tabpage[j].struct_button[k].on == true )
                        {
                            struct_tabpage[j].struct_button[k].on = false;
                            remove_button( struct_tabpage[j].struct_button[k].name );

                            // The page layout is shared by all boards, so each board's copy of the
                            // button is redrawn; Form1_KeyDown does the same through
                            // refresh_button_for_all_boards.
                            for ( i = 0 ; i < nb_boards ; i++ )
                            {
                                coord.board = i;
                                coord.page = j;
                                coord.button = k;
                                refresh_button( coord );
                            }
                        }
                    }   
                }
            }
        }
    }

    /// <summary>
    /// Toggles scenes from letter keys. An off button bound to the key is switched on, and a
    /// playing button that is not a flash button is switched off. With Ctrl held, every playing
    /// scene bound to another key is also stopped. Flash buttons are only switched on here;
    /// Form1_KeyUp switches them off.
    /// </summary>
    private void Form1_KeyDown( object sender, KeyEventArgs e )
    {
        int i, j, k;
        string key_code_temp = e.KeyCode.ToString();


        // Keys outside A to Z are ignored entirely, including the Ctrl clearing below.
        if ( e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z ) // apenas letra maisculas
        {
            // Same case rule as in Form1_KeyUp, so a press and its release resolve to the same
            // binding text.
            if (
            ( e.Shift == false && Control.IsKeyLocked( Keys.Capital ) == false ) ||
            ( e.Shift == true && Control.IsKeyLocked( Keys.Capital ) == true ) )
            {
                switch ( key_code_temp )

                {
                    case "A":
                        key_code_temp = "a";
                        break;
                    case "B":
                        key_code_temp = "b";
                        break;
                    case "C":
                        key_code_temp = "c";
                        break;
                    case "D":
                        key_code_temp = "d";
                        break;
                    case "E":
                        key_code_temp = "e";
                        break;
                    case "F":
                        key_code_temp = "f";
                        break;
                    case "G":
                        key_code_temp = "g";
                        break;
                    case "H":
                        key_code_temp = "h";
                        break;
                    case "I":
                        key_code_temp = "i";
                        break;
                    case "J":
                        key_code_temp = "j";
                        break;
                    case "K":
                        key_code_temp = "k";
                        break;
                    case "L":
                        key_code_temp = "l";
                        break;
                    case "M":
                        key_code_temp = "m";
                        break;
                    case "N":
                        key_code_temp = "n";
                        break;
                    case "O":
                        key_code_temp = "o";
                        break;
                    case "P":
                        key_code_temp = "p";
                        break;
                    case "Q":
                        key_code_temp = "q";
                        break;
                    case "R":
                        key_code_temp = "r";
                        break;
                    case "S":
                        key_code_temp = "s";
                        break;
                    case "T":
                        key_code_temp = "t";
                        break;
                    case "U":
                        key_code_temp = "u";
                        break;
                    case "V":
                        key_code_temp = "v";
                        break;
                    case "W":
                        key_code_temp = "w";
                        break;
                    case "X":
                        key_code_temp = "x";
                        break;
                    case "Y":
                        key_code_temp = "y";
                        break;
                    case "Z":
                        key_code_temp = "z";
                        break;
                    default:
                        break;
                }
            }

            for ( j = 0 ; j < nb_pages ; j++ )
            {
                for ( k = 0 ;k < struct_tabpage[j].nb_buttons ; k++ )
                {
                    if ( struct_tabpage[j].struct_button[k].keyboard == key_code_temp )
                    {
                        if ( struct_tabpage[j].struct_button[k].on == false )
                        {
                            // On a page marked swap, starting a scene first stops every other
                            // playing scene on that page. With buttons 0 and 2 playing, pressing
                            // the key of button 1 stops 0 and 2 and then starts 1.
                            if ( struct_tabpage[j].swap == true )
                            {
                                for ( i = 0 ; i < struct_tabpage[j].nb_buttons ; i++ )
                                {
                                    if ( struct_tabpage[j].struct_button[i].on == true && i != k)
                                    {
                                        struct_tabpage[j].struct_button[i].on = false;
                                        remove_button( struct_tabpage[j].struct_button[i].name );
                                        refresh_button_for_all_boards( j, i );
                                    }
                                }
                            }

                            // Marks the scene as playing, starts it by name with its page and
                            // button index, and redraws it on every board.
                            struct_tabpage[j].struct_button[k].on = true;
                            add_button( struct_tabpage[j].struct_button[k].name, j , k );

                            refresh_button_for_all_boards( j, k );
                        }
                        else if ( e.Control == false && struct_tabpage[j].struct_button[k].flash == false )
                        {
                            // Pressing the key of a playing scene that is not a flash button stops
                            // it; with Ctrl held the scene keeps playing, because Ctrl only stops
                            // the other scenes below.
                            struct_tabpage[j].struct_button[k].on = false;
                            remove_button( struct_tabpage[j].struct_button[k].name );

                            refresh_button_for_all_boards( j, k );
                        }
                    }
                }
            }

            // Ctrl plus a letter makes the bound scenes exclusive: after the loop above, every
            // playing scene whose binding text differs from this key is stopped on all pages,
            // including scenes bound to no letter.
            if ( e.Control == true )
            {
                for ( j = 0 ; j < nb_pages ; j++ )
                {
                    for ( k = 0 ;k < struct_tabpage[j].nb_buttons ; k++ )
                    {
                        if ( struct_tabpage[j].struct_button[k].keyboard != key_code_temp )
                        {
                            if ( struct_tabpage[j].struct_button[k].on == true )
                            {
                                struct_tabpage[j].struct_button[k].on = false;
                                remove_button( struct_tabpage[j].struct_button[k].name );

                                refresh_button_for_all_boards( j, k );
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shuts the show down in order. The dmx_event timer event is killed, every playing scene is
    /// removed and the DMX tick handler runs once. Then BPM detection, MIDI input and the
    /// screen-control socket are stopped, each inside its own catch so that one failing stop does
    /// not block the rest, and finally the window size is saved.
    /// </summary>
    private void Form1_Closing( object sender, System.ComponentModel.CancelEventArgs e )
    {
        int j, k;
        string screen_size;

        timeKillEvent( dmx_event );

        for ( j = 0 ; j < nb_pages ; j++ )
        {
            for ( k = 0 ; k < struct_tabpage[j].nb_buttons ; k++ )
            {
                if ( struct_tabpage[j].struct_button[k].on == true)
                    remove_button( struct_tabpage[j].struct_button[k].name );
            }
        }
        timer_dmx_Tick( null, null );

        // parando em BPM detector
        try
        {
            BPM_Stop_Detection();            
        }
        catch( Exception )
        {
        }

        // parando midi
        try
        {
            // A null inDevice throws inside this try and is swallowed; the null check below keeps
            // Close from being called on it.
            inDevice.StopRecording();
            inDevice.Reset();
        }
        catch( Exception)
        {
        }
        if (inDevice != null)
            inDevice.Close();

        try
        {
            socket_screencontrol.Close();
        }
        catch (Exception )
        {
        }
        
        {
            int width, height;
            width = ClientSize.Width;
            height = ClientSize.Height;
            // The size is saved only when it is smaller than the primary screen's working area in
            // both directions, so a window that fills the screen leaves the stored size untouched.
            // A 1024 by 700 client area is stored as "1024*700" under section live, key
            // screensize.
            if ( width < Screen.PrimaryScreen.WorkingArea.Width && height < Screen.PrimaryScreen.WorkingArea.Height )
            {
                screen_size = width.ToString() + "*" + height.ToString();
                set_string_from_ini( "live", "screensize", screen_size );
            }  
        }
    }

    /// <summary>
    /// Cancels the menu when no scene button was right-clicked, shown by a negative page or button
    /// index; otherwise it enables menu items according to the scene name's file extension.
    /// </summary>
    private void contextMenuStrip_button_Opening( object sender, CancelEventArgs e )
    {
        string extension;
        if ( right_clicked_button.page < 0 || right_clicked_button.button < 0 )
        {
            e.Cancel = true;
            return;
        }

        extension = Path.GetExtension( struct_tabpage[right_clicked_button.page].struct_button[right_clicked_button.button].name );
        // A name without an extension enables all four items; any extension, .tml included, leaves
        // only the no-loop item enabled.
        if ( extension == "" )
        {
            no_loop_ToolStripMenuItemButton.Enabled = true;
            flash_ToolStripMenuItemButton.Enabled = true;
            speed_ToolStripMenuItemButton.Enabled = true;
            preset_ToolStripMenuItemButton.Enabled = true;
        }
        if ( extension == ".tml" )
        {
            no_loop_ToolStripMenuItemButton.Enabled = true;
            flash_ToolStripMenuItemButton.Enabled = false;
            speed_ToolStripMenuItemButton.Enabled = false;
            preset_ToolStripMenuItemButton.Enabled = false;
        }
        if ( extension != "" && extension != ".tml" )
        {
            no_loop_ToolStripMenuItemButton.Enabled = true;
            flash_ToolStripMenuItemButton.Enabled = false;
            speed_ToolStripMenuItemButton.Enabled = false;
            preset_ToolStripMenuItemButton.Enabled = false;
        }
    }

    /// <summary>
    /// One-shot timer that reads dmx_on from LIVE_INI_FILE. Only the exact text "yes" sets
    /// dmx_on_at_launch and presses the DMX button as if clicked; a missing key reads as an empty
    /// string and leaves DMX off.
    /// </summary>
    private void timer_refresh_dmx_on_Tick( object sender, EventArgs e )
    {
        string str;

        str = get_string_from_ini( "live", "dmx_on", LIVE_INI_FILE );
        if ( str == "yes" )
        {
            dmx_on_at_launch = true;
            button_dmx_Click(null, null);
        }
        else
        {
            dmx_on_at_launch = false;
        }
        timer_refresh_dmx_on.Stop();
    }

    /// <summary>
    /// One-shot timer that opens a UDP socket to screencontrol_ip and screencontrol_port, sends the
    /// ASCII bytes of "GRK" and starts an asynchronous receive; send_udp_callback and
    /// receive_udp_callback handle completion. Any failure, such as an IP string that does not
    /// parse, is swallowed and ends the setup at that point. The timer stops either way, so there
    /// is no retry.
    /// </summary>
    private void timer_init_screencontrol_Tick( object sender, EventArgs e )
    {
        try
        {
            socket_screencontrol = new Socket( AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp );
            ipadr_screencontrol = IPAddress.Parse( screencontrol_ip );
            ipep_screencontrol = new IPEndPoint( ipadr_screencontrol, screencontrol_port );
            // BeginReceiveFrom takes the remote endpoint by ref as an EndPoint, so the target is
            // also kept in ep_screencontrol.
            ep_screencontrol = ipep_screencontrol;
            buffer_udp_send = Encoding.ASCII.GetBytes("GRK");
            socket_screencontrol.BeginSendTo(buffer_udp_send, 0, buffer_udp_send.Length, SocketFlags.None, ep_screencontrol, new AsyncCallback(send_udp_callback), null);
            socket_screencontrol.BeginReceiveFrom(buffer_udp_receive, 0, buffer_udp_receive.Length, SocketFlags.None, ref ep_screencontrol, new AsyncCallback(receive_udp_callback), null);
        }
        catch ( Exception )
        {
        }
        timer_init_screencontrol.Stop();
    }

    /// <summary>
    /// One-shot deferred board rebuild.
    /// </summary>
    private void timer_refresh_board_Tick(object sender, EventArgs e)
    {
        refresh_board();
        timer_refresh_board.Stop();
    }



    private void Form1_Load(object sender, EventArgs e)
    {

    }


    private void menuStrip_main_ItemClicked( object sender, ToolStripItemClickedEventArgs e )
    {

    }

    private void trackBar_next_Scroll( object sender, EventArgs e )
    {
    }

    private void Form1_MouseUp( object sender, MouseEventArgs e )
    {
    }

    /// <summary>
    /// When a drag resize ends, any pending deferred rebuild is cancelled and the board is rebuilt
    /// at once for the final size.
    /// </summary>
    private void Form1_ResizeEnd( object sender, EventArgs e )
    {
        timer_refresh_board.Stop();
        refresh_board();
    }

    /// <summary>
    /// Keeps the lower controls at fixed distances from the bottom of the client area, and the fade
    /// box at a fixed distance from its right edge, using the offset_ fields. With
    /// offset_button_dmx at 40 and a client bottom of 600, button_dmx.Top becomes 560.
    /// </summary>
    private void Form1_SizeChanged( object sender, EventArgs e )
    {
        if ( tabControl_board == null ) return; // Mono scales the form inside InitializeComponent, before the offsets exist
        // rect_groupbox_fade.Left holds a distance from the right edge rather than an x position,
        // which keeps the fade box pinned to the right side.
        groupBox_fade.Left = ClientRectangle.Right - rect_groupbox_fade.Left;
        // The fade box grows downward, leaving offset_bottom_groupbox_fade between it and the
        // bottom.
        rect_groupbox_fade.Height = ClientRectangle.Bottom - ( groupBox_fade.Top + offset_bottom_groupbox_fade );
        groupBox_fade.Size = new System.Drawing.Size( rect_groupbox_fade.Width , rect_groupbox_fade.Height );
        button_freeze.Top = ClientRectangle.Bottom - offset_button_freeze;
        button_joystick.Top = ClientRectangle.Bottom - offset_button_show_current;
        pictureBox_midi.Top = ClientRectangle.Bottom - offset_picture_midi;
        label_midi.Top = ClientRectangle.Bottom - offset_label_midi;
        pictureBox_timeline.Top = ClientRectangle.Bottom - offset_picture_timeline;
        label_timeline.Top = ClientRectangle.Bottom - offset_label_timeline;

        button_dmx.Top = ClientRectangle.Bottom - offset_button_dmx;
        button_3d.Top = ClientRectangle.Bottom - offset_button_3d;

        pictureBox_manual_bpm.Top = ClientRectangle.Bottom - offset_pictureBox_manual_bpm;
        button_manual_bpm.Top = ClientRectangle.Bottom - offset_button_manual_bpm;
        textBox_manual_bpm.Top = ClientRectangle.Bottom - offset_textBox_manual_bpm;
        pictureBox_auto_bpm.Top = ClientRectangle.Bottom - offset_pictureBox_auto_bpm;
        pictureBox_auto_bpm_graph.Top = ClientRectangle.Bottom - offset_pictureBox_auto_bpm_graph;

        trackBar_fade.Top = ClientRectangle.Bottom - offset_trackBar_fade;
        label_fade.Top = ClientRectangle.Bottom - offset_label_fade;
        // The pause/go button stretches so that it ends offset_button_pause_go above the fade
        // label, which has just been moved.
        button_pause_go.Height = ( label_fade.Top - offset_button_pause_go ) - button_pause_go.Top;


        // The board box fills the remaining width and height, keeping the stored right and bottom
        // margins.
        rect_groupbox_board.Width = ClientRectangle.Right - ( groupBox_board.Left + offset_right_groupbox_board );
        rect_groupbox_board.Height = ClientRectangle.Bottom - ( groupBox_board.Top + offset_bottom_groupbox_board );
        groupBox_board.Size = new System.Drawing.Size( rect_groupbox_board.Width, rect_groupbox_board.Height );

        // The board is rebuilt on entering or leaving the maximized state, since those size
        // changes raise no ResizeEnd; while the window stays maximized, every size change rebuilds
        // it as well.
        if ( FormWindowState_is_maximized == true && WindowState != FormWindowState.Maximized )
            refresh_board();

        if ( WindowState == FormWindowState.Maximized )
        {
            refresh_board();
            FormWindowState_is_maximized = true;
        }
        else
        {
            FormWindowState_is_maximized = false;
        }
    }

    /// <summary>
    /// The three board-count items act as radio choices: the chosen count is stored under
    /// board/number and the board is rebuilt right away.
    /// </summary>
    private void board1_ToolStripMenuItem_Click(object sender, EventArgs e)
    {
        board1_ToolStripMenuItem.Checked = true;
        board2_ToolStripMenuItem.Checked = false;
        board4_ToolStripMenuItem.Checked = false;
        set_int_from_ini( "board", "number", 1 );
        refresh_board();
    }

    private void board2_ToolStripMenuItem_Click(object sender, EventArgs e)
    {
        board1_ToolStripMenuItem.Checked = false;
        board2_ToolStripMenuItem.Checked = true;
        board4_ToolStripMenuItem.Checked = false;
        set_int_from_ini( "board", "number", 2 );
        refresh_board();
    }

    private void board4_ToolStripMenuItem_Click(object sender, EventArgs e)
    {
        board1_ToolStripMenuItem.Checked = false;
        board2_ToolStripMenuItem.Checked = false;
        board4_ToolStripMenuItem.Checked = true;
        set_int_from_ini( "board", "number", 4 );
        refresh_board();
    }
    //--------------------------------------------------------------------

    // ini file handling
    private string get_string_from_ini(string section, string key, string path)
    {
        // Reads through the Win32 GetPrivateProfileString from original_path + path. The
        // 256-character buffer cuts longer values short, and because the default is null, a
        // missing key or file yields an empty string.
        string ret;
        System.Text.StringBuilder temp = new System.Text.StringBuilder( 256 );
        const string default_value = null;

        GetPrivateProfileString( section, key, default_value, temp, temp.Capacity, original_path + path );
        ret = temp.ToString();

        return ret;
    }

    /// <summary>
    /// Same read, parsed as an int. Any text that is not a whole number in Int32 range, such as
    /// "12a" or the empty string from a missing key, returns -1, so a stored -1 cannot be told
    /// apart from a missing value.
    /// </summary>
    private int get_int_from_ini(string section, string key, string path)
    {
        int ret;
        string  temp_str;
        System.Text.StringBuilder temp = new System.Text.StringBuilder( 256 );
        const string default_value = null;

        GetPrivateProfileString( section, key, default_value, temp, temp.Capacity, original_path + path);

        temp_str = temp.ToString();
        try
        {
            ret = Convert.ToInt32( temp_str );
        }
        catch( Exception )
        {
            ret = -1;
        }

        return ret;
    }

    /// <summary>
    /// Always writes to LIVE_INI_FILE under original_path, whatever file the reads used;
    /// WritePrivateProfileString returns zero on failure, which becomes false.
    /// </summary>
    private bool set_string_from_ini(string section, string key, string value)
    {
        long ret;
        ret = WritePrivateProfileString( section, key, value, original_path + LIVE_INI_FILE );
        if ( ret == 0 )
            return false;
        else
            return true;
    }

    /// <summary>
    /// Same as set_string_from_ini, with the number written as decimal text.
    /// </summary>
    private bool set_int_from_ini(string section, string key, int value)
    {
        long ret;
        ret = WritePrivateProfileString( section, key, value.ToString(), original_path + LIVE_INI_FILE );
        if ( ret == 0 )
            return false;
        else
            return true;
    }

    /// <summary>
    /// Writes the named section with null contents to LIVE_INI_FILE and reports whether the call
    /// succeeded.
    /// </summary>
    private bool create_section_from_ini (string section)
    {
        long ret;
        ret = WritePrivateProfileSection( section, null, original_path + LIVE_INI_FILE );
        if ( ret == 0 )
            return false;
        else
            return true;
    }

    /// <summary>
    /// Deletes a whole page section, because a null key removes the section and all its keys. Pages
    /// are 0-based here and 1-based in the file, so page 0 is section "page1".
    /// </summary>
    private bool remove_page_from_ini(int page)
    {
        long ret;
        ret = WritePrivateProfileString( "page" + (page + 1).ToString(), null, null, original_path + LIVE_INI_FILE );

        if ( ret == 0 )
            return false;
        else
            return true;
    }

    /// <summary>
    /// Deletes one button's section, whose name uses 1-based numbers: page 0, button 2 is
    /// "page1_button3".
    /// </summary>
    private bool remove_button_from_ini(int page, int button)
    {
        long ret;

        // se a cena estiver tocando tem que parar
        if ( struct_tabpage[page].struct_button[button].on == true )
            remove_button( struct_tabpage[page].struct_button[button].name );

        ret = WritePrivateProfileString( "page" + ( page + 1 ).ToString() + "_button" + ( button + 1 ).ToString(), null, null, original_path + LIVE_INI_FILE );
        if ( ret == 0 )
            return false;
        else
            return true;
    }

    /// <summary>
    /// A null value deletes only the given key from LIVE_INI_FILE.
    /// </summary>
    private bool remove_key_from_ini(string section, string key)
    {
        long ret;
        ret = WritePrivateProfileString( section, key, null, original_path + LIVE_INI_FILE );
        if ( ret == 0 )
            return false;
        else
            return true;
    }
}}
