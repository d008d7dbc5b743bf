// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System.Collections.Generic;

namespace microsensys.DevTools.Communication
{
    /// <summary>
    /// One step of a command list: bytes for the reader, a wait, or only a name that is reported
    /// back when its turn comes.
    /// </summary>
    public class Command
    {
        public string Name { get; private set; }
        /// <summary>
        /// The frame sent; null for a step without one. A PreCommandExecute handler may rewrite it.
        /// </summary>
        public List<byte> Bytes { get; private set; }
        public byte[] CompareBytes { get; private set; }
        public CommandInfo.ErrorHandling ErrorHandling { get; private set; }
        public CommandInfo.FixedWaitTime WaitTime { get; private set; }

        public Command(string name)
        {
            Name = name;
        }

        public Command(string name, byte[] bytes) : this(name)
        {
            Bytes = new List<byte>(bytes);
        }

        public Command(string name, byte[] bytes, byte[] compareBytes, CommandInfo.ErrorHandling errorHandling) : this(name, bytes)
        {
            CompareBytes = compareBytes;
            ErrorHandling = errorHandling;
        }

        public Command(string name, CommandInfo.FixedWaitTime waitTime) : this(name)
        {
            WaitTime = waitTime;
        }
    }

    public static class CommandInfo
    {
        public class FixedWaitTime
        {
            public int Milliseconds { get; private set; }

            public FixedWaitTime(int milliseconds)
            {
                Milliseconds = milliseconds;
            }
        }

        /// <summary>
        /// What a failed command does. A command without it ends its list with result 255.
        /// </summary>
        public class ErrorHandling
        {
            /// <summary>
            /// End the list with result 255, as a command without ErrorHandling does.
            /// </summary>
            public bool AbortOnError { get; private set; }
            /// <summary>
            /// Report result 36 and send the command again.
            /// </summary>
            public bool RepeatOnError { get; private set; }
            /// <summary>
            /// Report the reader's status, then go on; when false the list goes on silently.
            /// </summary>
            public bool ReportError { get; private set; }

            public ErrorHandling(bool abortOnError, bool repeatOnError, bool reportError)
            {
                AbortOnError = abortOnError;
                RepeatOnError = repeatOnError;
                ReportError = reportError;
            }
        }
    }

    public enum ReaderState
    {
        OK,
        NO_READER,
        PORT_CLOSE,
        PORT_ERROR
    }
}
