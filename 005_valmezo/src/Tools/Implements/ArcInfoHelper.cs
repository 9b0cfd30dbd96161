/*
 * Calls ArcInfoTool for a computer so that any exception is logged and swallowed instead of
 * reaching the caller. GetArcInfo returns the tool's text, or null on failure.
 * GetInstalledSoftware fetches raw text and hands it to ArcInfoParser, which writes the results
 * into the given computer object.
 */
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.ArcInfo;
using System;

namespace Dravelin.Valmezo.Client.Tools.Implements
{
    internal static class ArcInfoHelper
    {
        public static string GetArcInfo(InvComputer computer)
        {
            try
            {
                var tool = new ArcInfoTool();
                return tool.GetArcInfo(computer);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // On failure the caller gets null rather than an exception, so a null result may
                // mean an error was logged.
                return null;
            }
        }
        public static void GetInstalledSoftware(InvComputer computer)
        {
            try
            {
                var tool = new ArcInfoTool();
                string txt = tool.GetInstalledSoftware(computer);
                ArcInfoParser.ParseInstalledSoftware(computer, txt);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }
}
