/*
 * Stand-in for Microsoft.ManagementConsole, the MMC host's snap-in framework, which is neither
 * served nor runs here: only the types and members the snap-in uses. The host's own part (showing a
 * node's view, selecting rows, invoking actions and verbs, opening property pages) is reached
 * through the Mmc* members marked "host", which the example host in stubs/MmcHost calls as MMC would.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        public SnapInSettingsAttribute(string guid) { Guid = guid; }
        public string Guid { get; private set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string Vendor { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInAboutAttribute : Attribute
    {
        public SnapInAboutAttribute(string resourceModule) { ResourceModule = resourceModule; }
        public string ResourceModule { get; private set; }
        public bool ApplicationBaseRelative { get; set; }
        public int VersionId { get; set; }
        public int IconId { get; set; }
        public int SmallFolderBitmapId { get; set; }
        public int SmallFolderSelectedBitmapId { get; set; }
    }

    /// <summary>
    /// Empty here, whereas the real SnapInInstaller registers the snap-in with MMC when the
    /// assembly is installed.
    /// </summary>
    public class SnapInInstaller : Installer
    {
    }

    [Flags]
    public enum StandardVerbs
    {
        None = 0x0,
        Properties = 0x20,
        Refresh = 0x40
    }

    [Flags]
    public enum MmcListViewOptions
    {
        None = 0x0,
        SingleSelect = 0x1,
        ExcludeScopeNodes = 0x2
    }

    public enum MmcListViewMode
    {
        LargeIcon,
        SmallIcon,
        List,
        Report
    }

    public class SyncStatus
    {
    }

    /// <summary>
    /// Progress and completion of an operation, kept in Text and Completed for the host to show.
    /// </summary>
    public class AsyncStatus : SyncStatus
    {
        public string Text { get; private set; }
        public bool Completed { get; private set; }

        public void ReportProgress(int workProcessed, int totalWork, string statusText)
        {
            // Progress only becomes text for the host to read; real MMC shows it in the console's
            // status bar.
            Text = string.Format("{0} ({1}/{2})", statusText, workProcessed, totalWork);
        }

        public void Complete(string statusText, bool succeeded)
        {
            // The succeeded argument is ignored in this stub, unlike real MMC, which uses it to
            // report whether the operation failed.
            Text = statusText;
            Completed = true;
        }
    }

    public class SnapInImageList
    {
        public List<Image> Images { get; } = new List<Image>();
        public void Add(Image image) { Images.Add(image); }
        public int Count { get { return Images.Count; } }
    }

    public abstract class SnapIn
    {
        public ScopeNode RootNode { get; set; }
        public SnapInImageList SmallImages { get; } = new SnapInImageList();
        public SnapInImageList LargeImages { get; } = new SnapInImageList();

        protected virtual void OnInitialize() { }
        protected virtual void OnShutdown(AsyncStatus status) { status.Complete(string.Empty, true); }

        /// <summary>host: MMC has created the snap-in and loads it.</summary>
        public void MmcInitialize() { OnInitialize(); }

        /// <summary>host: the console closes.</summary>
        public void MmcShutdown() { OnShutdown(new AsyncStatus()); }
    }

    public abstract class ViewDescription
    {
        public string DisplayName { get; set; }
        public Type ViewType { get; set; }
    }

    public class MmcListViewDescription : ViewDescription
    {
        public MmcListViewOptions Options { get; set; }
    }

    public class ViewDescriptionCollection : List<ViewDescription>
    {
        public int DefaultIndex { get; set; }
    }

    public class ScopeNode
    {
        public string DisplayName { get; set; }
        public int ImageIndex { get; set; }
        public int SelectedImageIndex { get; set; }
        public StandardVerbs EnabledStandardVerbs { get; set; }
        public List<ScopeNode> Children { get; } = new List<ScopeNode>();
        public ViewDescriptionCollection ViewDescriptions { get; } = new ViewDescriptionCollection();

        /// <summary>The node's view, created from its default description when it is first shown.</summary>
        public MmcListView View { get; private set; }

        protected virtual void OnRefresh(AsyncStatus status) { }

        /// <summary>host: the node is selected in the tree.</summary>
        public MmcListView MmcShow()
        {
            if (View == null && ViewDescriptions.Count > 0)
            {
                var description = ViewDescriptions[ViewDescriptions.DefaultIndex];
                View = (MmcListView) Activator.CreateInstance(description.ViewType);
                View.MmcInitialize(this, description);
            }
            View?.MmcShow();
            return View;
        }

        /// <summary>host: the Refresh verb on the node.</summary>
        public void MmcRefresh()
        {
            if ((EnabledStandardVerbs & StandardVerbs.Refresh) != 0) OnRefresh(new AsyncStatus());
        }
    }

    public class ResultNode
    {
        public string DisplayName { get; set; }
        public int ImageIndex { get; set; }
        public object Tag { get; set; }
        public List<string> SubItemDisplayNames { get; } = new List<string>();
    }

    public class MmcListViewColumn
    {
        public MmcListViewColumn() { }
        public MmcListViewColumn(string title, int width) { Title = title; Width = width; }
        public string Title { get; set; }
        public int Width { get; private set; }
        public void SetWidth(int width) { Width = width; }
    }

    public class ActionsPaneItem
    {
    }

    public class ActionSeparator : ActionsPaneItem
    {
    }

    public class Action : ActionsPaneItem
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public int ImageIndex { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class SelectionData
    {
        public List<ActionsPaneItem> ActionsPaneItems { get; } = new List<ActionsPaneItem>();
        public StandardVerbs EnabledStandardVerbs { get; set; }
        public object SelectionObject { get; private set; }

        public void Update(object selectionObject, bool multiSelection, object sharedData, object helpTopic)
        {
            // Only the selection object is kept here. The multi-selection flag, shared data and
            // help topic are ignored, whereas real MMC uses them.
            SelectionObject = selectionObject;
        }

        public void Clear()
        {
            ActionsPaneItems.Clear();
            EnabledStandardVerbs = StandardVerbs.None;
            SelectionObject = null;
        }

        /// <summary>
        /// No-ops in this stub; in real MMC these bracket a batch of changes to the selection data
        /// so the actions pane is updated once.
        /// </summary>
        public void BeginUpdates() { }
        public void EndUpdates() { }
    }

    public class PropertyPage
    {
        public string Title { get; set; }
        public Control Control { get; set; }
        public bool Dirty { get; set; }

        protected virtual bool OnApply() { return true; }

        /// <summary>host: Apply or OK on the property sheet; the sheet keeps the changes only on true.</summary>
        public bool MmcApply()
        {
            if (!OnApply()) return false;
            Dirty = false;
            return true;
        }
    }

    public class PropertyPageCollection : List<PropertyPage>
    {
    }

    public class MmcListView
    {
        public ScopeNode ScopeNode { get; private set; }
        public MmcListViewMode Mode { get; set; }
        public List<MmcListViewColumn> Columns { get; } = new List<MmcListViewColumn> { new MmcListViewColumn() };
        public List<ResultNode> ResultNodes { get; } = new List<ResultNode>();
        public List<ResultNode> SelectedNodes { get; } = new List<ResultNode>();
        public List<ActionsPaneItem> ActionsPaneItems { get; } = new List<ActionsPaneItem>();
        public List<ActionsPaneItem> ModeActionsPaneItems { get; } = new List<ActionsPaneItem>();
        public SelectionData SelectionData { get; } = new SelectionData();

        protected virtual void OnInitialize(AsyncStatus status) { }
        protected virtual void OnShow() { }
        protected virtual void OnSelectionChanged(SyncStatus status) { }
        protected virtual void OnAction(Action action, AsyncStatus status) { }
        protected virtual void OnSelectionAction(Action action, AsyncStatus status) { }
        protected virtual void OnModeAction(Action action, AsyncStatus status) { }
        protected virtual void OnAddPropertyPages(PropertyPageCollection propertyPageCollection) { }

        internal void MmcInitialize(ScopeNode node, ViewDescription description)
        {
            ScopeNode = node;
            Columns[0].Title = description.DisplayName;
            OnInitialize(new AsyncStatus());
        }

        internal void MmcShow() { OnShow(); }

        /// <summary>host: the rows at these indexes become the selection.</summary>
        public void MmcSelect(params int[] rows)
        {
            SelectedNodes.Clear();
            foreach (var row in rows) SelectedNodes.Add(ResultNodes[row]);
            OnSelectionChanged(new SyncStatus());
        }

        /// <summary>host: a click on an enabled action of the view, its mode menu or the selection.</summary>
        public AsyncStatus MmcInvoke(Action action)
        {
            var status = new AsyncStatus();
            if (!action.Enabled) return status;
            if (SelectionData.ActionsPaneItems.Contains(action)) OnSelectionAction(action, status);
            else if (ModeActionsPaneItems.Contains(action)) OnModeAction(action, status);
            else OnAction(action, status);
            return status;
        }

        /// <summary>host: the Properties verb on the selection.</summary>
        public PropertyPageCollection MmcProperties()
        {
            var pages = new PropertyPageCollection();
            if ((SelectionData.EnabledStandardVerbs & StandardVerbs.Properties) != 0) OnAddPropertyPages(pages);
            return pages;
        }
    }
}
