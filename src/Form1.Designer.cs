namespace Live
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.GroupBox groupBox_fade;
        private System.Windows.Forms.PictureBox pictureBox_auto_bpm_graph;
        private System.Windows.Forms.TextBox textBox_manual_bpm;
        private System.Windows.Forms.Button button_manual_bpm;
        private System.Windows.Forms.PictureBox pictureBox_timeline;
        private System.Windows.Forms.Label label_timeline;
        private System.Windows.Forms.ProgressBar progressBar_fade;
        private System.Windows.Forms.PictureBox pictureBox_manual_bpm;
        private System.Windows.Forms.PictureBox pictureBox_auto_bpm;
        private System.Windows.Forms.TrackBar trackBar_fade;
        private System.Windows.Forms.Button button_pause_go;
        private System.Windows.Forms.Button button_freeze;
        private System.Windows.Forms.Label label_fade;
        private System.Windows.Forms.Button button_3d;
        private System.Windows.Forms.Button button_dmx;
        private System.Windows.Forms.Button button_joystick;
        private System.Windows.Forms.MenuStrip menuStrip_main;
        private System.Windows.Forms.ToolStripMenuItem board_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem board1_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem board2_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem board4_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem display_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem keyboard_triggerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calendar_triggerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem midi_triggerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dmx_triggerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem speed_infoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem administrator_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem options_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem exit_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem shutdown_computer_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem help_ToolStripMenuItem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox_board;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_page;
        private System.Windows.Forms.ToolStripMenuItem add_ToolStripMenuItemPage;
        private System.Windows.Forms.ToolStripMenuItem rename_ToolStripMenuItemPage;
        private System.Windows.Forms.ToolStripMenuItem move_ToolStripMenuItemPage;
        private System.Windows.Forms.ToolStripMenuItem remove_ToolStripMenuItemPage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem insert_scene_ToolStripMenuItemPage;
        private System.Windows.Forms.ToolStripMenuItem insert_timeline_ToolStripMenuItemPage;
        private System.Windows.Forms.ToolStripMenuItem insert_other_ToolStripMenuItemPage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem swap_ToolStripMenuItemPage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem sequential_ToolStripMenuItemPage;
        private System.Windows.Forms.ToolStripMenuItem random_ToolStripMenuItemPage;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_button;
        private System.Windows.Forms.ToolStripMenuItem move_ToolStripMenuItemButton;
        private System.Windows.Forms.ToolStripMenuItem remove_ToolStripMenuItemButton;
        private System.Windows.Forms.ToolStripMenuItem color_ToolStripMenuItemButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem speed_ToolStripMenuItemButton;
        private System.Windows.Forms.ToolStripMenuItem trigger_ToolStripMenuItemButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem no_loop_ToolStripMenuItemButton;
        private System.Windows.Forms.ToolStripMenuItem flash_ToolStripMenuItemButton;
        private System.Windows.Forms.ToolStripMenuItem preset_ToolStripMenuItemButton;
        private System.Windows.Forms.OpenFileDialog openFileDialog_light_scene;
        private System.Windows.Forms.OpenFileDialog openFileDialog_other;
        private System.Windows.Forms.OpenFileDialog openFileDialog_timeline;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ColorDialog colorDialog_button;
        private System.Windows.Forms.PictureBox pictureBox_midi;
        private System.Windows.Forms.Label label_midi;
    }
}
