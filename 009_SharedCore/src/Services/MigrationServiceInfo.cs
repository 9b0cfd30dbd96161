/*
 * Describes one service's migration choice: physical or virtual settings, its name and
 * description, and the operation to apply. ServiceManager writes these out as "key = operation"
 * lines.
 */
using System;

namespace Dravelin.SharedCore.Services
{
    [Serializable]
    public class MigrationServiceInfo    
    {        
        public ServiceSettingsType SettingsType;
        public string Name;
        public string Description;
        public string OperationType;
		
        public MigrationServiceInfo(ServiceSettingsType type, string name, string description, string operationType)
        {    		
            SettingsType = type;
            Name = name;
            OperationType = operationType;
            Description = description;
        }
    }
}
