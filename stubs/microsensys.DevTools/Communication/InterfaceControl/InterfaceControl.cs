// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System;
using System.Collections.Generic;
using microsensys.DevTools.Communication.SerialPort;

namespace microsensys.DevTools.Communication.InterfaceControl
{
    /// <summary>
    /// The connection to the reader. No reader is attached here: the port does not open.
    /// </summary>
    public class InterfaceControl : IDisposable
    {
        public delegate void ReaderInformationEventHandler(object sender, ReaderInformationEventArgs e);
        public delegate void CommandResultEventHandler(object sender, CommandResultEventArgs e);

        public event ReaderInformationEventHandler ReaderInformationChanged;
        public event CommandResultEventHandler CommandResultChanged;
        public event Action<Command> PreCommandExecute;

        public ReaderConnectionSettings ConnectionSettings { get; private set; }
        public int DefaultMaxTimeout { get; set; }
        public bool IsOpen { get; private set; }
        public bool IsBTDevice { get; private set; }
        public bool ThreadStatusActive { get; private set; }

        public InterfaceControl(ReaderConnectionSettings settings)
        {
            ConnectionSettings = settings;
        }

        public bool OpenPort()
        {
            return IsOpen;
        }

        public bool StartCommunicationThread(bool raiseReaderState)
        {
            return false;
        }

        public void StartSendingCommands(List<Command> commands)
        {
        }

        public void CancelOperation()
        {
        }

        public void SetModifyCommandPointer(int steps)
        {
        }

        public byte[] get3000Command(byte command, byte[] data)
        {
            return new byte[0];
        }

        public byte[] getv4Command(byte address, byte command, byte[] data)
        {
            return new byte[0];
        }

        public byte[] GetReaderIdCommand()
        {
            return new byte[0];
        }

        public void Dispose()
        {
        }
    }
}
