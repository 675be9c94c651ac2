/*
 * Static helpers for the LV export: finding a temporary folder, asking the user for an output
 * path, running the IFC and GAEB exports into that folder, reporting messages, and building zip
 * entries and link XML. GetNewFileName picks a command-line prompt when an Editor is given and a
 * save dialog when it is null, and LogAndShowMessage makes the same choice for output. ExportIFC
 * and ExportGaeb each write one file into the temporary folder and hand back a mapping from
 * AutoCAD object ids to IFC GUIDs or GAEB ids. ConvertToLink and AppendLinks turn paired ids into
 * link-schema records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.Export.GAEB;
using ZENRETIA.ForAutoCAD.Export.LV.LinkSchema;
using Microsoft.Win32;
using NLog;
using System.Windows;
using System.IO.Compression;
using System.Text;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using System.Xml.Serialization;

namespace ZENRETIA.ForAutoCAD.Export.LV
{
    public static class Extensions
    {
        /// <summary>
        /// Any exception is logged at fatal level and not rethrown, so a failed cleanup never stops
        /// the caller.
        /// </summary>
        public static void DeleteFile(ILogger logger, FileInfo tempDir)
        {
            try
            {
                tempDir.Delete();
            }
            catch (Exception exc)
            {
                logger.Fatal($"Failed deleting directory {tempDir.FullName} | {exc}");
            }
        }

        /// <summary>
        /// The GUIDs are written to the objects and the mapping is filled before the export command
        /// runs; IFCExtension.Export throws if no IFC file appears afterwards.
        /// </summary>
        public static FileInfo ExportIFC(ILogger logger, Editor editor, string acadFileName, string tempDirName, IEnumerable<ObjectId> exportedObjects, out IDictionary<ObjectId, string> ifcMappings)
        {
            var ifcExporter = new IFCExtension(editor, acadFileName, tempDirName);
            ifcMappings = ifcExporter.SetGUIDs(logger, exportedObjects);
            ifcExporter.Export();
            return ifcExporter.IfcFileInfo;
        }

        public static FileInfo ExportGaeb(Document document, CostsService costsService, string acadFileName, string tempDirName, out ILookup<ObjectId, string> gaebMappings, out GaebExportResult gaebExportResult)
        {
            // The temp folder and drawing name are joined and the extension is replaced with the
            // enum member's name, so "plan.dwg" in the temp folder becomes "plan.X81".
            var gaebFileInfo = new FileInfo(Path.ChangeExtension(Path.Combine(tempDirName, acadFileName), nameof(GaebDataExchangePhase.X81)));
            // An older file of the same name is removed first, so output from an earlier run is
            // not left in its place.
            if (gaebFileInfo.Exists)
            {
                gaebFileInfo.Delete();
            }


            var gaebExportOptions = new GaebExportOptions
            {
                OutputFile = gaebFileInfo,
                Phase = GaebDataExchangePhase.X81,
            };
            gaebExportResult = new GaebExportService(costsService).Export(document, gaebExportOptions);

            // Grouping by object id into a lookup keeps every GAEB id of an object that maps to
            // several of them.
            gaebMappings = gaebExportResult.GaebMappings.ToLookup(kv => kv.Key, kv => kv.Value);

            return gaebFileInfo;
        }

        public static void LogAndShowMessage(ILogger logger, string message, string title, Exception exc, Editor editor)
        {
            DoEvents();
            var sb = new StringBuilder(message);
            // The logger gets the plain message, with the exception passed separately; the
            // exception text is appended only for the editor or dialog output.
            logger.Info(exc, sb.ToString());
            if (exc != null)
            {
                sb.Append("|" + exc.ToString());
            }
            // With an editor the text goes to the command line; with no editor a WPF message box
            // is shown instead.
            if (editor != null)
            {
                editor.WriteMessage(sb.ToString());
            }
            else
            {
                ShowMessageBox(sb.ToString(), title);
            }
        }

        // A method of its own, so that the command-line path above runs where WPF cannot load.
        private static void ShowMessageBox(string message, string title) => MessageBox.Show(message, title, MessageBoxButton.OK);

        /// <summary>
        /// Returns null when the user escapes or cancels; otherwise returns a path that does not
        /// exist on disk when the method returns.
        /// </summary>
        public static FileInfo GetNewFileNameUsingEditor(
            ILogger logger,
            Editor editor,
            string defaultName,
            string message)
        {
            var options = new PromptStringOptions(message) { DefaultValue = defaultName };
            var strRes = editor.GetString(options);
            if (strRes.Status != PromptStatus.OK)
            {
                return null;
            }
            var result = new FileInfo(strRes.StringResult);
            if (result.Exists)
            {
                var keyOpt = new PromptKeywordOptions($"{result.FullName} exists! Ovewrite? ");
                keyOpt.Keywords.Add("Yes");
                keyOpt.Keywords.Add("No");
                keyOpt.Keywords.Add("Cancel");
                keyOpt.Keywords.Default = "Yes";
                var keyRes = editor.GetKeywords(keyOpt);
                // Cancel or Escape returns null, which callers must treat as an aborted export.
                if (keyRes.Status != PromptStatus.OK || keyRes.StringResult == "Cancel")
                {
                    return null;
                }
                else if (keyRes.StringResult == "No")
                {
                    // "No" asks again with the same default, so each refusal adds one more nested
                    // call until the user picks a free name, overwrites or cancels.
                    return GetNewFileNameUsingEditor(
                        logger,
                        editor,
                        defaultName,
                        message);
                }
            }
            // Creating and then deleting the file truncates and removes an existing file the user
            // chose to overwrite. If the path cannot be written, the exception from Create reaches
            // the caller.
            result.Create().Close();
            result.Delete();
            return result;
        }

        public static FileInfo GetNewFileNameUsingWindow(
            ILogger logger,
            FileInfo fileInfo,
            string dialogBoxTitle,
            string message)
        {
            // Pending window messages are handled before the modal dialog opens.
            DoEvents();

            // Configure save file dialog box.
            var dlg = new SaveFileDialog()
            {
                InitialDirectory = fileInfo.DirectoryName,
                Title = dialogBoxTitle + " - " + message,
                FileName = fileInfo.Name,
                Filter = "MMC File|*.MMC",
            };

            // Show save file dialog box.
            if (dlg.ShowDialog() == true)
            {
                fileInfo = new FileInfo(dlg.FileName);
                if (!fileInfo.Extension.Equals("MMC", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Path.ChangeExtension replaces the last extension, so "plan.txt" becomes
                    // "plan.mmc".
                    fileInfo = new FileInfo(Path.ChangeExtension(dlg.FileName, "mmc"));
                }
                // Removing an existing file leaves the path free for a writer that creates a new
                // file. If the delete fails, the error box is shown and the path is still
                // returned.
                if (fileInfo.Exists)
                {
                    try
                    {
                        fileInfo.Delete();
                    }
                    catch (Exception exc)
                    {
                        logger.Error(exc);
                        MessageBox.Show("Cannot overwrite the file\n" + fileInfo.FullName + "!",
                            dialogBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            else
            {
                MessageBox.Show("No file selected! Exiting command!",
                            dialogBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
            return fileInfo;
        }

        public static FileInfo GetNewFileName(
            ILogger logger,
            Editor editor,
            FileInfo fileInfo,
            string dialogBoxTitle,
            string message)
        {
            if (editor == null)
            {
                return GetNewFileNameUsingWindow(logger, fileInfo, dialogBoxTitle, message);
            }
            // The prompt's default value is the suggested file's full path.
            return GetNewFileNameUsingEditor(logger, editor, fileInfo.FullName, message);
        }

        public static DirectoryInfo GetTemporaryDirectory(ILogger logger)
        {
            // Gives a path such as "%TEMP%\Autodesk\ACAD" under the user's temp folder.
            string tempDirPath = Path.Combine(Path.GetTempPath(), "Autodesk", "ACAD");
            var tempDir = CreateDirectory(logger, ref tempDirPath);

            // CreateDirectory returns a DirectoryInfo even when creation failed, so a null result
            // here means the folder is not on disk.
            return !tempDir.Exists ? null : tempDir;
        }

        /// <summary>
        /// The path is passed by ref so the caller sees any shortened path that was actually
        /// created.
        /// </summary>
        public static DirectoryInfo CreateDirectory(ILogger logger, ref string directoryFullPath)
        {

            if (!Directory.Exists(directoryFullPath))
            {
                try
                {
                    Directory.CreateDirectory(directoryFullPath);
                }
                catch (PathTooLongException pathTooLongEx)
                {
                    // Drops the last character and tries again, for example "...\ACAD" becomes
                    // "...\ACA". This repeats until creation succeeds or another exception ends
                    // the recursion.
                    string newPath = directoryFullPath.Substring(0, directoryFullPath.Length - 1);
                    logger.Error(pathTooLongEx);
                    logger.Error($"Trying trimming the directory name {directoryFullPath} to {newPath}");
                    directoryFullPath = newPath;
                    return CreateDirectory(logger, ref directoryFullPath);
                }
                catch (Exception exc)
                {
                    // Other failures are only logged. The DirectoryInfo below is still returned,
                    // and its Exists property shows the outcome.
                    logger.Fatal(exc);
                }
            }
            return new DirectoryInfo(directoryFullPath);
        }

        public static void DoEvents()
        {
            // Handles the WinForms message queue so that pending UI messages are processed before
            // the caller continues.
            System.Windows.Forms.Application.DoEvents();
        }

        public static string ToString(IDictionary<ObjectId, string> dict)
        {
            var sb = new StringBuilder();
            sb.Append("Mapped object ids: ");
            sb.Append(String.Join("\t", dict.Select(v => $"ObjId: {v.Key} -> IfcId: {v.Value}")));
            return sb.ToString();
        }

        public static void AddFileToZip(this ZipArchive zipArchive, FileInfo fileToAdd)
        {
            // The entry takes the bare file name with no folder, which is the same name
            // LVExportService writes as each model's data location.
            zipArchive.CreateEntryFromFile(fileToAdd.FullName, fileToAdd.Name);
        }
        
        /// <summary>
        /// One shared generator, so calls made in quick succession do not repeat the same seed.
        /// </summary>
        private static Random random = new Random();
        public static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            // Each of the length positions picks one of the 36 characters independently; a length
            // of 4 gives a result like "K7Q2".
            return new string(Enumerable.Repeat(chars, length)
              .Select(s => s[random.Next(s.Length)]).ToArray());
        }

        /// <summary>
        /// Compares public fields by reflection, either the named ones or all of them. A name that
        /// is not a public field makes GetField return null, so that lambda throws. Values are
        /// compared with Equals on obj1's value. A type with no public fields compares equal,
        /// because All over an empty set is true.
        /// </summary>
        public static bool AreAttributesEqual<T>(this T obj1, T obj2, string[] attributes = null)
        {
            if (attributes != null)
            {
                return attributes.All(attribute =>
                {
                    var field = typeof(T).GetField(attribute);
                    return field.GetValue(obj1).Equals(field.GetValue(obj2));
                });
            }

            return typeof(T).GetFields().All(attribute => attribute.GetValue(obj1).Equals(attribute.GetValue(obj2)));
        }

        public static Link_Type ConvertToLink(this LinkElement element)
        {
            // A link always has exactly two relata: the GAEB side first, the IFC side second.
            var link = new Link_Type()
            {
                Relatum = new Relatum_Type[2]
            };

            link.Relatum[0] = new Relatum_Type()
            {
                id = element.GaebId,
                m = "M1"
            };

            link.Relatum[1] = new Relatum_Type()
            {
                id = element.IfcId,
                m = "M2"
            };

            return link;
        }

        public static XmlSerializer GetSerialiser(this object obj)
        {
            // Uses the runtime type, so a derived object is serialised as its own type.
            return new XmlSerializer(obj.GetType());
        }

        public static void AppendLinks(this LinkModel_Type linkModel, IEnumerable<LinkElement> links)
        {
            // Assigns a new array, so any links already on the model are replaced, not added to.
            linkModel.Link = links.Select(elem => elem.ConvertToLink()).ToArray();
        }
    }
}
