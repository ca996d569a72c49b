/*
 * Shows a small tool window with one square button for each color in a fixed palette. Clicking a
 * button passes that button's background color to Form1.new_color_button. Closing the window calls
 * Form1.color_button_screen_is_off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Live
{
    public class form_color_button : Form
    {
        private Form1 form1;
        /// <summary>
        /// The order of this array sets the order of the buttons in the panel. The first entry is
        /// the default control color, not a hue.
        /// </summary>
        private Color[] colors = { SystemColors.Control, Color.Red, Color.Orange, Color.Yellow, Color.LimeGreen, Color.Green,
            Color.Cyan, Color.DodgerBlue, Color.Blue, Color.Purple, Color.Magenta, Color.Pink };

        public form_color_button(Form1 form1)
        {
            this.form1 = form1;
            // Must run before the loop, because InitializeComponent creates
            // flowLayoutPanel_colors, which the loop adds buttons to.
            InitializeComponent();
            Text = Messages.menu_color_button[form1.get_language()];
            foreach (Color color in colors)
            {
                Button button_color = new Button();
                button_color.BackColor = color;
                button_color.Size = new Size(32, 32);
                button_color.Click += new EventHandler(button_color_Click);
                flowLayoutPanel_colors.Controls.Add(button_color);
            }
        }

        private void button_color_Click(object sender, EventArgs e)
        {
            // The chosen color is read back from the clicked button's BackColor, so no per-button
            // lookup table is needed.
            form1.new_color_button(((Button)sender).BackColor);
        }

        private void form_color_button_FormClosed(object sender, FormClosedEventArgs e)
        {
            form1.color_button_screen_is_off();
        }

        private void InitializeComponent()
        {
            this.flowLayoutPanel_colors = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // flowLayoutPanel_colors
            this.flowLayoutPanel_colors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel_colors.Name = "flowLayoutPanel_colors";
            this.flowLayoutPanel_colors.Padding = new System.Windows.Forms.Padding(4);
            this.flowLayoutPanel_colors.TabIndex = 0;
            // form_color_button
            this.ClientSize = new System.Drawing.Size(240, 92);
            this.Controls.Add(this.flowLayoutPanel_colors);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "form_color_button";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.form_color_button_FormClosed);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_colors;
    }
}
