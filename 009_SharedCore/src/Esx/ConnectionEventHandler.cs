/*
 * Declares the handler signature for connection events that carry ConnectionEventArgs.
 */
using System;

namespace Dravelin.SharedCore.Esx
{
    public delegate void ConnectionEventHandler(Object sender, ConnectionEventArgs e);    
}
