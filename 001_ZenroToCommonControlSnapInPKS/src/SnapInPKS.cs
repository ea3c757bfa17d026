/*
 * Defines an MMC snap-in whose console tree has a root node with a handlers node and a modules
 * node beneath it, each showing one list view. The constructor sets up logging and program
 * initialization, registers a launch under the options key, refreshes settings from a folder and
 * loads icons. OnInitialize then checks that the PKS service type is present, ending the process
 * if not, and builds the tree. OnShutdown removes the launch registration. When the current user
 * is not an administrator, building the tree also starts every handler whose run mode is Auto.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Microsoft.ManagementConsole;
using ZenroTo.Common.ControlSnapIn.Service;
using ZenroTo.Common.ControlSnapIn.Util;
using ZenroTo.Core.Configs;
using ZenroTo.Core.Event;
using ZenroTo.Core.ProcessEx;
using ZenroTo.Core.Security;


namespace ZenroTo.Common.ControlSnapIn.PKS
{
    /// <summary>
    /// The GUID in SnapInSettings identifies the snap-in to MMC, and changing it makes MMC treat
    /// this as a different snap-in. SnapInAbout loads the about text, version and images by
    /// resource ID from the named DLL, found relative to the application base.
    /// </summary>
    [SnapInSettings ("{A47EAFA0-987B-4EC2-B867-215FB23C4888}"
                   , DisplayName = @"СПФИ. ПК ""Связь"""
                   , Description = @"Используется для управления компонентами ПК ""Связь"" в системе передачи финансовой информации."
                   , Vendor= @"Пример Софт ©2013")]
    [SnapInAbout ("SnapInResource10.dll",
                   ApplicationBaseRelative = true,
                   VersionId = 102,
                   IconId = 112,
                   SmallFolderBitmapId = 122,
                   SmallFolderSelectedBitmapId = 122)]
    public class SnapInPKS : SnapIn
    {

        #region Base.
        //---------------------------------------------------------------------
        public SnapInPKS()
        //---------------------------------------------------------------------
        {
            Logging.Instance.Initialize (Properties.Resources.LogSnapInName, Properties.Resources.PKSFullName);

            EntryPoint.Initialization();

            // Registers under the same key that OnShutdown passes to DeregisterLaunch, so the two
            // calls pair up over the snap-in's lifetime.
            Launcher.RegisterLaunch (Config.GetOptionsKey());

            ConfigManager.UpdateConfigFromFolder (Properties.Settings.Default,
                                                  typeof(Properties.Settings).FullName,
                                                  Assembly.GetExecutingAssembly());

            Service.IconLoader.LoadImages(this);
        }

        //---------------------------------------------------------------------
        protected override void OnInitialize()
        //---------------------------------------------------------------------
        {
            // When the check fails, Kill ends the process at once, so neither MakeConsole nor
            // OnShutdown runs in that case.
            Boolean isToSExist = ToSManager.Check (Config.GetBaseBTCKey(), TypeOfService.PKS);

            if (isToSExist == false) //Если ПТК отсутствует - прекратить выполнение работы
                Process.GetCurrentProcess().Kill();

            MakeConsole();
        }

        //---------------------------------------------------------------------
        protected override void OnShutdown (AsyncStatus status)
        //---------------------------------------------------------------------
        {
            Launcher.DeregisterLaunch (Config.GetOptionsKey());

            base.OnShutdown (status);
        }

        //---------------------------------------------------------------------
        private void CreateModules()
        //---------------------------------------------------------------------
        {
            ScopeNode moduleScopeNode   = new ScopeNode();
            moduleScopeNode.DisplayName = Properties.Resources.ModuleNodeMame;
            moduleScopeNode.ImageIndex  = 6;
            moduleScopeNode.SelectedImageIndex = 7;

            MmcListViewDescription mmcListViewDescription = new MmcListViewDescription();
            mmcListViewDescription.ViewType = typeof(PKS.ModulesSheet.ModulesListView);
            // ExcludeScopeNodes keeps child scope nodes out of the result list, and SingleSelect
            // allows only one selected item at a time.
            mmcListViewDescription.Options = (MmcListViewOptions.ExcludeScopeNodes | MmcListViewOptions.SingleSelect);
            mmcListViewDescription.DisplayName = Properties.Resources.ModuleNodeMame;
            moduleScopeNode.ViewDescriptions.Add (mmcListViewDescription);
            // DefaultIndex 0 selects the single view just added as the one shown when the node
            // opens.
            moduleScopeNode.ViewDescriptions.DefaultIndex = 0;

            this.RootNode.Children.Add (moduleScopeNode);
        }

        //---------------------------------------------------------------------
        private void CreateHandlers()
        //---------------------------------------------------------------------
        {
            // Uses the HandlersScopeNode subclass rather than a plain ScopeNode, and the
            // Properties and Refresh verbs are enabled on this node alone.
            ScopeNode scopeNode = new HandlersSheet.HandlersScopeNode();
            scopeNode.DisplayName = Properties.Resources.WorkerNodeName;
            scopeNode.ImageIndex = 3;
            scopeNode.SelectedImageIndex = 4;
            scopeNode.EnabledStandardVerbs = StandardVerbs.Properties | StandardVerbs.Refresh;

            MmcListViewDescription mmcListViewDescription = new MmcListViewDescription();
            mmcListViewDescription.ViewType = typeof(PKS.HandlersSheet.HandlersListView);
            mmcListViewDescription.Options = (MmcListViewOptions.ExcludeScopeNodes | MmcListViewOptions.SingleSelect);
            mmcListViewDescription.DisplayName = Properties.Resources.WorkerNodeName;
            scopeNode.ViewDescriptions.Add(mmcListViewDescription);
            scopeNode.ViewDescriptions.DefaultIndex = 0;

            this.RootNode.Children.Add(scopeNode);
        }

        //---------------------------------------------------------------------
        private void MakeConsole()
        //---------------------------------------------------------------------
        {
            ScopeNode root = new ScopeNode();
            root.DisplayName   = Properties.Resources.PKSDisplayName;
            root.ImageIndex    = 1;
            root.SelectedImageIndex = 2;
            // RootNode must be set before CreateHandlers and CreateModules, since both add to
            // RootNode.Children; handlers are added first, so they appear above modules in the
            // tree.
            RootNode = root;

            CreateHandlers();

            CreateModules();

            #region Запуск обработчиков.
            //Запуск обработчиков, работающих без вмешательства пользователя
            Boolean isAdmin = Identity.IsAnAdministrator();
            // Auto-start happens only for non-administrators; an administrator gets the console
            // without any handler being started here.
            if (isAdmin == false)
            {
                // The query is deferred, so Config.GetHandlers is read and filtered when Execute
                // enumerates it, and only handlers whose RunMode is Auto are passed on to be
                // started.
                IEnumerable <BaseClasses.HandlerBase> handlers = from n in Config.GetHandlers()
                                                                 where n.RunMode == BaseClasses.HandlerBase.RunType.Auto
                                                                 select n;

                TaskManager.TaskLauncher.Execute (handlers, TaskManager.TaskType.Start, Properties.Resources.PKSFullName);
            }
            #endregion Запуск обработчиков.
        }
        //---------------------------------------------------------------------
        #endregion
    }

    /// <summary> Класс, реализующий установку оснастки в MMC </summary>
    [RunInstaller(true)]
    public class InstallUtilSupport : SnapInInstaller
    {
    }
}
