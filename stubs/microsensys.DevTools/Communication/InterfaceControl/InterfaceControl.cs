// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using microsensys.DevTools.Communication.Protocols;
using microsensys.DevTools.Communication.Protocols.iIDv4;
using microsensys.DevTools.Communication.SerialPort;

namespace microsensys.DevTools.Communication.InterfaceControl
{
    /// <summary>
    /// Runs command lists, one after the other, on its own thread against the reader and reports
    /// each command's result. No reader is attached here: OpenPort connects to StandInReader.
    /// </summary>
    public class InterfaceControl : IDisposable
    {
        public delegate void ReaderInformationEventHandler(object sender, ReaderInformationEventArgs e);
        public delegate void CommandResultEventHandler(object sender, CommandResultEventArgs e);

        public event ReaderInformationEventHandler ReaderInformationChanged;
        public event CommandResultEventHandler CommandResultChanged;
        /// <summary>
        /// Raised before each command is sent; the handler may rewrite the command's bytes.
        /// </summary>
        public event Action<Command> PreCommandExecute;

        private readonly object sync = new object();
        private readonly Queue<List<Command>> lists = new Queue<List<Command>>();
        private StandInReader reader;
        private bool running, disposed;
        private volatile bool cancel;
        private volatile int commandPointerStep;

        public ReaderConnectionSettings ConnectionSettings { get; private set; }
        public int DefaultMaxTimeout { get; set; }

        public bool IsOpen
        {
            get { return reader != null; }
        }

        /// <summary>
        /// The stand-in reader is not attached through Bluetooth.
        /// </summary>
        public bool IsBTDevice
        {
            get { return false; }
        }

        /// <summary>
        /// True while a list runs or waits to run.
        /// </summary>
        public bool ThreadStatusActive
        {
            get { lock (sync) return running || lists.Count > 0; }
        }

        public InterfaceControl(ReaderConnectionSettings settings)
        {
            ConnectionSettings = settings;
            DefaultMaxTimeout = 500;
        }

        public bool OpenPort()
        {
            reader = new StandInReader();
            return IsOpen;
        }

        /// <summary>
        /// Starts the thread that runs the lists; it first reports the reader's state when
        /// raiseReaderState is set.
        /// </summary>
        public bool StartCommunicationThread(bool raiseReaderState)
        {
            new Thread(() => Run(raiseReaderState)) { IsBackground = true }.Start();
            return true;
        }

        /// <summary>
        /// Queues a list; it runs when the lists before it have ended.
        /// </summary>
        public void StartSendingCommands(List<Command> commands)
        {
            lock (sync)
            {
                lists.Enqueue(commands);
                Monitor.Pulse(sync);
            }
        }

        /// <summary>
        /// Ends the running list after the current command.
        /// </summary>
        public void CancelOperation()
        {
            cancel = true;
        }

        /// <summary>
        /// The next command is the one steps places after the current one.
        /// </summary>
        public void SetModifyCommandPointer(int steps)
        {
            commandPointerStep = steps;
        }

        /// <summary>
        /// 01, command, data length, data, CRC16 over all bytes before it.
        /// </summary>
        public byte[] get3000Command(byte command, byte[] data)
        {
            return Frame(new byte[] { 0x01, command }, data);
        }

        /// <summary>
        /// 02, address, command, data length, data, CRC16 over all bytes before it.
        /// </summary>
        public byte[] getv4Command(byte address, byte command, byte[] data)
        {
            return Frame(new byte[] { 0x02, address, command }, data);
        }

        public byte[] GetReaderIdCommand()
        {
            return getv4Command(0x10, Reader_CMDs.GetReaderID, null);
        }

        public void Dispose()
        {
            lock (sync)
            {
                disposed = cancel = true;
                Monitor.Pulse(sync);
            }
        }

        private static byte[] Frame(byte[] header, byte[] data)
        {
            List<byte> frame = new List<byte>(header);
            frame.Add((byte)(data == null ? 0 : data.Length));
            if (data != null)
                frame.AddRange(data);
            frame.AddRange(Checksum.GetCRC16(frame));
            return frame.ToArray();
        }

        private void Run(bool raiseReaderState)
        {
            if (raiseReaderState && ReaderInformationChanged != null)
                ReaderInformationChanged(this, new ReaderInformationEventArgs(ReaderState.OK, StandInReader.ReaderID));
            while (true)
            {
                List<Command> commands;
                lock (sync)
                {
                    while (lists.Count == 0 && !disposed)
                        Monitor.Wait(sync);
                    if (disposed)
                        return;
                    commands = lists.Dequeue();
                    running = true;
                    cancel = false;
                }
                RunList(commands);
                RaiseResult(254, "", null, false);
                lock (sync)
                    running = false;
            }
        }

        private void RunList(List<Command> commands)
        {
            int index = 0;
            while (index < commands.Count && !cancel)
            {
                Command command = commands[index];
                commandPointerStep = 1;
                if (PreCommandExecute != null)
                    PreCommandExecute(command);
                if (command.Bytes == null)
                {
                    if (command.WaitTime != null)
                        Thread.Sleep(command.WaitTime.Milliseconds);
                    RaiseResult(0, command.Name, null, false);
                }
                else
                {
                    byte[] answer = reader.Send(command.Bytes.ToArray());
                    CommandInfo.ErrorHandling errorHandling = command.ErrorHandling;
                    if (answer != null && ProtocolCheck.GetResultInAnswer(answer) == 0)
                    {
                        List<byte> data = ProtocolCheck.GetDataInAnswer(answer, true).ToList();
                        bool compareOK = command.CompareBytes != null && data.SequenceEqual(command.CompareBytes);
                        RaiseResult(0, command.Name, data.Count > 0 ? data : null, compareOK);
                    }
                    else if (errorHandling == null || errorHandling.AbortOnError)
                    {
                        RaiseResult(255, command.Name, null, false);
                        return;
                    }
                    else if (errorHandling.RepeatOnError)
                    {
                        RaiseResult(36, command.Name, null, false);
                        continue;
                    }
                    else if (errorHandling.ReportError)
                        RaiseResult(answer == null ? 255 : ProtocolCheck.GetResultInAnswer(answer), command.Name, null, false);
                }
                index += commandPointerStep;
            }
        }

        private void RaiseResult(int result, string name, List<byte> data, bool compareOK)
        {
            if (CommandResultChanged != null)
                CommandResultChanged(this, new CommandResultEventArgs(result, name, data, compareOK));
        }
    }
}
