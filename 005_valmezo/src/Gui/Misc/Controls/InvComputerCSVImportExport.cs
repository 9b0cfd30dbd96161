/*
 * Writes computers and their cached logins to a delimited text file and reads such a file back
 * into new InvComputer objects. Both directions use the current UI culture's list separator and a
 * Name/UserID/Password header line, with one three-field row per computer. Save escapes values
 * through Quote, and loading splits rows with SplitLine, which undoes that quoting. Load delegates
 * to the nested LoadInvComputers task, which fills a computer list and an error report that Load
 * hands back.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.SharedGui.Common.Background;
using Dravelin.SharedGui.Interfaces;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
	/// <summary>
	/// Export/Import Computers to/from CSV format
	/// </summary>
	public class InvComputerCSVImportExport : ExportInvComputer, ImportInvComputer
	{
		#region Fields

		/// <summary>
		/// Open/save dialog filter: a description and a file pattern separated by a pipe.
		/// </summary>
		private readonly string filter = "CSV file (*.csv)|*.csv";

		private static readonly string headerName = "Name";
		private static readonly string headerUserID = "UserID";
		private static readonly string headerPassword = "Password";
		#endregion

		#region Properties

		/// <summary>
		/// Gets filter for export file
		/// </summary>
		public string Filter
		{
			get { return filter; }
		}

		#endregion

		#region Common methods

		/// <summary>
		/// Saves computer list to CSV format (one row per computer)
		/// </summary>
		/// <param name="fileName">File name</param>
		/// <param name="invComputers">An array of computers</param>
		public void Save(string fileName, List<InvComputer> invComputers)
		{
			using (StreamWriter sw = new StreamWriter(fileName))
			{
				// The separator depends on the culture, e.g. a comma under en-US and a semicolon
				// under many European cultures; the file must be loaded under a culture with the
				// same separator.
				string separator = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
				sw.WriteLine(headerName + separator + headerUserID + separator + headerPassword);
				foreach (InvComputer iComp in invComputers)
				{
					sw.Write(Quote(iComp.Name, separator) + separator);
					// A computer without a cached login gets empty user and password fields, so
					// the row still has three fields, e.g. PC1;;.
					sw.Write(iComp.CachedLogin != null ? Quote(iComp.CachedLogin.Username, separator) + separator : separator);
					sw.WriteLine(iComp.CachedLogin != null ? Quote(iComp.CachedLogin.Password, separator) : "");
				}
			}
		}

		private static string Quote(string value, string separator)
		{
			// Values are wrapped only when they contain the separator or begin with a double
			// quote, and embedded quotes are then doubled. With ";", a;b becomes "a;b" and "x
			// becomes """x", while a"b stays as it is, which SplitLine also reads literally
			// because a quote opens quoting only at a field start. Null is returned as null.
			if (value == null || (value.IndexOf(separator, StringComparison.Ordinal) < 0 && value.IndexOf('"') != 0))
				return value;
			return "\"" + value.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// Splits one line on the separator character while honouring quoting: a quote at the start
		/// of a field opens a quoted section, a doubled quote inside it yields one quote, and a
		/// single quote closes it. The final field is always added, so an empty line yields one
		/// empty field and a;; yields three. Example with ';': "x;y";u;p gives x;y, u and p.
		/// </summary>
		private static string[] SplitLine(string line, char separator)
		{
			List<string> fields = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			bool fieldStart = true;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted)
				{
					if (c != '"') field.Append(c);
					else if (i + 1 < line.Length && line[i + 1] == '"') { field.Append(c); i++; }
					else quoted = false;
				}
				else if (c == '"' && fieldStart) quoted = true;
				else if (c == separator) { fields.Add(field.ToString()); field.Length = 0; fieldStart = true; continue; }
				else field.Append(c);
				// Reached for every character except a separator outside quotes, whose branch
				// skips this line with continue so that the next field counts as freshly started.
				fieldStart = false;
			}
			fields.Add(field.ToString());
			return fields.ToArray();
		}

	    #endregion

		#region ImportToAnalyzeComputers Members

		/// <summary>
		/// Load from csv file
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="invComputers"></param>
		/// <returns>Report about loaded objects</returns>
		public StringBuilder Load(string fileName, out List<InvComputer> invComputers)
		{
		    // The task's constructor runs the import only if the file exists; for a missing file,
		    // both the list and the error report come back empty.
		    LoadInvComputers loadInvComputers = new LoadInvComputers(fileName);
			invComputers = loadInvComputers.InvComputers;
            return loadInvComputers.Errors;
		}

		#endregion

        #region Internal Types

        internal class LoadInvComputers : InvBackgroundTask
        {
            private readonly string fileName;
            private readonly List<InvComputer> invComputers = new List<InvComputer>();
            private StringBuilder errors = new StringBuilder();

            public LoadInvComputers(string fileName)
            {
                // When the file is missing, fileName stays null and the task is not started.
                if (File.Exists(fileName))
                {
                    this.fileName = fileName;
                    InvBackgroundTaskRunner.Execute(this, null);
                }
            }

            public List<InvComputer> InvComputers
            {
                get { return invComputers; }
            }

            public StringBuilder Errors
            {
                get { return errors; }
            }

            public override void PerformTask()
            {
                // Each run starts from an empty report and list, so a StringBuilder obtained
                // earlier from Errors is replaced rather than appended to.
                errors = new StringBuilder();
                invComputers.Clear();
                using (StreamReader sr = new StreamReader(fileName))
                {
                    bool isFirst = true;
                    // Only the first character of the list separator is used for splitting.
                    char separator = CultureInfo.CurrentUICulture.TextInfo.ListSeparator.ToCharArray()[0];

                    string header = headerName + separator + headerUserID + separator + headerPassword;
                    while (!sr.EndOfStream)
                    {
                        string inputLine = sr.ReadLine();
                        if (isFirst)
                        {
                            // A header that differs only logs a warning; the first line is skipped
                            // either way, so a file without a header loses its first computer.
                            if (!inputLine.Equals(header))
                                Log.Warn("First line \"" + inputLine + "\" is not heading. Header: \"" + header + "\"");
                            isFirst = false;
                        }
                        else
                        {
                            string[] splitedLine = SplitLine(inputLine, separator);
                            // Rows that do not split into exactly three fields are reported with
                            // the translated NotParse text and skipped.
                            if (splitedLine.Length != 3)
                            {
                                errors.AppendLine(" \"" + inputLine + "\": " + Translator.GetString(typeof(LoadInvComputers), "NotParse"));
                                continue;
                            }

                            try
                            {
                                InvComputer invComputer = new InvComputer(splitedLine[0]);

                                // A row equal, by InvComputer's equality, to an already loaded
                                // computer is dropped without an error entry.
                                if (!invComputers.Contains(invComputer))
                                {
                                    // A login is attached only when the user field is non-empty;
                                    // an empty password is kept as empty.
                                    if (!splitedLine[1].Equals(String.Empty))
                                    {
                                        invComputer.CachedLogin = new InvLogin(splitedLine[1], splitedLine[2]);
                                    }
                                    invComputers.Add(invComputer);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Failures, such as those from the InvComputer constructor, are
                                // recorded against the row's name, and the import continues with
                                // the next line.
                                errors.AppendLine("\"" + splitedLine[0] + "\": " + ex.Message);
                            }
                        }
                    }
                }
            }

            public override string Description
            {
                get { return Translator.GetString(typeof(LoadInvComputers), "Description"); }
            }
        }

        #endregion
	}
}
