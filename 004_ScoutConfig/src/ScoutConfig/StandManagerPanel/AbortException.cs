/*
 * An Exception subclass that carries no message, data or inner exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace ScoutConfig.StandManagerPanel
{
  public class AbortException : Exception
  {
    public AbortException()
    {
    }
  }
}
