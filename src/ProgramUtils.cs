/*
 * Holds small shared helpers: a blocking wait on a task, a UI-thread dispatch for WinForms
 * controls, a background speech queue, a MAVLink log downloader, a wrapper over a 32-bit sensor
 * bitmask and JSON file serialization. SpeechEngine shares one message list between callers and
 * its worker thread, guarded by a lock on that list, and accepts messages only between RunThread
 * and StopThread. LogDownloadController splits a download between two parts. DownloadToFile blocks
 * its caller until the log is complete or aborted, while the packet handler writes each chunk and
 * requests the next. The two share the offset, the byte count and the finish flag.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Speech.Synthesis;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MavLinkProtocol;

namespace torsaFen
{
    public static class Extensions
    {
        /// <summary>
        /// Blocks the caller until the task finishes and returns its result. The await runs inside
        /// Task.Run on a pool thread, and GetAwaiter().GetResult rethrows the task's own exception
        /// rather than an AggregateException.
        /// </summary>
        public static T AwaitSync<T>(this Task<T> infunc)
        {
            var task =Task.Run(async () =>
            {
                return await infunc.ConfigureAwait(true);
            });
            return task.GetAwaiter()
                        .GetResult();
        }

        /// <summary>
        /// Runs the action on the control's UI thread: queued with BeginInvoke from another thread, at once on
        /// the UI thread itself.
        /// </summary>
        public static void BeginInvokeIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }
    }


    /// <summary>
    /// A single worker thread speaks queued messages in arrival order. RunThread must be called
    /// first, because PushNewMessage drops messages while the thread is not running. StopThread
    /// only clears the flag, so the worker ends after its current speech and sleep. Queued messages
    /// stay until CleanQueue.
    /// </summary>
    public class SpeechEngine
    {
        /// <summary>
        /// Thread For Speech Engine
        /// </summary>
        private Thread SpeechThread;

        /// <summary>
        /// Variable For Controlling Thread Execution
        /// </summary>
        private bool SpeechThreadRun;

        /// <summary>
        /// Messages Queue For Speech Engine
        /// </summary>
        private List<string> SpeechMessages;

        /// <summary>
        /// Windows Synth Speech Library
        /// </summary>
        private SpeechSynthesizer SpeechSynth;

        /// <summary>
        /// Constructor for Speech Engine
        /// </summary>
        public SpeechEngine()
        {
            //Initialize Class Varibales
            SpeechThreadRun = false;
            SpeechMessages = new List<string>();

            //Initialize The Synthesizer
            SpeechSynth = new SpeechSynthesizer();
        }

        /// <summary>
        /// Run Speech Engine Thread
        /// </summary>
        public void RunThread()
        {
            //Check If Thread Running
            if (SpeechThreadRun == true) return;

            //Create Speech Thread
            SpeechThread = new Thread(mainloop);
            // A background thread, so a running worker does not keep the process alive on exit.
            SpeechThread.IsBackground = true;
            SpeechThread.Priority = ThreadPriority.BelowNormal;
            SpeechThread.Name = "SpeechEngine Thread";

            //Request Run Thread
            SpeechThreadRun = true;
            // The flag is set before Start, so the loop condition is already true when the worker
            // first checks it.
            SpeechThread.Start();
        }

        /// <summary>
        /// Stop Speech Engine Thread
        /// </summary>
        public void StopThread()
        {
            SpeechThreadRun = false;
        }


        /// <summary>
        /// Clean Message Queue
        /// </summary>
        public void CleanQueue()
        {
            // Locks the same list that the worker and PushNewMessage lock, so clearing cannot
            // interleave with a take or an add.
            lock (SpeechMessages) SpeechMessages.Clear();
        }

        /// <summary>
        /// Add New Message To Message Queue
        /// </summary>
        /// <param name="message">Speech Message</param>
        public void PushNewMessage(string message)
        {
            if (SpeechThreadRun == true)
            {
                // Empty messages are ignored; a null message throws on Length.
                if (message.Length <= 0) return;
                lock (SpeechMessages) SpeechMessages.Add(message);
            }
        }

        //Speech Engine MainLoop
        private void mainloop()
        {
            while(SpeechThreadRun != false)
            {
                //Check If New Messages Inserted
                string message = null;
                lock (SpeechMessages)
                {
                    if (SpeechMessages.Count > 0)
                    {
                        // The first message is taken off the queue, so each one is spoken once.
                        message = SpeechMessages[0];
                        SpeechMessages.RemoveAt(0);
                    }
                }
                if (message != null)
                {
                    // Speak blocks until the phrase is finished and runs outside the lock, so
                    // pushes are not held up. Only one message is taken per pass, and each pass
                    // ends with a one-second sleep.
                    SpeechSynth.Speak(message);
                }

                //Thread Interval
                Thread.Sleep(1000);
            }
        }


    }

    /// <summary>
    /// One instance serves one download: the constructor is the only place the handler is attached,
    /// and it is detached when the download finishes or is aborted.
    /// </summary>
    public class LogDownloadController
    {
        private MAVLinkInterface mavInterface = null;

        public LogDownloadController(MAVLinkInterface mavInterface)
        {
            this.mavInterface = mavInterface;
            this.mavInterface.MAV.OnPacketReceived += MAV_OnPacketReceived;
        }

        /// <summary>
        /// offset is the next byte expected from the vehicle. isFinished and totalBytesDownloaded
        /// are volatile because the packet handler writes them while the DownloadToFile loop reads
        /// them.
        /// </summary>
        FileStream logFile;
        UInt16 logID;
        uint offset = 0;
        volatile bool isFinished = false;
        volatile uint totalBytesDownloaded = 0;

        /// <summary>
        /// Creates or truncates the target file, asks for 90 bytes at offset 0, then loops until
        /// the handler or an abort sets isFinished. logsize is used only in the status text, so the
        /// default 0 shows a total of 0 kb.
        /// </summary>
        public void DownloadToFile(Utilities.IProgressReporterDialog progress_sender, ushort logID, string fullPath, uint logsize = 0)
        {
            logFile = new FileStream(fullPath, FileMode.Create, FileAccess.Write);

            this.logID = logID;
            offset = 0;
            isFinished = false;

            RequestLogData(this.logID, offset, 90);

            // Aborting closes the file and detaches the handler, then ends the loop.
            progress_sender.Aborted += (s, e) => {
                logFile.Close();
                mavInterface.MAV.OnPacketReceived -= MAV_OnPacketReceived;
                isFinished = true;
            };
            uint lastBytesDownloaded = 0;
            uint deltaBytesDownloaded = 0;
            DateTime windowStart = System.DateTime.Now;

            // Each second the loop measures the bytes received in that window. Five windows in a
            // row with no new bytes trigger a fresh request from the current offset and reset the
            // count to 5, and any window with data resets it too.
            int noDataCounter = 5;
            while (!isFinished)
            {                
                if (System.DateTime.Now > windowStart.AddSeconds(1))
                {
                    deltaBytesDownloaded = totalBytesDownloaded - lastBytesDownloaded;
                    lastBytesDownloaded = totalBytesDownloaded;
                    windowStart = System.DateTime.Now;
                    if (deltaBytesDownloaded == 0)
                        noDataCounter--;
                    else
                        noDataCounter = 5;

                    if (noDataCounter <= 0)
                    {
                        RequestLogData(this.logID, offset, 90);
                        noDataCounter = 5;
                    }
                }
                // The rate is the bytes in a roughly one-second window times 0.008, i.e. kilobits
                // per second: 11250 bytes in a window shows 90 kbps. The status is updated on
                // every pass of the loop, not once a second.
                progress_sender.UpdateStatus(string.Format("Downloading: {0} kb / {1} kb ({2} kbps)", Math.Round(totalBytesDownloaded / (float)1024,2), Math.Round(logsize / (float)1024), Math.Round(deltaBytesDownloaded * 0.008,2)));
                
            }
        }

        /// <summary>
        /// Builds a LOG_REQUEST_DATA for count bytes of log id starting at offset, addressed to the
        /// current vehicle's system and component ids, and hands it to generatePacket.
        /// </summary>
        private void RequestLogData(ushort id, uint offset, uint count)
        {
            MAVLink.mavlink_log_request_data_t ld = new MAVLink.mavlink_log_request_data_t();

            ld.target_component = mavInterface.MAV.compid;
            ld.target_system = mavInterface.MAV.sysid;
            ld.id = id;
            ld.ofs = offset;
            ld.count = count;

            mavInterface.generatePacket((byte)MAVLink.MAVLINK_MSG_ID.LOG_REQUEST_DATA, ld, mavInterface.MAV.sysid, mavInterface.MAV.compid);

        }

        /// <summary>
        /// Only LOG_DATA packets are acted on; all others are ignored here.
        /// </summary>
        private void MAV_OnPacketReceived(object sender, MAVLink.MAVLinkMessage message)
        {
            var messageid = message.msgid;
            switch (messageid)
            {
                case (byte)MAVLink.MAVLINK_MSG_ID.LOG_DATA:
                    handleLogData(message);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A packet is written only when it is for the current log and starts exactly at the
        /// expected offset, and any other packet, such as a repeat of a chunk already written, is
        /// ignored. In both cases the next chunk is then requested from offset: after a 90-byte
        /// chunk at 180, the next request is for 270.
        /// </summary>
        private void handleLogData(MAVLink.MAVLinkMessage message)
        {
            MAVLink.mavlink_log_data_t logdata = message.ToStructure<MAVLink.mavlink_log_data_t>();
            if (logdata.id == logID && logdata.ofs == offset )
            {
                // The seek is needed only when the file position and the vehicle's offset
                // disagree; normally they advance together.
                if (logFile.Position != logdata.ofs)
                    logFile.Seek(logdata.ofs, SeekOrigin.Begin);
                logFile.Write(logdata.data, 0, logdata.count);                
                offset = logdata.ofs + logdata.count;
                // Set from the end offset rather than summed, so it always equals the bytes
                // written up to offset.
                totalBytesDownloaded = logdata.ofs + logdata.count;

                // A chunk shorter than the 90 bytes asked for, an empty one included, marks the
                // end of the log; the file is closed and no further request is sent.
                if (logdata.count < 90 || logdata.count == 0)
                {
                    logFile.Close();
                    mavInterface.MAV.OnPacketReceived -= MAV_OnPacketReceived;
                    isFinished = true;
                    return;
                }
            }
            RequestLogData(logID, offset, 90);
        }
    }

    /// <summary>
    /// Класс перечисления активных сенсоров
    /// </summary>
    class MAVLinkSensors
    {
        /// <summary>
        /// Holds the 32 sensor bits, with bit index n matching mask value 1 &lt;&lt; n. Each
        /// property below names its mask, and ConvertValuetoBitmaskOffset turns that mask into the
        /// index: compass uses mask 4, which is bit 2.
        /// </summary>
        private System.Collections.BitArray bitArray = new System.Collections.BitArray(32);
        /// <summary>
        /// False only for an instance made with the parameterless constructor and never given a
        /// Value; both the uint constructor and the Value setter set it.
        /// </summary>
        public bool seen = false;

        public MAVLinkSensors() { }
        /// <summary>
        /// BitArray places bit 0 of the integer at index 0, so the indexes line up with the mask
        /// bit positions.
        /// </summary>
        public MAVLinkSensors(uint p)
        {
            seen = true;
            bitArray = new System.Collections.BitArray(new int[] { (int)p });
        }

        public bool gyro
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1)] = value; }
        }
        public bool accelerometer
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(2)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(2)] = value; }
        }
        public bool compass
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(4)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(4)] = value; }
        }
        public bool barometer
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(8)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(8)] = value; }
        }
        public bool differential_pressure
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(16)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(16)] = value; }
        }
        public bool gps
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(32)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(32)] = value; }
        }
        public bool optical_flow
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(64)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(64)] = value; }
        }
        public bool VISION_POSITION
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 7)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 7)] = value; }
        }
        public bool LASER_POSITION
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 8)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 8)] = value; }
        }
        public bool GROUND_TRUTH
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 9)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 9)] = value; }
        }

        public bool rate_control
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 10)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 10)] = value; }
        }
        public bool attitude_stabilization
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 11)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 11)] = value; }
        }
        public bool yaw_position
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 12)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 12)] = value; }
        }
        public bool altitude_control
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 13)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 13)] = value; }
        }
        public bool xy_position_control
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 14)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 14)] = value; }
        }
        public bool motor_control
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 15)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 15)] = value; }
        }
        public bool rc_receiver
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 16)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 16)] = value; }
        }
        public bool gyro2
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 17)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 17)] = value; }
        }
        public bool accel2
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 18)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 18)] = value; }
        }
        public bool mag2
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 19)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 19)] = value; }
        }

        public bool geofence
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 20)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 20)] = value; }
        }
        public bool ahrs
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 21)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 21)] = value; }
        }
        public bool terrain
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 22)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 22)] = value; }
        }
        public bool revthrottle
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 23)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 23)] = value; }
        }
        public bool logging
        {
            get { return bitArray[ConvertValuetoBitmaskOffset(1 << 24)]; }
            set { bitArray[ConvertValuetoBitmaskOffset(1 << 24)] = value; }
        }
        /// <summary>
        /// Finds n where 1 &lt;&lt; n equals the input by trying all 32 positions. An input that is
        /// not a single bit, such as 3 or 0, returns 0 and so reads gyro's bit.
        /// </summary>
        private int ConvertValuetoBitmaskOffset(int input)
        {

            int bit = 0;
            //go up to 32bits
            for (int a = 0; a < 32; a++)
            {
                bit = 1 << a;

                if (input == bit)
                    return a;
            }

            return 0;
        }

        /// <summary>
        /// Copies the bits back into one int and returns it as uint, so Value returns what the
        /// constructor or setter stored; setting it replaces every bit at once.
        /// </summary>
        public uint Value
        {
            get
            {
                int[] array = new int[1];
                bitArray.CopyTo(array, 0);
                return (uint)array[0];
            }
            set
            {
                seen = true;
                bitArray = new System.Collections.BitArray(new int[] { (int)value });
            }
        }

        /// <summary>
        /// Gives binary digits without leading zeros, e.g. "101" when gyro and compass are set.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.Value, 2);
        }
    }

    /// <summary>
    /// Reads and writes one object as JSON in a file, with enums written and read as their names
    /// through StringEnumConverter on both sides; writing uses indented formatting and replaces an
    /// existing file.
    /// </summary>
    class SerializerHelper
    {
        public static void Serialize<T>(T obj, string file)
        {          
            using (StreamWriter sw = File.CreateText(file))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Converters.Add(new StringEnumConverter());
                serializer.Formatting = Newtonsoft.Json.Formatting.Indented;
                serializer.Serialize(sw, obj);
            }
        }

        /// <summary>
        /// The as cast returns null instead of throwing when the file holds JSON null or a value
        /// that does not come back as T.
        /// </summary>
        public static T Deserialize<T>(string file) where T : class
        {
            using (StreamReader sr = File.OpenText(file))
            {                
                JsonSerializer serializer = new JsonSerializer();
                serializer.Converters.Add(new StringEnumConverter());
                var result = serializer.Deserialize(sr, typeof(T));
                return result as T;
            }
        }
    }
}
