/*
 * Holds the shared constants, native Windows and beat-detector imports, and instance fields used
 * by the other parts of `Form1`. The board fields hold the state that `refresh_board` rebuilds
 * from Live.ini: counts, controls in [board][page][button] arrays, per-page settings and the
 * selected tab of each board. Other groups hold DMX buffers, BPM and fade timing, MIDI input, a
 * UDP link for the screen control, and saved control offsets.
 */
using System;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Multimedia.Midi;

namespace Live
{
    public partial class Form1 : Form
    {
        // constants

        public const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// `WM_COPYDATA` is the standard Windows message for passing a data block to another
        /// window, and it matches the `SendMessage` overload that takes a `COPYDATASTRUCT`.
        /// </summary>
        public const int PROGRAM_NAME_LENGTH = 20;
        public const int NB_FIXTURES = 1000;
        public const int NB_STEPS = 255;
        public const int NB_CHANNELS_PER_UNIVERSE = 512;
        public const int DEFAULT_X_SCREEN_SIZE = 784;
        public const int DEFAULT_Y_SCREEN_SIZE = 562;
        public const int STOP3D = 0x13;
        public const int OPEN_3D = 21;
        public const int REFRESH_FIXTURE_INI_FILE = 0x17;
        public const int TIMELINE_PLAYLIGHTSCENE = 0x34;
        public const int TIMELINE_PLAYTIMELINE = 0x36;
        public const int TIMELINE_STOP = 0x39;
        public const int CLOCKWISE = 3;
        public const int CLOCKWISEX = 4;
        /// <summary>
        /// "#32770" is the Windows class name for dialog boxes, a value that can be given to
        /// `FindWindow`.
        /// </summary>
        public const string CLASSNAME_DLG = "#32770";
        public const string CLASSNAME_PB = "WindowClass_0";
        /// <summary>
        /// A button with this exact name is switched on when the board is first built.
        /// </summary>
        public const string START_SCENE_NAME = "START";
        public const string LIVE_FOLDER = "\\Live";
        /// <summary>
        /// These paths begin with a backslash, so they read as pieces to follow a folder path
        /// rather than full paths. `LIVE_INI_FILE` is passed as the file to every setting read in
        /// `refresh_board`.
        /// </summary>
        public const string LIVE_INI_FILE = "\\Live\\Live.ini";
        public const string PARAM_INI_FILE = "\\param.ini";
        public const string FIXTURE_INI_FILE = "\\fixture.ini";
        public const string PRIVATE_FIXTURE_FOLDER = "\\fixture\\private\\";
        public const string HELP_FILE = "help.html";

        // Windows, multimedia timer and beat detector

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);
        /// <summary>
        /// `GetPrivateProfileString` copies at most `size` characters of an INI value into the
        /// builder and returns the count copied. The default string is used when the key is
        /// missing.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        [DllImport("kernel32.dll")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32.dll")]
        private static extern int WritePrivateProfileSection(string section, string text, string filePath);
        /// <summary>
        /// `timeSetEvent` returns a timer id, or 0 on failure, and `timeKillEvent` stops a timer
        /// given that id. The callback delegate must stay referenced for as long as the timer can
        /// fire.
        /// </summary>
        [DllImport("winmm.dll")]
        private static extern int timeSetEvent(int delay, int resolution, callback_dmx handler, [MarshalAs(UnmanagedType.IUnknown)] Form1 user, int eventType);
        [DllImport("winmm.dll")]
        private static extern int timeKillEvent(int id);
        [DllImport("bpm.dll")]
        private static extern int BPM_GetRandomKey();
        [DllImport("bpm.dll")]
        private static extern void BPM_SetRandomKey(int key);
        /// <summary>
        /// The detector is started with a beat callback, a spectrum callback and this form.
        /// </summary>
        [DllImport("bpm.dll")]
        private static extern void BPM_Start_Detection(BPM_tCallBackBPM beat_callback, BPM_tCallBAckSPECTR spectrum_callback, [MarshalAs(UnmanagedType.IUnknown)] Form1 form);
        [DllImport("bpm.dll")]
        private static extern void BPM_Stop_Detection();

        // state

        private int lang;
        private string original_path;
        private Color color_background;

        /// <summary>
        /// After `refresh_board`, `nb_boards` is 1, 2 or 4, and `nb_pages` is the page count read
        /// from Live.ini.
        /// </summary>
        private int nb_boards, nb_pages, nb_scenes, nb_channels, nb_struct_16bits;
        /// <summary>
        /// Always four controls, of which only the first `nb_boards` are shown; only index 0 gets
        /// context menus.
        /// </summary>
        private TabControl[] tabControl_board;
        private TabPage[][] tabPage_page;
        private Button[][][] button_scene;
        /// <summary>
        /// The trackbar entry is null where a button is not a loaded preset.
        /// </summary>
        private TrackBar[][][] trackbar_scene;
        /// <summary>
        /// Four entries, one per board, kept across board rebuilds.
        /// </summary>
        private int[] index_of_selected_tab;
        /// <summary>
        /// Indexed by page and shared by every board, so all boards show the same pages and
        /// buttons.
        /// </summary>
        private STRUCT_TABPAGE[] struct_tabpage;
        private STRUCT_COORD selected_button, right_clicked_button, selected_trackbar;
        private STRUCT_SCENE[] scene;
        private STRUCT_SCENE scene_buffer;
        private STRUCT_16BITS[] struct_16bits;
        private string[] timeline_scene;
        /// <summary>
        /// `first_refresh_board` stays true until the first `refresh_board` call finishes.
        /// </summary>
        private bool first_refresh_board, loading_scenes_problem, frozen, pause;

        private bool move_button_screen_is_on, trigger_button_screen_is_on, speed_button_screen_is_on, color_button_screen_is_on;
        private form_move_button form_move_button;
        private form_trigger_button form_trigger_button;
        private form_speed_button form_speed_button;
        private form_color_button form_color_button;

        private bool maximize, disable_resizing, allow_shutdown, lock_screen, dmx_on_at_launch;
        /// <summary>
        /// Either empty or exactly four characters after `refresh_board`.
        /// </summary>
        private string screen_password;

        private byte[] dmx, dmx_input, dmx_input_previous;
        private bool live_dmx_is_on, live_3d_is_on, shift_key_is_on, ctrl_key_is_on;
        private int dmx_event;
        private bool ExitTimerDmxCallBack;

        private int fade_time, fade_time_counter;
        private int manual_bpm, manual_bpm_beat, previous_manual_bpm_beat, nb_press_manual_bpm;
        private int auto_bpm_beat, previous_auto_bpm_beat, test_bpm_freq;
        private DateTime manual_time1, manual_time2, startTime, resumeTime;
        private Graphics graph;
        private bool exit_CallBAckSPECTR;
        private int test_int;

        private InputDevice inDevice;
        public string[] midi_device_name;
        private bool[] midi_channel_is_used;
        private int nb_midi_device, selected_midi_device, midi_on_velocity;

        private string screencontrol_ip, screencontrol_file_name;
        private int screencontrol_port;
        private bool screencontrol_com_is_ok, screencontrol_is_ready_to_play, screencontrol_loop;
        private Socket socket_screencontrol;
        private IPAddress ipadr_screencontrol;
        private IPEndPoint ipep_screencontrol;
        private EndPoint ep_screencontrol;
        private byte[] buffer_udp_send, buffer_udp_receive;

        private Rectangle rect_groupbox_fade, rect_groupbox_board;
        private bool FormWindowState_is_maximized;
        private int offset_bottom_groupbox_fade, offset_bottom_groupbox_board, offset_right_groupbox_board, offset_button_freeze,
            offset_button_show_current, offset_picture_midi, offset_label_midi, offset_picture_timeline, offset_label_timeline,
            offset_button_dmx, offset_button_3d, offset_pictureBox_manual_bpm, offset_button_manual_bpm, offset_textBox_manual_bpm,
            offset_pictureBox_auto_bpm, offset_pictureBox_auto_bpm_graph, offset_trackBar_fade, offset_label_fade, offset_button_pause_go;
    }
}
