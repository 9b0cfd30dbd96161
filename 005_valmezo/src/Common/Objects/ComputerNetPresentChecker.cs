/*
 * Polls a computer's ADMIN$ share on a background worker, sleeping delay milliseconds between
 * checks, and exposes the last result through Accessible. Polling starts in the constructor and
 * ends when Stop requests cancellation or on the first failed check, which leaves Accessible false
 * from then on.
 */
using System.ComponentModel;
using System.Threading;

using Dravelin.SharedCore.Net;

namespace Dravelin.Valmezo.Client.Common.Objects
{
    class ComputerNetPresentChecker
    {
        BackgroundWorker backgroundWorker;
        InvComputer computer;
        bool accessible = true;
        int delay;

        public ComputerNetPresentChecker(InvComputer computer, int delay)
        {
            this.computer = computer;
            this.delay = delay;

            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(RunWorker);

            backgroundWorker.RunWorkerAsync();
        }

        public void Stop()
        {
            backgroundWorker.CancelAsync();
        }

        private void RunWorker(object sender, DoWorkEventArgs e)
        {
            while (!backgroundWorker.CancellationPending)
            {
                accessible = CheckAdminShare();
                if (!accessible) return;

                // Cancellation is only seen after this sleep, so Stop can take up to one delay
                // plus the running check to have effect.
                Thread.Sleep(delay);
            }
        }

        private bool CheckAdminShare()
        {
            try
            {
                // Any exception from the share check counts as inaccessible.
                LocalShareUserAccount.CheckShare(computer, "ADMIN$");
            }
            catch
            {
                return false;
            }

            return true;
        }

        public bool Accessible
        {
            get
            {
                return accessible;
            }
        }

    }
}
