/*
 * Builds the main live-control window and wires up its inputs and outputs. The constructor reads
 * ini settings and translates the menus and tooltips. It then allocates fixed-size page, button,
 * scene and DMX buffers, starts the WinForms timers and beat detection, opens a MIDI input,
 * launches ScreenControl.exe if it is not running and sizes the window. Its last step arms a 100
 * ms multimedia timer whose static callback runs timer_dmx_Tick, with ExitTimerDmxCallBack
 * preventing overlapping runs. Talk with ScreenControl goes over UDP: a GRK request gets an SRK
 * reply built by mixing the bytes of the received key, then an SLI message sends the language
 * index.
 */
using System;
using System.IO;
using System.Drawing;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using Multimedia.Midi;


namespace Live
{	
    public partial class Form1 : System.Windows.Forms.Form
    {
		/// <summary>
		/// Text and background colours for buttons in their on and off states; the off background
		/// is the lighter of the two.
		/// </summary>
		public Color color_text_button_on=Color.White, color_text_button_off=Color.Black, color_button_on=Color.FromArgb(200,200,191), color_button_off=Color.FromArgb(242,242,237);
		/// <summary>
		/// Each WinForms timer gets its Tick handler in the constructor, but only some are started
		/// there: paint, screencontrol_play, progressBar_fade and manual bpm timing are set up
		/// differently further down.
		/// </summary>
		private Timer
			timer_refresh_dmx_on = new Timer(), timer_refresh_board = new Timer(), timer_init_screencontrol = new Timer(),
			timer_refresh_progressBar_fade = new Timer(), timer_manual_bpm = new Timer(), timer_paint = new Timer(),
			timer_calendar = new Timer(), timer_screencontrol_play = new Timer();
		/// <summary>
		/// The native-callback delegates are kept in fields so they stay reachable for as long as
		/// unmanaged code may call them; a delegate created inline could be garbage-collected while
		/// the timer or detector still holds it.
		/// </summary>
		private callback_dmx dmxCallback = new callback_dmx(callback_dmx_function);
		private BPM_tCallBackBPM bpmCallback = new BPM_tCallBackBPM(BPM_tCallBackBPM_function);
		private BPM_tCallBAckSPECTR spectrumCallback = new BPM_tCallBAckSPECTR(BPM_tCallBAckSPECTR_function);
        public Form1 ()
        {
            InitializeComponent ();
            // If a window of class CLASSNAME_DLG titled "user screen" already exists, the
            // constructor stops right after InitializeComponent, so no buffers, timers or devices
            // below are set up.
            if(FindWindow(CLASSNAME_DLG, "user screen") != IntPtr.Zero)
			{
				MessageBox.Show(Messages.MB_close_user[lang],Messages.problem[lang],MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// All later file paths (LIVE_FOLDER, LIVE_INI_FILE) are built from the working
			// directory captured here, so the program depends on being started from its own
			// folder.
			original_path=Directory.GetCurrentDirectory();
			if(!Directory.Exists(original_path+LIVE_FOLDER))
			{
				MessageBox.Show(Messages.no_path[lang],Messages.problem[lang],MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			int i;
			string display_size;
			
			// software language
			
			string language = get_string_from_ini("Language", "SOFTWARE", PARAM_INI_FILE);
			// Defaults to index 0 when the ini value matches none of the 12 entries; if several
			// entries matched, the last one would win, since the loop does not break.
			lang = 0;
			for (i = 0; i < 12; i++)
			{
				if (language == Messages.language[i])
				{
					lang = i;
				}
			}

			// texts
			
			board_ToolStripMenuItem.Text = Messages.menu_boards[lang];
			board1_ToolStripMenuItem.Text = Messages.menu_board1[lang];
			board2_ToolStripMenuItem.Text = Messages.menu_board2[lang];
			board4_ToolStripMenuItem.Text = Messages.menu_board4[lang];
			display_ToolStripMenuItem.Text = Messages.menu_display[lang];
			keyboard_triggerToolStripMenuItem.Text = Messages.menu_keyboard_trigger[lang];
			calendar_triggerToolStripMenuItem.Text = Messages.menu_calendar_trigger[lang];
			midi_triggerToolStripMenuItem.Text = Messages.menu_midi_trigger[lang];
			dmx_triggerToolStripMenuItem.Text = Messages.menu_dmx_trigger[lang];
			speed_infoToolStripMenuItem.Text = Messages.menu_speed_info[lang];
			administrator_ToolStripMenuItem.Text = Messages.menu_administrator[lang];
			options_ToolStripMenuItem.Text = Messages.menu_options[lang];
			exit_ToolStripMenuItem.Text = Messages.menu_exit[lang];
			shutdown_computer_ToolStripMenuItem.Text = Messages.menu_shutdown_computer[lang];
			help_ToolStripMenuItem.Text = Messages.menu_help[lang];
			add_ToolStripMenuItemPage.Text = Messages.menu_add_page[lang];
			rename_ToolStripMenuItemPage.Text = Messages.menu_rename_page[lang];
			move_ToolStripMenuItemPage.Text = Messages.menu_move_page[lang];
			remove_ToolStripMenuItemPage.Text = Messages.menu_remove_page[lang];
			insert_scene_ToolStripMenuItemPage.Text = Messages.menu_add_light_scene[lang];
			insert_timeline_ToolStripMenuItemPage.Text = Messages.menu_add_timeline[lang];
			insert_other_ToolStripMenuItemPage.Text = Messages.menu_add_multimedia[lang];
			swap_ToolStripMenuItemPage.Text = Messages.menu_swap_buttons[lang];
			random_ToolStripMenuItemPage.Text = Messages.menu_random_play[lang];
			sequential_ToolStripMenuItemPage.Text = Messages.menu_sequential_play[lang];
			move_ToolStripMenuItemButton.Text = Messages.menu_move_button[lang];
			remove_ToolStripMenuItemButton.Text = Messages.menu_remove_button[lang];
			speed_ToolStripMenuItemButton.Text = Messages.menu_speed_button[lang];
			trigger_ToolStripMenuItemButton.Text = Messages.menu_trigger_button[lang];
			no_loop_ToolStripMenuItemButton.Text = Messages.menu_no_loop_button[lang];
			flash_ToolStripMenuItemButton.Text = Messages.menu_flash_button[lang];
			preset_ToolStripMenuItemButton.Text = Messages.menu_preset_button[lang];
			color_ToolStripMenuItemButton.Text = Messages.menu_color_button[lang];
			openFileDialog_light_scene.Title = Messages.dialog_light_scenes[lang];
			openFileDialog_other.Title = Messages.dialog_multimedia_files[lang];
			openFileDialog_timeline.Title = Messages.dialog_timelines[lang];
			label_midi.Text = Messages.midi[lang];
			label_timeline.Text = Messages.timeline[lang];
			toolTip1.SetToolTip(button_pause_go,Messages.TT_pause_go[lang]);
			toolTip1.SetToolTip(button_manual_bpm,Messages.TT_manual_bpm[lang]);
			toolTip1.SetToolTip(button_3d,Messages.Tooltip3d[lang]);
			toolTip1.SetToolTip(button_dmx,Messages.TooltipDmx[lang]);
			toolTip1.SetToolTip(button_freeze,Messages.TT_freeze[lang]);
			toolTip1.SetToolTip(pictureBox_midi,Messages.PB_midi[lang]);
			toolTip1.SetToolTip(pictureBox_timeline,Messages.PB_timeline[lang]);
			toolTip1.SetToolTip(pictureBox_auto_bpm_graph,Messages.PB_bargraph[lang]);
			toolTip1.SetToolTip(textBox_manual_bpm,Messages.TT_edit_manual_bpm[lang]);
			
			// general background color
			
			string background = get_string_from_ini("Color", "BACKGROUND", PARAM_INI_FILE);
			// Example: an ini value "FF8000" parses to 0xFF8000, giving R = 255, G = (0xFF8000 -
			// 0xFF0000) / 256 = 128 and B = 0. Only values exactly six characters long are parsed;
			// anything else keeps this default colour.
			color_background = Color.FromArgb(216,228,248);
			if (background.Length == 6) // if something is found in the .ini file
			{
				int val=int.Parse(background, System.Globalization.NumberStyles.HexNumber);
				int R = val / 0x10000;
				int G = (val - R * 256 * 256) / 256;
				int B = val - ((R * 256 * 256) + (G * 256));
				color_background = Color.FromArgb(R, G, B);
			}
			BackColor = color_background;
			menuStrip_main.BackColor = color_background;
			
			// screen control ip and port
			
			screencontrol_ip = get_string_from_ini("Network", "SCREENCONTROLIP", PARAM_INI_FILE);
			// An address shorter than five characters, including an empty ini entry, is treated as
			// missing and replaced by the loopback address.
			if (screencontrol_ip.Length < 5)
			{
				screencontrol_ip = "127.0.0.1";
			}
			screencontrol_port = get_int_from_ini("Network", "SCREENCONTROLPORT", PARAM_INI_FILE);
			if (screencontrol_port <= 0)
			{
				screencontrol_port = 7436;
			}
						
			//screen label control offsets
			
			offset_bottom_groupbox_fade = ClientRectangle.Bottom - groupBox_fade.Bottom;
			// The X coordinate stored here is a distance from the client's right edge, not a
			// screen position.
			rect_groupbox_fade.Location = new Point(ClientRectangle.Right - groupBox_fade.Left, groupBox_fade.Top);
			rect_groupbox_fade.Width = groupBox_fade.ClientSize.Width;
			offset_button_freeze = ClientRectangle.Bottom - button_freeze.Top;
			offset_button_show_current = ClientRectangle.Bottom - button_joystick.Top;
			offset_picture_midi = ClientRectangle.Bottom - pictureBox_midi.Top;
			offset_label_midi = ClientRectangle.Bottom - label_midi.Top;
			offset_picture_timeline = ClientRectangle.Bottom - pictureBox_timeline.Top;
			offset_label_timeline = ClientRectangle.Bottom - label_timeline.Top;
			offset_button_dmx = ClientRectangle.Bottom - button_dmx.Top;
			offset_button_3d = ClientRectangle.Bottom - button_3d.Top;
			offset_pictureBox_manual_bpm = ClientRectangle.Bottom - pictureBox_manual_bpm.Top;
			offset_button_manual_bpm = ClientRectangle.Bottom - button_manual_bpm.Top;
			offset_textBox_manual_bpm = ClientRectangle.Bottom - textBox_manual_bpm.Top;
			offset_pictureBox_auto_bpm = ClientRectangle.Bottom - pictureBox_auto_bpm.Top;
			offset_pictureBox_auto_bpm_graph = ClientRectangle.Bottom - pictureBox_auto_bpm_graph.Top;
			offset_trackBar_fade = ClientRectangle.Bottom - trackBar_fade.Top;
			offset_label_fade = ClientRectangle.Bottom - label_fade.Top;
			offset_button_pause_go = label_fade.Top - button_pause_go.Bottom;

			// fade timer
			
			trackBar_fade.Minimum = 1;
			trackBar_fade.Maximum = 7;
			trackBar_fade.TickFrequency = 1;
			trackBar_fade.LargeChange = 1;
			trackBar_fade.SmallChange = 1;
			pause = false;
			fade_time = 0;
			fade_time_counter = 0;

			progressBar_fade.Minimum = 1;
			progressBar_fade.Maximum = 10;
			progressBar_fade.Step = 1;
			
			// boards
			
			nb_boards = 1;
			board1_ToolStripMenuItem.Checked=true;
			offset_bottom_groupbox_board = ClientRectangle.Bottom - groupBox_board.Bottom;
			offset_right_groupbox_board = ClientRectangle.Right - groupBox_board.Right;
			loading_scenes_problem = false;
			FormWindowState_is_maximized = false;
				
			// Four tab controls exist whatever the board count; all of them share one
			// SelectedIndexChanged handler and are told apart by the Name set here ("board0" to
			// "board3").
			tabControl_board = new TabControl [4];
			for (i = 0; i < 4; i++)
			{
				tabControl_board[i] = new TabControl();
				tabControl_board[i].Name = "board" + i;
				tabControl_board[i].SelectedIndexChanged += new EventHandler(tabControl_board_SelectedIndexChanged);
			}
			index_of_selected_tab = new int [4];
			for (i = 0; i < 4; i ++)
				index_of_selected_tab[i] = 0;

			// Fixed capacity: 40 pages of 200 buttons each, and every button gets NB_STEPS step
			// names.
			struct_tabpage = new STRUCT_TABPAGE [40];
			for (i = 0; i < 40; i ++)
				struct_tabpage[i] = new STRUCT_TABPAGE();
			for (i = 0; i < 40; i ++)
			{
				struct_tabpage[i].struct_button = new STRUCT_BUTTON [200];
				for (int j = 0; j < 200; j++)
				{
					struct_tabpage[i].struct_button[j] = new STRUCT_BUTTON();
					struct_tabpage[i].struct_button[j].name_of_steps = new string[NB_STEPS];
				}
			}
			nb_pages = 0;
			// A value of -1 in board, page and button means no button is selected or
			// right-clicked.
			selected_button.board = -1;
			selected_button.page = -1;
			selected_button.button = -1;
			right_clicked_button.board = -1;
			right_clicked_button.page = -1;
			right_clicked_button.button = -1;
			contextMenuStrip_button.Closed += new ToolStripDropDownClosedEventHandler(contextMenuStrip_button_Closed);
			contextMenuStrip_button.Opening += new CancelEventHandler(contextMenuStrip_button_Opening);
			move_button_screen_is_on = false;
			trigger_button_screen_is_on = false;
			speed_button_screen_is_on = false;
			color_button_screen_is_on = false;
			
			// light scenes

			scene = new STRUCT_SCENE [40];
			nb_scenes = 0;
			for (i = 0; i < 40; i ++)
			{
				scene[i].step = new STRUCT_STEP [NB_STEPS];
				scene[i].dmx_next = new byte [1024];
				scene[i].dmx_previous = new byte [1024];
				for (int j = 0; j < NB_STEPS; j ++)
				{
					scene[i].step[j].level = new byte [1024];
					scene[i].step[j].fade = new byte [1024];
				}
			}
			for (i = 0; i < 40; i ++)
			{
				for (int j = 0; j < 1024; j ++)
				{
					scene[i].dmx_next[j] = 0;
					scene[i].dmx_previous[j] = 0;
				}
				scene[i].is_already_on=false;
			}
			// scene_buffer gets the same shape as a scene so scene data can be staged in it.
			scene_buffer.step = new STRUCT_STEP [NB_STEPS];
			scene_buffer.dmx_next = new byte [1024];
			scene_buffer.dmx_previous = new byte [1024];
			for (int j = 0; j < NB_STEPS; j ++)
			{
				scene_buffer.step[j].level = new byte [1024];
				scene_buffer.step[j].fade = new byte [1024];
			}

			// dmx
			
			dmx = new byte [1024];
			for (i = 0; i < 1024; i ++)
			{
				dmx[i] = 0;
			}
			dmx_input = new byte [NB_CHANNELS_PER_UNIVERSE];
			dmx_input_previous = new byte [NB_CHANNELS_PER_UNIVERSE];
			for (i = 0; i < NB_CHANNELS_PER_UNIVERSE; i ++)
			{
				dmx_input[i] = 0;
				dmx_input_previous[i] = 0;
			}
			live_dmx_is_on = false;
			live_3d_is_on = false;
			shift_key_is_on = false;
			ctrl_key_is_on = false;
			struct_16bits = new STRUCT_16BITS [NB_FIXTURES];

			// timeline
			
			timeline_scene = new string[10];
			
			// others variables
			
			startTime = DateTime.Now;
			resumeTime = DateTime.Now;

			// read 16 bits channels of all fixtures
			
			read_16bits_channels();
			
			// if not already exists, create this new .ini file with dummy data

			if (get_int_from_ini("page", "number", LIVE_INI_FILE) < 0)
			{
				using (StreamWriter ecrire = new StreamWriter(original_path+LIVE_INI_FILE))
				{
					ecrire.WriteLine("[page]");
					ecrire.WriteLine("number=1");
					ecrire.WriteLine("[page1]");
					ecrire.WriteLine("name=page1");
					ecrire.WriteLine("nb_buttons=0");
					ecrire.Close();
				}
			}
			
			// timers
			
			frozen = false;
			first_refresh_board = true;
			timer_refresh_progressBar_fade.Tick += new EventHandler(timer_refresh_progressBar_fade_Tick);
			// The first board refresh is delayed one second so it runs after construction has
			// finished.
			timer_refresh_board.Interval = 1000; // lag of first DMX refresh until end of init
			timer_refresh_board.Tick += new EventHandler(timer_refresh_board_Tick);
			timer_refresh_board.Start();
			timer_init_screencontrol.Interval = 5000; // 5 seconds to start screencontrol software
			timer_init_screencontrol.Tick += new EventHandler(timer_init_screencontrol_Tick);
			timer_init_screencontrol.Start();
			timer_refresh_dmx_on.Interval = 2000;
			timer_refresh_dmx_on.Tick += new EventHandler(timer_refresh_dmx_on_Tick);
			timer_refresh_dmx_on.Start();
			timer_paint.Tick += new EventHandler(timer_paint_Tick);
			timer_paint.Interval=500;
			timer_calendar.Interval = 1000;
			timer_calendar.Tick += new EventHandler(timer_calendar_Tick);
			timer_calendar.Start();
			timer_screencontrol_play.Tick += new EventHandler(timer_screencontrol_play_Tick);
			
			// manual bpm init

			manual_bpm = 120;
			manual_bpm_beat = 1;
			auto_bpm_beat = 2;
			timer_manual_bpm.Tick += new EventHandler(timer_manual_bpm_Tick);
			timer_manual_bpm.Interval = 60000 / manual_bpm;
			timer_manual_bpm.Start();

			textBox_manual_bpm.Text = manual_bpm.ToString();
			textBox_manual_bpm.BackColor = color_background;
			nb_press_manual_bpm = 0;

			// auto bpm init
			
			int ret;
			try
			{
				// If the BPM library cannot be called, the key falls back to 0 and both auto-BPM
				// pictures are disabled; beat detection is still attempted below, and any failure
				// is ignored.
				ret=BPM_GetRandomKey();
			}
			catch
			{
				ret=0;
				pictureBox_auto_bpm.Enabled=false;
				pictureBox_auto_bpm_graph.Enabled=false;
			}
			int key=ret,temp2,temp3,temp4,temp5,temp6,key2 ;
			// The key is split into four bytes, and adjacent bytes are combined with OR and AND to
			// form key2. Example: key 0x01020304 gives byte2 = 1, byte3 = 2, byte4 = 3 and byte1 =
			// 4. Then temp5 = 2|3 = 3, temp6 = 3|4 = 7, byte7 = 1&2 = 0 and byte8 = 1&3 = 1, so
			// key2 = 0x01000703.
			int byte2 = key/0x1000000 ;
			temp2 = key - 0x1000000*byte2 ;
			int byte3 = temp2/0x10000 ;
			temp3 = key - (0x1000000*byte2 + 0x10000*byte3) ;
			int byte4 = temp3/0x100 ;
			temp4 = key - (0x1000000*byte2 + 0x10000*byte3 + 0x100*byte4) ;
			int byte1 = temp4 ;
			temp5 = byte3|byte4;
			temp6 = byte4|byte1;
			int byte7 = byte2&byte3;
			int byte8 = byte2&byte4;
			key2 = temp5 + 0x100*temp6+ 0x10000*byte7 + 0x1000000*byte8 ;
			try
			{
				BPM_SetRandomKey(key2);
			}
			catch
			{
			}
			// Cross-thread checks are switched off so callbacks that arrive on other threads, such
			// as the beat and spectrum callbacks, can touch controls directly.
			CheckForIllegalCrossThreadCalls = false;
			// The graphics object is created once from the bargraph picture box and reused for
			// drawing.
			graph =  pictureBox_auto_bpm_graph.CreateGraphics();
			try
			{
				test_bpm_freq = 0;
				BPM_Start_Detection(bpmCallback, spectrumCallback, this);
			}
			catch
			{
			};
			
			exit_CallBAckSPECTR = true;
			Closing += new System.ComponentModel.CancelEventHandler(Form1_Closing);
			KeyDown += new System.Windows.Forms.KeyEventHandler(Form1_KeyDown);
			KeyUp += new System.Windows.Forms.KeyEventHandler(Form1_KeyUp);
			pictureBox_auto_bpm.Paint += new System.Windows.Forms.PaintEventHandler(pictureBox_auto_bpm_Paint);

			// midi

			midi_channel_is_used = new bool[16];
			for (i = 0; i < 16; i++)
				midi_channel_is_used[i] = false;
			nb_midi_device = 0;
			selected_midi_device = -1;
			midi_on_velocity = get_int_from_ini("live", "midi_on_velocity", LIVE_INI_FILE);
			// A velocity of zero or less, including a missing ini entry, falls back to 32.
			if (midi_on_velocity <= 0)
				midi_on_velocity = 32;
			if (InputDevice.DeviceCount > 0)
			{
				// Device 0 is used unless a device name matches the one stored in the ini file; if
				// several names match, the last matching index wins.
				selected_midi_device = 0;
				string s;
				string[] midi_temp;
				s = get_string_from_ini("live", "midi_device", LIVE_INI_FILE);
				midi_device_name = new string [InputDevice.DeviceCount];
				for (i = 0; i < InputDevice.DeviceCount; i++) // loop to get all devices
				{
					// Device names come back as fixed-size byte buffers padded with NUL
					// characters, so only the text before the first NUL is kept for comparison.
					midi_device_name[i] = Encoding.UTF8.GetString(InputDevice.GetDeviceCapabilities(i).name);
					midi_temp = midi_device_name[i].Split('\0'); // remove blanks after the interesting part
					midi_device_name[i] = midi_temp[0];

					// search device which is in .ini file

					if (midi_device_name[i] == s)
						selected_midi_device = i;
				}
				// When the loop ends, i equals DeviceCount.
				nb_midi_device = i;
				// The result is ignored; when opening fails, the MIDI indicator image is simply
				// not switched to green.
				open_midi_device(selected_midi_device);
			}
			
			// start screencontrol.exe if not already running
			
			screencontrol_com_is_ok = false;
			buffer_udp_receive = new byte [1024];
			screencontrol_is_ready_to_play = false;
			// ScreenControl.exe is started, from the working directory, only when no process named
			// ScreenControl exists; a failed start is ignored, and the link is later confirmed
			// over UDP.
			if (!CheckProcess("ScreenControl"))
			{
				Process process = new Process();
				process.StartInfo.FileName = "ScreenControl.exe";
				process.StartInfo.UseShellExecute = false;
				process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				try
				{
					process.Start();
				}
				catch
				{
				}
			}

			// resize and maximize window
			
			display_size = get_string_from_ini("live", "screensize", LIVE_INI_FILE);
			int window_xsize = DEFAULT_X_SCREEN_SIZE;
			int window_ysize = DEFAULT_Y_SCREEN_SIZE;
			if (display_size.Contains("*"))
			{
				// The screensize entry has the form "width*height", for example "1024*768". A size
				// that reaches the working-area width or height reverts to the defaults. A
				// conversion error stops at the failing part, so a valid width with an invalid
				// height keeps the parsed width.
				string[] resolutions = display_size.Split('*');
				try
				{
					window_xsize = Convert.ToInt32(resolutions[0]);
					window_ysize = Convert.ToInt32(resolutions[1]);
					if (window_xsize >= Screen.PrimaryScreen.WorkingArea.Width || window_ysize >= Screen.PrimaryScreen.WorkingArea.Height)
					{
						window_xsize = DEFAULT_X_SCREEN_SIZE;
						window_ysize = DEFAULT_Y_SCREEN_SIZE;
					}
				}
				catch
				{
				}
			}
			ClientSize = new Size(window_xsize, window_ysize);
			if (get_string_from_ini("live", "maximize", LIVE_INI_FILE) == "yes")
			{
				WindowState = FormWindowState.Maximized;
			}
			if (get_string_from_ini("live", "disable_resizing", LIVE_INI_FILE) == "yes")
			{
                // Removing the border also removes the user's ability to resize the window.
                FormBorderStyle = FormBorderStyle.None;
			}

			// dmx refresh timer

			ExitTimerDmxCallBack = false;
			// Asks for a periodic (flag 1) multimedia timer event every 100 ms with 4 ms
			// resolution, passing this form as user data to the static callback.
			dmx_event = timeSetEvent(100, 4, dmxCallback, this, 1);
	    }

		// multimedia timer callback for DMX refresh

		public static void callback_dmx_function(int uID, int uMsg, Form1 form, int dw1, int dw2 )
		{
			// Callbacks carrying an id other than the stored DMX timer id are ignored.
			if (uID != form.dmx_event)
			{
				return;
			}
			
			// If the previous timer_dmx_Tick has not finished, this tick is skipped instead of
			// queued, so a slow refresh drops frames rather than piling up calls.
			if (form.ExitTimerDmxCallBack)
			{
				return;
			}
			form.ExitTimerDmxCallBack = true;
			form.timer_dmx_Tick(null,null);
			form.ExitTimerDmxCallBack = false;
		}
		
		// open a midi port
		
		private bool open_midi_device(int nb)
		{
			try
			{
				// Errors while creating or connecting the device return false without a message;
				// only a failure to start recording is reported to the user.
				inDevice = new InputDevice(nb);
				// Setting the synchronizing object makes incoming channel messages reach
				// ProcessMidiMessage on this form's UI thread.
				inDevice.SynchronizingObject = this;
				inDevice.Connect(new Multimedia.Sink<ChannelMessage>(ProcessMidiMessage));
			}
			catch(Exception)
			{
				return false;
			}
			try
			{
				// Two 1024-byte SysEx buffers are queued before recording starts.
				inDevice.AddSysExBuffer(1024);
				inDevice.AddSysExBuffer(1024);
				inDevice.StartRecording();
				pictureBox_midi.BackgroundImage = Live.Properties.Resources.green_light;
				return true;
			}
			catch(Exception ex)
			{
				MessageBox.Show("Midi StartRecording" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			} 
		}
		
		// test if ScreenControl.exe is already open
		
		private static bool CheckProcess(string name)
		{
			// Process names are compared exactly, without the .exe extension.
			foreach (Process p in Process.GetProcesses())
			{
				try
				{
					if (p.ProcessName == name)
					{
						return true;
					}
				}
				catch(InvalidOperationException)
				{
				}
			}
			return false;
		}
		
		// udp receive
		
		private void receive_udp_callback(IAsyncResult ar)
		{
			try
			{
				// Only the first 1000 bytes of the 1024-byte receive buffer are decoded, and the
				// buffer is not cleared between messages.
				string data=Encoding.UTF8.GetString(buffer_udp_receive, 0, 1000);
				// A LOADED notice counts only when it names the file stored in
				// screencontrol_file_name; it then sets the ready flag that play logic waits for.
				if (data.Contains("LOADED") && data.Contains(screencontrol_file_name))
				{
					screencontrol_is_ready_to_play=true;
				}
				else
				{
					const char ch1='|';
					string[] message=data.Split(ch1);
					// The first field must be exactly "GRK"; the second field is read as the
					// integer key and mixed with the same byte arithmetic used for the BPM key in
					// the constructor.
					if (message[0]=="GRK")
					{
						int key=Convert.ToInt32(message[1]);
						int byte2 = key/0x1000000 ;
						int temp2 = key - 0x1000000*byte2 ;
						int byte3 = temp2/0x10000 ;
						int temp3 = key - (0x1000000*byte2 + 0x10000*byte3) ;
						int byte4 = temp3/0x100 ;
						int temp4 = key - (0x1000000*byte2 + 0x10000*byte3 + 0x100*byte4) ;
						int byte1 = temp4 ;
						int temp5, temp6;
						temp5 = byte3|byte4;
						temp6 = byte4|byte1;
						int byte7 = byte2&byte3;
						int byte8 = byte2&byte4;
						int key2 = temp5 + 0x100*temp6+ 0x10000*byte7 + 0x1000000*byte8 ;
						message[0]="SRK|";
						// s is the same array as message, so appending to s[0] builds the reply in
						// message[0]: "SRK|" followed by key2 and a closing NUL.
						string[] s = message;
						s[0]+=key2.ToString();
						s[0]+='\0';
						buffer_udp_send=Encoding.ASCII.GetBytes(message[0]);
						socket_screencontrol.BeginSendTo(buffer_udp_send, 0, buffer_udp_send.Length, SocketFlags.None, ep_screencontrol, new AsyncCallback(send_udp_callback), null);
						// Only the GRK branch starts another receive, so the exchange continues
						// only while requests keep coming.
						socket_screencontrol.BeginReceiveFrom(buffer_udp_receive, 0, buffer_udp_receive.Length, SocketFlags.None, ref ep_screencontrol, new AsyncCallback(receive_udp_callback), null);
					}
					// Once a reply containing SRK arrives, the language index is sent as "SLI|n"
					// and the link is marked usable.
					if (data.Contains("SRK"))
					{
						message[0]="SLI|"+lang.ToString();
						buffer_udp_send=Encoding.ASCII.GetBytes(message[0]);
						socket_screencontrol.BeginSendTo(buffer_udp_send, 0, buffer_udp_send.Length, SocketFlags.None, ep_screencontrol, new AsyncCallback(send_udp_callback), null);
						screencontrol_com_is_ok=true;
						socket_screencontrol.EndReceive(ar);
					}
				}
			}
			catch
			{
				// Any exception in this handler, including a malformed message, ends in this error
				// box.
				MessageBox.Show("Unable to end receive message to SCREENCONTROL", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		// udp send
		
		private void send_udp_callback(IAsyncResult ar)
		{
			try
			{
				// Completes the asynchronous send started by BeginSendTo; failures are reported
				// with a message box.
				socket_screencontrol.EndSend(ar);
			}
			catch
			{
				MessageBox.Show("Unable to end send message to SCREENCONTROL", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
    }
}
