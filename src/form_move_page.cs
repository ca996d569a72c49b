/*
 * Shows two arrow buttons that pass "left" or "right" to Form1.move_page. Unlike the other tool
 * windows here, no FormClosed handler is wired, so Form1 is not called when this window closes.
 */
using System;
using System.Windows.Forms;

namespace Live
{
    public class form_move_page : Form
    {
        private Form1 form1;

        public form_move_page(Form1 form1)
        {
            this.form1 = form1;
            InitializeComponent();
            Text = Messages.menu_move_page[form1.get_language()];
        }

        private void button_left_Click(object sender, EventArgs e)
        {
            form1.move_page("left");
        }

        private void button_right_Click(object sender, EventArgs e)
        {
            form1.move_page("right");
        }

        private void InitializeComponent()
        {
            this.button_left = new System.Windows.Forms.Button();
            this.button_right = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // button_left
            this.button_left.BackgroundImage = global::Live.Properties.Resources.page_arrow_left;
            this.button_left.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_left.Location = new System.Drawing.Point(12, 12);
            this.button_left.Name = "button_left";
            this.button_left.Size = new System.Drawing.Size(60, 40);
            this.button_left.TabIndex = 0;
            this.button_left.UseVisualStyleBackColor = true;
            this.button_left.Click += new System.EventHandler(this.button_left_Click);
            // button_right
            this.button_right.BackgroundImage = global::Live.Properties.Resources.page_arrow_right;
            this.button_right.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_right.Location = new System.Drawing.Point(84, 12);
            this.button_right.Name = "button_right";
            this.button_right.Size = new System.Drawing.Size(60, 40);
            this.button_right.TabIndex = 1;
            this.button_right.UseVisualStyleBackColor = true;
            this.button_right.Click += new System.EventHandler(this.button_right_Click);
            // form_move_page
            this.ClientSize = new System.Drawing.Size(156, 64);
            this.Controls.Add(this.button_left);
            this.Controls.Add(this.button_right);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "form_move_page";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button button_left;
        private System.Windows.Forms.Button button_right;
    }
}
