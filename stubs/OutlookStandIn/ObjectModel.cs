// Stand-in for Outlook's object model, as Outlook hands it to an add-in: an application with one
// explorer whose selection holds mail items, an inspector for an opened mail, and command bars
// whose toolbars and popups keep the buttons added to them and fire their Click. Outlook itself
// is a host program that cannot run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    public class StandInApplication : Application, Explorers
    {
        public StandInApplication(StandInExplorer explorer)
        {
            Explorer = explorer;
        }

        public StandInExplorer Explorer { get; }

        public string Name => "Outlook";

        public Explorers Explorers => this;

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        public Explorer ActiveExplorer() => Explorer;

        /// <summary>
        /// Opens a new explorer window, as File, New Window does.
        /// </summary>
        public void OpenExplorer(StandInExplorer explorer)
        {
            NewExplorer?.Invoke(explorer);
        }
    }

    public class StandInMailItem : MailItem
    {
        private static int count;

        public StandInMailItem(string subject, string rtf)
        {
            Subject = subject;
            Rtf = rtf;
            EntryID = "00000000" + (++count).ToString("X8");
        }

        public string EntryID { get; }

        public string Subject { get; set; }

        public string Rtf { get; }

        /// <summary>
        /// Writes the mail's body; as RTF, the only format the add-in asks for.
        /// </summary>
        public void SaveAs(string path, object type)
        {
            // Outlook's SaveAs also writes other formats, such as olMSG and olTXT, and uses olMSG
            // when the type is omitted; this stub throws for all but olRTF.
            if (!(type is OlSaveAsType saveAs) || saveAs != OlSaveAsType.olRTF)
            {
                throw new NotSupportedException("Only olRTF is supported");
            }
            File.WriteAllText(path, Rtf);
        }
    }

    public class StandInSelection : List<object>, Selection
    {
        public object this[object index] => base[Convert.ToInt32(index) - 1];
    }

    public class StandInFolder : MAPIFolder
    {
    }

    public class StandInInspector : Inspector
    {
        public StandInInspector(object item)
        {
            CurrentItem = item;
        }

        public object CurrentItem { get; }
    }

    public class StandInExplorer : Explorer
    {
        private readonly StandInSelection selection = new StandInSelection();

        public Selection Selection => selection;

        public MAPIFolder CurrentFolder { get; } = new StandInFolder();

        public CommandBars CommandBars { get; } = new StandInCommandBars();

        public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;

        public event ExplorerEvents_10_CloseEventHandler Close;

        /// <summary>
        /// Outlook's Activate brings the explorer window to the front; this one does nothing.
        /// </summary>
        public void Activate()
        {
        }

        public void Select(params object[] items)
        {
            selection.Clear();
            selection.AddRange(items);
            SelectionChange?.Invoke();
        }

        public void RaiseClose()
        {
            Close?.Invoke();
        }
    }

    public class StandInCommandBars : List<StandInCommandBar>, CommandBars
    {
        /// <summary>
        /// A toolbar, or a popup for msoBarPopup, that lives until it is deleted.
        /// </summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            StandInCommandBar bar = new StandInCommandBar(this, Name as string, Position is MsoBarPosition position ? position : MsoBarPosition.msoBarTop);
            Add(bar);
            BarAdded?.Invoke(bar);
            return bar;
        }

        public event Action<StandInCommandBar> BarAdded;
    }

    public class StandInCommandBar : CommandBar, CommandBarControls
    {
        private readonly StandInCommandBars bars;
        private readonly List<StandInButton> buttons = new List<StandInButton>();

        public StandInCommandBar(StandInCommandBars bars, string name, MsoBarPosition position)
        {
            this.bars = bars;
            Name = name;
            Position = position;
        }

        public string Name { get; }

        public IReadOnlyList<StandInButton> Buttons => buttons;

        public CommandBarControls Controls => this;

        public int Left { get; set; }

        public int Top { get; set; }

        public MsoBarPosition Position { get; set; }

        public int RowIndex { get; set; }

        public bool Visible { get; set; }

        public bool Deleted { get; private set; }

        /// <summary>
        /// Raised when the popup is shown, with its position.
        /// </summary>
        public event Action<StandInCommandBar, int, int> PopupShown;

        public event Action<StandInCommandBar> Changed;

        public void Delete()
        {
            Deleted = true;
            bars.Remove(this);
            Changed?.Invoke(this);
        }

        public void ShowPopup(object x, object y)
        {
            // Office shows the popup at the pointer when x and y are omitted; here both must be
            // numbers.
            PopupShown?.Invoke(this, Convert.ToInt32(x), Convert.ToInt32(y));
        }

        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            // Every argument is ignored: each control is a button added at the end, whereas Office
            // creates the type asked for, such as a popup, and inserts it before Before.
            StandInButton button = new StandInButton(this, buttons.Count * 22);
            buttons.Add(button);
            Changed?.Invoke(this);
            return button;
        }

        public int Count => buttons.Count;

        public CommandBarControl this[object Index] => buttons[Convert.ToInt32(Index) - 1];

        public IEnumerator GetEnumerator() => buttons.ToList().GetEnumerator();

        internal void Remove(StandInButton button)
        {
            buttons.Remove(button);
            Changed?.Invoke(this);
        }
    }

    public class StandInButton : CommandBarButton
    {
        private readonly StandInCommandBar bar;

        public StandInButton(StandInCommandBar bar, int left)
        {
            this.bar = bar;
            // Left is fixed here and does not shift when an earlier button is deleted, unlike
            // Office's, which follows the current layout.
            Left = left;
            Enabled = true;
            Height = 22;
        }

        public string Caption { get; set; }

        public string Tag { get; set; }

        public bool Enabled { get; set; }

        public string TooltipText { get; set; }

        public MsoButtonState State { get; set; }

        public int Left { get; }

        public int Top => bar.Top;

        public int Height { get; set; }

        public bool BeginGroup { get; set; }

        public int FaceId { get; set; }

        public MsoButtonStyle Style { get; set; }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>
        /// Clicks the button, as the user does.
        /// </summary>
        public void Execute()
        {
            bool cancelDefault = false;
            Click?.Invoke(this, ref cancelDefault);
        }

        public void Delete(object Temporary)
        {
            bar.Remove(this);
        }
    }
}
