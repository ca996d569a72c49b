using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;


namespace Live
{
    public partial class Form1 : Form
    {
// !!! FORM DESIGNER

private void InitializeComponent()
{
    this.components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
    this.groupBox_fade = new System.Windows.Forms.GroupBox();
    this.pictureBox_auto_bpm_graph = new System.Windows.Forms.PictureBox();
    this.textBox_manual_bpm = new System.Windows.Forms.TextBox();
    this.button_manual_bpm = new System.Windows.Forms.Button();
    this.pictureBox_timeline = new System.Windows.Forms.PictureBox();
    this.label_timeline = new System.Windows.Forms.Label();
    this.progressBar_fade = new System.Windows.Forms.ProgressBar();
    this.pictureBox_manual_bpm = new System.Windows.Forms.PictureBox();
    this.pictureBox_auto_bpm = new System.Windows.Forms.PictureBox();
    this.trackBar_fade = new System.Windows.Forms.TrackBar();
    this.button_pause_go = new System.Windows.Forms.Button();
    this.button_freeze = new System.Windows.Forms.Button();
    this.label_fade = new System.Windows.Forms.Label();
    this.button_3d = new System.Windows.Forms.Button();
    this.button_dmx = new System.Windows.Forms.Button();
    this.button_joystick = new System.Windows.Forms.Button();
    this.menuStrip_main = new System.Windows.Forms.MenuStrip();
    this.board_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.board1_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.board2_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.board4_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.display_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.keyboard_triggerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.calendar_triggerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.midi_triggerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.dmx_triggerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.speed_infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.administrator_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.options_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
    this.exit_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.shutdown_computer_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.help_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.label1 = new System.Windows.Forms.Label();
    this.groupBox_board = new System.Windows.Forms.GroupBox();
    this.contextMenuStrip_page = new System.Windows.Forms.ContextMenuStrip(this.components);
    this.add_ToolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
    this.rename_ToolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
    this.move_ToolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
    this.remove_ToolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
    this.insert_scene_ToolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
    this.insert_timeline_ToolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
    this.insert_other_ToolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
    this.swap_ToolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
    this.sequential_ToolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
    this.random_ToolStripMenuItemPage = new System.Windows.Forms.ToolStripMenuItem();
    this.contextMenuStrip_button = new System.Windows.Forms.ContextMenuStrip(this.components);
    this.move_ToolStripMenuItemButton = new System.Windows.Forms.ToolStripMenuItem();
    this.remove_ToolStripMenuItemButton = new System.Windows.Forms.ToolStripMenuItem();
    this.color_ToolStripMenuItemButton = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
    this.speed_ToolStripMenuItemButton = new System.Windows.Forms.ToolStripMenuItem();
    this.trigger_ToolStripMenuItemButton = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
    this.no_loop_ToolStripMenuItemButton = new System.Windows.Forms.ToolStripMenuItem();
    this.flash_ToolStripMenuItemButton = new System.Windows.Forms.ToolStripMenuItem();
    this.preset_ToolStripMenuItemButton = new System.Windows.Forms.ToolStripMenuItem();
    this.openFileDialog_light_scene = new System.Windows.Forms.OpenFileDialog();
    this.openFileDialog_other = new System.Windows.Forms.OpenFileDialog();
    this.openFileDialog_timeline = new System.Windows.Forms.OpenFileDialog();
    this.label2 = new System.Windows.Forms.Label();
    this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
    this.colorDialog_button = new System.Windows.Forms.ColorDialog();
    this.pictureBox_midi = new System.Windows.Forms.PictureBox();
    this.label_midi = new System.Windows.Forms.Label();
    this.groupBox_fade.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_auto_bpm_graph)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_timeline)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_manual_bpm)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_auto_bpm)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.trackBar_fade)).BeginInit();
    this.menuStrip_main.SuspendLayout();
    this.contextMenuStrip_page.SuspendLayout();
    this.contextMenuStrip_button.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_midi)).BeginInit();
    this.SuspendLayout();
    // groupBox_fade
    this.groupBox_fade.AccessibleName = "";
    this.groupBox_fade.Controls.Add(this.pictureBox_midi);
    this.groupBox_fade.Controls.Add(this.label_midi);
    this.groupBox_fade.Controls.Add(this.pictureBox_auto_bpm_graph);
    this.groupBox_fade.Controls.Add(this.textBox_manual_bpm);
    this.groupBox_fade.Controls.Add(this.button_manual_bpm);
    this.groupBox_fade.Controls.Add(this.pictureBox_timeline);
    this.groupBox_fade.Controls.Add(this.label_timeline);
    this.groupBox_fade.Controls.Add(this.progressBar_fade);
    this.groupBox_fade.Controls.Add(this.pictureBox_manual_bpm);
    this.groupBox_fade.Controls.Add(this.pictureBox_auto_bpm);
    this.groupBox_fade.Controls.Add(this.trackBar_fade);
    this.groupBox_fade.Controls.Add(this.button_pause_go);
    this.groupBox_fade.Controls.Add(this.button_freeze);
    this.groupBox_fade.Controls.Add(this.label_fade);
    this.groupBox_fade.Controls.Add(this.button_3d);
    this.groupBox_fade.Controls.Add(this.button_dmx);
    this.groupBox_fade.Controls.Add(this.button_joystick);
    this.groupBox_fade.Location = new System.Drawing.Point(660, 26);
    this.groupBox_fade.Name = "groupBox_fade";
    this.groupBox_fade.RightToLeft = System.Windows.Forms.RightToLeft.No;
    this.groupBox_fade.Size = new System.Drawing.Size(115, 527);
    this.groupBox_fade.TabIndex = 3;
    this.groupBox_fade.TabStop = false;
    // pictureBox_auto_bpm_graph
    this.pictureBox_auto_bpm_graph.BackgroundImage = global::Live.Properties.Resources.auto_bpm;
    this.pictureBox_auto_bpm_graph.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
    this.pictureBox_auto_bpm_graph.Location = new System.Drawing.Point(9, 200);
    this.pictureBox_auto_bpm_graph.Name = "pictureBox_auto_bpm_graph";
    this.pictureBox_auto_bpm_graph.Size = new System.Drawing.Size(69, 30);
    this.pictureBox_auto_bpm_graph.TabIndex = 20;
    this.pictureBox_auto_bpm_graph.TabStop = false;
    // textBox_manual_bpm
    this.textBox_manual_bpm.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.textBox_manual_bpm.Location = new System.Drawing.Point(85, 288);
    this.textBox_manual_bpm.Name = "textBox_manual_bpm";
    this.textBox_manual_bpm.Size = new System.Drawing.Size(25, 13);
    this.textBox_manual_bpm.TabIndex = 19;
    this.textBox_manual_bpm.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
    this.textBox_manual_bpm.Leave += new System.EventHandler(this.textBox_manual_bpm_Leave);
    // button_manual_bpm
    this.button_manual_bpm.BackgroundImage = global::Live.Properties.Resources.drum;
    this.button_manual_bpm.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
    this.button_manual_bpm.Location = new System.Drawing.Point(8, 246);
    this.button_manual_bpm.Name = "button_manual_bpm";
    this.button_manual_bpm.Size = new System.Drawing.Size(71, 60);
    this.button_manual_bpm.TabIndex = 18;
    this.button_manual_bpm.UseVisualStyleBackColor = true;
    this.button_manual_bpm.Click += new System.EventHandler(this.button_manual_bpm_Click);
    // pictureBox_timeline
    this.pictureBox_timeline.BackgroundImage = global::Live.Properties.Resources.red_light;
    this.pictureBox_timeline.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
    this.pictureBox_timeline.Location = new System.Drawing.Point(76, 457);
    this.pictureBox_timeline.Name = "pictureBox_timeline";
    this.pictureBox_timeline.Size = new System.Drawing.Size(29, 14);
    this.pictureBox_timeline.TabIndex = 17;
    this.pictureBox_timeline.TabStop = false;
    // label_timeline
    this.label_timeline.AutoSize = true;
    this.label_timeline.Location = new System.Drawing.Point(13, 458);
    this.label_timeline.Name = "label_timeline";
    this.label_timeline.Size = new System.Drawing.Size(50, 13);
    this.label_timeline.TabIndex = 16;
    this.label_timeline.Text = "TimeLine";
    // progressBar_fade
    this.progressBar_fade.Location = new System.Drawing.Point(6, 17);
    this.progressBar_fade.Name = "progressBar_fade";
    this.progressBar_fade.Size = new System.Drawing.Size(102, 10);
    this.progressBar_fade.TabIndex = 15;
    this.progressBar_fade.Visible = false;
    // pictureBox_manual_bpm
    this.pictureBox_manual_bpm.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
    this.pictureBox_manual_bpm.Enabled = false;
    this.pictureBox_manual_bpm.Location = new System.Drawing.Point(87, 251);
    this.pictureBox_manual_bpm.Name = "pictureBox_manual_bpm";
    this.pictureBox_manual_bpm.Size = new System.Drawing.Size(20, 30);
    this.pictureBox_manual_bpm.TabIndex = 14;
    this.pictureBox_manual_bpm.TabStop = false;
    // pictureBox_auto_bpm
    this.pictureBox_auto_bpm.BackgroundImage = global::Live.Properties.Resources.auto_bpm;
    this.pictureBox_auto_bpm.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
    this.pictureBox_auto_bpm.Enabled = false;
    this.pictureBox_auto_bpm.Location = new System.Drawing.Point(87, 200);
    this.pictureBox_auto_bpm.Name = "pictureBox_auto_bpm";
    this.pictureBox_auto_bpm.Size = new System.Drawing.Size(20, 30);
    this.pictureBox_auto_bpm.TabIndex = 13;
    this.pictureBox_auto_bpm.TabStop = false;
    // trackBar_fade
    this.trackBar_fade.Location = new System.Drawing.Point(6, 144);
    this.trackBar_fade.Name = "trackBar_fade";
    this.trackBar_fade.Size = new System.Drawing.Size(74, 45);
    this.trackBar_fade.TabIndex = 12;
    this.trackBar_fade.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
    this.trackBar_fade.Visible = false;
    this.trackBar_fade.Scroll += new System.EventHandler(this.trackBar_fade_Scroll);
    // button_pause_go
    this.button_pause_go.BackgroundImage = global::Live.Properties.Resources.play_pause;
    this.button_pause_go.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
    this.button_pause_go.Location = new System.Drawing.Point(6, 36);
    this.button_pause_go.Name = "button_pause_go";
    this.button_pause_go.Size = new System.Drawing.Size(103, 102);
    this.button_pause_go.TabIndex = 9;
    this.button_pause_go.UseVisualStyleBackColor = true;
    this.button_pause_go.Click += new System.EventHandler(this.button_pause_go_Click);
    // button_freeze
    this.button_freeze.BackgroundImage = global::Live.Properties.Resources.frozen;
    this.button_freeze.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
    this.button_freeze.Location = new System.Drawing.Point(6, 477);
    this.button_freeze.Name = "button_freeze";
    this.button_freeze.Size = new System.Drawing.Size(103, 41);
    this.button_freeze.TabIndex = 11;
    this.button_freeze.UseVisualStyleBackColor = true;
    this.button_freeze.Click += new System.EventHandler(this.button_freeze_Click);
    // label_fade
    this.label_fade.AutoSize = true;
    this.label_fade.Location = new System.Drawing.Point(83, 158);
    this.label_fade.Name = "label_fade";
    this.label_fade.Size = new System.Drawing.Size(21, 13);
    this.label_fade.TabIndex = 10;
    this.label_fade.Text = "0 s";
    this.label_fade.Visible = false;
    // button_3d
    this.button_3d.BackgroundImage = global::Live.Properties.Resources._3D_off;
    this.button_3d.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
    this.button_3d.Location = new System.Drawing.Point(8, 317);
    this.button_3d.Name = "button_3d";
    this.button_3d.Size = new System.Drawing.Size(42, 37);
    this.button_3d.TabIndex = 9;
    this.button_3d.UseVisualStyleBackColor = true;
    this.button_3d.Click += new System.EventHandler(this.button_3d_Click);
    // button_dmx
    this.button_dmx.BackgroundImage = global::Live.Properties.Resources.dmx_out_off;
    this.button_dmx.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
    this.button_dmx.Location = new System.Drawing.Point(65, 317);
    this.button_dmx.Name = "button_dmx";
    this.button_dmx.Size = new System.Drawing.Size(42, 37);
    this.button_dmx.TabIndex = 8;
    this.button_dmx.UseVisualStyleBackColor = true;
    this.button_dmx.Click += new System.EventHandler(this.button_dmx_Click);
    // button_joystick
    this.button_joystick.BackgroundImage = global::Live.Properties.Resources.joystick_48;
    this.button_joystick.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
    this.button_joystick.Enabled = false;
    this.button_joystick.Location = new System.Drawing.Point(23, 364);
    this.button_joystick.Name = "button_joystick";
    this.button_joystick.Size = new System.Drawing.Size(71, 67);
    this.button_joystick.TabIndex = 6;
    this.button_joystick.UseVisualStyleBackColor = true;
    this.button_joystick.Visible = false;
    // menuStrip_main
    this.menuStrip_main.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
    this.menuStrip_main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.board_ToolStripMenuItem,
            this.display_ToolStripMenuItem,
            this.administrator_ToolStripMenuItem,
            this.help_ToolStripMenuItem});
    this.menuStrip_main.Location = new System.Drawing.Point(0, 0);
    this.menuStrip_main.Name = "menuStrip_main";
    this.menuStrip_main.Size = new System.Drawing.Size(DEFAULT_X_SCREEN_SIZE, 24);
    this.menuStrip_main.TabIndex = 6;
    this.menuStrip_main.Text = "menuStrip_main";
    // board_ToolStripMenuItem
    this.board_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.board1_ToolStripMenuItem,
            this.board2_ToolStripMenuItem,
            this.board4_ToolStripMenuItem});
    this.board_ToolStripMenuItem.Name = "board_ToolStripMenuItem";
    this.board_ToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
    this.board_ToolStripMenuItem.Text = "Boards";
    // board1_ToolStripMenuItem
    this.board1_ToolStripMenuItem.Name = "board1_ToolStripMenuItem";
    this.board1_ToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
    this.board1_ToolStripMenuItem.Text = "1 board";
    this.board1_ToolStripMenuItem.Click += new System.EventHandler(this.board1_ToolStripMenuItem_Click);
    // board2_ToolStripMenuItem
    this.board2_ToolStripMenuItem.Name = "board2_ToolStripMenuItem";
    this.board2_ToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
    this.board2_ToolStripMenuItem.Text = "2 boards";
    this.board2_ToolStripMenuItem.Click += new System.EventHandler(this.board2_ToolStripMenuItem_Click);
    // board4_ToolStripMenuItem
    this.board4_ToolStripMenuItem.Name = "board4_ToolStripMenuItem";
    this.board4_ToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
    this.board4_ToolStripMenuItem.Text = "4 boards";
    this.board4_ToolStripMenuItem.Click += new System.EventHandler(this.board4_ToolStripMenuItem_Click);
    // display_ToolStripMenuItem
    this.display_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.keyboard_triggerToolStripMenuItem,
            this.calendar_triggerToolStripMenuItem,
            this.midi_triggerToolStripMenuItem,
            this.dmx_triggerToolStripMenuItem,
            this.speed_infoToolStripMenuItem});
    this.display_ToolStripMenuItem.Name = "display_ToolStripMenuItem";
    this.display_ToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
    this.display_ToolStripMenuItem.Text = "Display";
    // keyboard_triggerToolStripMenuItem
    this.keyboard_triggerToolStripMenuItem.Image = global::Live.Properties.Resources.keyboard_16;
    this.keyboard_triggerToolStripMenuItem.Name = "keyboard_triggerToolStripMenuItem";
    this.keyboard_triggerToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
    this.keyboard_triggerToolStripMenuItem.Text = "keyboard trigger";
    this.keyboard_triggerToolStripMenuItem.Click += new System.EventHandler(this.keyboard_triggerToolStripMenuItem_Click);
    // calendar_triggerToolStripMenuItem
    this.calendar_triggerToolStripMenuItem.Image = global::Live.Properties.Resources.calendar_16;
    this.calendar_triggerToolStripMenuItem.Name = "calendar_triggerToolStripMenuItem";
    this.calendar_triggerToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
    this.calendar_triggerToolStripMenuItem.Text = "calendar trigger";
    this.calendar_triggerToolStripMenuItem.Click += new System.EventHandler(this.calendar_triggerToolStripMenuItem_Click);
    // midi_triggerToolStripMenuItem
    this.midi_triggerToolStripMenuItem.Image = global::Live.Properties.Resources.midi_162;
    this.midi_triggerToolStripMenuItem.Name = "midi_triggerToolStripMenuItem";
    this.midi_triggerToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
    this.midi_triggerToolStripMenuItem.Text = "midi trigger";
    this.midi_triggerToolStripMenuItem.Click += new System.EventHandler(this.midi_triggerToolStripMenuItem_Click);
    // dmx_triggerToolStripMenuItem
    this.dmx_triggerToolStripMenuItem.Image = global::Live.Properties.Resources.dmx_161;
    this.dmx_triggerToolStripMenuItem.Name = "dmx_triggerToolStripMenuItem";
    this.dmx_triggerToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
    this.dmx_triggerToolStripMenuItem.Text = "dmx trigger";
    this.dmx_triggerToolStripMenuItem.Click += new System.EventHandler(this.dmx_triggerToolStripMenuItem_Click);
    // speed_infoToolStripMenuItem
    this.speed_infoToolStripMenuItem.Image = global::Live.Properties.Resources.speed_button_16;
    this.speed_infoToolStripMenuItem.Name = "speed_infoToolStripMenuItem";
    this.speed_infoToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
    this.speed_infoToolStripMenuItem.Text = "speed info";
    this.speed_infoToolStripMenuItem.Click += new System.EventHandler(this.speed_infoToolStripMenuItem_Click);
    // administrator_ToolStripMenuItem
    this.administrator_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.options_ToolStripMenuItem,
            this.toolStripSeparator6,
            this.exit_ToolStripMenuItem,
            this.shutdown_computer_ToolStripMenuItem});
    this.administrator_ToolStripMenuItem.Name = "administrator_ToolStripMenuItem";
    this.administrator_ToolStripMenuItem.Size = new System.Drawing.Size(83, 20);
    this.administrator_ToolStripMenuItem.Text = "Administrator";
    // options_ToolStripMenuItem
    this.options_ToolStripMenuItem.Image = global::Live.Properties.Resources.options;
    this.options_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
    this.options_ToolStripMenuItem.Name = "options_ToolStripMenuItem";
    this.options_ToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
    this.options_ToolStripMenuItem.Text = "Options";
    this.options_ToolStripMenuItem.Click += new System.EventHandler(this.options_ToolStripMenuItem_Click);
    // toolStripSeparator6
    this.toolStripSeparator6.Name = "toolStripSeparator6";
    this.toolStripSeparator6.Size = new System.Drawing.Size(166, 6);
    // exit_ToolStripMenuItem
    this.exit_ToolStripMenuItem.Image = global::Live.Properties.Resources.exit;
    this.exit_ToolStripMenuItem.Name = "exit_ToolStripMenuItem";
    this.exit_ToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
    this.exit_ToolStripMenuItem.Text = "Exit";
    this.exit_ToolStripMenuItem.Click += new System.EventHandler(this.exit_ToolStripMenuItem_Click);
    // shutdown_computer_ToolStripMenuItem
    this.shutdown_computer_ToolStripMenuItem.Image = global::Live.Properties.Resources.shutdown;
    this.shutdown_computer_ToolStripMenuItem.Name = "shutdown_computer_ToolStripMenuItem";
    this.shutdown_computer_ToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
    this.shutdown_computer_ToolStripMenuItem.Text = "shutdown computer";
    this.shutdown_computer_ToolStripMenuItem.Click += new System.EventHandler(this.shutdown_computer_ToolStripMenuItem_Click);
    // help_ToolStripMenuItem
    this.help_ToolStripMenuItem.Name = "help_ToolStripMenuItem";
    this.help_ToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
    this.help_ToolStripMenuItem.Text = "Help";
    this.help_ToolStripMenuItem.Click += new System.EventHandler(this.help_ToolStripMenuItem_Click);
    // label1
    this.label1.AutoSize = true;
    this.label1.Location = new System.Drawing.Point(419, 9);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(0, 13);
    this.label1.TabIndex = 8;
    // groupBox_board
    this.groupBox_board.Location = new System.Drawing.Point(7, 26);
    this.groupBox_board.Name = "groupBox_board";
    this.groupBox_board.Size = new System.Drawing.Size(647, 527);
    this.groupBox_board.TabIndex = 9;
    this.groupBox_board.TabStop = false;
    this.groupBox_board.Enter += new System.EventHandler(this.groupBox_board_Enter);
    // contextMenuStrip_page
    this.contextMenuStrip_page.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.add_ToolStripMenuItemPage,
            this.rename_ToolStripMenuItemPage,
            this.move_ToolStripMenuItemPage,
            this.remove_ToolStripMenuItemPage,
            this.toolStripSeparator1,
            this.insert_scene_ToolStripMenuItemPage,
            this.insert_timeline_ToolStripMenuItemPage,
            this.insert_other_ToolStripMenuItemPage,
            this.toolStripSeparator2,
            this.swap_ToolStripMenuItemPage,
            this.toolStripSeparator5,
            this.sequential_ToolStripMenuItemPage,
            this.random_ToolStripMenuItemPage});
    this.contextMenuStrip_page.Name = "contextMenuStrip_page";
    this.contextMenuStrip_page.Size = new System.Drawing.Size(148, 242);
    this.contextMenuStrip_page.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_page_Opening);
    // add_ToolStripMenuItemPage
    this.add_ToolStripMenuItemPage.Image = global::Live.Properties.Resources.add_page_16;
    this.add_ToolStripMenuItemPage.Name = "add_ToolStripMenuItemPage";
    this.add_ToolStripMenuItemPage.Size = new System.Drawing.Size(147, 22);
    this.add_ToolStripMenuItemPage.Text = "Add page";
    this.add_ToolStripMenuItemPage.Click += new System.EventHandler(this.add_ToolStripMenuItemPage_Click);
    // rename_ToolStripMenuItemPage
    this.rename_ToolStripMenuItemPage.Image = global::Live.Properties.Resources.rename_16;
    this.rename_ToolStripMenuItemPage.Name = "rename_ToolStripMenuItemPage";
    this.rename_ToolStripMenuItemPage.Size = new System.Drawing.Size(147, 22);
    this.rename_ToolStripMenuItemPage.Text = "Rename page";
    this.rename_ToolStripMenuItemPage.Click += new System.EventHandler(this.rename_ToolStripMenuItemPage_Click);
    // move_ToolStripMenuItemPage
    this.move_ToolStripMenuItemPage.Image = global::Live.Properties.Resources.move_page_16;
    this.move_ToolStripMenuItemPage.Name = "move_ToolStripMenuItemPage";
    this.move_ToolStripMenuItemPage.Size = new System.Drawing.Size(147, 22);
    this.move_ToolStripMenuItemPage.Text = "Move page";
    this.move_ToolStripMenuItemPage.Click += new System.EventHandler(this.move_ToolStripMenuItemPage_Click);
    // remove_ToolStripMenuItemPage
    this.remove_ToolStripMenuItemPage.Image = global::Live.Properties.Resources.delete_16;
    this.remove_ToolStripMenuItemPage.Name = "remove_ToolStripMenuItemPage";
    this.remove_ToolStripMenuItemPage.Size = new System.Drawing.Size(147, 22);
    this.remove_ToolStripMenuItemPage.Text = "Remove page";
    this.remove_ToolStripMenuItemPage.Click += new System.EventHandler(this.remove_ToolStripMenuItemPage_Click);
    // toolStripSeparator1
    this.toolStripSeparator1.Name = "toolStripSeparator1";
    this.toolStripSeparator1.Size = new System.Drawing.Size(144, 6);
    // insert_scene_ToolStripMenuItemPage
    this.insert_scene_ToolStripMenuItemPage.Image = global::Live.Properties.Resources.add_button_16;
    this.insert_scene_ToolStripMenuItemPage.Name = "insert_scene_ToolStripMenuItemPage";
    this.insert_scene_ToolStripMenuItemPage.Size = new System.Drawing.Size(147, 22);
    this.insert_scene_ToolStripMenuItemPage.Text = "Add light scene";
    this.insert_scene_ToolStripMenuItemPage.Click += new System.EventHandler(this.insert_scene_ToolStripMenuItemPage_Click);
    // insert_timeline_ToolStripMenuItemPage
    this.insert_timeline_ToolStripMenuItemPage.Image = global::Live.Properties.Resources.add_button_timeline_16;
    this.insert_timeline_ToolStripMenuItemPage.Name = "insert_timeline_ToolStripMenuItemPage";
    this.insert_timeline_ToolStripMenuItemPage.Size = new System.Drawing.Size(147, 22);
    this.insert_timeline_ToolStripMenuItemPage.Text = "Add timeline";
    this.insert_timeline_ToolStripMenuItemPage.Click += new System.EventHandler(this.insert_timeline_ToolStripMenuItemPage_Click);
    // insert_other_ToolStripMenuItemPage
    this.insert_other_ToolStripMenuItemPage.Image = global::Live.Properties.Resources.add_button_other_16;
    this.insert_other_ToolStripMenuItemPage.Name = "insert_other_ToolStripMenuItemPage";
    this.insert_other_ToolStripMenuItemPage.Size = new System.Drawing.Size(147, 22);
    this.insert_other_ToolStripMenuItemPage.Text = "Add multimedia";
    this.insert_other_ToolStripMenuItemPage.Click += new System.EventHandler(this.insert_other_ToolStripMenuItemPage_Click);
    // toolStripSeparator2
    this.toolStripSeparator2.Name = "toolStripSeparator2";
    this.toolStripSeparator2.Size = new System.Drawing.Size(144, 6);
    // swap_ToolStripMenuItemPage
    this.swap_ToolStripMenuItemPage.Image = global::Live.Properties.Resources.swap_161;
    this.swap_ToolStripMenuItemPage.Name = "swap_ToolStripMenuItemPage";
    this.swap_ToolStripMenuItemPage.Size = new System.Drawing.Size(147, 22);
    this.swap_ToolStripMenuItemPage.Text = "Swap buttons";
    this.swap_ToolStripMenuItemPage.Click += new System.EventHandler(this.swap_ToolStripMenuItemPage_Click);
    // toolStripSeparator5
    this.toolStripSeparator5.Name = "toolStripSeparator5";
    this.toolStripSeparator5.Size = new System.Drawing.Size(144, 6);
    // sequential_ToolStripMenuItemPage
    this.sequential_ToolStripMenuItemPage.Image = global::Live.Properties.Resources.sequential_16;
    this.sequential_ToolStripMenuItemPage.Name = "sequential_ToolStripMenuItemPage";
    this.sequential_ToolStripMenuItemPage.Size = new System.Drawing.Size(147, 22);
    this.sequential_ToolStripMenuItemPage.Text = "Sequential play";
    this.sequential_ToolStripMenuItemPage.Click += new System.EventHandler(this.sequential_ToolStripMenuItemPage_Click);
    // random_ToolStripMenuItemPage
    this.random_ToolStripMenuItemPage.Image = global::Live.Properties.Resources.random_16;
    this.random_ToolStripMenuItemPage.Name = "random_ToolStripMenuItemPage";
    this.random_ToolStripMenuItemPage.Size = new System.Drawing.Size(147, 22);
    this.random_ToolStripMenuItemPage.Text = "Random play";
    this.random_ToolStripMenuItemPage.Click += new System.EventHandler(this.random_ToolStripMenuItemPage_Click);
    // contextMenuStrip_button
    this.contextMenuStrip_button.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.move_ToolStripMenuItemButton,
            this.remove_ToolStripMenuItemButton,
            this.color_ToolStripMenuItemButton,
            this.toolStripSeparator3,
            this.speed_ToolStripMenuItemButton,
            this.trigger_ToolStripMenuItemButton,
            this.toolStripSeparator4,
            this.no_loop_ToolStripMenuItemButton,
            this.flash_ToolStripMenuItemButton,
            this.preset_ToolStripMenuItemButton});
    this.contextMenuStrip_button.Name = "contextMenuStrip_button";
    this.contextMenuStrip_button.Size = new System.Drawing.Size(149, 192);
    // move_ToolStripMenuItemButton
    this.move_ToolStripMenuItemButton.Image = global::Live.Properties.Resources.move_button_16;
    this.move_ToolStripMenuItemButton.Name = "move_ToolStripMenuItemButton";
    this.move_ToolStripMenuItemButton.Size = new System.Drawing.Size(148, 22);
    this.move_ToolStripMenuItemButton.Text = "Move button";
    this.move_ToolStripMenuItemButton.Click += new System.EventHandler(this.move_ToolStripMenuItemButton_Click);
    // remove_ToolStripMenuItemButton
    this.remove_ToolStripMenuItemButton.Image = global::Live.Properties.Resources.delete_16;
    this.remove_ToolStripMenuItemButton.Name = "remove_ToolStripMenuItemButton";
    this.remove_ToolStripMenuItemButton.Size = new System.Drawing.Size(148, 22);
    this.remove_ToolStripMenuItemButton.Text = "Remove button";
    this.remove_ToolStripMenuItemButton.Click += new System.EventHandler(this.remove_ToolStripMenuItemButton_Click);
    // color_ToolStripMenuItemButton
    this.color_ToolStripMenuItemButton.Image = global::Live.Properties.Resources.color_16;
    this.color_ToolStripMenuItemButton.Name = "color_ToolStripMenuItemButton";
    this.color_ToolStripMenuItemButton.Size = new System.Drawing.Size(148, 22);
    this.color_ToolStripMenuItemButton.Text = "Color button";
    this.color_ToolStripMenuItemButton.Click += new System.EventHandler(this.color_ToolStripMenuItemButton_Click);
    // toolStripSeparator3
    this.toolStripSeparator3.Name = "toolStripSeparator3";
    this.toolStripSeparator3.Size = new System.Drawing.Size(145, 6);
    // speed_ToolStripMenuItemButton
    this.speed_ToolStripMenuItemButton.Image = global::Live.Properties.Resources.speed_button_16;
    this.speed_ToolStripMenuItemButton.Name = "speed_ToolStripMenuItemButton";
    this.speed_ToolStripMenuItemButton.Size = new System.Drawing.Size(148, 22);
    this.speed_ToolStripMenuItemButton.Text = "Speed button";
    this.speed_ToolStripMenuItemButton.Click += new System.EventHandler(this.speed_ToolStripMenuItemButton_Click);
    // trigger_ToolStripMenuItemButton
    this.trigger_ToolStripMenuItemButton.Image = global::Live.Properties.Resources.trigger_16;
    this.trigger_ToolStripMenuItemButton.Name = "trigger_ToolStripMenuItemButton";
    this.trigger_ToolStripMenuItemButton.Size = new System.Drawing.Size(148, 22);
    this.trigger_ToolStripMenuItemButton.Text = "Trigger button";
    this.trigger_ToolStripMenuItemButton.Click += new System.EventHandler(this.trigger_ToolStripMenuItemButton_Click);
    // toolStripSeparator4
    this.toolStripSeparator4.Name = "toolStripSeparator4";
    this.toolStripSeparator4.Size = new System.Drawing.Size(145, 6);
    // no_loop_ToolStripMenuItemButton
    this.no_loop_ToolStripMenuItemButton.Image = global::Live.Properties.Resources.no_loop_16;
    this.no_loop_ToolStripMenuItemButton.Name = "no_loop_ToolStripMenuItemButton";
    this.no_loop_ToolStripMenuItemButton.Size = new System.Drawing.Size(148, 22);
    this.no_loop_ToolStripMenuItemButton.Text = "No loop button";
    this.no_loop_ToolStripMenuItemButton.Click += new System.EventHandler(this.no_loop_ToolStripMenuItemButton_Click);
    // flash_ToolStripMenuItemButton
    this.flash_ToolStripMenuItemButton.Image = global::Live.Properties.Resources.flash_16;
    this.flash_ToolStripMenuItemButton.Name = "flash_ToolStripMenuItemButton";
    this.flash_ToolStripMenuItemButton.Size = new System.Drawing.Size(148, 22);
    this.flash_ToolStripMenuItemButton.Text = "Flash button";
    this.flash_ToolStripMenuItemButton.Click += new System.EventHandler(this.flash_ToolStripMenuItemButton_Click);
    // preset_ToolStripMenuItemButton
    this.preset_ToolStripMenuItemButton.Image = global::Live.Properties.Resources.step_buttons_16;
    this.preset_ToolStripMenuItemButton.Name = "preset_ToolStripMenuItemButton";
    this.preset_ToolStripMenuItemButton.Size = new System.Drawing.Size(148, 22);
    this.preset_ToolStripMenuItemButton.Text = "Preset button";
    this.preset_ToolStripMenuItemButton.Click += new System.EventHandler(this.preset_ToolStripMenuItemButton_Click);
    // openFileDialog_light_scene
    this.openFileDialog_light_scene.AddExtension = false;
    this.openFileDialog_light_scene.Filter = "light scenes (*.sce)|*.sce";
    this.openFileDialog_light_scene.InitialDirectory = "light";
    this.openFileDialog_light_scene.Multiselect = true;
    this.openFileDialog_light_scene.Title = "Available scenes";
    this.openFileDialog_light_scene.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_light_scene_FileOk);
    // openFileDialog_other
    this.openFileDialog_other.Filter = resources.GetString("openFileDialog_other.Filter");
    this.openFileDialog_other.Multiselect = true;
    this.openFileDialog_other.Title = "Multimedia files";
    this.openFileDialog_other.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_other_FileOk);
    // openFileDialog_timeline
    this.openFileDialog_timeline.AddExtension = false;
    this.openFileDialog_timeline.Filter = "timeline (*.tml)|*.tml;*.ini";
    this.openFileDialog_timeline.InitialDirectory = "TimeLine\\timelines";
    this.openFileDialog_timeline.Multiselect = true;
    this.openFileDialog_timeline.Title = "Available timelines";
    this.openFileDialog_timeline.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_timeline_FileOk);
    // label2
    this.label2.AutoSize = true;
    this.label2.Location = new System.Drawing.Point(375, 8);
    this.label2.Name = "label2";
    this.label2.Size = new System.Drawing.Size(0, 13);
    this.label2.TabIndex = 10;
    // colorDialog_button
    this.colorDialog_button.Color = System.Drawing.Color.LightGray;
    this.colorDialog_button.FullOpen = true;
    // pictureBox_midi
    this.pictureBox_midi.BackgroundImage = global::Live.Properties.Resources.red_light;
    this.pictureBox_midi.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
    this.pictureBox_midi.Location = new System.Drawing.Point(76, 437);
    this.pictureBox_midi.Name = "pictureBox_midi";
    this.pictureBox_midi.Size = new System.Drawing.Size(29, 14);
    this.pictureBox_midi.TabIndex = 22;
    this.pictureBox_midi.TabStop = false;
    // label_midi
    this.label_midi.AutoSize = true;
    this.label_midi.Location = new System.Drawing.Point(13, 438);
    this.label_midi.Name = "label_midi";
    this.label_midi.Size = new System.Drawing.Size(26, 13);
    this.label_midi.TabIndex = 21;
    this.label_midi.Text = "Midi";
    // Form1
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
    this.ClientSize = new System.Drawing.Size(DEFAULT_X_SCREEN_SIZE, DEFAULT_Y_SCREEN_SIZE);
    this.Controls.Add(this.label2);
    this.Controls.Add(this.label1);
    this.Controls.Add(this.menuStrip_main);
    this.Controls.Add(this.groupBox_board);
    this.Controls.Add(this.groupBox_fade);
    this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
    this.KeyPreview = true;
    this.Name = "Form1";
    this.Text = "Live";
    this.Load += new System.EventHandler(this.Form1_Load);
    this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseUp);
    this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
    this.ResizeEnd += new System.EventHandler(this.Form1_ResizeEnd);
    this.groupBox_fade.ResumeLayout(false);
    this.groupBox_fade.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_auto_bpm_graph)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_timeline)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_manual_bpm)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_auto_bpm)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.trackBar_fade)).EndInit();
    this.menuStrip_main.ResumeLayout(false);
    this.menuStrip_main.PerformLayout();
    this.contextMenuStrip_page.ResumeLayout(false);
    this.contextMenuStrip_button.ResumeLayout(false);
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_midi)).EndInit();
    this.ResumeLayout(false);
    this.PerformLayout();
}
// !!! FORM DESIGNER
    }
}
