/*
 * Lets the user type a new page name. current_page_name prefills the box, and OK passes the
 * trimmed text to Form1.new_page_name and closes the window. setValue stores an int that getval
 * later hands to Form1.get_int.
 */
using System;
using System.Windows.Forms;

namespace Live
{
    public class form_rename_page : Form
    {
        private Form1 form1;
        private int value;

        public form_rename_page(Form1 form1)
        {
            this.form1 = form1;
            InitializeComponent();
            Text = Messages.menu_rename_page[form1.get_language()];
        }

        public void current_page_name(string name)
        {
            textBox_name.Text = name;
            // Selecting all the text means typing replaces the old name instead of appending to
            // it.
            textBox_name.SelectAll();
        }

        public void setValue(int value)
        {
            this.value = value;
        }

        public void getval()
        {
            form1.get_int(value);
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // Empty or whitespace-only input is ignored and the window stays open.
            if (textBox_name.Text.Trim().Length == 0)
            {
                return;
            }
            form1.new_page_name(textBox_name.Text.Trim());
            Close();
        }

        private void InitializeComponent()
        {
            this.textBox_name = new System.Windows.Forms.TextBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // textBox_name
            this.textBox_name.Location = new System.Drawing.Point(12, 12);
            this.textBox_name.MaxLength = 50;
            this.textBox_name.Name = "textBox_name";
            this.textBox_name.Size = new System.Drawing.Size(160, 20);
            this.textBox_name.TabIndex = 0;
            // button_ok
            this.button_ok.Location = new System.Drawing.Point(180, 10);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(50, 23);
            this.button_ok.TabIndex = 1;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // form_rename_page
            this.AcceptButton = this.button_ok;
            this.ClientSize = new System.Drawing.Size(242, 44);
            this.Controls.Add(this.textBox_name);
            this.Controls.Add(this.button_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "form_rename_page";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textBox_name;
        private System.Windows.Forms.Button button_ok;
    }
}
