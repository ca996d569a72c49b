// Stand-in for the Multimedia.Midi library (MIDI input through the Windows multimedia API).
// The one input device is the file or named pipe named by $LIVE_MIDI_IN: recording reads
// 3-byte channel messages (status, data1, data2) from it and hands each one as a
// ChannelMessage to the connected sink, through SynchronizingObject when one is set.
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;

namespace Multimedia
{
    public delegate void Sink<T>(T message);
}

namespace Multimedia.Midi
{
    public enum ChannelCommand { NoteOff = 0x80, NoteOn = 0x90, PolyPressure = 0xA0, Controller = 0xB0, ProgramChange = 0xC0, ChannelPressure = 0xD0, PitchWheel = 0xE0 }

    public class ChannelMessage
    {
        public ChannelCommand Command;
        public int MidiChannel;
        public int Data1;
        public int Data2;
    }

    public struct MidiInCaps
    {
        public byte[] name;
    }

    public class InputDevice
    {
        private readonly string path;
        private Sink<ChannelMessage> sink;
        private Thread thread;
        private volatile bool recording;

        public ISynchronizeInvoke SynchronizingObject { get; set; }

        private static string DevicePath
        {
            get { return Environment.GetEnvironmentVariable("LIVE_MIDI_IN"); }
        }

        public static int DeviceCount
        {
            get { return !string.IsNullOrEmpty(DevicePath) && File.Exists(DevicePath) ? 1 : 0; }
        }

        public static MidiInCaps GetDeviceCapabilities(int device)
        {
            MidiInCaps caps;
            caps.name = new byte[32];
            byte[] name = Encoding.UTF8.GetBytes(Path.GetFileName(DevicePath));
            Array.Copy(name, caps.name, Math.Min(name.Length, caps.name.Length - 1));
            return caps;
        }

        public InputDevice(int device)
        {
            if (device < 0 || device >= DeviceCount)
                throw new ArgumentOutOfRangeException("device");
            path = DevicePath;
        }

        public void Connect(Sink<ChannelMessage> sink)
        {
            this.sink = sink;
        }

        /// <summary>
        /// Empty in this stub, so no buffer for system-exclusive input is queued and such messages
        /// never arrive; Record only ever assembles 3-byte channel messages, whereas the real
        /// library hands the buffer to the Windows driver.
        /// </summary>
        public void AddSysExBuffer(int size)
        {
        }

        public void StartRecording()
        {
            recording = true;
            thread = new Thread(Record) { IsBackground = true };
            thread.Start();
        }

        public void StopRecording()
        {
            recording = false;
        }

        public void Reset()
        {
            recording = false;
        }

        /// <summary>
        /// Close here only clears the recording flag, and the reader thread closes the stream at
        /// its next loop check, unlike the real device, which releases its Windows input handle.
        /// </summary>
        public void Close()
        {
            recording = false;
        }

        private void Record()
        {
            using (FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] bytes = new byte[3];
                int count = 0;
                while (recording)
                {
                    int read = input.Read(bytes, count, 3 - count);
                    if (read == 0)
                    {
                        Thread.Sleep(20);
                        continue;
                    }
                    count += read;
                    if (count < 3)
                        continue;
                    count = 0;
                    if (recording && sink != null)
                        Deliver(new ChannelMessage { Command = (ChannelCommand)(bytes[0] & 0xF0), MidiChannel = bytes[0] & 0x0F, Data1 = bytes[1], Data2 = bytes[2] });
                }
            }
        }

        private void Deliver(ChannelMessage message)
        {
            if (SynchronizingObject != null)
                SynchronizingObject.BeginInvoke(sink, new object[] { message });
            else
                sink(message);
        }
    }
}
