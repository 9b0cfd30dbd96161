/*
 * Collects text arriving on an SSH channel and lets a caller block until that text matches a
 * pattern. OnData turns each chunk into ASCII text without terminal escape sequences, appends it
 * under bufferLock and wakes the waiting reader. A channel error is stored the same way and also
 * wakes it. Read waits until the pattern matches, an error arrives or a wait times out, then
 * empties the buffer.
 */
namespace Zalvitec.Ssh {
    using System;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Text;

    public class GranadosSshChannelDataReader : GranadosSshChannelEventReceiver {
        #region fields

        private StringBuilder buffer;
        private object bufferLock;
        private Exception error;

        #endregion

        #region constructors

        public GranadosSshChannelDataReader() {
            ChannelError += delegate(object sender, ChannelErrorEventArgs e) {
                lock (bufferLock) {
                    error = e.Error;
                    Monitor.Pulse(bufferLock);
                }
            };

            buffer = new StringBuilder();
            bufferLock = new object();
        }

        #endregion

        #region methods

        public virtual string Read(Regex endOfOutput, int millisecondTimeout) {
            // reset error status
            error = null;

            bool found = false;
            string allOutput = String.Empty;

            lock (bufferLock) {
                // The whole buffer is matched again after each wake-up, and every wait starts a
                // fresh timeout, so steady output that never matches can keep Read waiting past
                // millisecondTimeout.
                while (!(found = endOfOutput.IsMatch(allOutput = buffer.ToString())) && (error == null))
                    if (!Monitor.Wait(bufferLock, millisecondTimeout))
                        error = new TimeoutException("Timed out while waiting for end-of-output");

                // The buffer is replaced on timeout and error too, so unmatched text is dropped.
                buffer = new StringBuilder();
            }

            if (found)
                return allOutput;
            else
                throw error;
        }

        protected static string Buffer2String(byte[] data, int offset, int length) {
            string output = Encoding.ASCII.GetString(data, offset, length);
            output = output.Replace("\x1B(B\x1B)0", string.Empty);
            // Removes control sequences such as "\x1B[0;32m", up to and including their first
            // character that is not a digit or semicolon.
            output = Regex.Replace(output, @"\x1B\[[0-9;?]*[^0-9;]", string.Empty, RegexOptions.Compiled);
            output = output.Replace('\x0F'.ToString(), string.Empty);
            // Removes any remaining ESC together with the '=' characters that follow it.
            output = Regex.Replace(output, '\x1B'.ToString() + "=*", string.Empty, RegexOptions.Compiled);
            return output;
        }

        #endregion

        #region eventprocessing

        protected override void OnData(byte[] data, int offset, int length) {
            lock (bufferLock) {
                buffer.Append(Buffer2String(data, offset, length));
                Monitor.Pulse(bufferLock);
            }
        }

        #endregion

    }
}
