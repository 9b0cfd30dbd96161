/*
 * Describes a named script package whose source is either one file or a folder, and derives from
 * that source the files it holds and the one executable to run. Setting Location rebuilds the file
 * list from disk, and that rebuild also sets Executable: the file itself for a file source, the
 * only executable in a folder, or empty when a folder holds none or several. The file list is not
 * serialized and is rebuilt from Location the first time it is read. Clones are shallow, and
 * equality compares the file list in order plus the four string properties.
 */
namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    [Serializable()]
    public class ScriptPackage : ICloneable
    {
        private readonly string name;
        private string location = string.Empty;
        private string executable = string.Empty;
        private string commandLine = string.Empty;
        /// <summary>
        /// A deserialized package has a null list here, which the DependentFiles getter rebuilds
        /// from Location.
        /// </summary>
        [NonSerialized()]
        private List<string> dependentFiles;

        public ScriptPackage(string name, string source)
        {
            this.name = name;
            // If source is neither an existing file nor a folder, nothing is set, so Location and
            // Executable stay empty and the list stays null.
            this.ChangeSource(source);
        }

        public void ChangeSource(string source)
        {
            if (File.Exists(source))
            {
                this.Location = source;
                this.Executable = source;
            }
            else if (Directory.Exists(source))
            {
                // This must come before Location is set, because the Location setter then replaces
                // it with the folder's single executable; in the reverse order that choice would
                // be lost.
                this.Executable = string.Empty;
                this.Location = source;
            }
        }

        public string Name
        {
            get { return this.name; }
        }

        public string Location
        {
            get { return this.location; }
            set
            {
                this.location = value;
                // Every assignment rebuilds the list, and a path that no longer exists gives an
                // empty list while Executable keeps its old value.
                UpdateDependentFiles();
            }
        }

        public string Executable
        {
            get { return this.executable; }
            set { this.executable = value; }
        }

        public List<string> DependentFiles
        {
            get
            {
                if (this.dependentFiles == null)
                {
                    UpdateDependentFiles();
                }

                return this.dependentFiles;
            }
            // Assigning a list changes neither Location nor Executable, and assigning null makes
            // the next read rebuild from disk.
            set { this.dependentFiles = value; }
        }

        private void UpdateDependentFiles()
        {
            this.dependentFiles = new List<string>();

            if (File.Exists(this.location))
            {
                this.dependentFiles.Add(this.location);
                this.Executable = this.location;
            }
            else if (Directory.Exists(this.location))
            {
                // Directory.GetFiles returns only top-level files, so subfolders are not included.
                foreach (string file in Directory.GetFiles(this.location))
                {
                    this.dependentFiles.Add(file);
                }
                // For example, a folder with run.cmd and notes.txt has a count of 1, so Executable
                // becomes run.cmd, while run.cmd plus setup.exe gives 2 and an empty Executable.
                if (this.GetCountExecutableFiles() == 1)
                {
                    this.Executable = this.FindFirstExecutable();
                }
                else
                {
                    this.Executable = string.Empty;
                }
            }
        }

        public string CommandLine
        {
            get { return this.commandLine; }
            set { this.commandLine = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public string FindFirstExecutable()
        {
            try
            {
                // This reads the field, not the property, so a null list gives an empty string
                // instead of a rebuild.
                if (this.dependentFiles != null)
                {
                    foreach (string dependentFilename in this.dependentFiles)
                    {
                        string extension = Path.GetExtension(dependentFilename).ToLower();
                        // The extension is lowercased, so SETUP.EXE also matches; this list must
                        // match the one in GetCountExecutableFiles or the count and the pick can
                        // disagree.
                        if (extension == ".exe" || extension == ".bat" || extension == ".cmd" || extension == ".pif" || extension == ".com")
                        {
                            return dependentFilename;
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            return string.Empty;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public int GetCountExecutableFiles()
        {
            int result = 0;

            if (this.dependentFiles != null)
            {
                foreach (string dependentFilename in this.dependentFiles)
                {
                    string extension = Path.GetExtension(dependentFilename).ToLower();
                    if (extension == ".exe" || extension == ".bat" || extension == ".cmd" || extension == ".pif" || extension == ".com")
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        public object Clone()
        {
            // The clone shares the same list instance as the original until either one has its
            // Location set.
            ScriptPackage result = (ScriptPackage)this.MemberwiseClone();
            return result;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public override bool Equals(object obj)
        {
            ScriptPackage compareWith = obj as ScriptPackage;

            if(compareWith == null)
            {
                return false;
            }

            // Reading the property may build either list from disk here, and files must match in
            // the same order.
            if (this.DependentFiles.Count == compareWith.DependentFiles.Count)
            {
                for (int i = 0; i < this.DependentFiles.Count; i++)
                {
                    if (this.DependentFiles[i] != compareWith.DependentFiles[i])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return (this.Name == compareWith.Name
                && this.Location == compareWith.Location
                && this.Executable == compareWith.Executable
                && this.CommandLine == compareWith.CommandLine);
        }
    }
}
