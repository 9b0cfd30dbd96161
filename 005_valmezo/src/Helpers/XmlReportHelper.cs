/*
 * Builds an XML conversion report for a migration task and renders it to HTML through an XSL
 * stylesheet. On the first call, PrintMigrationToFile creates the report under the Saves folder.
 * When the file already exists, it adds up elapsed time, rebuilds the detail section through
 * GenerateDetailsXml and appends a new run. PrepareHtml and PrepareHtmlFile expand $$$key$$$
 * markers through ParseXsl, write the stylesheet to a temporary copy, transform the report with it
 * and delete the copy. Both find the report by swapping "hmb" for "xml" in the file name, so
 * PrintMigrationToFile must have run first.
 */
using System;
using System.Xml;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml.Xsl;

using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;
using Dravelin.Valmezo.Client.Common;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using OperatingSystem = Dravelin.SharedCore.Computer.OperatingSystem;

namespace Dravelin.Valmezo.Client.Helpers {
	/// <summary>
	/// XML report helper
	/// </summary>
	internal class XmlReportHelper {
		#region private fields
		/// <summary>
		/// Subfolder of InvApplication.LocalApplicationDataPath that holds the .xml and .html
		/// report files.
		/// </summary>
		private static string savePath = "Saves";
		/// <summary>
		/// The stylesheet is read from the executable directory, and its expanded copy is written
		/// under the same name directly in the local application data path.
		/// </summary>
		private static string xslFileName = "invreport.xsl";
		/// <summary>
		/// Size in bytes of the buffer that PrepareHtml reads the transformed output into; output
		/// longer than this makes PrepareHtml throw.
		/// </summary>
		private static int bufferLength = 5120000;
		/// <summary>
		/// Serializes PrepareHtml and PrepareHtmlFile, which both write, load and delete the same
		/// temporary stylesheet path.
		/// </summary>
		private static object fileLocker = new object();
		#endregion

		#region constructors
		public XmlReportHelper() {}
		#endregion

		#region private methods
		/// <summary>
		/// Generate Details xml part.
		/// </summary>
		/// <param name="taskManager"></param>
		/// <param name="xDoc"></param>
		/// <returns></returns>
		private static XmlNode GenerateDetailsXml(MigrationTaskManager taskManager, XmlDocument xDoc) {
			// Builds a detail element for the given document but does not attach it; the caller
			// inserts it. The source child holds the server name, OS and disks with original
			// sizes. The target child holds the server, VM name, disks with final sizes and one
			// image path per disk.
			MigrationTask task = taskManager.Task;

			XmlNode detailsNode = xDoc.CreateElement("detail");

			XmlNode sourceNode = xDoc.CreateElement("source");
			XmlAttribute sSourceNameAttr = xDoc.CreateAttribute("name");
			// Uses the IP address text when the source server's name is null or empty.
			sSourceNameAttr.Value = string.IsNullOrEmpty(task.SourceServer.Name) ? task.SourceServer.IpAddress.ToString() : task.SourceServer.Name;

			// Default used when the OS query throws; the exception is logged and the report still
			// gets an OS attribute.
			OperatingSystem os = new OperatingSystem("WMI Failed");
			try { os = ComputerResourcesHelper.GetCurrentOs(task.SourceServer); }
			catch (Exception ex) { Log.Error(ex); }

			// The service pack is appended only when its major version is nonzero: for 2 the value
			// is the name plus " SP2", and for 0 it is the name alone.
			string sSourceOsVersionAttrValue = os.Name + (os.ServicePackMajorVersion != 0 ? " SP" + os.ServicePackMajorVersion : string.Empty);
			XmlAttribute sSourceOsVersionAttr = xDoc.CreateAttribute("OS");
			sSourceOsVersionAttr.Value = sSourceOsVersionAttrValue;

			sourceNode.Attributes.Append(sSourceNameAttr);
			sourceNode.Attributes.Append(sSourceOsVersionAttr);

			XmlNode sourceDisksNode = xDoc.CreateElement("disks");
			foreach (LogicalDisk disk in task.DisksForMigration) {
				XmlNode sDiskNode = xDoc.CreateElement("disk");
				// Size in gigabytes with the "f" fixed-point format, which uses the current
				// culture's decimal digits and separator; for example, 39.9 gives "39.90GB" under
				// the invariant culture.
				string sDiskNodeSizeAttrValue = string.Format("{0:f}GB", VolumeSizeConverter.ConvertToGigabytes(disk.Size));
				XmlAttribute sDiskNodeSizeAttr = xDoc.CreateAttribute("size");
				sDiskNodeSizeAttr.Value = sDiskNodeSizeAttrValue;
				XmlAttribute sDiskFileSystemAttr = xDoc.CreateAttribute("file-system");
				sDiskFileSystemAttr.Value = disk.FileSystem;
				XmlNode sDiskNameNode = xDoc.CreateTextNode(disk.Name);
				if (disk.ContainsOs) {
					sDiskNodeSizeAttrValue += string.Format(" {0}", disk.OsInfo.Version);
					if (disk.OsInfo.ServicePack != 0)
						sDiskNodeSizeAttrValue += string.Format(" SP{0}", disk.OsInfo.ServicePack);
				}

				sDiskNode.Attributes.Append(sDiskNodeSizeAttr);
				sDiskNode.Attributes.Append(sDiskFileSystemAttr);
				sDiskNode.AppendChild(sDiskNameNode);
				sourceDisksNode.AppendChild(sDiskNode);
			}
			sourceNode.AppendChild(sourceDisksNode);

			XmlNode targetNode = xDoc.CreateElement("target");
			{
				XmlAttribute tServerNameAttr = xDoc.CreateAttribute("server");
				string fileName = string.Empty;
				// ESX targets use the ESX server's name (or its address when the name is empty)
				// and a forward slash as path separator. Any other target type uses the target
				// server's name or IP address and a backslash.
				if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer ||
					task.TargetType == MigrationTask.TargetTypeCodes.ESXServer) {
					tServerNameAttr.Value = string.IsNullOrEmpty(task.EsxServer.Name) ? task.EsxServer.Address : task.EsxServer.Name;
					fileName = "/";
				} else {
					tServerNameAttr.Value = string.IsNullOrEmpty(task.TargetServer.Name) ? task.TargetServer.IpAddress.ToString() : task.TargetServer.Name;
					fileName = @"\";
				}

				XmlAttribute tServerVmNameAttr = xDoc.CreateAttribute("vm-name");
				tServerVmNameAttr.Value = task.TargetVMName;

				targetNode.Attributes.Append(tServerNameAttr);
				targetNode.Attributes.Append(tServerVmNameAttr);

				XmlNode tDisksSizeNode = xDoc.CreateElement("disks-size");
				{
					foreach (LogicalDisk disk in task.DisksForMigration) {
						XmlNode tDiskNode = xDoc.CreateElement("disk");
						// A Resize of zero means the disk keeps its size, so the original Size is
						// reported instead.
						string tDiskNodeSizeAttrValue = string.Format("{0:f}GB", VolumeSizeConverter.ConvertToGigabytes(disk.Resize == 0 ? disk.Size : disk.Resize));
						XmlAttribute tDiskNodeSizeAttr = xDoc.CreateAttribute("size");
						tDiskNodeSizeAttr.Value = tDiskNodeSizeAttrValue;
						XmlNode tDiskNameNode = xDoc.CreateTextNode(disk.Name);
						if (disk.ContainsOs) {
							tDiskNodeSizeAttrValue += string.Format(" {0}", disk.OsInfo.Version);
							if (disk.OsInfo.ServicePack != 0)
								tDiskNodeSizeAttrValue += string.Format(" SP{0}", disk.OsInfo.ServicePack);
						}

						tDiskNode.Attributes.Append(tDiskNodeSizeAttr);
						tDiskNode.AppendChild(tDiskNameNode);
						tDisksSizeNode.AppendChild(tDiskNode);
					}
					targetNode.AppendChild(tDisksSizeNode);

					XmlNode tDisksNode = xDoc.CreateElement("disks");
					{
						// The task's CurrentVolume is saved here and restored after the loop,
						// because the loop moves it to build each disk's file name.
						int currentVolume = task.CurrentVolume;
						for (int i = 0; i < task.DisksForMigration.Count; i++) {
							XmlNode tDiskNode = xDoc.CreateElement("disk");

							// GetCurrentTargetImageFileName depends on CurrentVolume, so setting
							// CurrentVolume to i yields the image file for disk i.
							task.CurrentVolume = i;
							// The path is folder, separator, VM name, separator, then the image
							// file name. For example, folder D:\vms, VM web01 and image disk0.img
							// give D:\vms\web01\disk0.img on a non-ESX target.
							XmlNode tDiskTextNode = xDoc.CreateTextNode(String.Format(@"{0}{1}{2}{1}{3}", task.TargetFolder, fileName, task.TargetVMName, Path.GetFileName(task.GetCurrentTargetImageFileName)));
							tDiskNode.AppendChild(tDiskTextNode);

							tDisksNode.AppendChild(tDiskNode);
						}
						// Puts the caller's volume index back so later code sees the task's
						// CurrentVolume as it was.
						task.CurrentVolume = currentVolume;
						targetNode.AppendChild(tDisksNode);

						detailsNode.AppendChild(sourceNode);
						detailsNode.AppendChild(targetNode);

						return detailsNode;
					}
				}
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// Print to file
		/// </summary>
		/// <param name="fileName">Save file name</param>
		/// <param name="taskManager"></param>
		/// <returns>Report file path</returns>
		public static string PrintMigrationToFile(string fileName, MigrationTaskManager taskManager) {
			// Read once so that the title date and the finish time in this call share the same
			// moment.
			DateTime currentDateTime = DateTime.Now;
			// The report name is the save file name with every "hmb" replaced by "xml", so
			// task1.hmb becomes task1.xml; PrepareHtml and PrepareHtmlFile apply the same rule.
			string currentFileName = taskManager.SaveFileName.Replace("hmb", "xml");
			string saveFilePath = Path.Combine(InvApplication.LocalApplicationDataPath, savePath, currentFileName);
			MigrationTask task = taskManager.Task;
			// An existing report is updated in memory and rewritten, and any exception there is
			// logged and swallowed. Otherwise a new report is streamed out with no try block, so
			// its exceptions reach the caller.
			if (File.Exists(saveFilePath)) {
				try {
					XmlDocument docXml = new XmlDocument();
					// Keeps the loader from resolving external resources, such as a DTD referenced
					// by the file.
					docXml.XmlResolver = null;
					docXml.Load(saveFilePath);
					/// Update time
					TimeSpan previouslyDone = TimeSpan.Zero;

					int hours, minutes, seconds;
					hours = taskManager.Task.MigrationTime.Hours;
					minutes = taskManager.Task.MigrationTime.Minutes;
					seconds = taskManager.Task.MigrationTime.Seconds;
					// Text of this run's duration alone, used in the new run's elapsed element.
					// For example, 1:05:09 gives 1 and the Hours text, 5 and the Minutes text,
					// then 9 and the Seconds text. Zero hours or zero minutes are left out,
					// seconds always appear, and whole days are not shown.
					string strDoneTaskTime = (hours > 0 ? hours + Translator.GetString("Hours") + " " : string.Empty) + (minutes > 0 ? minutes + Translator.GetString("Minutes") + " " : string.Empty) + seconds + Translator.GetString("Seconds");

					XmlNode timeNode_OLD = docXml.SelectSingleNode("//report/job/time");
					// The running total lives in the elapsed attribute as TimeSpan text. Adding
					// this run, for example 00:10:00 plus 00:05:30, gives 00:15:30, which is
					// written back as the attribute and as translated text. Without the attribute,
					// the time node is left as it is.
					if (timeNode_OLD != null && timeNode_OLD.Attributes["elapsed"] != null) {
						TimeSpan previouslySpent = TimeSpan.Parse(timeNode_OLD.Attributes["elapsed"].Value);
						previouslyDone = previouslySpent + task.MigrationTime;

						XmlNode timeNode_NEW = docXml.CreateElement("time");
						hours = previouslyDone.Hours;
						minutes = previouslyDone.Minutes;
						seconds = previouslyDone.Seconds;
						string strTimeNodeInnerText = (hours > 0 ? hours + Translator.GetString("Hours") + " " : string.Empty) + (minutes > 0 ? minutes + Translator.GetString("Minutes") + " " : string.Empty) + seconds + Translator.GetString("Seconds");
						XmlNode timeNode_NEW_TEXT = docXml.CreateTextNode(strTimeNodeInnerText);
						XmlAttribute timeNodeElapsedAttr = docXml.CreateAttribute("elapsed");
						timeNodeElapsedAttr.Value = previouslyDone.ToString();
						timeNode_NEW.Attributes.Append(timeNodeElapsedAttr);
						timeNode_NEW.AppendChild(timeNode_NEW_TEXT);
						XmlNode jobElement = docXml.SelectSingleNode(@"//report/job");
						// ReplaceChild puts the new node at the old node's position under job, so
						// the element order is kept.
						timeNode_OLD = jobElement.ReplaceChild(timeNode_NEW, timeNode_OLD);
					}

					/// Update details
					timeNode_OLD = docXml.SelectSingleNode("//report/job/detail");
					// The detail section is rebuilt from the task's current state rather than
					// merged, so earlier source and target data are replaced.
					if (timeNode_OLD != null) {
						XmlNode timeNode_NEW = GenerateDetailsXml(taskManager, docXml);
						XmlNode jobElement = docXml.SelectSingleNode(@"//report/job");
						timeNode_OLD = jobElement.ReplaceChild(timeNode_NEW, timeNode_OLD);
					}

					/// Update migration
					timeNode_OLD = docXml.SelectSingleNode("//report/migration");
					// Runs accumulate: each call appends one more run under migration, with
					// status, start, finish, elapsed, transfer, mode and notes, in the same order
					// as a new report.
					if (timeNode_OLD != null) {
						XmlNode runNode = docXml.CreateElement("run");
						{
							XmlNode runStatusNode = docXml.CreateElement("status");
							{
								XmlAttribute runStatusErrorAttr = docXml.CreateAttribute("error");
								// The error value is "0" only for Succeeded and "1" for every
								// other status.
								runStatusErrorAttr.Value = task.Status == MigrationTaskStatus.Succeeded ? "0" : "1";
								runStatusNode.Attributes.Append(runStatusErrorAttr);
								// The status text comes from a translation key formed from the
								// enum type name and value, for example
								// MigrationTaskStatus_Succeeded.
								XmlNode runStatusText = docXml.CreateTextNode(Translator.GetString(typeof(MigrationTaskStatus).Name + "_" + task.Status.ToString()));
								runStatusNode.AppendChild(runStatusText);
								runNode.AppendChild(runStatusNode);
							}
							runStatusNode = docXml.CreateElement("start");
							XmlNode runStatusNode_TEXT = docXml.CreateTextNode(task.StartDateTime.ToShortDateString() + " " + task.StartDateTime.ToShortTimeString());
							runStatusNode.AppendChild(runStatusNode_TEXT);
							runNode.AppendChild(runStatusNode);
							runStatusNode = docXml.CreateElement("finish");
							runStatusNode_TEXT = docXml.CreateTextNode(currentDateTime.ToShortDateString() + " " + currentDateTime.ToShortTimeString());
							runStatusNode.AppendChild(runStatusNode_TEXT);
							runNode.AppendChild(runStatusNode);
							runStatusNode = docXml.CreateElement("elapsed");
							runStatusNode_TEXT = docXml.CreateTextNode(strDoneTaskTime);
							runStatusNode.AppendChild(runStatusNode_TEXT);
							runNode.AppendChild(runStatusNode);
							runStatusNode = docXml.CreateElement("transfer");
							runStatusNode_TEXT = docXml.CreateTextNode(Translator.GetString("Xml_" + task.TransferModeProperty.ToString()));
							runStatusNode.AppendChild(runStatusNode_TEXT);
							runNode.AppendChild(runStatusNode);
							runStatusNode = docXml.CreateElement("mode");
							runStatusNode_TEXT = docXml.CreateTextNode(task.UseColdMigration ? Translator.GetString("Xml_Cold") : Translator.GetString("Xml_Hot"));
							runStatusNode.AppendChild(runStatusNode_TEXT);
							runNode.AppendChild(runStatusNode);
							runStatusNode = docXml.CreateElement("notes");
							XmlAttribute runStatusNoteErrorsAttr = docXml.CreateAttribute("errmsg");
							// In this update branch errmsg is always written, whereas a new report
							// writes it only when the task did not succeed.
							runStatusNoteErrorsAttr.Value = EmailNotifier.populateLog(taskManager);
							runStatusNode.Attributes.Append(runStatusNoteErrorsAttr);
							// The postfix text has its hyphens removed and is trimmed, so " -
							// Sync" becomes "Sync"; it is empty when there is no postfix.
							runStatusNode_TEXT = docXml.CreateTextNode(!string.IsNullOrEmpty(EmailNotifier.TaskTypePostfix(task)) ? EmailNotifier.TaskTypePostfix(task).Replace("-", "").Trim() : "");
							runStatusNode.AppendChild(runStatusNode_TEXT);
							runNode.AppendChild(runStatusNode);
						}
						timeNode_OLD.AppendChild(runNode);
					}
					// Overwrites the report file in UTF-16, the same encoding used when the report
					// was first created.
					XmlTextWriter writer = new XmlTextWriter(saveFilePath, Encoding.Unicode);
					docXml.WriteContentTo(writer);
					writer.Flush();
					writer.Close();
				}
				catch (Exception ex) { Log.Error(ex); }
			} else {
				// First call for this save file. The report is streamed element by element, so
				// every WriteStartElement must be matched by a WriteEndElement in the right order,
				// or the nesting shifts.
				XmlTextWriter report = new XmlTextWriter(saveFilePath,
														   Encoding.Unicode);

				report.WriteStartDocument();

				report.WriteStartElement("report");
				{
					report.WriteStartElement("title");
					{
						report.WriteAttributeString("product", InvApplication.Product);
						report.WriteStartElement("name");
						report.WriteString(Translator.GetString("Xml_ConversionReport"));
						report.WriteEndElement();
						report.WriteStartElement("date");
						report.WriteString(currentDateTime.ToShortDateString() + " " + currentDateTime.ToShortTimeString());
						report.WriteEndElement();
					}
					report.WriteEndElement();

					string strDoneTaskTime;
					report.WriteStartElement("job");
					{
						report.WriteStartElement("status");
						report.WriteString(task.Status.ToString());
						report.WriteEndElement();

						report.WriteStartElement("time");
						// The elapsed attribute keeps the raw TimeSpan text so that a later call
						// can parse it and add to it; the element text holds the translated form.
						report.WriteAttributeString("elapsed", taskManager.Task.MigrationTime.ToString());
						int hours, minutes, seconds;
						hours = taskManager.Task.MigrationTime.Hours;
						minutes = taskManager.Task.MigrationTime.Minutes;
						seconds = taskManager.Task.MigrationTime.Seconds;
						strDoneTaskTime = (hours > 0 ? hours + Translator.GetString("Hours") + " " : string.Empty) + (minutes > 0 ? minutes + Translator.GetString("Minutes") + " " : string.Empty) + seconds + Translator.GetString("Seconds");
                        report.WriteString(strDoneTaskTime);
                        report.WriteEndElement();


                        // This detail element has the same shape as the one GenerateDetailsXml
                        // builds, so an updated report replaces it with a matching structure.
                        report.WriteStartElement("detail");
                        report.WriteStartElement("source");
                        report.WriteAttributeString("name", string.IsNullOrEmpty(task.SourceServer.Name) ? task.SourceServer.IpAddress.ToString() : task.SourceServer.Name);

                        OperatingSystem os = new OperatingSystem("WMI Failed");
                        try { os = ComputerResourcesHelper.GetCurrentOs(task.SourceServer); }
                        catch (Exception ex) { Log.Error(ex); }

                        report.WriteAttributeString("OS", os.Name + (os.ServicePackMajorVersion != 0 ? " SP" + os.ServicePackMajorVersion : string.Empty));

                        report.WriteStartElement("disks");
                        foreach (LogicalDisk disk in task.DisksForMigration) {
                            report.WriteStartElement("disk");
                            string capacity = string.Format("{0:f}GB", VolumeSizeConverter.ConvertToGigabytes(disk.Size));
                            report.WriteAttributeString("size", capacity);
                            report.WriteAttributeString("file-system", disk.FileSystem);
                            report.WriteString(disk.Name);
                            if (disk.ContainsOs) {
                                capacity += string.Format(" {0}", disk.OsInfo.Version);
                                if (disk.OsInfo.ServicePack != 0)
                                    capacity += string.Format(" SP{0}", disk.OsInfo.ServicePack);
                            }
                            report.WriteEndElement();
                        }
                        report.WriteEndElement();
                        report.WriteEndElement();

                        report.WriteStartElement("target");
                        string separator = string.Empty;
                        if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer ||
                            task.TargetType == MigrationTask.TargetTypeCodes.ESXServer) {
                            report.WriteAttributeString("server", string.IsNullOrEmpty(task.EsxServer.Name) ? task.EsxServer.Address : task.EsxServer.Name);
                            separator = @"/";
                        } else {
                            report.WriteAttributeString("server", string.IsNullOrEmpty(task.TargetServer.Name) ? task.TargetServer.IpAddress.ToString() : task.TargetServer.Name);
                            separator = @"\";
                        }
                        report.WriteAttributeString("vm-name", task.TargetVMName);
                        
                        report.WriteStartElement("disks-size");
                        foreach (LogicalDisk disk in task.DisksForMigration) {
                            report.WriteStartElement("disk");
                            // As in GenerateDetailsXml, a Resize of zero falls back to the
                            // original Size.
                            string capacity = string.Format("{0:f}GB", VolumeSizeConverter.ConvertToGigabytes(disk.Resize == 0 ? disk.Size : disk.Resize));
                            report.WriteAttributeString("size", capacity);
                            report.WriteString(disk.Name);
                            if (disk.ContainsOs) {
                                capacity += string.Format(" {0}", disk.OsInfo.Version);
                                if (disk.OsInfo.ServicePack != 0)
                                    capacity += string.Format(" SP{0}", disk.OsInfo.ServicePack);
                            }
                            report.WriteEndElement();
                        }
                        report.WriteEndElement();

                        report.WriteStartElement("disks");
                        // Same save-and-restore of CurrentVolume as in GenerateDetailsXml, so each
                        // disk's image path is built from its own index.
                        int currentVolume = task.CurrentVolume;
                        for (int i = 0; i < task.DisksForMigration.Count; i++) {
                            report.WriteStartElement("disk");

                            task.CurrentVolume = i;
                            report.WriteString(String.Format(@"{0}{1}{2}{1}{3}", task.TargetFolder, separator, task.TargetVMName, Path.GetFileName(task.GetCurrentTargetImageFileName)));
                            report.WriteEndElement();
                        }
                        task.CurrentVolume = currentVolume;
                        report.WriteEndElement();

                        report.WriteEndElement();
                        report.WriteEndElement();
                    }
                    report.WriteEndElement();

                    report.WriteStartElement("migration");
                    {
                        report.WriteStartElement("run");
                        {
                            report.WriteStartElement("status");
                            report.WriteAttributeString("error", task.Status == MigrationTaskStatus.Succeeded ? "0" : "1");
                            report.WriteString(Translator.GetString(typeof(MigrationTaskStatus).Name + "_" + task.Status.ToString()));
                            report.WriteEndElement();

                            report.WriteStartElement("start");
                            report.WriteString(task.StartDateTime.ToShortDateString() + " " + task.StartDateTime.ToShortTimeString());
                            report.WriteEndElement();

                            report.WriteStartElement("finish");
                            report.WriteString(currentDateTime.ToShortDateString() + " " + currentDateTime.ToShortTimeString());
                            report.WriteEndElement();

                            report.WriteStartElement("elapsed");
                            report.WriteString(strDoneTaskTime);
                            report.WriteEndElement();

                            report.WriteStartElement("transfer");
                            report.WriteString(Translator.GetString("Xml_" + task.TransferModeProperty.ToString()));
                            report.WriteEndElement();

                            report.WriteStartElement("mode");
                            if (task.UseColdMigration)
                                report.WriteString(Translator.GetString("Xml_Cold"));
                            else
                                report.WriteString(Translator.GetString("Xml_Hot"));
                            report.WriteEndElement();

                            report.WriteStartElement("notes");
                            // errmsg appears in a new report only when the task did not succeed.
                            if (task.Status != MigrationTaskStatus.Succeeded) {
                                report.WriteAttributeString("errmsg", EmailNotifier.populateLog(taskManager));
                            }
                            report.WriteString(!string.IsNullOrEmpty(EmailNotifier.TaskTypePostfix(task)) ? EmailNotifier.TaskTypePostfix(task).Replace("-", "").Trim() : "");
                            report.WriteEndElement();
                        }
                        report.WriteEndElement();
                    }
                    report.WriteEndElement();
                }

                report.WriteStartElement("copyright");
                report.WriteAttributeString("product", InvApplication.Product);
                // Full assembly version text, for example 3.2.15.7.
                string mascVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string majorVersion = mascVersion.Substring(0, mascVersion.IndexOf(".", mascVersion.IndexOf(".") + 1));
                report.WriteAttributeString("version", majorVersion + " " + Translator.GetString("Xml_Build") + " " + mascVersion);
                report.WriteAttributeString("site", Translator.GetString("Xml_Site"));
                report.WriteEndElement();

                report.WriteEndElement();

                report.WriteEndDocument();

                report.Flush();
                report.Close();
            }
            // Returned in both branches, including when updating an existing report failed and the
            // error was only logged.
            return saveFilePath;
        }

        /// <summary>
        /// Replace $$$var$$$ by resource and return Html report as a string
        /// </summary>
        /// <param name="xslString"></param>
        /// <returns></returns>
        private static string ParseXsl(string xslString) {
            // Each pass finds the first $$$ and the next $$$ after it, translates the key between
            // them and replaces that marker everywhere, then searches again from the start. For
            // example, in a$$$Title$$$b the markers sit at 1 and 9, so the key is the five
            // characters Title.
            int indexOfMarker = xslString.IndexOf("$$$");
            int indexOfMarker2 = -1;
            string resourceKey = string.Empty;
            while (indexOfMarker >= 0) {
                indexOfMarker2 = xslString.IndexOf("$$$", indexOfMarker + 1);
                // A lone $$$ with no closing marker leaves indexOfMarker2 at -1, and Substring
                // then throws ArgumentOutOfRangeException.
                resourceKey = xslString.Substring(indexOfMarker + 3, indexOfMarker2 - indexOfMarker - 3);
                // Replace handles every copy of this marker at once, so a key used several times
                // is translated in one pass.
                xslString = xslString.Replace("$$$" + resourceKey + "$$$", Translator.GetString(resourceKey));
                indexOfMarker = xslString.IndexOf("$$$");
            }
            return xslString;
        }
        /// <summary>
        /// Reads the whole file as one string; StreamReader detects the encoding from a byte order
        /// mark, and the using block disposes the reader.
        /// </summary>
        private static string ReadInputFile(string fileName) {
            string data = string.Empty;
            using (TextReader reader = new StreamReader(fileName)) {
                data = reader.ReadToEnd();
            }
            return data;
        }
        /// <summary>
        /// Writes the string with StreamWriter's default UTF-8 encoding, replacing any file already
        /// at that path.
        /// </summary>
        private static void WriteOutputFile(string fileName, string data) {
            using (TextWriter writer = new StreamWriter(fileName)) {
                writer.Write(data);
            }
        }

		/// <summary>
		/// Replace $$$var$$$ by resource and return Html report as a string
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static string PrepareHtml(string fileName) {
            // The lock is held across writing, loading and deleting the temporary stylesheet, so a
            // concurrent call cannot overwrite or delete it in between.
            lock (fileLocker) {
                string xmlFileName = fileName.Replace("hmb", "xml");
                string xmlFilePath = Path.Combine(InvApplication.LocalApplicationDataPath, savePath, xmlFileName);

                string xslFilePath = Path.Combine(InvApplication.ExecutableDirectory, xslFileName);
                string xslFilePathOut = Path.Combine(InvApplication.LocalApplicationDataPath, xslFileName);
                XslCompiledTransform xslt = new XslCompiledTransform();

                // Translates the markers first, then writes the expanded stylesheet to the
                // temporary path so that Load reads the translated version.
                string xslString = ParseXsl(ReadInputFile(xslFilePath));
                WriteOutputFile(xslFilePathOut, xslString);
                xslt.Load(xslFilePathOut);

                string result = string.Empty;
                MemoryStream mem = new MemoryStream();
                XmlTextWriter writer = new XmlTextWriter(mem, Encoding.Unicode);
                // Transforms the XML report into the memory stream through a UTF-16 writer.
                xslt.Transform(xmlFilePath, writer);

                byte[] bufferUnicode = new byte[bufferLength]; // RAM allocation every function call
                int sizeOfStreamUnicode = (int)mem.Length;
                mem.Seek(0, SeekOrigin.Begin);
                // A single Read copies at most bufferLength bytes. If the stream is longer, fewer
                // bytes than mem.Length come back and HmbException is thrown.
                int bytesUnicodeRead = mem.Read(bufferUnicode, 0, bufferLength);
                if (bytesUnicodeRead != sizeOfStreamUnicode) {
                    throw new HmbException("Error preparing HTML Report");
                }

                // The temporary stylesheet is deleted only after the read succeeds, and the result
                // is decoded from the UTF-16 bytes.
                File.Delete(xslFilePathOut);
                result = Encoding.Unicode.GetString(bufferUnicode, 0, sizeOfStreamUnicode);
                return result;
            }
		}

        /// <summary>
        /// Create html file and return its name
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string PrepareHtmlFile(string fileName) {
            // Same stylesheet steps as PrepareHtml, but the transform writes straight to an .html
            // file beside the report. For example, task1.hmb gives task1.html in Saves, and that
            // path is returned.
            lock (fileLocker) {
                string xmlFileName = fileName.Replace("hmb", "xml");
                string xmlFilePath = Path.Combine(InvApplication.LocalApplicationDataPath, savePath, xmlFileName);

                string htmlFileName = fileName.Replace("hmb", "html");
                string htmlFilePath = Path.Combine(InvApplication.LocalApplicationDataPath, savePath, htmlFileName);

                string xslFilePathOut = Path.Combine(InvApplication.LocalApplicationDataPath, xslFileName);
                string xslFilePath = Path.Combine(InvApplication.ExecutableDirectory, xslFileName);

                string xslString = ParseXsl(ReadInputFile(xslFilePath));
                WriteOutputFile(xslFilePathOut, xslString);
                XslCompiledTransform xslt = new XslCompiledTransform();
                xslt.Load(xslFilePathOut);

                // This overload reads the report from its path and creates or overwrites the HTML
                // file at htmlFilePath.
                xslt.Transform(xmlFilePath, htmlFilePath);

                // Removes the expanded stylesheet copy once the HTML file has been written.
                File.Delete(xslFilePathOut);
                return htmlFilePath;
            }
        }
        #endregion
    }
}
