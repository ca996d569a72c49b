/*
 * Edits a Form1.STRUCT_TRIGGER, which holds a keyboard key, a DMX value, a MIDI device, channel
 * and note, and an optional calendar schedule with on and optional off times. The constructor
 * fills the combo lists, then current_trigger_struct loads a trigger into the controls. OK builds
 * a new struct from the controls, passes it to Form1.new_struct_trigger and closes. Closing always
 * calls trigger_button_screen_is_off with the ok flag, which is true only if OK was pressed.
 * show_midi_message lets Form1 display text under the MIDI controls while the window is open.
 */
using System;
using System.Windows.Forms;

namespace Live
{
    public class form_trigger_button : Form
    {
        private Form1 form1;
        private int lang;
        /// <summary>
        /// Device index from the loaded trigger. It is written back unchanged when the device combo
        /// is disabled because no devices are listed.
        /// </summary>
        private int midi_device;
        /// <summary>
        /// Stays false unless OK is pressed, so closing through the title bar reports false to
        /// Form1.
        /// </summary>
        private bool ok;

        public form_trigger_button(Form1 form1)
        {
            this.form1 = form1;
            InitializeComponent();
            lang = form1.get_language();
            Text = Messages.menu_trigger_button[lang];
            label_keyboard.Text = Messages.trigger_keyboard[lang];
            label_macro.Text = Messages.trigger_macro[lang];
            label_dmx.Text = Messages.trigger_dmx[lang];
            label_midi.Text = Messages.trigger_midi[lang];
            checkBox_calendar.Text = Messages.trigger_date[lang];
            checkBox_special.Text = Messages.trigger_special[lang];
            label_on.Text = Messages.trigger_on[lang];
            checkBox_off.Text = Messages.trigger_off[lang];

            // A null or empty device list gets a single placeholder entry and a disabled combo.
            // button_ok_Click then falls back to midi_device.
            if (form1.midi_device_name != null && form1.midi_device_name.Length > 0)
                comboBox_midi_device.Items.AddRange(form1.midi_device_name);
            else
            {
                comboBox_midi_device.Items.Add(Messages.no_midi_device[lang]);
                comboBox_midi_device.Enabled = false;
            }
            // Channel combo layout: index 0 is blank, index 1 is "all", and indexes 2–17 are
            // channels 1–16. Subtracting 1 on OK gives -1, 0 and 1–16 respectively.
            comboBox_midi_channel.Items.AddRange(new object[] { "", Messages.all_channels[lang] });
            for (int i = 1; i <= 16; i++)
                comboBox_midi_channel.Items.Add(i.ToString());
            comboBox_month.Items.AddRange(Messages.month[lang]);
            fill(comboBox_hour, Messages.all_hours[lang], 24);
            fill(comboBox_minute, Messages.all_minutes[lang], 60);
            fill(comboBox_second, Messages.all_seconds[lang], 60);
            fill(comboBox_hour_off, Messages.all_hours[lang], 24);
            fill(comboBox_minute_off, Messages.all_minutes[lang], 60);
            fill(comboBox_second_off, Messages.all_seconds[lang], 60);
            // Defaults the year to the current year. The value must lie inside the 2000–2100 range
            // set in InitializeComponent, or the setter throws.
            numericUpDown_year.Value = DateTime.Now.Year;
        }

        /// <summary>
        /// Adds the "all" text first, then the numbers 0 to count-1. With 24 hours this gives 25
        /// items, where index 8 means hour 7.
        /// </summary>
        private static void fill(ComboBox comboBox, string all, int count)
        {
            comboBox.Items.Add(all);
            for (int i = 0; i < count; i++)
                comboBox.Items.Add(i.ToString());
        }

        // combo index 0 is "all" (or none), index n is the value n-1

        private static int value_of(ComboBox comboBox, int all)
        {
            // Index -1 (no selection) and index 0 both return all. For example, index 5 returns 4.
            // Hours use 25 and minutes and seconds use 60 as their "all" marker.
            return comboBox.SelectedIndex <= 0 ? all : comboBox.SelectedIndex - 1;
        }

        private static void select(ComboBox comboBox, int value, int all)
        {
            // Inverse of value_of: a negative value or the all marker selects index 0, and any
            // other value n selects n+1. For example, hour 7 selects index 8.
            comboBox.SelectedIndex = (value < 0 || value == all) ? 0 : value + 1;
        }

        /// <summary>
        /// Rebuilds the day list and resets the selection to 0, so callers must reselect a day
        /// afterwards. With checkBox_special checked, the list is the first Messages.day entry
        /// followed by "1" to "31". Otherwise it is the full localized Messages.day list.
        /// </summary>
        private void fill_days()
        {
            comboBox_day.Items.Clear();
            if (checkBox_special.Checked)
            {
                comboBox_day.Items.Add(Messages.day[lang][0]);
                for (int i = 1; i <= 31; i++)
                    comboBox_day.Items.Add(i.ToString());
            }
            else
                comboBox_day.Items.AddRange(Messages.day[lang]);
            comboBox_day.SelectedIndex = 0;
        }

        public void current_trigger_struct(Form1.STRUCT_TRIGGER trigger)
        {
            textBox_keyboard.Text = trigger.keyboard;
            // Clamped to the 0–512 range of the control so that setting Value cannot throw.
            numericUpDown_dmx.Value = Math.Max(0, Math.Min(512, trigger.dmx));
            midi_device = trigger.midi_device;
            // The stored device index is used only when the combo is enabled and the index is in
            // range. Otherwise the first item is selected.
            comboBox_midi_device.SelectedIndex = (comboBox_midi_device.Enabled && midi_device >= 0 && midi_device < comboBox_midi_device.Items.Count) ? midi_device : 0;
            // Clamps the channel to -1..16, then shifts it to a combo index. For example, -1 gives
            // index 0, 0 gives index 1 ("all"), and 5 gives index 6.
            comboBox_midi_channel.SelectedIndex = Math.Max(-1, Math.Min(16, trigger.midi_channel)) + 1;
            numericUpDown_midi_note.Value = Math.Max(0, Math.Min(127, trigger.midi_note));

            Form1.STRUCT_CALENDAR calendar = trigger.struct_calendar;
            // Year encoding: -1 means no calendar, 0 means a calendar without a specific year, and
            // a positive value means that year with the special option on.
            checkBox_calendar.Checked = calendar.year >= 0;
            checkBox_special.Checked = calendar.year > 0;
            if (calendar.year > 0)
                numericUpDown_year.Value = calendar.year;
            // Called explicitly because setting checkBox_special rebuilds the days only when its
            // state actually changes. It must run before the day is selected, because it clears
            // the list.
            fill_days();
            comboBox_month.SelectedIndex = Math.Max(0, Math.Min(12, calendar.month));
            // Limited to the last index of whichever day list fill_days just built.
            comboBox_day.SelectedIndex = Math.Max(0, Math.Min(comboBox_day.Items.Count - 1, calendar.day));
            select(comboBox_hour, calendar.hour, 25);
            select(comboBox_minute, calendar.minute, 60);
            select(comboBox_second, calendar.second, 60);
            // A negative hour_off means no off time is set.
            checkBox_off.Checked = calendar.hour_off >= 0;
            select(comboBox_hour_off, calendar.hour_off, 25);
            select(comboBox_minute_off, calendar.minute_off, 60);
            select(comboBox_second_off, calendar.second_off, 60);
        }

        public void show_midi_message(string text)
        {
            label_midi_message.Text = text;
        }

        /// <summary>
        /// Records the name of the pressed key instead of typed text. A single letter is lowercased
        /// unless Shift is held, so A gives "a" and Shift+A gives "A". Other keys keep their Keys
        /// name, such as "F5" or "D1". Delete and Backspace clear the field, and SuppressKeyPress
        /// stops the key from reaching the box.
        /// </summary>
        private void textBox_keyboard_KeyDown(object sender, KeyEventArgs e)
        {
            string key = e.KeyCode.ToString();
            if (key.Length == 1 && char.IsLetter(key[0]) && !e.Shift)
                key = key.ToLower();
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
                key = "";
            textBox_keyboard.Text = key;
            e.SuppressKeyPress = true;
        }

        private void checkBox_special_CheckedChanged(object sender, EventArgs e)
        {
            // The year is editable only with the special option on. Rebuilding the day list drops
            // the previously selected day.
            numericUpDown_year.Enabled = checkBox_special.Checked;
            fill_days();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // Because the local is not created with new, C# requires each of its fields to be
            // assigned before it is passed on. Any field added to the struct must therefore also
            // be set here.
            Form1.STRUCT_TRIGGER trigger;
            trigger.keyboard = textBox_keyboard.Text;
            trigger.dmx = (int)numericUpDown_dmx.Value;
            // Inverse of the +1 shift in current_trigger_struct. For example, index 6 gives
            // channel 5.
            trigger.midi_channel = comboBox_midi_channel.SelectedIndex - 1;
            trigger.midi_note = (int)numericUpDown_midi_note.Value;
            trigger.midi_device = comboBox_midi_device.Enabled ? comboBox_midi_device.SelectedIndex : midi_device;
            // An unchecked calendar gives -1. A checked calendar gives the year spinner's value
            // when special is on, and 0 when it is off.
            trigger.struct_calendar.year = !checkBox_calendar.Checked ? -1 : checkBox_special.Checked ? (int)numericUpDown_year.Value : 0;
            trigger.struct_calendar.month = comboBox_month.SelectedIndex;
            trigger.struct_calendar.day = comboBox_day.SelectedIndex;
            trigger.struct_calendar.hour = value_of(comboBox_hour, 25);
            trigger.struct_calendar.minute = value_of(comboBox_minute, 60);
            trigger.struct_calendar.second = value_of(comboBox_second, 60);
            // All three off fields become -1 together when the off box is unchecked, whatever the
            // combos show.
            trigger.struct_calendar.hour_off = checkBox_off.Checked ? value_of(comboBox_hour_off, 25) : -1;
            trigger.struct_calendar.minute_off = checkBox_off.Checked ? value_of(comboBox_minute_off, 60) : -1;
            trigger.struct_calendar.second_off = checkBox_off.Checked ? value_of(comboBox_second_off, 60) : -1;
            form1.new_struct_trigger(trigger);
            // Set before Close so that the FormClosed handler, which runs during Close, reports
            // true.
            ok = true;
            Close();
        }

        private void form_trigger_button_FormClosed(object sender, FormClosedEventArgs e)
        {
            form1.trigger_button_screen_is_off(ok);
        }

        private void InitializeComponent()
        {
            this.label_keyboard = new System.Windows.Forms.Label();
            this.textBox_keyboard = new System.Windows.Forms.TextBox();
            this.label_macro = new System.Windows.Forms.Label();
            this.label_dmx = new System.Windows.Forms.Label();
            this.numericUpDown_dmx = new System.Windows.Forms.NumericUpDown();
            this.label_midi = new System.Windows.Forms.Label();
            this.comboBox_midi_device = new System.Windows.Forms.ComboBox();
            this.comboBox_midi_channel = new System.Windows.Forms.ComboBox();
            this.numericUpDown_midi_note = new System.Windows.Forms.NumericUpDown();
            this.label_midi_message = new System.Windows.Forms.Label();
            this.checkBox_calendar = new System.Windows.Forms.CheckBox();
            this.checkBox_special = new System.Windows.Forms.CheckBox();
            this.numericUpDown_year = new System.Windows.Forms.NumericUpDown();
            this.comboBox_month = new System.Windows.Forms.ComboBox();
            this.comboBox_day = new System.Windows.Forms.ComboBox();
            this.label_on = new System.Windows.Forms.Label();
            this.comboBox_hour = new System.Windows.Forms.ComboBox();
            this.comboBox_minute = new System.Windows.Forms.ComboBox();
            this.comboBox_second = new System.Windows.Forms.ComboBox();
            this.checkBox_off = new System.Windows.Forms.CheckBox();
            this.comboBox_hour_off = new System.Windows.Forms.ComboBox();
            this.comboBox_minute_off = new System.Windows.Forms.ComboBox();
            this.comboBox_second_off = new System.Windows.Forms.ComboBox();
            this.button_ok = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_dmx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_midi_note)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_year)).BeginInit();
            this.SuspendLayout();
            // label_keyboard
            this.label_keyboard.Location = new System.Drawing.Point(12, 14);
            this.label_keyboard.Size = new System.Drawing.Size(90, 16);
            // textBox_keyboard
            this.textBox_keyboard.Location = new System.Drawing.Point(106, 12);
            this.textBox_keyboard.Name = "textBox_keyboard";
            this.textBox_keyboard.ReadOnly = true;
            this.textBox_keyboard.Size = new System.Drawing.Size(80, 20);
            this.textBox_keyboard.TabIndex = 0;
            this.textBox_keyboard.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_keyboard_KeyDown);
            // label_macro
            this.label_macro.Location = new System.Drawing.Point(192, 14);
            this.label_macro.Size = new System.Drawing.Size(260, 16);
            // label_dmx
            this.label_dmx.Location = new System.Drawing.Point(12, 42);
            this.label_dmx.Size = new System.Drawing.Size(90, 16);
            // numericUpDown_dmx
            this.numericUpDown_dmx.Location = new System.Drawing.Point(106, 40);
            this.numericUpDown_dmx.Maximum = new decimal(new int[] { 512, 0, 0, 0 });
            this.numericUpDown_dmx.Name = "numericUpDown_dmx";
            this.numericUpDown_dmx.Size = new System.Drawing.Size(80, 20);
            this.numericUpDown_dmx.TabIndex = 1;
            // label_midi
            this.label_midi.Location = new System.Drawing.Point(12, 70);
            this.label_midi.Size = new System.Drawing.Size(90, 16);
            // comboBox_midi_device
            this.comboBox_midi_device.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_midi_device.Location = new System.Drawing.Point(106, 68);
            this.comboBox_midi_device.Name = "comboBox_midi_device";
            this.comboBox_midi_device.Size = new System.Drawing.Size(170, 21);
            this.comboBox_midi_device.TabIndex = 2;
            // comboBox_midi_channel
            this.comboBox_midi_channel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_midi_channel.Location = new System.Drawing.Point(282, 68);
            this.comboBox_midi_channel.Name = "comboBox_midi_channel";
            this.comboBox_midi_channel.Size = new System.Drawing.Size(100, 21);
            this.comboBox_midi_channel.TabIndex = 3;
            // numericUpDown_midi_note
            this.numericUpDown_midi_note.Location = new System.Drawing.Point(388, 68);
            this.numericUpDown_midi_note.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
            this.numericUpDown_midi_note.Name = "numericUpDown_midi_note";
            this.numericUpDown_midi_note.Size = new System.Drawing.Size(60, 20);
            this.numericUpDown_midi_note.TabIndex = 4;
            // label_midi_message
            this.label_midi_message.Location = new System.Drawing.Point(106, 94);
            this.label_midi_message.Name = "label_midi_message";
            this.label_midi_message.Size = new System.Drawing.Size(340, 16);
            // checkBox_calendar
            this.checkBox_calendar.Location = new System.Drawing.Point(12, 120);
            this.checkBox_calendar.Name = "checkBox_calendar";
            this.checkBox_calendar.Size = new System.Drawing.Size(170, 20);
            this.checkBox_calendar.TabIndex = 5;
            // checkBox_special
            this.checkBox_special.Location = new System.Drawing.Point(188, 120);
            this.checkBox_special.Name = "checkBox_special";
            this.checkBox_special.Size = new System.Drawing.Size(170, 20);
            this.checkBox_special.TabIndex = 6;
            this.checkBox_special.CheckedChanged += new System.EventHandler(this.checkBox_special_CheckedChanged);
            // numericUpDown_year
            this.numericUpDown_year.Enabled = false;
            this.numericUpDown_year.Location = new System.Drawing.Point(12, 148);
            this.numericUpDown_year.Maximum = new decimal(new int[] { 2100, 0, 0, 0 });
            this.numericUpDown_year.Minimum = new decimal(new int[] { 2000, 0, 0, 0 });
            this.numericUpDown_year.Name = "numericUpDown_year";
            this.numericUpDown_year.Size = new System.Drawing.Size(80, 20);
            this.numericUpDown_year.TabIndex = 7;
            this.numericUpDown_year.Value = new decimal(new int[] { 2000, 0, 0, 0 });
            // comboBox_month
            this.comboBox_month.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_month.Location = new System.Drawing.Point(98, 148);
            this.comboBox_month.Name = "comboBox_month";
            this.comboBox_month.Size = new System.Drawing.Size(110, 21);
            this.comboBox_month.TabIndex = 8;
            // comboBox_day
            this.comboBox_day.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_day.Location = new System.Drawing.Point(214, 148);
            this.comboBox_day.Name = "comboBox_day";
            this.comboBox_day.Size = new System.Drawing.Size(110, 21);
            this.comboBox_day.TabIndex = 9;
            // label_on
            this.label_on.Location = new System.Drawing.Point(12, 180);
            this.label_on.Size = new System.Drawing.Size(80, 16);
            // comboBox_hour
            this.comboBox_hour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_hour.Location = new System.Drawing.Point(98, 176);
            this.comboBox_hour.Name = "comboBox_hour";
            this.comboBox_hour.Size = new System.Drawing.Size(110, 21);
            this.comboBox_hour.TabIndex = 10;
            // comboBox_minute
            this.comboBox_minute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_minute.Location = new System.Drawing.Point(214, 176);
            this.comboBox_minute.Name = "comboBox_minute";
            this.comboBox_minute.Size = new System.Drawing.Size(110, 21);
            this.comboBox_minute.TabIndex = 11;
            // comboBox_second
            this.comboBox_second.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_second.Location = new System.Drawing.Point(330, 176);
            this.comboBox_second.Name = "comboBox_second";
            this.comboBox_second.Size = new System.Drawing.Size(110, 21);
            this.comboBox_second.TabIndex = 12;
            // checkBox_off
            this.checkBox_off.Location = new System.Drawing.Point(12, 204);
            this.checkBox_off.Name = "checkBox_off";
            this.checkBox_off.Size = new System.Drawing.Size(80, 20);
            this.checkBox_off.TabIndex = 13;
            // comboBox_hour_off
            this.comboBox_hour_off.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_hour_off.Location = new System.Drawing.Point(98, 204);
            this.comboBox_hour_off.Name = "comboBox_hour_off";
            this.comboBox_hour_off.Size = new System.Drawing.Size(110, 21);
            this.comboBox_hour_off.TabIndex = 14;
            // comboBox_minute_off
            this.comboBox_minute_off.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_minute_off.Location = new System.Drawing.Point(214, 204);
            this.comboBox_minute_off.Name = "comboBox_minute_off";
            this.comboBox_minute_off.Size = new System.Drawing.Size(110, 21);
            this.comboBox_minute_off.TabIndex = 15;
            // comboBox_second_off
            this.comboBox_second_off.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_second_off.Location = new System.Drawing.Point(330, 204);
            this.comboBox_second_off.Name = "comboBox_second_off";
            this.comboBox_second_off.Size = new System.Drawing.Size(110, 21);
            this.comboBox_second_off.TabIndex = 16;
            // button_ok
            this.button_ok.Location = new System.Drawing.Point(388, 236);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(60, 23);
            this.button_ok.TabIndex = 17;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // form_trigger_button
            this.ClientSize = new System.Drawing.Size(460, 270);
            this.Controls.Add(this.label_keyboard);
            this.Controls.Add(this.textBox_keyboard);
            this.Controls.Add(this.label_macro);
            this.Controls.Add(this.label_dmx);
            this.Controls.Add(this.numericUpDown_dmx);
            this.Controls.Add(this.label_midi);
            this.Controls.Add(this.comboBox_midi_device);
            this.Controls.Add(this.comboBox_midi_channel);
            this.Controls.Add(this.numericUpDown_midi_note);
            this.Controls.Add(this.label_midi_message);
            this.Controls.Add(this.checkBox_calendar);
            this.Controls.Add(this.checkBox_special);
            this.Controls.Add(this.numericUpDown_year);
            this.Controls.Add(this.comboBox_month);
            this.Controls.Add(this.comboBox_day);
            this.Controls.Add(this.label_on);
            this.Controls.Add(this.comboBox_hour);
            this.Controls.Add(this.comboBox_minute);
            this.Controls.Add(this.comboBox_second);
            this.Controls.Add(this.checkBox_off);
            this.Controls.Add(this.comboBox_hour_off);
            this.Controls.Add(this.comboBox_minute_off);
            this.Controls.Add(this.comboBox_second_off);
            this.Controls.Add(this.button_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "form_trigger_button";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.form_trigger_button_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_dmx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_midi_note)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_year)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label_keyboard;
        private System.Windows.Forms.TextBox textBox_keyboard;
        private System.Windows.Forms.Label label_macro;
        private System.Windows.Forms.Label label_dmx;
        private System.Windows.Forms.NumericUpDown numericUpDown_dmx;
        private System.Windows.Forms.Label label_midi;
        private System.Windows.Forms.ComboBox comboBox_midi_device;
        private System.Windows.Forms.ComboBox comboBox_midi_channel;
        private System.Windows.Forms.NumericUpDown numericUpDown_midi_note;
        private System.Windows.Forms.Label label_midi_message;
        private System.Windows.Forms.CheckBox checkBox_calendar;
        private System.Windows.Forms.CheckBox checkBox_special;
        private System.Windows.Forms.NumericUpDown numericUpDown_year;
        private System.Windows.Forms.ComboBox comboBox_month;
        private System.Windows.Forms.ComboBox comboBox_day;
        private System.Windows.Forms.Label label_on;
        private System.Windows.Forms.ComboBox comboBox_hour;
        private System.Windows.Forms.ComboBox comboBox_minute;
        private System.Windows.Forms.ComboBox comboBox_second;
        private System.Windows.Forms.CheckBox checkBox_off;
        private System.Windows.Forms.ComboBox comboBox_hour_off;
        private System.Windows.Forms.ComboBox comboBox_minute_off;
        private System.Windows.Forms.ComboBox comboBox_second_off;
        private System.Windows.Forms.Button button_ok;
    }
}
