using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.Common;


namespace Dravelin.SharedCore.Application
{
	public static class InvApplication
	{
		public static string Company
		{
			get 
			{
				// A null cache means not yet found; when the entry assembly lacks
				// AssemblyCompanyAttribute the field stays null and the getter returns null.
				if (company == null)
				{
					AssemblyCompanyAttribute aa = (AssemblyCompanyAttribute)GetAssemblyAttribute(typeof(AssemblyCompanyAttribute));
					if (aa != null)
					{
						company = aa.Company;
					}
				}
				return company;
			}
		}
        
		public static string Product
		{
			get 
			{
				if (product == null)
				{
					AssemblyProductAttribute aa = (AssemblyProductAttribute)GetAssemblyAttribute(typeof(AssemblyProductAttribute));
					if (aa != null)
					{
						product = aa.Product;
					}
				}
				return product;
			}
		}
        
		public static string Copyright
		{
			get 
			{
				if (copyright == null)
				{
					AssemblyCopyrightAttribute aa = (AssemblyCopyrightAttribute)GetAssemblyAttribute(typeof(AssemblyCopyrightAttribute));
					if (aa != null)
					{
						copyright = aa.Copyright;
					}
				}
				return copyright;
			}
		}
        
		public static string LocalApplicationDataPath
		{
			get
			{
				if (localApplicationDataPath == null)
				{
					// Gives <LocalApplicationData>\<Company>\<Product>; Path.Combine throws
					// ArgumentNullException if Company or Product is null, so both assembly
					// attributes must be present before this property is read.
					localApplicationDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
						, Path.Combine(Company, Product));
				}
				return localApplicationDataPath;
			}
		}

        public static string ExecutableDirectory
        {
            get 
            {
                if (executableDirectory == null)
                {
                    // Uses the entry assembly, not this library, so the result is the folder of
                    // the process's main executable.
                    executableDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                }
                return executableDirectory;
            }
        }

        /// <summary>
        /// Returns the first matching attribute declared on the assembly, or null when there is
        /// none; the caller casts it to the type it asked for.
        /// </summary>
        private static Attribute GetAssemblyAttribute(Type attributeType, Assembly assembly)
        {
            object[] attributes = assembly.GetCustomAttributes(attributeType, false);
            if (attributes == null || attributes.Length == 0)
            {
                return null;
            }
            return (Attribute)attributes[0];
        }

        /// <summary>
        /// Overload used by the cached properties; it always queries the entry assembly.
        /// </summary>
        private static Attribute GetAssemblyAttribute(Type attributeType)
        {
            return GetAssemblyAttribute(attributeType, Assembly.GetEntryAssembly());
        }

		/// <summary>
		/// Static, so one instance is shared by the whole process; nothing here creates it, and it
		/// reads null until assigned.
		/// </summary>
		public static UserSettings UserSettings
		{
		    get { return userSettings; }
		    set { userSettings = value; }
		}

	    /// <summary>
	    /// Process-wide slot like UserSettings; null until some caller assigns it.
	    /// </summary>
	    public static ProductActivator ProductActivator
	    {
	        get { return productActivator; }
	        set { productActivator = value; }
	    }

        /// <summary>
        /// Locations of the license service, as ProductActivator.ActivationServiceType holds them.
        /// </summary>
        public static class ActivationServiceLocationType
        {
            /// <summary>
            /// Copies the enum member into a compile-time int constant.
            /// </summary>
            public const int Remote = (int)ProductActivator.ServiceLocation.Remote;
        }
        
        /// <summary>
        /// Version of the Windows this program runs on; Unknown on another system.
        /// </summary>
        public static OsVersion OsVersion
        {
            get
            {
                OSVERSIONINFOEX info = new OSVERSIONINFOEX();
                // The size field must be set before the call so the native side knows which
                // structure version it received.
                info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
                // Because || short-circuits, GetVersionEx is only called on NT-family platforms; a
                // failed call also yields Unknown.
                if (Environment.OSVersion.Platform != PlatformID.Win32NT || !GetVersionEx(ref info))
                {
                    return OsVersion.Unknown;
                }
                bool server = info.wProductType != VER_NT_WORKSTATION;
                // Packs major and minor version into one number: version 6.1 gives 6*10+1 = 61.
                switch (info.dwMajorVersion * 10 + info.dwMinorVersion)
                {
                    case 40: return OsVersion.WinNT;
                    case 50: return OsVersion.Win2K;
                    case 51: return OsVersion.WinXP;
                    case 52: return OsVersion.Win2K3;
                    case 60: return server ? OsVersion.Win2K8 : OsVersion.WinVista;
                    case 61:
                        // Checked before the workstation/server split, so a system with either
                        // small-business suite bit reports SbsServer2011 rather than the plain
                        // server or desktop value.
                        if ((info.wSuiteMask & (VER_SUITE_SMALLBUSINESS | VER_SUITE_SMALLBUSINESS_RESTRICTED)) != 0)
                        {
                            return OsVersion.SbsServer2011;
                        }
                        return server ? OsVersion.WindowsServer2008R2 : OsVersion.Windows7;
                    default: return OsVersion.Unknown;
                }
            }
        }

        private const byte VER_NT_WORKSTATION = 1;
        private const short VER_SUITE_SMALLBUSINESS = 0x0001;
        private const short VER_SUITE_SMALLBUSINESS_RESTRICTED = 0x0020;

        /// <summary>
        /// Sequential layout with Unicode characters must match the native structure field for
        /// field; szCSDVersion occupies 128 characters inline.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX versionInfo);

        /// <summary>
        /// Unlike the cached properties, a missing attribute here is an error: it throws
        /// ApplicationException naming the assembly instead of returning null.
        /// </summary>
        public static string GetDefaultNamespace(Assembly assembly)
        {
            AssemblyDefaultNamespaceAttribute attribute =
                (AssemblyDefaultNamespaceAttribute)GetAssemblyAttribute(typeof(AssemblyDefaultNamespaceAttribute), assembly);

            if (attribute == null)
            {
                throw new ApplicationException(
                        string.Format("AssemblyDefaultNamespaceAttribute not specified for {0} assembly."
                            , assembly.GetName().Name));
            }

            return attribute.DefaultNamespace;
        }

        private static string company;
        private static string product;
        private static string copyright;
        private static string localApplicationDataPath;
        private static string executableDirectory;

        private static ProductActivator productActivator;
		private static UserSettings userSettings;
    }
}
