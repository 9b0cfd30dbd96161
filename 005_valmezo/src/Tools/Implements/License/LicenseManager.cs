/*
 * Runs a license check-out with the license service over the InvProtocol channel, and later a
 * check-in or an undo of it. DoCheckOut opens the protocol session and sends an ask built from the
 * session id, the server's hex unique id, the operation and CpuCount. It then keeps the cookie
 * from the reply. DoCheckIn and DoUndoCheckOut each send that cookie back and then release the
 * session, and each returns at once when no session is open. Every exchange marshals a fixed-size
 * struct into unmanaged memory, sends it, reads a fixed-size reply and checks its response code.
 */
#region

using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.License.Enums;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Protocols;

#endregion

namespace Dravelin.Valmezo.Client.Tools.Implements.License
{
    internal class LicenseManager
    {
        /// <summary>
        /// Struct sizes are computed once; each is used as the allocation size, the TotalLength
        /// field and the send or receive length, so all three agree.
        /// </summary>
        public static readonly int AskCheckOutSize = Marshal.SizeOf(typeof (
                                                                               Dravelin.SharedCore.License.Containers.LicenseProtocolAskCheckOut));

        private static readonly int ResponseCheckOutSize =
            Marshal.SizeOf(
                typeof (Dravelin.SharedCore.License.Containers.LicenseProtocolResponseCheckOut));

        private static readonly int AskUndoCheckOutSize =
            Marshal.SizeOf(
                typeof (Dravelin.SharedCore.License.Containers.LicenseProtocolAskUndoCheckOut));

        private static readonly int ResponseUndoCheckOutSize =
            Marshal.SizeOf(
                typeof (Dravelin.SharedCore.License.Containers.LicenseProtocolResponseUndoCheckOut));

        private static readonly int AskCheckInSize = Marshal.SizeOf(typeof (
                                                                              Dravelin.SharedCore.License.Containers.LicenseProtocolAskCheckIn));

        private static readonly int ResponseCheckInSize =
            Marshal.SizeOf(
                typeof (Dravelin.SharedCore.License.Containers.LicenseProtocolResponseCheckIn));

        private readonly string sessionId;
        private readonly string serverUniqueId;
        /// <summary>
        /// Sent in the check-out ask; stays 0 unless set through CpuCount before DoCheckOut.
        /// </summary>
        private byte cpuCount;
        private readonly LicenseEnums.LicenseOperation licenseOperation;
        /// <summary>
        /// Cookie from the check-out reply; check-in and undo send it back in their asks.
        /// </summary>
        private int checkoutCookie;

        /// <summary>
        /// Defaults the operation to Migration.
        /// </summary>
        public LicenseManager(string sessionId, string serverUniqueId)
            :this(sessionId, serverUniqueId, LicenseEnums.LicenseOperation.Migration) 
        {
        }

        /// <summary>
        /// Filled by InitProtocolClient in DoCheckOut; IntPtr.Zero means no open session, which
        /// makes DoUndoCheckOut and DoCheckIn return at once.
        /// </summary>
        private IntPtr protocolSession = IntPtr.Zero;

        public LicenseManager(string sessionId, string serverUniqueId, LicenseEnums.LicenseOperation licenseOperation)
        {
            this.sessionId = sessionId;
            this.serverUniqueId = serverUniqueId;
            this.licenseOperation = licenseOperation;
            cpuCount = 0;
        }

        public byte CpuCount
        {
            get { return cpuCount; }
            set { cpuCount = value; }
        }

        public string ServerUniqueId
        {
            get { return serverUniqueId; }
        }

        public void DoCheckOut()
        {
            // The ask goes to "." unless the activator is set to a remote service with a non-empty
            // location.
            string address = ".";
            if (InvApplication.ProductActivator.ActivationServiceType == InvApplication.ActivationServiceLocationType.Remote &&
                !String.IsNullOrEmpty(InvApplication.ProductActivator.ActivationServiceLocation))
            {
                address = InvApplication.ProductActivator.ActivationServiceLocation;
            }
            
            // A zero result means the connection failed, so this throws before any ask is built.
            if (InvProtocol.InitProtocolClient(InvUtility.Human, address, 
                InvApplication.ProductActivator.SerialNumber, 1, out protocolSession) == 0)
                throw new InvProtocolException("Couldn't connect to license service for current serial.");

            Dravelin.SharedCore.License.Containers.LicenseProtocolAskCheckOut ask =
                new Dravelin.SharedCore.License.Containers.LicenseProtocolAskCheckOut();
            ask.AskCode = LicenseServerAskCode.CheckOut;
            ask.Source = 14;
            // ASCII bytes of the session id, resized to 65: shorter ids are padded with zero
            // bytes, which also gives the terminator, and longer ones are cut to 65 bytes; a null
            // session id throws here.
            ask.TransactionId = Encoding.ASCII.GetBytes(sessionId);
            Array.Resize(ref ask.TransactionId, 65); //fixed-size buffer, NULL terminated

            // The unique id is read as hex pairs, e.g. "0A1B" gives bytes 0x0A and 0x1B, then is
            // padded with zeros to 21 bytes; null counts as empty, and an odd length or a non-hex
            // pair makes the parse throw.
            string uniqueId = ServerUniqueId ?? String.Empty;
            ask.SystemUniqueId = new byte[uniqueId.Length/2];
            for (int i = 0; i < uniqueId.Length; i += 2)
            {
                ask.SystemUniqueId[i/2] = byte.Parse(uniqueId.Substring(i, 2), NumberStyles.HexNumber);
            }
            Array.Resize(ref ask.SystemUniqueId, 21); //fixed-size buffer, NULL terminated

            ask.TotalLength = (short)AskCheckOutSize;
            ask.OperationId = (int) licenseOperation;
            // An 8-byte counter that is zero except byte 1, which carries CpuCount.
            ask.RestrictionIncrementCounter = new byte[sizeof(long)];
            ask.RestrictionIncrementCounter[1] = CpuCount;

            IntPtr pAsk = Marshal.AllocCoTaskMem(AskCheckOutSize);
            try
            {
                // fDeleteOld is false because the block is freshly allocated and holds no earlier
                // structure to free.
                Marshal.StructureToPtr(ask, pAsk, false);

                //the size of request structure is well-known, use static value
                if (InvProtocol.SendProtocolAskEx(protocolSession, pAsk, AskCheckOutSize) == 0)
                    throw new InvProtocolException("DoCheckOut: Couldn't send ask.");
            }
            finally
            {
                // Freed in finally so a failed send does not leak the block; the reply gets its
                // own block.
                Marshal.FreeCoTaskMem(pAsk);
            }

            IntPtr pResponse = Marshal.AllocCoTaskMem(ResponseCheckOutSize); // Response size in Bytes
            try
            {
                if (InvProtocol.GetProtocolResponse(protocolSession, pResponse, ResponseCheckOutSize) == 0)
                    throw new InvProtocolException("DoCheckOut: failed to get response.");

                Dravelin.SharedCore.License.Containers.LicenseProtocolResponseCheckOut response =
                    (Dravelin.SharedCore.License.Containers.LicenseProtocolResponseCheckOut)Marshal.PtrToStructure(pResponse,
                                                                                                  typeof (
                                                                                                      Dravelin.SharedCore.License.Containers.
                                                                                                      LicenseProtocolResponseCheckOut));

                // A code other than NoError is logged and raised as ProductActivationException
                // with a translated message keyed as enum type name, underscore, code name; the
                // cookie is then not stored.
                if (response.ResponseCode != LicenseServerResponseCode.NoError)
                {
                    Log.ErrorFormat("LicenseProtocolResponseCheckOut response code is {0}", response.ResponseCode);
                    LicenseServerResponseCode responseCode = response.ResponseCode;
                    throw new ProductActivationException(Translator.GetString(responseCode.GetType().Name + "_" + responseCode), responseCode);
                }
                // Kept for the later DoCheckIn or DoUndoCheckOut.
                checkoutCookie = response.CheckOutCookie;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pResponse);
            }
        }

        public void DoUndoCheckOut()
        {
            // Nothing to undo if no session was opened or it was already released.
            if (protocolSession == IntPtr.Zero)
                return;

            // Send, receive and response-code failures here are logged, not thrown; the outer
            // finally releases the session on every path, including the early return after a
            // failed send.
            try
            {
                Dravelin.SharedCore.License.Containers.LicenseProtocolAskUndoCheckOut ask =
                    new Dravelin.SharedCore.License.Containers.LicenseProtocolAskUndoCheckOut();
                ask.AskCode = LicenseServerAskCode.UndoCheckOut;
                ask.CheckOutCookie = checkoutCookie;
                ask.TotalLength = (short)AskUndoCheckOutSize;

                IntPtr pAsk = Marshal.AllocCoTaskMem(AskUndoCheckOutSize);
                try
                {
                    Marshal.StructureToPtr(ask, pAsk, false);

                    //the size of request structure is well-known, use static value
                    if (InvProtocol.SendProtocolAskEx(protocolSession, pAsk, AskUndoCheckOutSize) == 0)
                    {
                        Log.Error("DoUndoCheckOut: Couldn't send undo ask.");
                        // Returns without reading a reply; the finally blocks still free the ask
                        // block and release the session.
                        return;
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(pAsk);
                }

                IntPtr pResponse = Marshal.AllocCoTaskMem(ResponseUndoCheckOutSize); // Response size in Bytes
                try
                {
                    if (InvProtocol.GetProtocolResponse(protocolSession, pResponse, ResponseUndoCheckOutSize) == 0)
                    {
                        Log.Error("DoUndoCheckOut: failed to get response.");
                    }
                    else
                    {
                        Dravelin.SharedCore.License.Containers.LicenseProtocolResponseUndoCheckOut response =
                            (Dravelin.SharedCore.License.Containers.LicenseProtocolResponseUndoCheckOut)
                            Marshal.PtrToStructure(pResponse,
                                                   typeof (
                                                       Dravelin.SharedCore.License.Containers.
                                                       LicenseProtocolResponseUndoCheckOut));

                        // A rejected undo is only logged, so the caller sees the same outcome as a
                        // success.
                        if (response.ResponseCode != LicenseServerResponseCode.NoError)
                        {
                            Log.Error("DoUndoCheckOut: operation is failed; response: " + response.ResponseCode);
                        }
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(pResponse);
                }
            }
            finally
            {
                ReleaseProtocol();
            }
        }

        public void DoCheckIn()
        {
            // Same guard as DoUndoCheckOut; after either method has run the session is released,
            // so a second call returns here.
            if (protocolSession == IntPtr.Zero)
                return;

            // Unlike the undo path, send, receive and response-code failures throw here, yet the
            // finally still releases the session.
            try
            {
                Dravelin.SharedCore.License.Containers.LicenseProtocolAskCheckIn ask =
                    new Dravelin.SharedCore.License.Containers.LicenseProtocolAskCheckIn();
                ask.AskCode = LicenseServerAskCode.CheckIn;
                ask.Source = 14;
                ask.CheckOutCookie = checkoutCookie;
                ask.TotalLength = (short)AskCheckInSize;

                IntPtr pAsk = Marshal.AllocCoTaskMem(AskCheckInSize);
                try
                {
                    Marshal.StructureToPtr(ask, pAsk, false);

                    //the size of request structure is well-known, use static value
                    if (InvProtocol.SendProtocolAskEx(protocolSession, pAsk, AskCheckInSize) == 0)
                        throw new InvProtocolException("DoCheckIn: Couldn't send undo ask.");
                }
                finally
                {
                    Marshal.FreeCoTaskMem(pAsk);
                }

                IntPtr pResponse = Marshal.AllocCoTaskMem(ResponseCheckInSize); // Response size in Bytes
                try
                {
                    if (InvProtocol.GetProtocolResponse(protocolSession, pResponse, ResponseCheckInSize) == 0)
                        throw new InvProtocolException("DoCheckIn: failed to get response.");

                    Dravelin.SharedCore.License.Containers.LicenseProtocolResponseCheckIn response =
                        (Dravelin.SharedCore.License.Containers.LicenseProtocolResponseCheckIn)
                        Marshal.PtrToStructure(pResponse,
                                               typeof (
                                                   Dravelin.SharedCore.License.Containers.LicenseProtocolResponseCheckIn));

                    if (response.ResponseCode != LicenseServerResponseCode.NoError)
                    {
                        LicenseServerResponseCode responseCode = response.ResponseCode;
                        // Same translated-key scheme as in DoCheckOut.
                        throw new ProductActivationException(Translator.GetString(responseCode.GetType().Name + "_" + responseCode), responseCode);
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(pResponse);
                }
            }
            finally
            {
                ReleaseProtocol();
            }
        }

        /// <summary>
        /// Zeroing the handle after release makes later calls see no session, so the handle is
        /// never released twice.
        /// </summary>
        private void ReleaseProtocol()
        {
            if (protocolSession != IntPtr.Zero)
            {
                InvProtocol.ReleaseProtocol(protocolSession);
                protocolSession = IntPtr.Zero;
            }
        }
    }
}
