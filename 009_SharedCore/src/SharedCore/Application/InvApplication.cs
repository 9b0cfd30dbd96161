using System;
using System.IO;
using System.Reflection;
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
                    executableDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                }
                return executableDirectory;
            }
        }

        private static Attribute GetAssemblyAttribute(Type attributeType, Assembly assembly)
        {
            object[] attributes = assembly.GetCustomAttributes(attributeType, false);
            if (attributes == null || attributes.Length == 0)
            {
                return null;
            }
            return (Attribute)attributes[0];
        }

        private static Attribute GetAssemblyAttribute(Type attributeType)
        {
            return GetAssemblyAttribute(attributeType, Assembly.GetEntryAssembly());
        }

		public static UserSettings UserSettings
		{
		    get { return userSettings; }
		    set { userSettings = value; }
		}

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
            public const int Remote = (int)ProductActivator.ServiceLocation.Remote;
        }
        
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
