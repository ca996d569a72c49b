/*
 * Edits a speed setting held as one int: -1 selects automatic BPM, -2 selects manual BPM, and a
 * positive value is a percentage. current_speed_info loads it, every user change is sent straight
 * to Form1.new_speed_info, and closing calls speed_button_screen_is_off(true).
 */
using System;
using System.Windows.Forms;

namespace Live
{
    public class form_speed_button : Form
    {
        private Form1 form1;
        /// <summary>
        /// True only while current_speed_info is setting the controls, so the change events it
        /// causes are not sent back to Form1.
        /// </summary>
        private bool showing;

        public form_speed_button(Form1 form1)
        {
            this.form1 = form1;
            InitializeComponent();
            int lang = form1.get_language();
            Text = Messages.menu_speed_button[lang];
            radioButton_auto_bpm.Text = Messages.speed_auto_bpm[lang];
            radioButton_manual_bpm.Text = Messages.speed_manual_bpm[lang];
            radioButton_manual_speed.Text = Messages.speed_manual_speed[lang];
        }

        public void current_speed_info(int speed)
        {
            showing = true;
            radioButton_auto_bpm.Checked = speed == -1;
            radioButton_manual_bpm.Checked = speed == -2;
            // A speed of 0, or one below -2, checks no radio button and disables the number box.
            radioButton_manual_speed.Checked = speed > 0;
            numericUpDown_speed.Enabled = speed > 0;
            if (speed > 0)
                numericUpDown_speed.Value = Math.Min(speed, (int)numericUpDown_speed.Maximum);
            showing = false;
        }

        private void speed_Changed(object sender, EventArgs e)
        {
            // Runs before the guard, so the number box's enabled state also follows the radio
            // buttons while showing is true.
            numericUpDown_speed.Enabled = radioButton_manual_speed.Checked;
            // Switching radio buttons raises CheckedChanged on the one being unchecked as well as
            // on the one being checked. Skipping the unchecked sender makes each switch call
            // new_speed_info once. ValueChanged from the number box is never skipped unless
            // showing is set.
            if (showing || (sender is RadioButton && !((RadioButton)sender).Checked))
                return;
            if (radioButton_auto_bpm.Checked)
                form1.new_speed_info(-1);
            else if (radioButton_manual_bpm.Checked)
                form1.new_speed_info(-2);
            else
                form1.new_speed_info((int)numericUpDown_speed.Value);
        }

        private void form_speed_button_FormClosed(object sender, FormClosedEventArgs e)
        {
            form1.speed_button_screen_is_off(true);
        }

        private void InitializeComponent()
        {
            this.radioButton_auto_bpm = new System.Windows.Forms.RadioButton();
            this.radioButton_manual_bpm = new System.Windows.Forms.RadioButton();
            this.radioButton_manual_speed = new System.Windows.Forms.RadioButton();
            this.numericUpDown_speed = new System.Windows.Forms.NumericUpDown();
            this.label_percent = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_speed)).BeginInit();
            this.SuspendLayout();
            // radioButton_auto_bpm
            this.radioButton_auto_bpm.Location = new System.Drawing.Point(12, 10);
            this.radioButton_auto_bpm.Name = "radioButton_auto_bpm";
            this.radioButton_auto_bpm.Size = new System.Drawing.Size(200, 20);
            this.radioButton_auto_bpm.TabIndex = 0;
            this.radioButton_auto_bpm.CheckedChanged += new System.EventHandler(this.speed_Changed);
            // radioButton_manual_bpm
            this.radioButton_manual_bpm.Location = new System.Drawing.Point(12, 34);
            this.radioButton_manual_bpm.Name = "radioButton_manual_bpm";
            this.radioButton_manual_bpm.Size = new System.Drawing.Size(200, 20);
            this.radioButton_manual_bpm.TabIndex = 1;
            this.radioButton_manual_bpm.CheckedChanged += new System.EventHandler(this.speed_Changed);
            // radioButton_manual_speed
            this.radioButton_manual_speed.Location = new System.Drawing.Point(12, 58);
            this.radioButton_manual_speed.Name = "radioButton_manual_speed";
            this.radioButton_manual_speed.Size = new System.Drawing.Size(120, 20);
            this.radioButton_manual_speed.TabIndex = 2;
            this.radioButton_manual_speed.CheckedChanged += new System.EventHandler(this.speed_Changed);
            // numericUpDown_speed
            this.numericUpDown_speed.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            this.numericUpDown_speed.Location = new System.Drawing.Point(136, 58);
            this.numericUpDown_speed.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDown_speed.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_speed.Name = "numericUpDown_speed";
            this.numericUpDown_speed.Size = new System.Drawing.Size(56, 20);
            this.numericUpDown_speed.TabIndex = 3;
            this.numericUpDown_speed.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDown_speed.ValueChanged += new System.EventHandler(this.speed_Changed);
            // label_percent
            this.label_percent.Location = new System.Drawing.Point(196, 60);
            this.label_percent.Name = "label_percent";
            this.label_percent.Size = new System.Drawing.Size(20, 16);
            this.label_percent.Text = "%";
            // form_speed_button
            this.ClientSize = new System.Drawing.Size(224, 88);
            this.Controls.Add(this.radioButton_auto_bpm);
            this.Controls.Add(this.radioButton_manual_bpm);
            this.Controls.Add(this.radioButton_manual_speed);
            this.Controls.Add(this.numericUpDown_speed);
            this.Controls.Add(this.label_percent);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "form_speed_button";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.form_speed_button_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_speed)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.RadioButton radioButton_auto_bpm;
        private System.Windows.Forms.RadioButton radioButton_manual_bpm;
        private System.Windows.Forms.RadioButton radioButton_manual_speed;
        private System.Windows.Forms.NumericUpDown numericUpDown_speed;
        private System.Windows.Forms.Label label_percent;
    }
}
