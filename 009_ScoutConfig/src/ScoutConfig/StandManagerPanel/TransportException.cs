/*
 * An exception keeping its text in its own settable Message property, which hides
 * Exception.Message.
 */
using System;



namespace ScoutConfig.StandManagerPanel
{
    public class TransportException : Exception
    {
        public TransportException()
        {
        }

        public TransportException(string message)
        {
            this.Message = message;
        }

        public string Message { get; set; } 
    }
}
