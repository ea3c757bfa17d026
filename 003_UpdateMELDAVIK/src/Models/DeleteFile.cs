/*
 * Deletes one named file, or every file matching a "*.ext" or "*.*" pattern, from a folder
 * resolved against a root kind, first copying each file under WorkDir. The constructor fills the
 * fields from an XML element. Operation rewrites From into an absolute folder, then copies and
 * deletes file by file. It collects log entries in LogInfo and sets OperationWithErrors on
 * failures. ReturnLogInfo formats a single entry from the same fields.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;
using System.Xml;

namespace UpdateMELDAVIK.Models
{
    public class DeleteFile : BaseOperation
    {
        /// <summary>
        /// Root kind for From: complex, system, system32 or mqexits, case-insensitive; other values
        /// leave From unchanged.
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// Folder holding the files; it must end in a backslash, because names are appended to it
        /// directly.
        /// </summary>
        public string From { get; set; }
        /// <summary>
        /// Either a bare file name or a pattern starting with "*."; the pattern is checked on the
        /// whole value, so it carries no folder part.
        /// </summary>
        public string file { get; set; }

        public DeleteFile(XmlElement element)
        {
            this.file = element.InnerText;
            this.From = element.GetAttribute("From");
            this.Path = element.GetAttribute("Path");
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
                string workFrom = "";
                // tempFrom keeps the relative folder from XML, for the backup path WorkDir +
                // tempFrom.
                string tempFrom = this.From;
                // complex prefixes the parent of the executable's folder, system the System folder
                // beside the system directory, system32 the system directory plus a backslash, and
                // mqexits the registry FilePath plus \exits\.
                switch (this.Path.ToLower())
                {
                    case "complex":
                        workFrom = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        workFrom = workFrom.Remove(workFrom.LastIndexOf("\\") + 1);
                        this.From = workFrom + this.From;
                        break;
                    case "system":
                        workFrom = Environment.SystemDirectory;
                        workFrom = workFrom.Remove(workFrom.LastIndexOf("\\") + 1);
                        workFrom = workFrom + "System\\";
                        this.From = workFrom + this.From;
                        break;
                    case "system32":
                        workFrom = Environment.SystemDirectory;
                        this.From = workFrom + "\\" + this.From;
                        break;
                    case "mqexits":
                        RegistryKey LocalUKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\IBM\\MQSeries\\CurrentVersion");
                        workFrom = LocalUKey.GetValue("FilePath").ToString();
                        LocalUKey.Close();
                        this.From = workFrom + "\\exits\\" + this.From;
                        break;
                }
                // Pattern mode; a file value shorter than two characters makes Substring throw
                // into the outer catch.
                if (this.file.Substring(0,2) == "*.")
                {
                    string ss = "";
                    // Only files directly in From are listed; a missing From makes GetFiles throw
                    // into the outer catch, so nothing is deleted.
                    DirectoryInfo udir = new DirectoryInfo(this.From);
                    foreach (FileInfo file in udir.GetFiles())
                    {
                        // "*.*" selects all files; any other pattern falls through to a
                        // case-sensitive suffix match.
                        if (this.file.Substring(2) == "*")
                        {
                            if (file.Name != "update.spficonf" && file.Name != "LogUpdate.txt")
                            {
                                // The backup runs before the delete: FileNotFoundException is
                                // ignored so the delete still runs, while any other backup failure
                                // logs an error and skips this file with continue, leaving it in
                                // place.
                                try
                                {
                                    System.IO.Directory.CreateDirectory(this.WorkDir + tempFrom);
                                    System.IO.File.Copy(this.From + file.Name, this.WorkDir + tempFrom + file.Name, true);
                                }
                                catch (FileNotFoundException) { }
                                catch (Exception ex)
                                {
                                    ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteFile: Удаление файла " + file.Name + " из каталога: (" + this.Path + ") " + this.From + "\r\n" +
                                                                         new string(' ', 22) + "Статус: ОШИБКА - " + ex.Message.TrimEnd() + "\r\n";
                                    this.OperationWithErrors = true;
                                    continue;
                                }
                                try
                                {
                                    // The delete runs only after the backup succeeded or found no
                                    // file; a failure here is logged for this file, and the loop
                                    // goes on.
                                    System.IO.File.Delete(this.From + file.Name);
                                    ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteFile: Удаление файла " + file.Name + " из каталога: (" + this.Path + ") " + this.From + "\r\n" +
                                                  new string(' ', 22) + "Статус: УСПЕШНО" + "\r\n";
                                }
                                catch (Exception ex)
                                {
                                    ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteFile: Удаление файла " + file.Name + " из каталога: (" + this.Path + ") " + this.From + "\r\n" +
                                                              new string(' ', 22) + "Статус: ОШИБКА - " + ex.Message.TrimEnd() + "\r\n";
                                    this.OperationWithErrors = true;
                                }
                            }
                        }
                        else
                        {
                            // For "*.log", the suffix compared is ".log".
                            if (file.Name.EndsWith(this.file.Substring(1)))
                            {
                                if (file.Name != "update.spficonf" && file.Name != "LogUpdate.txt")
                                {
                                    try
                                    {
                                        System.IO.Directory.CreateDirectory(this.WorkDir + tempFrom);
                                        System.IO.File.Copy(this.From + file.Name, this.WorkDir + tempFrom + file.Name, true);
                                    }
                                    catch (FileNotFoundException) { }
                                    catch (Exception ex)
                                    {
                                        ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteFile: Удаление файла " + file.Name + " из каталога: (" + this.Path + ") " + this.From + "\r\n" +
                                                                        new string(' ', 22) + "Статус: ОШИБКА - " + ex.Message.TrimEnd() + "\r\n";
                                        this.OperationWithErrors = true;
                                        continue;
                                    }
                                    try
                                    {
                                        System.IO.File.Delete(this.From + file.Name);
                                        ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteFile: Удаление файла " + file.Name + " из каталога: (" + this.Path + ") " + this.From + "\r\n" +
                                                      new string(' ', 22) + "Статус: УСПЕШНО" + "\r\n";
                                    }
                                    catch (Exception ex)
                                    {
                                        ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteFile: Удаление файла " + file.Name + " из каталога: (" + this.Path + ") " + this.From + "\r\n" +
                                                              new string(' ', 22) + "Статус: ОШИБКА - " + ex.Message.TrimEnd() + "\r\n";
                                        this.OperationWithErrors = true;
                                    }
                                }
                            }
                        }
                    }
                    // LogInfo holds one entry per file attempted, and it is empty when nothing
                    // matched.
                    this.LogInfo = ss;
                }
                else
                {
                    // If the file is missing, the backup throws FileNotFoundException, which is
                    // ignored, and File.Delete does nothing for a missing file in an existing
                    // folder, so the step still logs success; a missing folder instead raises
                    // DirectoryNotFoundException, which is logged as an error.
                    try
                    {
                        System.IO.Directory.CreateDirectory(this.WorkDir + tempFrom);
                        System.IO.File.Copy(this.From + this.file, this.WorkDir + tempFrom + this.file, true);
                    }
                    catch (FileNotFoundException) { }
                    catch (Exception ex)
                    {
                        // When the backup fails for another reason, the file is left untouched and
                        // the step ends with an error entry.
                        this.LogInfo = ReturnLogInfo(ex.Message);
                        this.OperationWithErrors = true;
                        return;
                    }
                    // Delete errors are not caught here; they go to the outer catch, which also
                    // shows a message box.
                    System.IO.File.Delete(this.From + this.file);
                    this.LogInfo = ReturnLogInfo(null);
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-file handling set the flag, show a message box and put a
                // single error entry in LogInfo.
                this.OperationWithErrors = true;
                MessageBox.Show(ex.Message, "Обновление СПФИ: Удаление файла");
                this.LogInfo = ReturnLogInfo(ex.Message);
            }
        }

        /// <summary>
        /// After Operation, the From shown in the pattern form is already absolute.
        /// </summary>
        public override string ReturnDesciption()
        {
            if (this.file.Substring(0,2) != "*.")
                return "Удаление файла " + this.file;
            else
                return "Удаление файлов (" + this.file + ") из каталога " + this.From; 
        }

        /// <summary>
        /// null gives success, the exact skip text gives not executed, and anything else is
        /// appended as the error reason with trailing whitespace removed.
        /// </summary>
        public override string ReturnLogInfo(string ErrorDescription)
        {
            if (ErrorDescription == null)
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteFile: Удаление файла " + this.file + " из каталога: (" + Path + ") " + this.From + "\r\n" + new string(' ', 22) + "Статус: УСПЕШНО";
            else if (ErrorDescription == "Операция была пропущена.")
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteFile: Удаление файла " + this.file + " из каталога: (" + Path + ") " + this.From + "\r\n" + new string(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
            else
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteFile: Удаление файла " + file + " из каталога: (" + Path + ") " + this.From +
                    "\r\n" + new string(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd();
        }

    }
}
