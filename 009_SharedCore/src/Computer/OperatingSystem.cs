/*
 * Holds descriptive facts about an operating system as a serializable ComputerObject: its Windows
 * folder, system drive and service pack major and minor numbers, each a plain get/set property
 * that stores any value as given.
 */
using System;

namespace Dravelin.SharedCore.Computer
{
	/// <summary>
	/// Description of Operating System.
	/// </summary>
	[Serializable]
    public class OperatingSystem : ComputerObject
	{
        private string windowsFolder;

        private string systemDrive;

        private short servicePackMajorVersion;

        private short servicePackMinorVersion;

        /// <summary>
        /// The name goes to the ComputerObject base; the other properties stay null or zero until
        /// set.
        /// </summary>
        public OperatingSystem(string name) : base(name)
        {

        }
        public string WindowsFolder
        {
            get { return windowsFolder; }
            set { windowsFolder = value; }
        }

        public short ServicePackMajorVersion
        {
            get { return servicePackMajorVersion;}
            set { servicePackMajorVersion = value;}
        }

        public short ServicePackMinorVersion
        {
            get { return servicePackMinorVersion; }
            set { servicePackMinorVersion = value; }
        }

        public string SystemDrive
        {
            get { return systemDrive; }
            set { systemDrive = value; }
        }

	}
}
