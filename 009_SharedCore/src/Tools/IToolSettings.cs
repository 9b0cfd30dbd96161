/*
 * Read-only contract for a tool's launch settings. Every member is a get-only property, so how the
 * values are set or changed is left to each implementation.
 */
using System;
using Dravelin.SharedCore.Net;

namespace Dravelin.SharedCore.Tools
{
    public interface IToolSettings
    {                        
        int ToolId
        {
            get;
        }

        String ExecutableFile
        {
            get;
        }

        String[] AdditionalFiles
        {
            get;
        }

        String SessionId
        {
            get;
        }

        InvComputer Host
        {
            get;
        }

		bool SupportsProtocol
		{
			get;
		}

        String LocalExecutableFolder
        {
            get;
        }
    }
}
