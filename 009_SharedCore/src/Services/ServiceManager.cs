/*
 * For one computer, keeps the list of services chosen for migration and lazily loads the
 * computer's actual services. UpdateMigrationServices adds entries or updates them, matched by
 * name and settings type. Invalidate clears both lists, and SaveForMigration appends the entries
 * to a file in two sections. Only the migration list and the computer are serialized; the loaded
 * service list is excluded and reloaded on demand.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Serialization;

namespace Dravelin.SharedCore.Services
{
    [Serializable]
    public class ServiceManager
    {
        private List<MigrationServiceInfo> migrationServices;
        /// <summary>
        /// Excluded both from .NET serialization and from the custom serializer, so after
        /// deserialization it is null and reloads on first access.
        /// </summary>
        [NonSerialized]
        [NonSerializable]
        private ServicesInfoList physicalServices;
        
        private InvComputer computer;
        
        public ServiceManager(InvComputer computer, List<MigrationServiceInfo> migrationServices)
        {
            this.computer = computer;
            this.migrationServices = migrationServices;
        }
        				        
        public ServicesInfoList Services
        {
            get
            {
                // Queries the computer named by computer.Name on first access; Invalidate resets
                // the field so the next access queries again.
                if (physicalServices == null)
                {
                    physicalServices = new ServicesInfoList(computer.Name);
                    physicalServices.GetServicesInfo();
                }

                return physicalServices;
            }
        }

        private MigrationServiceInfo MatchServiceInfo(MigrationServiceInfo info)
        {
            // Name and SettingsType must both match, so one name can appear once as physical and
            // once as virtual; the first match wins.
            foreach (MigrationServiceInfo oldInfo in MigrationServices)
            {
                if (oldInfo.Name == info.Name && oldInfo.SettingsType == info.SettingsType)
                {
                    return oldInfo;
                }
            }

            return null;
        }

        public void Invalidate()
        { 
            // Goes through the property so a null list is created rather than dereferenced.
            MigrationServices.Clear();
            physicalServices = null;
        }

        /// <summary>
        /// Adds migration information for a service, or updates the operation type
        /// of the already stored information for the same service.
        /// </summary>
        /// <param name="info">Migration information</param>
        public void UpdateMigrationServices(MigrationServiceInfo info)
        {
            MigrationServiceInfo oldInfo = MatchServiceInfo(info);
            if (oldInfo == null)
            {
                MigrationServices.Add(info);
            }
            else
            {
                oldInfo.OperationType = info.OperationType;
            }
        }

        public InvComputer Server
        {
            get { return this.computer; }
        }

        public List<MigrationServiceInfo> MigrationServices
        {
            get
            {
                // A null list, whether from the constructor or the setter, is replaced with an
                // empty one on the next read.
                if (migrationServices == null)
                    migrationServices = new List<MigrationServiceInfo>();
                return migrationServices;
            }
            set
            {
                migrationServices = value;
            }
        }

        /// <summary>
        /// Appends a physical section, then a virtual section, each framed by a dashed comment
        /// line. Physical entries are written as "Description = OperationType" and others as "Name
        /// = OperationType". For example, a virtual entry named Spooler with operation Stop becomes
        /// "Spooler = Stop". Existing file content is kept.
        /// </summary>
        public void SaveForMigration(string path)
        {
            StringBuilder physicalBuilder = new StringBuilder();
            StringBuilder virtualBuilder = new StringBuilder();
            string border = "\n;-----------------------------------------------------------------\n";
            physicalBuilder.Append("[physical_services]");
            virtualBuilder.Append("[virtual_services]");
            physicalBuilder.Append(border);
            virtualBuilder.Append(border);
            foreach (MigrationServiceInfo info in MigrationServices)
			{
 			    // Any settings type other than Physical goes to the virtual section.
 			    if (info.SettingsType == ServiceSettingsType.Physical)
                {
                    physicalBuilder.Append(string.Format("{0} = {1}\n", info.Description, info.OperationType));
                }
                else
                {
                    virtualBuilder.Append(string.Format("{0} = {1}\n", info.Name, info.OperationType));
                }
			}
            physicalBuilder.Append(border);
            virtualBuilder.Append(border);
            System.IO.FileStream fh;
            // OpenOrCreate makes the file exist; the handle is closed before AppendAllText reopens
            // the file for each section.
            fh = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate,
                System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
            if (!System.IO.File.Exists(path))
            {
                return;
            }
            fh.Close();
            System.IO.File.AppendAllText(path, physicalBuilder.ToString());
            System.IO.File.AppendAllText(path, virtualBuilder.ToString());
        }
    }
}
