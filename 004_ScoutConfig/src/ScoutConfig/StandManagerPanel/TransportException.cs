/*
 * Exception whose message is also stored in its own settable Message property, which hides the
 * base Exception.Message.
 */
using System;
using System.Runtime.CompilerServices;

namespace ScoutConfig.StandManagerPanel
{
  public class TransportException : Exception
  {
    public TransportException()
    {
    }

    public TransportException(string message) : base(message)
    {
      Message = message;
    }

    public string Message { get; set; }
  }
}
