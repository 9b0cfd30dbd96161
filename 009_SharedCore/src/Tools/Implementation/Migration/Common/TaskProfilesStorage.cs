/*
 * Keeps task profiles in memory and persists them to one file with BinaryFormatter, calling the
 * portable-data encrypt step before writing and the decrypt step after reading. Save, Load and the
 * default-flag changes raise TaskProfilesChanged with the current list. SetDefault keeps at most
 * one default, provided there was at most one before, by clearing the first default it finds.
 * GetDefaultTaskProfile and both isContains overloads read the backing field, not the property, so
 * the list must first be created by Load, Save or the property getter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Dravelin.SharedCore.Common;
using System.Runtime.Serialization;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
    public class TaskProfilesStorage
    {
        #region Delegates
        public delegate void TaskProfilesDelegate(List<TaskProfile> taskProfiles);
        #endregion

        #region Events
        public event TaskProfilesDelegate TaskProfilesChanged;
        #endregion

        #region Variables
        private readonly string filePath;
        private List<TaskProfile> taskProfiles;
        #endregion

        #region Properties

        public List<TaskProfile> TaskProfiles
        {
            get
            {
                // Created lazily, so the getter never returns null, even after null is assigned
                // through the setter.
                if (this.taskProfiles == null)
                    this.taskProfiles = new List<TaskProfile>();
                return this.taskProfiles;
            }
            set { this.taskProfiles = value; }
        }
        #endregion

        #region Constructors
        public TaskProfilesStorage(string filePath)
        {
            this.filePath = filePath;
        }
        #endregion

        #region Methods
        public void Save()
        {
            // Only SerializationException is caught, so I/O errors from creating the folder or
            // opening the file reach the caller.
            try
            {
                string dir = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                MigrationTask.EncryptPortableProfilesData(this.TaskProfiles);
                
                using (FileStream fileStream = File.OpenWrite(filePath))
                {
                    BinaryFormatter formatter = new BinaryFormatter();

                    if (fileStream != null) formatter.Serialize(fileStream, this.TaskProfiles);
                }

                if (TaskProfilesChanged != null)
                    TaskProfilesChanged(this.TaskProfiles);

            }
            catch (SerializationException exc)
            {
                Log.Error(exc.ToString());
            }
        }

        public void Load()
        {
            // Clearing first means a missing file leaves an empty list, and a deserialization
            // failure leaves the cleared list in place without raising the event.
            this.TaskProfiles.Clear();

            try
            {
                if (File.Exists(filePath))
                {
                    using (FileStream fileStream = File.OpenRead(filePath))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();

                        if (fileStream != null)
                        {
                            // The binder must be set before Deserialize, because it maps the type
                            // names stored in the file to types.
                            formatter.Binder=new Serialization.ToSnowballDeserializationBinder();
                            // Replaces the list object, so references to the previous list no
                            // longer follow the stored profiles.
                            this.TaskProfiles = (List<TaskProfile>)formatter.Deserialize(fileStream);
                        } 
                    }
                    MigrationTask.DecryptPortableProfilesData(this.TaskProfiles);
                }

                // Raised even when the file is absent, with the empty list.
                if (TaskProfilesChanged != null)
                    TaskProfilesChanged(this.TaskProfiles);
            }
            catch (SerializationException exc)
            {
                Log.Error(exc.ToString());
            }
        }
        public bool SetDefault(int index)
        {
            bool result = false;

            // Returns false for an index at or past Count, or for a profile that is already
            // default; a negative index passes this check and the indexer throws.
            if (index < this.TaskProfiles.Count && !this.TaskProfiles[index].IsDefault)
            {
                // Example: with A default and B not, SetDefault(1) clears A, marks B, raises the
                // event and returns true.
                foreach (TaskProfile p in this.TaskProfiles)
                {
                    if (p.IsDefault)
                    {
                        p.IsDefault = false;
                        break;
                    }
                }

                this.TaskProfiles[index].IsDefault = true;
                result = true;

                if (TaskProfilesChanged != null)
                    TaskProfilesChanged(this.TaskProfiles);
            }

            return result;
        }
        public bool UnsetDefault(int index)
        {
            bool result = false;

            // After success no profile is default until SetDefault is called again; a profile that
            // is not default returns false with no event.
            if (index < this.TaskProfiles.Count && this.TaskProfiles[index].IsDefault)
            {
                this.TaskProfiles[index].IsDefault = false;
                result = true;

                if (TaskProfilesChanged != null)
                    TaskProfilesChanged(this.TaskProfiles);
            }

            return result;
        }
        public TaskProfile GetDefaultTaskProfile()
        {
            TaskProfile result = null;

            foreach (TaskProfile p in taskProfiles)
            {
                if (p.IsDefault)
                {
                    result = p;
                    break;
                }
            }

            return result;
        }
        public bool isContains(string name)
        {
            bool res = false;
            // Both sides are lowercased, so "Test" matches "test"; a null argument or a null
            // stored ProfileName throws.
            foreach (TaskProfile p in taskProfiles)
                if (p.ProfileName.ToLower().Equals(name.ToLower()))
                {
                    res = true;
                    break;
                }
            return res;
        }

        public bool isContains(TaskProfile profile)
        {
            bool res = false;
            // A profile whose name is null, or equals the translated None label in parentheses, is
            // never reported as contained.
            string none = "(" + Translator.GetString("None") + ")";
            if (profile.ProfileName != null && !profile.ProfileName.Equals(none))
            {
                foreach (TaskProfile p in taskProfiles)
                {
                    // Matching uses TaskProfile.IsEquals, not reference equality.
                    if (p.IsEquals(profile))
                    {
                        res = true;
                        break;
                    }
                }
            }
            return res;
        }

        #endregion
    }
}
