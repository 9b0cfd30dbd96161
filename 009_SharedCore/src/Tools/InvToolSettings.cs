/*
 * Read-only settings for running one tool, identified by an enum value. The constructor looks up
 * the tool's protocol support, executable, additional files and local folder once through
 * InvAttributeParser and caches them in fields. Session id and host are optional and stay null
 * with the single-argument constructor. Every property only returns a cached field or, for ToolId,
 * a conversion of the enum.
 */
using System;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Common;


namespace Dravelin.SharedCore.Tools
{
    /// <summary>
    /// Settings for runnig tools with
    /// </summary>
    public class InvToolSettings : IToolSettings
    {
        #region Fields
        private Enum toolType;
        private InvComputer host;
        private string sessionId;
        private bool supportsProtocol;
        private string executableFile;
        private string[] additionalFiles;
        private string localExecutableFolder;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Construct an <see cref="InvToolSettings"/> instance
        /// </summary>
        /// <param name="toolType">Tool to construct settings for</param>
        public InvToolSettings(Enum toolType) : this(toolType, null, null)
        {
        }

        public InvToolSettings(Enum toolType, string sessionId, InvComputer host)
        {
            this.toolType = toolType;
            this.sessionId = sessionId;
            this.host = host;

            // The lookups depend only on toolType, so two instances for the same tool get the same
            // values whatever session or host they were given.
            supportsProtocol = InvAttributeParser.SupportsProtocol(toolType);
            executableFile = InvAttributeParser.ToolExecutableFile(toolType);
            additionalFiles = InvAttributeParser.ToolAdditionalFiles(toolType);
            localExecutableFolder = InvAttributeParser.LocalExecutableFolder(toolType);
        }
        #endregion // Constructor

        #region Public Members
        public int ToolId
        {
            // Converts the enum to its underlying numeric value; for example, a member declared as
            // 3 yields 3. The conversion throws OverflowException if the value does not fit in
            // Int32.
            get { return Convert.ToInt32(toolType); }
        }

        public string ExecutableFile
        {
            get { return executableFile; }
        }

        public string[] AdditionalFiles
        {
            // Returns the cached array itself, so any change a caller makes to it is seen by every
            // later reader of this instance.
            get { return additionalFiles; }
        }

        public string SessionId
        {
            get { return sessionId; }
        }

        public InvComputer Host
        {
            get { return host; }
        }

        public bool SupportsProtocol
        {
            get { return supportsProtocol; }
        }

        public string LocalExecutableFolder
        {
            get { return localExecutableFolder; }
        }
        #endregion // Public Members
    }
}
