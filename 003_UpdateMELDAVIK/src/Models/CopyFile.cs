/*
 * Copies files from a fixed source folder beside the program's own folder into a target folder,
 * first keeping a copy of any file it is about to overwrite. The constructor reads the file spec,
 * the root kind and the target folder from one XML element. Operation turns the target into an
 * absolute path, then copies either one named file or every file matching a "*.ext" or "*.*"
 * pattern. It leaves a text log in LogInfo and sets OperationWithErrors when something fails.
 * ReturnLogInfo and ReturnDesciption build the log entry and the short description from the same
 * fields.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;
using System.Xml;

namespace UpdateMELDAVIK.Models
{
    /// <summary>
    /// One file-copy step described by an XML element; the fields are filled once in the
    /// constructor, and Operation rewrites To into an absolute path.
    /// </summary>
    public class CopyFile : BaseOperation
    {
        /// <summary>
        /// Source spec relative to the source root, such as "bin\a.dll", or a folder part followed
        /// by a "*." pattern; the folder part must end in a backslash because it is joined by plain
        /// concatenation.
        /// </summary>
        public string file { get; set; }
        /// <summary>
        /// Root kind for To, compared case-insensitively: complex, system, system32 or mqexits; any
        /// other value, including the empty string of an absent attribute, leaves To as written.
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// Target folder; it must end in a backslash, since file names are appended to it directly.
        /// </summary>
        public string To { get; set; }

        public CopyFile(XmlElement element)
        {
            // GetAttribute returns an empty string for an absent attribute, not null, so every
            // field set here is non-null.
            this.file = element.InnerText;
            this.Path = element.GetAttribute("Path");
            this.To = element.GetAttribute("To");
            // The If_ fields are inherited and only stored here; nothing in this class reads them.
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
                // tempTo keeps the relative target as read from XML, because To is overwritten
                // below; backups go to WorkDir + tempTo, so they mirror the relative layout.
                string tempTo = this.To;
                switch (this.Path.ToLower())
                {
                    // complex roots To at the parent of the executable's folder; for example, an
                    // exe in C:\Prog\Update gives C:\Prog\, so To "Client\" becomes
                    // C:\Prog\Client\.
                    case "complex":
                        workFrom = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        workFrom = workFrom.Remove(workFrom.LastIndexOf("\\") + 1);
                        this.To = workFrom + this.To;
                        break;
                    // system cuts C:\Windows\system32 back to C:\Windows\ and then prefixes
                    // C:\Windows\System\.
                    case "system":
                        workFrom = Environment.SystemDirectory;
                        workFrom = workFrom.Remove(workFrom.LastIndexOf("\\") + 1);
                        workFrom = workFrom + "System\\";
                        this.To = workFrom + this.To;
                        break;
                    // Environment.SystemDirectory has no trailing backslash, so one is inserted
                    // before the relative part.
                    case "system32":
                        workFrom = Environment.SystemDirectory;
                        this.To = workFrom + "\\" + this.To;
                        break;
                    // mqexits roots To at the exits subfolder under the FilePath value of this
                    // registry key; if the key is absent, OpenSubKey returns null and the
                    // resulting exception reaches the outer catch.
                    case "mqexits":
                        RegistryKey LocalUKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\IBM\\MQSeries\\CurrentVersion");
                        workFrom = LocalUKey.GetValue("FilePath").ToString();
                        LocalUKey.Close();
                        this.To = workFrom + "\\exits\\" + this.To;
                        break;
                }
                // _path2 is the source root, Backups\DATA\ under the parent of the executable's
                // folder; for example, an exe in C:\Prog\Update gives C:\Prog\Backups\DATA\.
                string _path2 = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                _path2 = _path2.Remove(_path2.LastIndexOf("\\") + 1) + "Backups\\DATA\\";

                // File.Copy does not create folders, so the target folder is made first.
                if (!Directory.Exists(this.To))
                {
                    Directory.CreateDirectory(this.To);
                }
                // Pattern mode applies when the last segment of file starts with "*."; a last
                // segment shorter than two characters makes Substring throw, which the outer catch
                // handles.
                if (this.file.Substring(this.file.LastIndexOf('\\') + 1).Substring(0, 2) == "*.")
                {
                    string ss = "";
                    // Lists the source folder named by the folder part of file, so "lib\*.dll"
                    // lists C:\Prog\Backups\DATA\lib\; subfolders are not visited.
                    DirectoryInfo udir = new DirectoryInfo(_path2 + this.file.Substring(0, this.file.LastIndexOf('\\') + 1));
                    foreach (FileInfo file in udir.GetFiles())
                    {
                        // For "*.*", the text after the first two characters is "*", and every
                        // file is selected.
                        if (this.file.Substring(this.file.LastIndexOf('\\') + 1).Substring(2) == "*")
                        {
                            // These two names are never copied in pattern mode.
                            if (file.Name != "update.spficonf" && file.Name != "LogUpdate.txt")
                            {
                                // An existing target is first copied to WorkDir + tempTo and then
                                // overwritten; a failure in either step logs an error for this
                                // file only, and the loop goes on.
                                if (File.Exists(this.To + file.Name))
                                {
                                    try
                                    {
                                        System.IO.Directory.CreateDirectory(this.WorkDir + tempTo);
                                        System.IO.File.Copy(this.To + file.Name, this.WorkDir + tempTo + file.Name, true);
                                        System.IO.File.Copy(_path2 + this.file.Substring(0, this.file.LastIndexOf('\\') + 1) + file.Name, this.To + file.Name, true);
                                        // new string(' ', 22) matches the width of the
                                        // "[yyyy-MM-dd HH:mm:ss] " prefix, so the status line
                                        // starts under the operation name.
                                        ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + file.Name + " в каталог: (" + this.Path + ") " + this.To + "\r\n" +
                                           new string(' ', 22) + "Статус: УСПЕШНО" + "\r\n";
                                    }
                                    catch (Exception ex)
                                    {
                                        ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + file.Name + " в каталог: (" + this.Path + ") " + this.To + "\r\n" +
                                            new string(' ', 22) + "Статус: ОШИБКА - " + ex.Message.TrimEnd() + "\r\n";
                                        this.OperationWithErrors = true;
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        System.IO.File.Copy(_path2 + this.file.Substring(0, this.file.LastIndexOf('\\') + 1) + file.Name, this.To + file.Name, true);
                                        ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + file.Name + " в каталог: (" + this.Path + ") " + this.To + "\r\n" +
                                           new string(' ', 22) + "Статус: УСПЕШНО" + "\r\n";
                                    }
                                    catch (Exception ex)
                                    {
                                        ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + file.Name + " в каталог: (" + this.Path + ") " + this.To + "\r\n" +
                                           new string(' ', 22) + "Статус: ОШИБКА - " + ex.Message.TrimEnd() + "\r\n";
                                        this.OperationWithErrors = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This is a suffix match on the text after the asterisk: for "*.dll"
                            // the suffix is ".dll", so "a.dll" matches; the match is
                            // case-sensitive, so "A.DLL" does not.
                            if (file.Name.EndsWith(this.file.Substring(this.file.LastIndexOf('\\') + 1).Substring(1)))
                            {
                                if (file.Name != "update.spficonf" && file.Name != "LogUpdate.txt")
                                {
                                    if (File.Exists(this.To + file.Name))
                                    {
                                        try
                                        {
                                            System.IO.Directory.CreateDirectory(this.WorkDir + tempTo);
                                            System.IO.File.Copy(this.To + file.Name, this.WorkDir + tempTo + file.Name, true);
                                            System.IO.File.Copy(_path2 + this.file.Substring(0, this.file.LastIndexOf('\\') + 1) + file.Name, this.To + file.Name, true);
                                            ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + file.Name + " в каталог: (" + this.Path + ") " + this.To + "\r\n" +
                                                new string(' ', 22) + "Статус: УСПЕШНО" + "\r\n";
                                        }
                                        catch (Exception ex)
                                        {
                                            ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + file.Name + " в каталог: (" + this.Path + ") " + this.To + "\r\n" +
                                                new string(' ', 22) + "Статус: ОШИБКА - " + ex.Message.TrimEnd() + "\r\n";
                                            this.OperationWithErrors = true;
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            System.IO.File.Copy(_path2 + this.file.Substring(0, this.file.LastIndexOf('\\') + 1) + file.Name, this.To + file.Name, true);
                                            ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + file.Name + " в каталог: (" + this.Path + ") " + this.To + "\r\n" +
                                               new string(' ', 22) + "Статус: УСПЕШНО" + "\r\n";
                                        }
                                        catch (Exception ex)
                                        {
                                            ss += DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + file.Name + " в каталог: (" + this.Path + ") " + this.To + "\r\n" +
                                               new string(' ', 22) + "Статус: ОШИБКА - " + ex.Message.TrimEnd() + "\r\n";
                                            this.OperationWithErrors = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // LogInfo holds one entry per file tried, and it stays empty when no file
                    // matched.
                    this.LogInfo = ss;
                }
                else
                {
                    // In single-file mode, the target name is the last segment of file, while the
                    // source keeps file's full relative path.
                    if (File.Exists(this.To + this.file.Substring(this.file.LastIndexOf('\\') + 1)))
                    {
                        System.IO.Directory.CreateDirectory(this.WorkDir + tempTo);
                        // For example, with file "bin\a.dll" and To resolved to C:\Prog\Client\,
                        // the old C:\Prog\Client\a.dll goes to WorkDir + "Client\a.dll", and
                        // C:\Prog\Backups\DATA\bin\a.dll replaces it; failures here are not caught
                        // per step and go to the outer catch.
                        System.IO.File.Copy(this.To + this.file.Substring(this.file.LastIndexOf('\\') + 1), this.WorkDir + tempTo + this.file.Substring(this.file.LastIndexOf('\\') + 1), true);
                        System.IO.File.Copy(_path2 + this.file, this.To + this.file.Substring(this.file.LastIndexOf('\\') + 1), true);
                        this.LogInfo = ReturnLogInfo(null);
                    }
                    else
                    {
                        System.IO.File.Copy(_path2 + this.file, this.To + this.file.Substring(this.file.LastIndexOf('\\') + 1), true);
                        this.LogInfo = ReturnLogInfo(null);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception not handled per file ends the whole step here: the error flag is
                // set, a message box shows the text, and LogInfo gets a single error entry.
                this.OperationWithErrors = true;
                MessageBox.Show(ex.Message, "Обновление СПФИ: Копирование файла");
                this.LogInfo = ReturnLogInfo(ex.Message);
            }
        }

        /// <summary>
        /// This is the short text for the step: a single-file form, or a pattern form that names
        /// the target folder, which is already absolute once Operation has run.
        /// </summary>
        public override string ReturnDesciption()
        {
            if (this.file.Substring(0, 2) != "*.")
                return "Копирование файла " + this.file;
            else
                return "Копирование файлов (" + this.file + ") в каталог " + this.To;
        }

        /// <summary>
        /// null gives the success status, the exact skip text gives the not-executed status, and
        /// any other text is appended as the error reason with trailing whitespace removed; unlike
        /// the per-file entries, this entry has no trailing line break.
        /// </summary>
        public override string ReturnLogInfo(string ErrorDescription)
        {
            if (ErrorDescription == null)
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + this.file + " в каталог: (" + Path + ") " + To + "\r\n" + new string(' ', 22) + "Статус: УСПЕШНО";
            else if (ErrorDescription == "Операция была пропущена.")
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + this.file + " в каталог: (" + Path + ") " + To + "\r\n" + new string(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
            else
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyFile: Копирование файла " + file + " в каталог: (" + Path + ") " + To +
                    "\r\n" + new string(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd();
        }

    }
}
