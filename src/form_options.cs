/*
 * Options dialog. The constructor fills in the localized captions, then current_options loads the
 * current values into the controls. On OK, the dialog checks the four-digit password rules, passes
 * every setting to Form1.save_options and closes. current_options must be called before OK can be
 * pressed, because it sets password, which button_ok_Click reads.
 */
using System;
using System.Windows.Forms;

namespace Live
{
    public class form_options : Form
    {
        private Form1 form1;
        /// <summary>
        /// Index into every Messages string array. It is read once from Form1 in the constructor
        /// and reused by message().
        /// </summary>
        private int lang;
        /// <summary>
        /// The stored password as it was when the dialog was loaded. A length of exactly 4 is
        /// treated as "a password is set".
        /// </summary>
        private string password;

        public form_options(Form1 form1)
        {
            this.form1 = form1;
            InitializeComponent();
            lang = form1.get_language();
            Text = Messages.menu_options[lang];
            checkBox_maximize.Text = Messages.options_maximize[lang];
            checkBox_resizing.Text = Messages.options_resizing[lang];
            checkBox_shutdown.Text = Messages.options_shutdown[lang];
            checkBox_dmx_on.Text = Messages.options_dmx_on[lang];
            label_velocity.Text = Messages.options_midi_on_velocity[lang];
            checkBox_lock.Text = Messages.options_lock[lang];
            checkBox_password.Text = Messages.options_password[lang];
            label_enter.Text = Messages.options_enter[lang];
            label_confirm.Text = Messages.options_confirm[lang];
        }

        public void current_options(bool maximize, bool disable_resizing, bool allow_shutdown, bool lock_screen, string screen_password, bool dmx_on, int midi_on_velocity)
        {
            checkBox_maximize.Checked = maximize;
            checkBox_resizing.Checked = disable_resizing;
            checkBox_shutdown.Checked = allow_shutdown;
            checkBox_lock.Checked = lock_screen;
            checkBox_dmx_on.Checked = dmx_on;
            // Clamped to the 1–127 Minimum/Maximum of the control, because setting Value outside
            // that range throws. For example, 0 becomes 1 and 200 becomes 127.
            numericUpDown_velocity.Value = Math.Max(1, Math.Min(127, midi_on_velocity));
            password = screen_password;
            // Any length other than 4, including the empty string, leaves the box unchecked and
            // keeps the enter/confirm layout used for setting a new password.
            checkBox_password.Checked = password.Length == 4;
            if (password.Length == 4)
            {
                // locked with a password: entering it is the way to unlock
                label_enter.Text = Messages.options_unlock[lang];
                label_confirm.Visible = false;
                textBox_confirm.Visible = false;
            }
        }

        private void message(string[] text)
        {
            // Shows the entry of text that matches the current language, with the localized title.
            MessageBox.Show(text[lang], Messages.message[lang], MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // Stays empty unless a branch below fills it in, so save_options receives "" when a
            // password is removed or none is set.
            string new_password = "";
            string entered = textBox_enter.Text;

            // Existing password. Leaving the box checked keeps it without asking for it.
            // Unchecking the box requires the entered text to match it, and on a match the
            // password is dropped because new_password stays "".
            if (password.Length == 4)
            {
                if (checkBox_password.Checked)
                {
                    new_password = password;
                }
                else if (entered != password)
                {
                    message(Messages.MB_enter_password);
                    return;
                }
                else
                {
                    message(Messages.MB_password_unlocked);
                }
            }
            else if (checkBox_password.Checked)
            {
                // New password: it must be non-empty, exactly four digits and equal to the confirm
                // box. For example, "123" and "12a4" fail the size check, and "1234" with confirm
                // "1243" fails the confirm check.
                if (entered.Length == 0)
                {
                    message(Messages.MB_enter_password);
                    return;
                }
                if (entered.Length != 4 || !Array.TrueForAll(entered.ToCharArray(), char.IsDigit))
                {
                    message(Messages.MB_size_password);
                    return;
                }
                if (textBox_confirm.Text != entered)
                {
                    message(Messages.MB_confirm_password);
                    return;
                }
                new_password = entered;
                message(Messages.MB_password_locked);
            }

            // Reached only when no check above returned early. The velocity is cast from the
            // decimal Value, which is already limited to 1–127 by the control.
            form1.save_options(checkBox_maximize.Checked, checkBox_resizing.Checked, checkBox_shutdown.Checked, checkBox_lock.Checked,
                new_password, checkBox_dmx_on.Checked, (int)numericUpDown_velocity.Value);
            Close();
        }

        private void InitializeComponent()
        {
            this.checkBox_maximize = new System.Windows.Forms.CheckBox();
            this.checkBox_resizing = new System.Windows.Forms.CheckBox();
            this.checkBox_shutdown = new System.Windows.Forms.CheckBox();
            this.checkBox_dmx_on = new System.Windows.Forms.CheckBox();
            this.label_velocity = new System.Windows.Forms.Label();
            this.numericUpDown_velocity = new System.Windows.Forms.NumericUpDown();
            this.checkBox_lock = new System.Windows.Forms.CheckBox();
            this.checkBox_password = new System.Windows.Forms.CheckBox();
            this.label_enter = new System.Windows.Forms.Label();
            this.textBox_enter = new System.Windows.Forms.TextBox();
            this.label_confirm = new System.Windows.Forms.Label();
            this.textBox_confirm = new System.Windows.Forms.TextBox();
            this.button_ok = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_velocity)).BeginInit();
            this.SuspendLayout();
            // checkBox_maximize
            this.checkBox_maximize.Location = new System.Drawing.Point(12, 10);
            this.checkBox_maximize.Name = "checkBox_maximize";
            this.checkBox_maximize.Size = new System.Drawing.Size(300, 20);
            this.checkBox_maximize.TabIndex = 0;
            // checkBox_resizing
            this.checkBox_resizing.Location = new System.Drawing.Point(12, 34);
            this.checkBox_resizing.Name = "checkBox_resizing";
            this.checkBox_resizing.Size = new System.Drawing.Size(300, 20);
            this.checkBox_resizing.TabIndex = 1;
            // checkBox_shutdown
            this.checkBox_shutdown.Location = new System.Drawing.Point(12, 58);
            this.checkBox_shutdown.Name = "checkBox_shutdown";
            this.checkBox_shutdown.Size = new System.Drawing.Size(300, 20);
            this.checkBox_shutdown.TabIndex = 2;
            // checkBox_dmx_on
            this.checkBox_dmx_on.Location = new System.Drawing.Point(12, 82);
            this.checkBox_dmx_on.Name = "checkBox_dmx_on";
            this.checkBox_dmx_on.Size = new System.Drawing.Size(300, 20);
            this.checkBox_dmx_on.TabIndex = 3;
            // label_velocity
            this.label_velocity.Location = new System.Drawing.Point(12, 108);
            this.label_velocity.Name = "label_velocity";
            this.label_velocity.Size = new System.Drawing.Size(236, 20);
            // numericUpDown_velocity
            this.numericUpDown_velocity.Location = new System.Drawing.Point(252, 106);
            this.numericUpDown_velocity.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
            this.numericUpDown_velocity.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_velocity.Name = "numericUpDown_velocity";
            this.numericUpDown_velocity.Size = new System.Drawing.Size(56, 20);
            this.numericUpDown_velocity.TabIndex = 4;
            this.numericUpDown_velocity.Value = new decimal(new int[] { 32, 0, 0, 0 });
            // checkBox_lock
            this.checkBox_lock.Location = new System.Drawing.Point(12, 134);
            this.checkBox_lock.Name = "checkBox_lock";
            this.checkBox_lock.Size = new System.Drawing.Size(300, 20);
            this.checkBox_lock.TabIndex = 5;
            // checkBox_password
            this.checkBox_password.Location = new System.Drawing.Point(12, 158);
            this.checkBox_password.Name = "checkBox_password";
            this.checkBox_password.Size = new System.Drawing.Size(300, 20);
            this.checkBox_password.TabIndex = 6;
            // label_enter
            this.label_enter.Location = new System.Drawing.Point(28, 184);
            this.label_enter.Name = "label_enter";
            this.label_enter.Size = new System.Drawing.Size(220, 20);
            // textBox_enter
            this.textBox_enter.Location = new System.Drawing.Point(252, 182);
            this.textBox_enter.MaxLength = 4;
            this.textBox_enter.Name = "textBox_enter";
            this.textBox_enter.PasswordChar = '*';
            this.textBox_enter.Size = new System.Drawing.Size(56, 20);
            this.textBox_enter.TabIndex = 7;
            // label_confirm
            this.label_confirm.Location = new System.Drawing.Point(28, 208);
            this.label_confirm.Name = "label_confirm";
            this.label_confirm.Size = new System.Drawing.Size(220, 20);
            // textBox_confirm
            this.textBox_confirm.Location = new System.Drawing.Point(252, 206);
            this.textBox_confirm.MaxLength = 4;
            this.textBox_confirm.Name = "textBox_confirm";
            this.textBox_confirm.PasswordChar = '*';
            this.textBox_confirm.Size = new System.Drawing.Size(56, 20);
            this.textBox_confirm.TabIndex = 8;
            // button_ok
            this.button_ok.Location = new System.Drawing.Point(252, 236);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(56, 23);
            this.button_ok.TabIndex = 9;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // form_options
            this.AcceptButton = this.button_ok;
            this.ClientSize = new System.Drawing.Size(320, 270);
            this.Controls.Add(this.checkBox_maximize);
            this.Controls.Add(this.checkBox_resizing);
            this.Controls.Add(this.checkBox_shutdown);
            this.Controls.Add(this.checkBox_dmx_on);
            this.Controls.Add(this.label_velocity);
            this.Controls.Add(this.numericUpDown_velocity);
            this.Controls.Add(this.checkBox_lock);
            this.Controls.Add(this.checkBox_password);
            this.Controls.Add(this.label_enter);
            this.Controls.Add(this.textBox_enter);
            this.Controls.Add(this.label_confirm);
            this.Controls.Add(this.textBox_confirm);
            this.Controls.Add(this.button_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "form_options";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_velocity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox checkBox_maximize;
        private System.Windows.Forms.CheckBox checkBox_resizing;
        private System.Windows.Forms.CheckBox checkBox_shutdown;
        private System.Windows.Forms.CheckBox checkBox_dmx_on;
        private System.Windows.Forms.Label label_velocity;
        private System.Windows.Forms.NumericUpDown numericUpDown_velocity;
        private System.Windows.Forms.CheckBox checkBox_lock;
        private System.Windows.Forms.CheckBox checkBox_password;
        private System.Windows.Forms.Label label_enter;
        private System.Windows.Forms.TextBox textBox_enter;
        private System.Windows.Forms.Label label_confirm;
        private System.Windows.Forms.TextBox textBox_confirm;
        private System.Windows.Forms.Button button_ok;
    }
}
