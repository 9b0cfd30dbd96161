/*
 * Resolves class names to types and creates empty instances of them while XML settings are read
 * back. The constructor registers the namespaces to search in this client and the shared core
 * assembly. GetType and Construct defer to the base factory first and fall back to hand-written
 * cases only when it returns null. Those cases cover types that lack a parameterless constructor
 * or sit outside every registered namespace.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Net;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Services;
using Dravelin.SharedCore.Serialization;
using Dravelin.SharedCore.Tools.Implementation.Mount;
using Dravelin.SharedCore.Tools.Implementation.Capture;
using Dravelin.SharedCore.Tools.Implementation.Migration;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using System.Collections.Generic;

namespace Dravelin.Valmezo.Client.Common.XmlStore
{
    public class SettingsObjectsFactory : ObjectsFactory
    {
        /// <summary>
        /// GetCallingAssembly is evaluated here, so the client namespaces are looked up in
        /// whichever assembly calls this constructor, not necessarily the one that defines this
        /// class.
        /// </summary>
        public SettingsObjectsFactory()
            : base (Assembly.GetCallingAssembly(), "Dravelin.Valmezo.Client.Common.XmlStore")
        {
            AddNamespaceEntry(Assembly.GetCallingAssembly(), "Dravelin.Valmezo.Client.Common.Objects.PE");
            // ServerInfo is used only to find the shared core assembly, and every namespace
            // registered after this line is looked up in it.
            Assembly sharedCore = Assembly.GetAssembly(typeof(Dravelin.SharedCore.Esx.ServerInfo));
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Esx");
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Xen");
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Security");
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Tools.Implementation.Migration.Common");
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Tools.Implementation.Migration.Process");
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Tools.Implementation.Migration.");
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Net");
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Computer");
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Services");
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Tools.Implementation.Capture");
            AddNamespaceEntry(sharedCore, "Dravelin.SharedCore.Tools.Implementation.Mount");
        }

        /// <summary>
        /// Returns whatever the base factory builds, and uses the cases below only when that is
        /// null; a type that neither handles yields null.
        /// </summary>
        public override object Construct(Type type)
        {
            object result = base.Construct(type);
            if (result == null)
            {
                // Each fallback calls a constructor with false, null or default arguments, so the
                // object starts empty before its fields are read in.
                if (type == typeof(VmOptions))
                    return new VmOptions();

                if (type == typeof(X2VMigrationOptions))
                    return new X2VMigrationOptions(false);

                // The casts on null and default(NetResource) pick the intended overload when more
                // than one constructor takes a single argument.
                if (type == typeof(InvComputer))
                    return new InvComputer(default(NetResource));

                if (type == typeof(InvDomain))
                    return new InvDomain(default(NetResource));

                if (type == typeof(LogicalDisk))
                    return new LogicalDisk((string)null);

                if (type == typeof(ServiceManager))
                    return new ServiceManager((InvComputer)null, (List<MigrationServiceInfo>)null);

                // 0L gives the address 0.0.0.0.
                if (type == typeof(IPAddress))
                    return new IPAddress(0L);

                if (type == typeof(Dravelin.SharedCore.Computer.OperatingSystem))
                    return new Dravelin.SharedCore.Computer.OperatingSystem((string)null);

                if (type == typeof(PhysicalDisk))
                    return new PhysicalDisk((string)null);

                if (type == typeof(NetResource))
                    return new NetResource();

                if (type == typeof(Point))
                    return new Point();

                if (type == typeof(Size))
                    return new Size();

                if (type == typeof(DictionaryEntry))
                    return new DictionaryEntry();

                // The three tool states are created with default, which for an enum or struct is
                // the zero value.
                if (type == typeof(MigrationToolState))
                    return default(MigrationToolState);

                if (type == typeof(CaptureToolState))
                    return default(CaptureToolState);

                if (type == typeof(MountToolState))
                    return default(MountToolState);

                // This item is built around the default migration state, and the log item below is
                // built around a null exception.
                if (type == typeof(MigrationProgressItem))
                    return new MigrationProgressItem(default(MigrationToolState));

                if (type == typeof(MigrationLogItem))
                    return new MigrationLogItem((InvException)null);
            }
            return result;
        }

        /// <summary>
        /// Name lookups go to the base factory first; the four names below are checked only when it
        /// finds nothing.
        /// </summary>
        public override Type GetType(string className)
        {
            Type type = base.GetType(className);

            // IPAddress, Point, Size and DictionaryEntry live in System.Net, System.Drawing and
            // System.Collections, none of which the constructor registers, so their short names
            // are mapped here by hand. Any other unknown name still yields null.
            if (type == null)
            {
                if (className == "IPAddress")
                    return typeof(IPAddress);

                if (className == "Point")
                    return typeof(Point);

                if (className == "Size")
                    return typeof(Size);

                if (className == "DictionaryEntry")
                    return typeof(DictionaryEntry);
            }
            return type;
        }
    }
}
