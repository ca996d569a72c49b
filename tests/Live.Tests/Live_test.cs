/*
 * Base for the Live tests. Each test gets a fresh copy of data/ in a temporary folder, made the
 * current directory, with LIVE_WINDOWS pointing at a windows folder inside it, and a Form1 built
 * by start(). Tests edit Live.ini and scene files in the copy before start(), then drive the form
 * through reflection on its private fields, handlers and the struct arrays behind its buttons.
 * Output from helper processes is read from the lines a Stub collects. Dispose undoes it all: it
 * disposes answer timers, closes the form with its timers, kills every recorded process and
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Live.Tests
{
    // A Form1 started in its own temporary working folder (a copy of data/) and window folder.
    public abstract class Live_test : IDisposable
    {
        /// <summary>
        /// root is the nearest ancestor of the test binaries' folder that holds data/Live; data/
        /// and stubs/bin are found under it.
        /// </summary>
        protected static readonly string root = find_root();
        /// <summary>
        /// Eight hex characters of a new Guid give each test instance its own folder under the
        /// system temp path.
        /// </summary>
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "live-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        /// <summary>
        /// Every process added here is killed by Dispose, whether start_stub added it or a test
        /// collected it itself.
        /// </summary>
        protected readonly List<Process> processes = new List<Process>();
        protected Form1 form;
        private readonly List<System.Windows.Forms.Timer> timers = new List<System.Windows.Forms.Timer>();

        /// <summary>
        /// The environment variable and the current directory are process-wide, which is why the
        /// assembly disables parallel tests. Form1 reads its files relative to the current
        /// directory, so it sees only this copy.
        /// </summary>
        protected Live_test()
        {
            copy(Path.Combine(root, "data"), folder);
            Directory.CreateDirectory(Path.Combine(folder, "windows"));
            Environment.SetEnvironmentVariable("LIVE_WINDOWS", Path.Combine(folder, "windows"));
            Environment.CurrentDirectory = folder;
        }

        private static string find_root()
        {
            // BaseDirectory ends with a separator, and GetDirectoryName of "a/b/" would return
            // "a/b"; trimming first makes each step go up one folder.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "data", "Live")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        /// <summary>
        /// File.Copy without overwrite, so this relies on the target folder being new.
        /// </summary>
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
            // The form is shown without a running message loop; the pumping inside wait lets its
            // first board refresh happen, and 100 ms more lets queued events settle.
            form = new Form1();
            form.Show();
            Assert.True(wait(() => !(bool)get("first_refresh_board")));
            pump(100);
        }

        protected static void pump(int milliseconds)
        {
            // The do-while pumps at least once, even for 0 ms; DoEvents runs pending window
            // messages and WinForms timers on this thread.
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
            // The condition is checked once more after the loop, so a last-moment success counts;
            // it may run many times, which wait_for relies on to capture its match.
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
            // A WinForms timer ticks on this thread even while a modal message box runs its own
            // loop, so it can answer boxes that would otherwise block the test.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // OpenForms is copied first, since answering a box can remove it from that
                // collection during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                    if (box.GetType().Name == "MessageBoxForm" && box.Visible)
                    {
                        texts.Add(text_of(box));
                        // Setting DialogResult on a modal form ends its dialog, so the pending
                        // MessageBox.Show returns this result.
                        box.DialogResult = result;
                    }
            };
            timer.Start();
            // The timer is kept so that Dispose stops it; until then it answers every later box
            // too, and the returned list keeps growing.
            timers.Add(timer);
            return texts;
        }

        private static string text_of(Form box)
        {
            // The private msgbox_text field is read when the box type has one; otherwise the
            // window caption is returned.
            FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return field != null ? (string)field.GetValue(box) : box.Text;
        }

        // reflection on Form1's own members

        protected object get(string name)
        {
            // A name that is not a field of Form1 makes GetField return null, and the call throws
            // NullReferenceException.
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
            // Handlers are invoked as (sender, EventArgs.Empty); sender defaults to null for
            // handlers that ignore it.
            call(handler, sender, EventArgs.Empty);
        }

        protected T control<T>(string name) where T : class
        {
            // as T gives null rather than throwing when the field holds another type.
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
            // The array is indexed [board][page][index]; press, on and right_click always use
            // board 0.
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
            // The last visible form of type T in OpenForms wins; the result is null when none is
            // open.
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
            // struct_tabpage and struct_button hold value types: GetValue returns a boxed copy,
            // fine for reading but not for writing.
            object tabpage = ((Array)get("struct_tabpage")).GetValue(page);
            object buttons = tabpage.GetType().GetField("struct_button").GetValue(tabpage);
            object button = ((Array)buttons).GetValue(index);
            return button.GetType().GetField(field).GetValue(button);
        }

        protected void set_button_field(int page, int index, string field, object value)
        {
            // The boxed copy is changed and then stored back with SetValue; without that last step
            // the array element would keep its old value.
            Array buttons = (Array)page_field(page, "struct_button");
            object button = buttons.GetValue(index);
            button.GetType().GetField(field).SetValue(button, value);
            buttons.SetValue(button, index);
        }

        protected object page_field(int page, string field)
        {
            object tabpage = ((Array)get("struct_tabpage")).GetValue(page);
            return tabpage.GetType().GetField(field).GetValue(tabpage);
        }

        protected string ini(string section, string key)
        {
            // Headers are compared trimmed, while a key must start the line, and key + "=" keeps
            // dmx from matching dmx_on. The first match in the section wins, and null means the
            // key or the section is absent.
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

        protected void ini_replace(string text, string by)
        {
            string path = Path.Combine(folder, "Live", "Live.ini");
            // Every occurrence is replaced, with "\n" line endings assumed; text that is not found
            // leaves the file unchanged without error. After ini_add it drops the old key that now
            // follows the new line: "name=START\nname=clip.avi" becomes "name=START".
            File.WriteAllText(path, File.ReadAllText(path).Replace(text, by));
        }

        // adds lines at the top of a section of Live.ini
        protected void ini_add(string section, string lines)
        {
            // If the section header is not in the file, nothing is added.
            ini_replace("[" + section + "]\n", "[" + section + "]\n" + lines);
        }

        // a stand-in program of stubs/ and the lines it prints
        protected class Stub
        {
            public Process process;
            /// <summary>
            /// The list is filled from the process's output thread, so every access takes the lock
            /// on it.
            /// </summary>
            public readonly List<string> lines = new List<string>();

            public string[] printed()
            {
                lock (lines) return lines.ToArray();
            }

            // waits for a printed line that matches, pumping Live's messages meanwhile
            public string wait_for(Func<string, bool> match, int milliseconds = 5000)
            {
                string found = null;
                // LastOrDefault returns the latest matching line, so a line printed before the
                // call also satisfies the wait; found is set by the condition itself.
                wait(() => (found = printed().LastOrDefault(match)) != null, milliseconds);
                return found;
            }

            public string wait_for(string line, int milliseconds = 5000)
            {
                return wait_for(printed_line => printed_line == line, milliseconds);
            }
        }

        protected Stub start_stub(string name, string arguments = "")
        {
            Stub stub = new Stub();
            // Output redirection requires UseShellExecute false; the program runs from stubs/bin
            // under root with the given arguments.
            stub.process = new Process { StartInfo = new ProcessStartInfo(Path.Combine(root, "stubs", "bin", name), arguments) { UseShellExecute = false, RedirectStandardOutput = true } };
            // A null Data marks the end of the stream and is not stored.
            stub.process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (stub.lines) stub.lines.Add(e.Data); };
            stub.process.Start();
            // Asynchronous reading can begin only after Start; from then on OutputDataReceived
            // fires once per line.
            stub.process.BeginOutputReadLine();
            // The process is recorded at once so that Dispose kills it even if a later step
            // throws.
            processes.Add(stub.process);
            Thread.Sleep(200);
            return stub;
        }

        // a DMX frame printed by control_board: channel -> level
        protected static Dictionary<int, int> frame(string line)
        {
            // "frame 1=255 2=200" gives {1: 255, 2: 200}: Skip(1) drops the word frame and each
            // pair splits on '='. A non-number throws FormatException, and a repeated channel
            // makes ToDictionary throw.
            return line.Split(' ').Skip(1).Select(pair => pair.Split('=')).ToDictionary(pair => int.Parse(pair[0]), pair => int.Parse(pair[1]));
        }

        // writes light/NAME.sce; each step: levels and fades by channel (unset levels are 1: left to the other scenes), length in 100 ms ticks
        protected void write_scene(string name, params (Dictionary<int, int> levels, Dictionary<int, int> fades, int length)[] steps)
        {
            // Layout: int 0, the int step count and 24 zero bytes, then for each step 1024 level
            // bytes, 1024 fade bytes, the int length and 24 zero bytes, little-endian as
            // BinaryWriter writes.
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(folder, "light", name + ".sce"))))
            {
                writer.Write(0);
                writer.Write(steps.Length);
                writer.Write(new byte[24]);
                foreach (var step in steps)
                {
                    // Levels default to 1 and fades to 0. Channels are 1-based, so channel 5 goes
                    // to byte 4, and channel 0 or one above 1024 throws IndexOutOfRangeException.
                    // Values are cast to byte, so 256 would wrap to 0.
                    byte[] levels = Enumerable.Repeat((byte)1, 1024).ToArray(), fades = new byte[1024];
                    foreach (var level in step.levels) levels[level.Key - 1] = (byte)level.Value;
                    foreach (var fade in step.fades) fades[fade.Key - 1] = (byte)fade.Value;
                    writer.Write(levels);
                    writer.Write(fades);
                    writer.Write(step.length);
                    writer.Write(new byte[24]);
                }
            }
        }

        protected static Dictionary<int, int> levels(params int[] channel_level)
        {
            Dictionary<int, int> result = new Dictionary<int, int>();
            // Arguments come in channel, level pairs: levels(10, 200, 12, 200) gives {10: 200, 12:
            // 200}. A repeated channel keeps its last level, and an odd count throws on the
            // missing level.
            for (int i = 0; i < channel_level.Length; i += 2)
                result[channel_level[i]] = channel_level[i + 1];
            return result;
        }

        // stops the multimedia timer's DMX refresh so that a test ticks timer_dmx_Tick itself
        protected void hold_dmx_timer()
        {
            set("ExitTimerDmxCallBack", true);
            Thread.Sleep(150);
            set("ExitTimerDmxCallBack", true);
        }

        // what another program sends Live's window: WM_COPYDATA with dwData and the bytes
        protected void send_copydata(int dwData, byte[] data)
        {
            // One extra zero byte after the data lets lpData be read as a zero-terminated string,
            // while cbData counts only the data; empty data still gets a one-byte buffer.
            IntPtr bytes = Marshal.AllocHGlobal(data.Length + 1);
            Marshal.Copy(data, 0, bytes, data.Length);
            Marshal.WriteByte(bytes, data.Length, 0);
            IntPtr copydata = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Form1.COPYDATASTRUCT)));
            Marshal.StructureToPtr(new Form1.COPYDATASTRUCT { dwData = dwData, cbData = data.Length, lpData = bytes }, copydata, false);
            try
            {
                // WndProc is invoked directly on this thread, so the message is handled before the
                // finally frees both buffers.
                call("WndProc", Message.Create(form.Handle, Form1.WM_COPYDATA, IntPtr.Zero, copydata));
            }
            finally
            {
                Marshal.FreeHGlobal(copydata);
                Marshal.FreeHGlobal(bytes);
            }
        }

        protected void send_copydata(int dwData, string text)
        {
            // ASCII encoding turns any non-ASCII character into '?'.
            send_copydata(dwData, System.Text.Encoding.ASCII.GetBytes(text));
        }

        protected void press(int page, int index)
        {
            // The board-0 Button is passed as sender, the way a real click reaches the handler.
            call("button_scene_Click", button(0, page, index), EventArgs.Empty);
        }

        protected bool on(int page, int index)
        {
            return (bool)button_field(page, index, "on");
        }

        protected byte[] tick(int times)
        {
            // Each call runs one DMX refresh synchronously. The returned array is Form1's own dmx
            // field, not a copy, so it changes with later ticks.
            for (int i = 0; i < times; i++)
                call("timer_dmx_Tick", null, null);
            return (byte[])get("dmx");
        }

        protected void close()
        {
            // Close is skipped on a form already disposed, as after Exit, but its timers and
            // Dispose are still handled.
            if (!form.IsDisposed)
                form.Close();
            // Live's own timers outlive its window: the program ends with it, a test goes on
            foreach (FieldInfo field in typeof(Form1).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                if (field.FieldType == typeof(System.Windows.Forms.Timer))
                    ((System.Windows.Forms.Timer)field.GetValue(form)).Dispose();
            form.Dispose();
        }

        public void Dispose()
        {
            // Order: answer timers, the form, helper processes, then the folder.
            foreach (System.Windows.Forms.Timer timer in timers)
                timer.Dispose();
            if (form != null)
                close();
            foreach (Process process in processes)
            {
                // Kill throws for processes that have already ended; those errors are ignored.
                try { process.Kill(); process.WaitForExit(2000); } catch { }
            }
            // The current directory is moved out of folder before deleting it, since a directory
            // in use may not be deletable; any failure just leaves the folder behind.
            Environment.CurrentDirectory = Path.GetTempPath();
            try { Directory.Delete(folder, true); } catch { }
        }
    }
}
