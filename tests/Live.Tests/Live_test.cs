using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Live.Tests
{
    // A Form1 started in its own temporary working folder (a copy of data/) and window folder.
    public abstract class Live_test : IDisposable
    {
        protected static readonly string root = find_root();
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "live-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        protected readonly List<Process> processes = new List<Process>();
        protected Form1 form;
        private readonly List<System.Windows.Forms.Timer> timers = new List<System.Windows.Forms.Timer>();

        protected Live_test()
        {
            copy(Path.Combine(root, "data"), folder);
            Directory.CreateDirectory(Path.Combine(folder, "windows"));
            Environment.SetEnvironmentVariable("LIVE_WINDOWS", Path.Combine(folder, "windows"));
            Environment.CurrentDirectory = folder;
        }

        private static string find_root()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "data", "Live")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        private static void copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        // starts Live and waits for its first refresh of the board
        protected void start()
        {
            form = new Form1();
            form.Show();
            pump(1300);
        }

        protected static void pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            } while (watch.ElapsedMilliseconds < milliseconds);
        }

        protected static bool wait(Func<bool> condition, int milliseconds = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }

        // answers the next message box with the given result; returns the texts of the boxes it answered
        protected List<string> answer(DialogResult result)
        {
            List<string> texts = new List<string>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                    if (box.GetType().Name == "MessageBoxForm" && box.Visible)
                    {
                        texts.Add(text_of(box));
                        box.DialogResult = result;
                    }
            };
            timer.Start();
            timers.Add(timer);
            return texts;
        }

        private static string text_of(Form box)
        {
            FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return field != null ? (string)field.GetValue(box) : box.Text;
        }

        // reflection on Form1's own members

        protected object get(string name)
        {
            return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(form);
        }

        protected void set(string name, object value)
        {
            typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(form, value);
        }

        protected object call(string name, params object[] arguments)
        {
            return typeof(Form1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, arguments);
        }

        protected void click(string handler, object sender = null)
        {
            call(handler, sender, EventArgs.Empty);
        }

        protected T control<T>(string name) where T : class
        {
            return get(name) as T;
        }

        protected Control control(string name)
        {
            return (Control)get(name);
        }

        protected TabControl tab(int board)
        {
            return ((TabControl[])get("tabControl_board"))[board];
        }

        protected Button button(int board, int page, int index)
        {
            return ((Button[][][])get("button_scene"))[board][page][index];
        }

        protected void right_click(int page, int index)
        {
            call("button_scene_MouseDown", button(0, page, index), new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
        }

        // the open dialog of that type, and its own members
        protected static T dialog<T>() where T : Form
        {
            T found = null;
            foreach (Form open in Application.OpenForms)
                if (open is T && open.Visible)
                    found = (T)open;
            return found;
        }

        protected static object dialog_get(Form dialog, string name)
        {
            return dialog.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        }

        protected static void dialog_click(Form dialog, string handler)
        {
            dialog.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
        }

        // a field of struct_tabpage[page].struct_button[index]
        protected object button_field(int page, int index, string field)
        {
            object tabpage = ((Array)get("struct_tabpage")).GetValue(page);
            object buttons = tabpage.GetType().GetField("struct_button").GetValue(tabpage);
            object button = ((Array)buttons).GetValue(index);
            return button.GetType().GetField(field).GetValue(button);
        }

        protected object page_field(int page, string field)
        {
            object tabpage = ((Array)get("struct_tabpage")).GetValue(page);
            return tabpage.GetType().GetField(field).GetValue(tabpage);
        }

        protected string ini(string section, string key)
        {
            string section_header = "[" + section + "]", current = null;
            foreach (string line in File.ReadAllLines(Path.Combine(folder, "Live", "Live.ini")))
            {
                if (line.StartsWith("["))
                    current = line.Trim();
                else if (current == section_header && line.StartsWith(key + "="))
                    return line.Substring(key.Length + 1);
            }
            return null;
        }

        // adds lines at the top of a section of Live.ini
        protected void ini_add(string section, string lines)
        {
            string path = Path.Combine(folder, "Live", "Live.ini");
            File.WriteAllText(path, File.ReadAllText(path).Replace("[" + section + "]\n", "[" + section + "]\n" + lines));
        }

        protected Process start_stub(string name, string arguments = "")
        {
            Process process = Process.Start(new ProcessStartInfo(Path.Combine(root, "stubs", "bin", name), arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            processes.Add(process);
            return process;
        }

        public void Dispose()
        {
            foreach (System.Windows.Forms.Timer timer in timers)
                timer.Dispose();
            if (form != null && !form.IsDisposed)
            {
                form.Close();
                // Live's own timers outlive its window: the program ends with it, a test goes on
                foreach (FieldInfo field in typeof(Form1).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                    if (field.FieldType == typeof(System.Windows.Forms.Timer))
                        ((System.Windows.Forms.Timer)field.GetValue(form)).Dispose();
                form.Dispose();
            }
            foreach (Process process in processes)
            {
                try { process.Kill(); process.WaitForExit(2000); } catch { }
            }
            Environment.CurrentDirectory = Path.GetTempPath();
            try { Directory.Delete(folder, true); } catch { }
        }
    }
}
