/*
 * Copies a directory tree described by one XML element from a source folder to a destination
 * folder. Each relative path is resolved against a base folder chosen by a keyword. The
 * constructor only stores attribute strings. Operation rewrites From and To in place to their
 * resolved paths; if the destination already exists, it first copies the source tree into the work
 * directory. It then mirrors every subdirectory and file into the destination, reporting through
 * LogInfo and OperationWithErrors. Because From and To are overwritten, Operation should run once
 * per instance, and ReturnDesciption and ReturnLogInfo show resolved paths only after it has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using System.Reflection;
using System.Windows;

namespace UpdateMELDAVIK.Models
{
    /// <summary>
    /// One folder-copy step read from XML. The recognised path keywords are "complex", "system",
    /// "system32" and "mqexits"; any other value leaves the path exactly as written.
    /// </summary>
    public class CopyFolder : BaseOperation
    {
        /// <summary>
        /// Base keyword for From. XmlElement.GetAttribute returns an empty string for a missing
        /// attribute, so an absent keyword matches no case and From is used unchanged.
        /// </summary>
        public String SourcePath { get; set; }
        public String From { get; set; }
        /// <summary>
        /// Base keyword for To; when it is empty, Operation applies SourcePath's keyword to To
        /// instead.
        /// </summary>
        public String DestinationPath { get; set; }
        public String To { get; set; }
        /// <summary>
        /// Stores every attribute as a raw string with no checks. The inherited If_* condition
        /// fields are filled here but are not read by Operation in this class.
        /// </summary>
        public CopyFolder(XmlElement element)
        {
            this.SourcePath = element.GetAttribute("SourcePath");
            this.From = element.GetAttribute("From");
            this.DestinationPath = element.GetAttribute("DestinationPath");
            this.To = element.GetAttribute("To");
            this.If_FileExist = element.GetAttribute("If_FileExist");
            this.If_FileExist_Path = element.GetAttribute("If_FileExist_Path");
            this.If_RegKeyExist_Name = element.GetAttribute("If_RegKeyExist_Name");
            this.If_RegKeyExist_Path = element.GetAttribute("If_RegKeyExist_Path");
            this.If_RegKey_Path = element.GetAttribute("If_RegKey_Path");
            this.If_RegKey_Name = element.GetAttribute("If_RegKey_Name");
            this.If_RegKey_Value = element.GetAttribute("If_RegKey_Value");
        }
        public override void Operation()
        {
            try
            {
                // Scratch holder for the base folder computed by whichever keyword case matches.
                string value = "";
                // Keeps the unresolved From so the backup lands under WorkDir with the same
                // relative name. WorkDir and fromTemp are joined by plain concatenation, so any
                // separator must come from one of them.
                string fromTemp = From;

                switch (SourcePath.ToLower())
                {
                    // Parent of the folder holding the running assembly, with a trailing
                    // backslash. For an assembly in C:\Prog\App\Bin, the value becomes
                    // C:\Prog\App\, and From "Data" resolves to C:\Prog\App\Data.
                    case "complex":
                        value = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        value = value.Remove(value.LastIndexOf("\\") + 1);
                        From = value + From;
                        break;

                    // Replaces the last segment of the system directory with System:
                    // C:\Windows\System32 is cut to C:\Windows\ and then becomes
                    // C:\Windows\System\.
                    case "system":
                        value = Environment.SystemDirectory;
                        value = value.Remove(value.LastIndexOf("\\") + 1);
                        value += "System\\";
                        From = value + From;
                        break;
                    // SystemDirectory has no trailing backslash, so one is inserted before From.
                    case "system32":
                        value = Environment.SystemDirectory;
                        From = value + "\\" + From;
                        break;
                    // Reads FilePath from the local-machine registry key. If the key or the value
                    // is absent, the dereference throws and the outer catch reports it with a
                    // message box.
                    case "mqexits":
                        RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IBM\MQSeries\CurrentVersion");
                        value = baseKey.GetValue("FilePath").ToString();
                        baseKey.Close();
                        From = value + "\\exits\\" + From;
                        break;
                }

                // A non-empty DestinationPath picks To's base on its own; otherwise the else
                // branch gives To the same base as From.
                if (DestinationPath != null && DestinationPath != "")
                {
                    switch (DestinationPath.ToLower())
                    {
                        case "complex":
                            value = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            value = value.Remove(value.LastIndexOf("\\") + 1);
                            To = value + To;
                            break;
                        case "system":
                            value = Environment.SystemDirectory;
                            value = value.Remove(value.LastIndexOf("\\") + 1);
                            value += "System\\";
                            To = value + To;
                            break;
                        case "system32":
                            value = Environment.SystemDirectory;
                            To = value + "\\" + To;
                            break;
                        case "mqexits":
                            RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IBM\MQSeries\CurrentVersion");
                            value = baseKey.GetValue("FilePath").ToString();
                            baseKey.Close();
                            To = value + "\\exits\\" + To;
                            break;
                    }
                }
                else
                {
                    switch (SourcePath.ToLower())
                    {
                        case "complex":
                            value = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            value = value.Remove(value.LastIndexOf("\\") + 1);
                            To = value + To;
                            break;
                        case "system":
                            value = Environment.SystemDirectory;
                            value = value.Remove(value.LastIndexOf("\\") + 1);
                            value += "System\\";
                            To = value + To;
                            break;
                        case "system32":
                            value = Environment.SystemDirectory;
                            To = value + "\\" + To;
                            break;
                        case "mqexits":
                            RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IBM\MQSeries\CurrentVersion");
                            value = baseKey.GetValue("FilePath").ToString();
                            baseKey.Close();
                            To = value + "\\exits\\" + To;
                            break;
                    }
                }

                // When the destination exists, the source tree is first copied into the work
                // directory, and the copy into To overwrites existing files. When it does not
                // exist, To is built fresh with copies that do not overwrite.
                if (System.IO.Directory.Exists(To))
                {
                    try
                    {
                        // Backup step: a FileNotFoundException is ignored and the copy continues.
                        // Any other failure, including DirectoryNotFoundException for a missing
                        // From, logs the message, sets the error flag and returns before To is
                        // touched, without a message box.
                        Directory.CreateDirectory(WorkDir + fromTemp);
                        // Each path is made relative by cutting From's length and the leading
                        // backslash: with From C:\App\Data, C:\App\Data\sub\x becomes sub\x and is
                        // recreated under the target.
                        foreach (string dirPath in Directory.GetDirectories(From, "*", SearchOption.AllDirectories))
                            if (!System.IO.Directory.Exists(System.IO.Path.Combine(WorkDir + fromTemp, dirPath.Substring(From.Length).TrimStart(new[] { '\\' }))))
                                Directory.CreateDirectory(System.IO.Path.Combine(WorkDir + fromTemp, dirPath.Substring(From.Length).TrimStart(new[] { '\\' })));
                        // Files are copied only after all directories exist, because File.Copy
                        // does not create missing folders.
                        foreach (string newPath in Directory.GetFiles(From, "*", SearchOption.AllDirectories))
                            File.Copy(newPath, System.IO.Path.Combine(WorkDir + fromTemp, newPath.Substring(From.Length).TrimStart(new[] { '\\' })), true);
                    }
                    catch (System.IO.FileNotFoundException) { }
                    catch (Exception ex)
                    {
                        LogInfo = ReturnLogInfo(ex.Message);
                        OperationWithErrors = true;
                        return;
                    }

                    // CreateDirectory does nothing when To already exists. Directories are created
                    // before files here for the same reason as in the backup.
                    Directory.CreateDirectory(To);
                    foreach (string dirPath in Directory.GetDirectories(From, "*", SearchOption.AllDirectories))
                        if (!System.IO.Directory.Exists(System.IO.Path.Combine(To, dirPath.Substring(From.Length).TrimStart(new[] { '\\' }))))
                            Directory.CreateDirectory(System.IO.Path.Combine(To, dirPath.Substring(From.Length).TrimStart(new[] { '\\' })));
                    // Overwrite is on because To existed and may already contain these files.
                    foreach (string newPath in Directory.GetFiles(From, "*", SearchOption.AllDirectories))
                        File.Copy(newPath, System.IO.Path.Combine(To, newPath.Substring(From.Length).TrimStart(new[] { '\\' })), true);

                    // Reached only after both copies finish, so null yields the success entry.
                    LogInfo = ReturnLogInfo(null);
                }
                else
                {
                    // To did not exist, so target files are new. A file that is somehow already
                    // present would make the non-overwriting File.Copy throw IOException into the
                    // outer catch.
                    Directory.CreateDirectory(To);
                    foreach (string dirPath in Directory.GetDirectories(From, "*",
                        SearchOption.AllDirectories))
                        Directory.CreateDirectory(System.IO.Path.Combine(To, dirPath.Substring(From.Length).TrimStart(new[] { '\\' })));
                    foreach (string newPath in Directory.GetFiles(From, "*",
                        SearchOption.AllDirectories))
                        File.Copy(newPath, System.IO.Path.Combine(To, newPath.Substring(From.Length).TrimStart(new[] { '\\' })));
                    LogInfo = ReturnLogInfo(null);
                }




            }
            catch (Exception e)
            {
                // Catches failures in path resolution or in the copy into To. Unlike a backup
                // failure, this also shows a modal message box, which holds the calling thread
                // until it is dismissed.
                OperationWithErrors = true;
                LogInfo = ReturnLogInfo(e.Message);
                MessageBox.Show(e.Message, "Обновление СПФИ: Копирование каталога");
            }
        }

        /// <summary>
        /// Uses From, which holds the raw attribute before Operation and the resolved path
        /// afterwards.
        /// </summary>
        public override string ReturnDesciption()
        {
            return "Копирование каталога " + this.From;
        }

        /// <summary>
        /// Builds a two-line entry: a timestamped header naming both keywords and both paths, then
        /// a status line.
        /// </summary>
        public override string ReturnLogInfo(String ErrorDescription)
        {
            String returnValue = "";
            // Null means success, and the exact skip text selects the not-executed status. Any
            // other string is taken as an error message and trimmed at its end.
            if (ErrorDescription == null)
            {
                // The prefix "[yyyy-MM-dd HH:mm:ss] " is 22 characters (1+10+1+8+1+1), so 22
                // spaces line the status up under the text that follows the timestamp.
                returnValue = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFolder: Копирование каталога (" + this.SourcePath + ") " + this.From + " в каталог: (" + this.DestinationPath + ") " + this.To + "\r\n" +
                                    new String(' ', 22) + "Статус: УСПЕШНО";
            }
            else if ((ErrorDescription == "Операция была пропущена."))
            {
                returnValue = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFolder: Копирование каталога (" + this.SourcePath + ") " + this.From + " в каталог: (" + this.DestinationPath + ") " + this.To + "\r\n" +
                                    new String(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
            }
            else
            {
                returnValue = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFolder: Копирование каталога (" + this.SourcePath + ") " + this.From + " в каталог: (" + this.DestinationPath + ") " + this.To + "\r\n" +
                                    new String(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd();
            }

            return returnValue;
        }
    }
}
