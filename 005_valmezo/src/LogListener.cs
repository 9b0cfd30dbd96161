#region Using

using System.Diagnostics;
using Dravelin.SharedCore.Common;

#endregion


namespace Dravelin.Valmezo.Client
{
    /// <summary>
    /// Trace listener that forwards SSH trace output to the log.
    /// </summary>
    internal class LogListener : TraceListener
    {
        /// <summary>
        /// A null message logs just the prefix.
        /// </summary>
        public override void WriteLine(string input)
        {
            Log.Info("SSH : " + input);
        }
        /// <summary>
        /// Each Write call logs its own entry; partial fragments are never joined into lines.
        /// </summary>
        public override void Write(string input)
        {
            Log.Info("SSH : "+ input);
        }
    }
}
