// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System;
using System.Collections.Generic;

namespace microsensys.DevTools.Communication
{
    public class ReaderInformationEventArgs : EventArgs
    {
        public ReaderState readerState { get; private set; }
        public int readerIDAsInteger { get; private set; }

        public ReaderInformationEventArgs(ReaderState readerState, int readerIDAsInteger)
        {
            this.readerState = readerState;
            this.readerIDAsInteger = readerIDAsInteger;
        }
    }

    /// <summary>
    /// The outcome of one command: 0 where the reader answered, 36 for a failure that is sent
    /// again, 255 for a failure that ends the list, 254 when a list has ended.
    /// </summary>
    public class CommandResultEventArgs : EventArgs
    {
        public int Result { get; private set; }
        public string OperationName { get; private set; }
        /// <summary>
        /// The data of the reader's answer, null where there is none.
        /// </summary>
        public List<byte> Data { get; private set; }
        public bool CompareOK { get; private set; }

        public CommandResultEventArgs(int result, string operationName, List<byte> data, bool compareOK)
        {
            Result = result;
            OperationName = operationName;
            Data = data;
            CompareOK = compareOK;
        }
    }
}
