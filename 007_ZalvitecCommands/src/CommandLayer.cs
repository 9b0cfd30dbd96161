/*
 * Wraps one SshAdapter, built from the connection parameters, and exposes one method per remote
 * shell command plus stream upload and download. Each Run method creates a new ShellCommand
 * subclass, sets its arguments or script choice, passes it to the adapter's Execute and returns
 * the result's string form. Upload and download calls forward the stream and remote path to the
 * adapter unchanged. Only the file-size and file-existence calls quote their argument; the others
 * pass arguments exactly as the caller gives them.
 */
using System.IO;
using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    public class CommandLayer
    {
        string host;
        string user;
        string password;
        string rootPassword;
        int port;
        /// <summary>
        /// Created once in the constructor and shared by every call, so all commands and transfers
        /// go through this same adapter instance.
        /// </summary>
        private SshAdapter adapter;

        public CommandLayer(string host, string user, string password, string rootPassword, int port)
        {
            this.host = host;
            this.user = user;
            this.password = password;
            this.rootPassword = rootPassword;
            this.port = port;
            this.adapter = new SshAdapter(host, user, password, rootPassword, port);
        }

        public string RunFunCommand()
        {
            return adapter.Execute(new ShellCommandMyFunCommand()).ToString();
        }

        /// <summary>
        /// Because of params, callers can pass arguments one by one or as a single array; the array
        /// is set on the command unchanged, while the methods below require an explicit array.
        /// </summary>
        public string RunVCHostInstall(params string[] args)
        {
            ShellCommandVCHostInstall runCommand = new ShellCommandVCHostInstall();
            runCommand.Args = args;
            return adapter.Execute(runCommand).ToString();
        }

        public string RunVCXenHostInstall(string[] args)
        {
            ShellCommandVCXenHostInstall runCommand = new ShellCommandVCXenHostInstall();
            runCommand.Args = args;
            return adapter.Execute(runCommand).ToString();
        }

        public string RunMTPHostUpload(string[] args)
        {
            ShellCommandMTPHostUpload runCommand = new ShellCommandMTPHostUpload();
            runCommand.Args = args;
            return adapter.Execute(runCommand).ToString();
        }

        public string RunCommandRunerScript(string[] args)
        {
            ShellCommandRunerScript runCommand = new ShellCommandRunerScript();
            runCommand.Args = args;
            return adapter.Execute(runCommand).ToString();
        }

        /// <summary>
        /// Only the enum value is stored here; ShellCommandScripts turns it into the script path
        /// when the command is built.
        /// </summary>
        public string RunUninstallScript(ScriptsEnum script)
        {
            ShellCommandScripts runCommand = new ShellCommandScripts();
            runCommand.Script = script;
            return adapter.Execute(runCommand).ToString();
        }

        public string RunShellGetFileSize(string args)
        {
            ShellCommandGetFileSize runCommand = new ShellCommandGetFileSize();
            // Wraps the path in single quotes and rewrites each embedded quote as '\'' so the
            // shell reads it as one literal word, e.g. O'Brien.img becomes 'O'\''Brien.img'; a
            // null argument becomes ''.
            runCommand.Args = string.Format("'{0}'", (args ?? string.Empty).Replace("'", "'\\''"));
            return adapter.Execute(runCommand).ToString();
        }

        public string RunShellIfFileExist(string args)
        {
            ShellCommandIfFileExist runCommand = new ShellCommandIfFileExist();
            runCommand.Args = string.Format("'{0}'", (args ?? string.Empty).Replace("'", "'\\''"));
            return adapter.Execute(runCommand).ToString();
        }

        /// <summary>
        /// The string reaches the remote shell as is, so the caller must do any quoting or
        /// escaping.
        /// </summary>
        public string RunShellCode(string args)
        {
            ShellCommandRun runCommand = new ShellCommandRun();
            runCommand.Args = args;
            return adapter.Execute(runCommand).ToString();
        }

        public string RunShellCode(string args,ref string output)
        {
            ShellCommandRun runCommand = new ShellCommandRun();
            runCommand.Args = args;
            return adapter.Execute(runCommand,ref output).ToString();
        }
        
        /// <summary>
        /// Works like the overloads above but also passes a timeout in milliseconds and the ref
        /// output through to the adapter.
        /// </summary>
        public string RunShellCode(string args, int millisecondsTimeout, ref string output)
        {
            ShellCommandRun runCommand = new ShellCommandRun();
            runCommand.Args = args;
            return adapter.Execute(runCommand, millisecondsTimeout, ref output).ToString();
        }  

        public void UploadFileInESX(Stream source, string remotePath)
        {
            adapter.Upload(source, remotePath);
        }

        public void UploadFileInESX(Stream source, string remotePath, bool append)
        {
            adapter.Upload(source, remotePath, append);
        }

        public void DownloadFileOfESX(string remotePath, Stream source)
        {
            adapter.Download(remotePath, source);
        }
    }
}
