namespace Dravelin.SharedCore.Tools.Implementation.RemoteLaunch
{
    #region

    using System;

    #endregion

    /// <summary>
    /// The remote launch tool exit code helper.
    /// </summary>
    public static class RemoteLaunchToolExitCodeHelper
    {
        #region Public Methods

        /// <summary>
        /// The code to enum.
        /// </summary>
        /// <param name="code">
        /// The code.
        /// </param>
        /// <returns>
        /// The <see cref="RemoteLaunchToolExitCode"/>.
        /// </returns>
        public static RemoteLaunchToolExitCode CodeToEnum(int code)
        {
            // Codes that match no named member map to InvalidExitCode, so callers never receive an
            // unnamed enum value cast straight from an arbitrary integer.
            return Enum.IsDefined(typeof(RemoteLaunchToolExitCode), code)
                       ? (RemoteLaunchToolExitCode)code
                       : RemoteLaunchToolExitCode.InvalidExitCode;
        }

        #endregion
    }
}
