/*
 * Represents a computer that can act only as a migration source, is addressed by its IP address,
 * supplies a fixed administrator login and expires unless kept alive. Each instance arms a
 * two-minute timer when constructed. When the timer elapses, the instance marks itself expired,
 * stops the timer and raises a static event that all instances share, passing itself. RefreshTimer
 * re-arms the countdown and ResetTimer stops it. CopyToComputerPE turns an existing InvComputer
 * into this type by copying its field values by reflection onto a freshly constructed instance.
 */
#region Using

using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Timers;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;


#endregion

namespace Dravelin.Valmezo.Client.Common.Objects.PE
{
    [Serializable]
    public class InvComputerPE : InvComputer
    {
        #region Constants

        /// <summary>
        /// Expiry interval in milliseconds: 120000 ms is two minutes.
        /// </summary>
        private static readonly int TIMEOUT = 120000;

        #endregion

        #region Delegates
        public delegate void TimeOutHandler(InvComputerPE computerPE);

        /// <summary>
        /// Static, so one handler list serves every instance, and each handler receives the
        /// instance that timed out; the synchronized accessors lock on the type, so concurrent
        /// subscribe and unsubscribe calls do not interleave.
        /// </summary>
        public static event TimeOutHandler TimeOutComputerPE
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { timeOutComputerPE += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { timeOutComputerPE -= value; }
        }
        #endregion

        /// <summary>
        /// Excluded from serialization, so a deserialized instance carries no timer.
        /// </summary>
        [NonSerialized]
        private System.Timers.Timer timer;

        /// <summary>
        /// Set by the elapsed handler, which runs on a thread-pool thread, and cleared by
        /// RefreshTimer; read through Expired.
        /// </summary>
        private bool expired;

        private static TimeOutHandler timeOutComputerPE;


        #region Constructors

        public InvComputerPE(NetResource netResource)
            : base(netResource)
        {
            netResource.RemoteName = string.Format(@"\\{0}", IpAddress);
            InitTimerPE();
        }

        public InvComputerPE(string nameOrIpAddress)
            : base(nameOrIpAddress)
        {
            // Same as the other constructor: UNC path from the IP address, then the countdown
            // starts.
            netResource.RemoteName = string.Format(@"\\{0}", IpAddress);
            InitTimerPE();
        }

        #endregion

        #region Properties
        public override InvLogin CachedLogin
        {
            get
            {
                // A new login object is built on every read: the user administrator qualified by
                // this computer's Name, e.g. HOST1\administrator, with a fixed password literal,
                // independent of any login stored on the object.
                return new InvLogin(Name + "\\administrator", "<PE_ADMIN_PASSWORD>");
            }
        }
        #endregion

        #region Members

        /// <summary>
        /// AutoReset stays at its default, but OnTimerPE disables the timer on the first tick, so
        /// it fires once per arming; enabling before attaching Elapsed is harmless because that
        /// first tick is two minutes away.
        /// </summary>
        private void InitTimerPE()
        {
            timer = new System.Timers.Timer();
            timer.Interval = TIMEOUT;
            timer.Enabled = true;
            timer.Elapsed += OnTimerPE;
        }

        private void OnTimerPE(object sender, ElapsedEventArgs e)
        {
            // The flag is set first, then the timer stops, then handlers are notified, so handlers
            // already see Expired as true.
            expired = true;
            timer.Enabled = false;
            if (timeOutComputerPE != null)
                timeOutComputerPE(this);

        }

        public void RefreshTimer()
        {
            // Clears the expired flag and restarts the full two-minute countdown; assigning
            // Interval on an enabled timer resets its count, so a refresh midway also gives a
            // fresh two minutes.
            expired = false;
            timer.Enabled = true;
            timer.Interval = TIMEOUT;
        }

        public void ResetTimer()
        {
            // Stops the countdown without touching the expired flag, so an instance that has
            // already expired stays expired until RefreshTimer runs.
            timer.Enabled = false;
        }

        #endregion

        #region Properties

        public bool Expired
        {
            get { return expired; }
        }

        #endregion

        #region Links to Translator

        public override string GetTargetErrorMessage()
        {
            // The translated TargetError text serves as a format string with this computer's Name
            // as its {0}.
            return string.Format(Translator.GetString(GetType(), "TargetError"), Name);
        }

        #endregion

        #region Links to CanBeSource & CanBeTarget

        /// <summary>
        /// This type can be a migration source but never a target.
        /// </summary>
        public override bool CanBeSource()
        {
            return true;
        }

        public override bool CanBeTarget()
        {
            return false;
        }

        #endregion

        #region Links to GetSpecificCommandLineParameters

        public override string GetSpecificCommandLineParameters()
        {
            return "monitor";
        }

        #endregion


        #region copy methods

        public static InvComputerPE CopyToComputerPE(InvComputer invComputer, string nameIpAddress)
        {
            Log.InfoFormat("{0}: ip{1}", nameIpAddress, invComputer.IpAddress);
            InvComputerPE computerPE = new InvComputerPE(nameIpAddress == "VistaPE" ? invComputer.IpAddress.ToString() : nameIpAddress);
            //copy all fields
            Log.InfoFormat("{0}", invComputer.ToString());
            // Copies every instance field, public or not, returned for InvComputer's type. Values
            // are assigned as they are, so reference-type fields end up shared by both computers.
            // The fields of this class itself (timer, expired) are not in the list, so the new
            // instance's countdown keeps running.
            foreach (FieldInfo fi in typeof(InvComputer).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Identity and address fields are skipped so that the name, addresses and UNC path
                // set up by the constructor above are not overwritten with the source's values.
                if (fi.Name != "netResource" &&
                    fi.Name != "name" &&
                    fi.Name != "fullName" &&
                    fi.Name != "primaryIpAddress" &&
                    fi.Name != "ipAddress" &&
                    fi.Name != "ipAddresses")
                {
                    Log.InfoFormat("{0}:{1}", fi.Name, fi.GetValue(invComputer) != null ? fi.GetValue(invComputer).ToString() : null);

                    object target_obj = fi.GetValue(invComputer);
                    Log.Info(computerPE.ToString());
                    fi.SetValue(computerPE, target_obj);
                }
            }
            return computerPE;
        }

    

        #endregion
    }

}
