/*
 * Carries a single string, set once in the constructor and exposed read-only through Data.
 */
using System;

namespace Zalvitec.Ssh
{
    class DataReceivedEventArgs: EventArgs
    {
        private string data;

        public DataReceivedEventArgs(string data)
        {
            this.data = data;
        }

        public String Data
        {
            get
            {
                return data;
            }
        }
    }
}
