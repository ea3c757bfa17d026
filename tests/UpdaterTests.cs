/*
 * The updater's jobs that touch no WPF type: the ViewModel reads update.spficonf from the package
 * folder it computes, and the package's operations run in order as Install runs them, each with its
 * status, its backup in the work folder and its log entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using UpdateMELDAVIK.Models;
using UpdateMELDAVIK.ViewModels;
using Xunit;
using Status = UpdateMELDAVIK.Enum.Status;

namespace Tests
{
    /// <summary>
    /// Each test gets a new instance, so the constructor moves the process into a fresh folder and
    /// Dispose moves it back, even when an assertion fails.
    /// </summary>
    public sealed class UpdaterTests : IDisposable
    {
        /// <summary>
        /// The file commands form one chain. a.txt is copied into app/, renamed to b.txt, moved
        /// into app/conf/ and deleted. app/conf/ is copied to copy/, renamed to renamed, moved to
        /// moved/ and deleted. The registry commands build SOFTWARE\UPD and then remove it. Index 0
        /// is checkversion, index 7 is movefolder, index 19 is the conditional copy and index 20 is
        /// backupregkey: 21 commands in all.
        /// </summary>
        private const string Package = @"<?xml version=""1.0"" encoding=""utf-8""?>
<data>
  <target>PKS</target>
  <update>2.1</update>
  <current_version>2.0</current_version>
  <description>Проверочный пакет</description>
  <office>Отдел сопровождения</office>
  <contacts><number>1</number><number>2</number><number>3</number><number>4</number></contacts>
  <commands>
    <checkversion Target=""PKS"">1.9;2.0</checkversion>
    <createfolder Path="""" To=""app/conf/"" />
    <copyfile Path="""" To=""app/"">a.txt</copyfile>
    <renamefile Path="""" To=""app/"" NewName=""b.txt"">a.txt</renamefile>
    <movefile SourcePath="""" From=""app/"" DestinationPath="""" To=""app/conf/"">b.txt</movefile>
    <copyfolder SourcePath="""" From=""app/conf/"" DestinationPath="""" To=""copy/"" />
    <renamefolder Path="""" To=""copy/"" NewName=""renamed"" />
    <movefolder SourcePath="""" From=""renamed/"" DestinationPath="""" To=""moved/"" />
    <deletefile Path="""" From=""app/conf/"">b.txt</deletefile>
    <deletefolder Path="""" From=""moved/"" />
    <createregkey Path=""SOFTWARE\UPD"" Key=""Sub"" />
    <changevalueregkey Path=""SOFTWARE\UPD\Sub"" Key=""Ver"" Type=""REG_SZ"">2.1</changevalueregkey>
    <copyvalueregkey SourcePath=""SOFTWARE\UPD\Sub"" SourceKey=""Ver"" DestinationPath=""SOFTWARE\UPD"" DestinationKey=""Copy"" />
    <renamevalueregkey Path=""SOFTWARE\UPD"" Key=""Copy"">Renamed</renamevalueregkey>
    <copyregkey SourcePath=""SOFTWARE\UPD"" SourceKey=""Sub"" DestinationPath=""SOFTWARE\UPD"" DestinationKey=""Twin"" />
    <renameregkey Path=""SOFTWARE\UPD"" Key=""Twin"">Pair</renameregkey>
    <deletevalueregkey Path=""SOFTWARE\UPD"">Renamed</deletevalueregkey>
    <deleteregkey Path=""SOFTWARE\UPD"">Sub</deleteregkey>
    <deleteregkeytree Path=""SOFTWARE"">UPD</deleteregkeytree>
    <copyfile Path="""" To=""app/"" If_FileExist=""missing.txt"" If_FileExist_Path="""">a.txt</copyfile>
    <backupregkey Name=""options"">SOFTWARE\VELVERO\ITS_PKS\Options</backupregkey>
  </commands>
</data>";

        /// <summary>
        /// The current directory is process-wide, so it must be put back for whatever runs after
        /// these tests.
        /// </summary>
        private readonly string _previous = Environment.CurrentDirectory;

        /// <summary>
        /// The package folder as the updater computes it from its own location: Backups\DATA\ beside it.
        /// </summary>
        private readonly string _data;

        public UpdaterTests()
        {
            TestRegistry.Open("Options").Close();
            // The GUID folder keeps the relative paths app/, logs/ and Backups/work of one test
            // away from every other test's files.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var path = Path.GetDirectoryName(typeof(ViewModel).Assembly.Location);
            // Remove keeps everything up to and including the last backslash of the assembly's
            // folder, so C:\t\bin\Debug gives C:\t\bin\Backups\DATA\. This folder is not under the
            // temporary folder, so all tests share it.
            _data = path.Remove(path.LastIndexOf("\\") + 1) + "Backups\\DATA\\";
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _previous;
        }

        /// <summary>
        /// The package must be on disk before the ViewModel is constructed, because these tests
        /// read its results straight after construction. Each call overwrites the file the previous
        /// call wrote.
        /// </summary>
        private ViewModel Load(string package)
        {
            Directory.CreateDirectory(_data);
            File.WriteAllText(Path.Combine(_data, "update.spficonf"), package);
            return new ViewModel();
        }

        [Fact]
        public void Package_description_and_operations_are_read_and_cancel_ends_the_phase()
        {
            var model = Load(Package);

            Assert.False(model.ErrorLoad);
            // Target is shown as a display name rather than the raw PKS read from the package.
            Assert.Equal("ПК \"Связь\"", model.Info.Target);
            Assert.Equal("Обновление 2.1", model.Info.Update);
            Assert.Equal("Проверочный пакет", model.Info.Description);
            Assert.Equal(21, model.Operations.Collection.Count);
            Assert.All(model.Operations.Collection, element => Assert.NotNull(model.GetOperation((XmlElement) element)));
            // Index 7 is the movefolder element, so this checks that the element name chooses the
            // operation type.
            Assert.IsType<MoveFolder>(model.GetOperation((XmlElement) model.Operations.Collection[7]));

            // After Cancel the phase is 2 and Install can no longer run.
            model.CancelCommand.Execute(null);
            Assert.Equal(2, model.Phase.phase);
            Assert.False(model.InstallCommand.CanExecute(null));

            // A product not installed yet has no version to show.
            Assert.Equal("Текущая версия ", Load(Package.Replace("<target>PKS", "<target>GATE")).Info.TargetVersion);
        }

        /// <summary>
        /// The backup folder the operations are given, as Install gives its own.
        /// </summary>
        private static string Work
        {
            // CreateDirectory returns the existing folder if it is there. The trailing slash lets
            // operations append relative names such as app/a.txt.
            get { return Directory.CreateDirectory("Backups/work").FullName + "/"; }
        }

        /// <summary>
        /// Runs one operation of the package's command list as Install runs it.
        /// </summary>
        private static BaseOperation Run(ViewModel model, string command)
        {
            var document = new XmlDocument();
            // The element belongs to its own one-command document, not to the package's list.
            document.LoadXml(command);
            return Run(model, document.DocumentElement);
        }

        private static BaseOperation Run(ViewModel model, XmlElement command)
        {
            // WorkDir is set before RunOperation, since the backups are written into it.
            var operation = (BaseOperation) model.GetOperation(command);
            operation.WorkDir = Work;
            operation.RunOperation();
            return operation;
        }

        [Fact]
        public void Registry_values_keep_their_types_when_written_and_renamed()
        {
            var model = Load(Package);
            // The hex text 0A0B must become the bytes 10 and 11.
            Run(model, @"<changevalueregkey Path=""SOFTWARE\UPDT"" Key=""Bin"" Type=""REG_BINARY"">0A0B</changevalueregkey>");
            Run(model, @"<changevalueregkey Path=""SOFTWARE\UPDT"" Key=""Multi"" Type=""REG_MULTI_SZ"">one</changevalueregkey>");
            // 5000000000 is larger than int.MaxValue (2147483647), so it only survives as a 64-bit
            // QWord.
            Run(model, @"<changevalueregkey Path=""SOFTWARE\UPDT"" Key=""Big"" Type=""REG_QWORD"">5000000000</changevalueregkey>");
            Run(model, @"<renamevalueregkey Path=""SOFTWARE\UPDT"" Key=""Big"">Renamed</renamevalueregkey>");

            var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\UPDT");
            Assert.Equal(new byte[] { 10, 11 }, key.GetValue("Bin"));
            Assert.Equal(new[] { "one" }, key.GetValue("Multi"));
            Assert.Equal(RegistryValueKind.QWord, key.GetValueKind("Renamed"));
            Assert.Equal(5000000000L, key.GetValue("Renamed"));
            // This cleanup runs only when every assertion above passes.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\UPDT");
        }

        [Fact]
        public void An_extension_mask_takes_only_the_names_that_end_with_it()
        {
            var model = Load(Package);
            Directory.CreateDirectory("logs");
            File.WriteAllText("logs/a.txt", "");
            // a.txt.bak contains .txt but does not end with it, so the mask must leave it.
            File.WriteAllText("logs/a.txt.bak", "");
            Run(model, @"<deletefile Path="""" From=""logs/"">*.txt</deletefile>");
            Assert.Equal(new[] { "a.txt.bak" }, Directory.GetFiles("logs").Select(Path.GetFileName));
        }

        [Fact]
        public void A_folder_whose_backup_fails_is_neither_deleted_nor_renamed()
        {
            var model = Load(Package);
            Directory.CreateDirectory("keep");
            // A file named keep sits where the folder's backup would go, so the backup of keep
            // cannot be made there.
            File.WriteAllText(Work + "keep", "");

            // Both operations report OperationWithErrors instead of going on without a backup.
            Assert.Equal(Status.OperationWithErrors, (Status) Run(model, @"<deletefolder Path="""" From=""keep/"" />").Status);
            Assert.Equal(Status.OperationWithErrors, (Status) Run(model, @"<renamefolder Path="""" To=""keep/"" NewName=""gone"" />").Status);
            Assert.True(Directory.Exists("keep"));
            Assert.False(Directory.Exists("gone"));
        }

        [Fact]
        public void A_package_without_its_description_file_does_not_load()
        {
            // An unclosed root element is not well-formed XML, so loading sets ErrorLoad.
            Assert.True(Load("<data>").ErrorLoad);
        }

        [Fact]
        public void Version_check_fails_when_the_installed_version_is_not_listed()
        {
            // The installed version 1.0 is not among the listed versions 1.9 and 2.0.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\VELVERO\ITS_PKS\Options\Client").SetValue("UpdateVersion", "1.0");
            var model = Load(Package);
            // The operation runs without WorkDir; no backup is needed to compare versions.
            var check = (BaseOperation) model.GetOperation((XmlElement) model.Operations.Collection[0]);

            check.RunOperation();
            Assert.Equal(Status.Error, (Status) check.Status);
            // The log names the version that was found.
            Assert.Contains("1.0", check.LogInfo);
        }

        [Fact]
        public void Install_runs_every_operation_in_order_with_status_backup_and_log()
        {
            // 2.0 is one of the listed versions, so the check at index 0 passes and the rest of
            // the list runs.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\VELVERO\ITS_PKS\Options\Client").SetValue("UpdateVersion", "2.0");
            var model = Load(Package);
            // a.txt in the package folder is the source that copyfile with an empty Path takes.
            File.WriteAllText(_data + "a.txt", "new");

            // ToList forces the lazy Select, so the operations run one after another in list
            // order, all sharing the same Work folder.
            var operations = model.Operations.Collection.Select(element => Run(model, (XmlElement) element)).ToList();

            var statuses = operations.Select(operation => (Status) operation.Status).ToList();
            // Indices 0 to 18 finish. Index 19 is skipped because missing.txt does not exist.
            Assert.All(statuses.Take(19), status => Assert.Equal(Status.Finished, status));
            Assert.Equal(Status.Skipped, statuses[19]);
            // regedit.exe, which saves the key, is not here.
            Assert.Equal(Status.OperationWithErrors, statuses[20]);
            // Skipped and failed operations write a log entry too.
            Assert.All(operations, operation => Assert.NotEmpty(operation.LogInfo));

            // app/conf outlives the deletes but ends empty.
            Assert.True(Directory.Exists("app/conf"));
            Assert.Empty(Directory.GetFileSystemEntries("app/conf"));
            Assert.False(File.Exists("app/a.txt"));
            // The backup under Work keeps the copied text new after app/a.txt is gone.
            Assert.Equal("new", File.ReadAllText(Work + "app/a.txt"));
            Assert.False(Directory.Exists("copy") || Directory.Exists("renamed") || Directory.Exists("moved"));
            // deleteregkeytree removed the whole SOFTWARE\UPD branch, including the Pair key that
            // no single delete named.
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\UPD"));
        }
    }
}
