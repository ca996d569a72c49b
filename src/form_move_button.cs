/*
 * Shows four arrow buttons, each of which passes a direction string ("left", "right", "top" or
 * "bottom") to Form1.move_button. Closing the window calls Form1.move_button_screen_is_off. No
 * state is kept besides the Form1 reference.
 */
using System;
using System.Windows.Forms;

namespace Live
{
    public class form_move_button : Form
    {
        private Form1 form1;

        public form_move_button(Form1 form1)
        {
            this.form1 = form1;
            InitializeComponent();
            Text = Messages.menu_move_button[form1.get_language()];
        }

        private void move(string direction)
        {
            // Each click calls move_button twice with the same direction: first with false, then
            // with true, in that order.
            form1.move_button(direction, false);
            form1.move_button(direction, true);
        }

        private void button_left_Click(object sender, EventArgs e)
        {
            move("left");
        }

        private void button_right_Click(object sender, EventArgs e)
        {
            move("right");
        }

        private void button_top_Click(object sender, EventArgs e)
        {
            move("top");
        }

        private void button_bottom_Click(object sender, EventArgs e)
        {
            move("bottom");
        }

        private void form_move_button_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing the window by any means, such as the title bar button, runs this handler.
            form1.move_button_screen_is_off();
        }

        private void InitializeComponent()
        {
            this.button_left = new System.Windows.Forms.Button();
            this.button_right = new System.Windows.Forms.Button();
            this.button_top = new System.Windows.Forms.Button();
            this.button_bottom = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // button_left
            this.button_left.BackgroundImage = global::Live.Properties.Resources.button_arrow_left;
            this.button_left.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_left.Location = new System.Drawing.Point(12, 52);
            this.button_left.Name = "button_left";
            this.button_left.Size = new System.Drawing.Size(40, 40);
            this.button_left.TabIndex = 0;
            this.button_left.UseVisualStyleBackColor = true;
            this.button_left.Click += new System.EventHandler(this.button_left_Click);
            // button_right
            this.button_right.BackgroundImage = global::Live.Properties.Resources.button_arrow_right;
            this.button_right.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_right.Location = new System.Drawing.Point(92, 52);
            this.button_right.Name = "button_right";
            this.button_right.Size = new System.Drawing.Size(40, 40);
            this.button_right.TabIndex = 1;
            this.button_right.UseVisualStyleBackColor = true;
            this.button_right.Click += new System.EventHandler(this.button_right_Click);
            // button_top
            this.button_top.BackgroundImage = global::Live.Properties.Resources.button_arrow_top;
            this.button_top.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_top.Location = new System.Drawing.Point(52, 12);
            this.button_top.Name = "button_top";
            this.button_top.Size = new System.Drawing.Size(40, 40);
            this.button_top.TabIndex = 2;
            this.button_top.UseVisualStyleBackColor = true;
            this.button_top.Click += new System.EventHandler(this.button_top_Click);
            // button_bottom
            this.button_bottom.BackgroundImage = global::Live.Properties.Resources.button_arrow_bottom;
            this.button_bottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button_bottom.Location = new System.Drawing.Point(52, 92);
            this.button_bottom.Name = "button_bottom";
            this.button_bottom.Size = new System.Drawing.Size(40, 40);
            this.button_bottom.TabIndex = 3;
            this.button_bottom.UseVisualStyleBackColor = true;
            this.button_bottom.Click += new System.EventHandler(this.button_bottom_Click);
            // form_move_button
            this.ClientSize = new System.Drawing.Size(144, 144);
            this.Controls.Add(this.button_left);
            this.Controls.Add(this.button_right);
            this.Controls.Add(this.button_top);
            this.Controls.Add(this.button_bottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "form_move_button";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.form_move_button_FormClosed);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button button_left;
        private System.Windows.Forms.Button button_right;
        private System.Windows.Forms.Button button_top;
        private System.Windows.Forms.Button button_bottom;
    }
}
