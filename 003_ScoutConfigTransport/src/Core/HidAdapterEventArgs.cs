namespace ScoutConfig.Transport.Core
{
    using System;

    /// <summary>
    /// Event arguments for HidAdapter class.
    /// </summary>
    public class HidAdapterEventArgs : EventArgs
    {
        /// <summary>
        /// Buffer holds exactly Length bytes, and a new array is created for each event.
        /// </summary>
        public byte[] Buffer;
        public int Length;
    }
}
