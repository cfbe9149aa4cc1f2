/*
 * Defines a callback shape that takes an exception and returns nothing.
 */
using System;

namespace ScoutConfig.Transport.Transport
{
    public delegate void ErrorDelegate(Exception ex);
}
