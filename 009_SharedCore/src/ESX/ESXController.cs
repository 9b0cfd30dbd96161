using System;
using Dravelin.SharedCore.Common;
using RemoteControllUtils;

namespace Dravelin.SharedCore.ESX
{
    /// <summary>
    /// The ESX / vCenter controller of SharedCore: the <see cref="ESXRemoteController"/> of RemoteControllUtils,
    /// writing its log into the application's log.
    /// </summary>
    public class ESXController : ESXRemoteController
    {
        /// <summary>
        /// Controller messages go to the application log at Info level. Exceptions go at Error
        /// level with the exception attached.
        /// </summary>
        public override void WriteLog(string msg)
        {
            Log.Info(msg);
        }

        public override void WriteLog(Exception e)
        {
            Log.Error(e.Message, e);
        }
    }
}
