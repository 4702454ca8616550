namespace com.torlario.windows.outlook.plugin {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;
    using com.torlario.tms.common;
    using com.torlario.tms.feedback.service;

    /// <summary>
    /// The add-in's state, its start, and the Feedback Central toolbar and popup that stand in
    /// for the ribbon before Outlook 2010 (major version 13).
    /// </summary>
    public sealed partial class OutlookPluginHost {

        private Dictionary<string, string> config;
        private FeedbackCentralService fbService;
        private CommandBarButton btnFeedBackCentral;
        private CommandBar tlbHalogen;
        internal static IRibbonUI m_Ribbon;
        private readonly object thisLock = new object();
        private CommandBar ctxMenu;
        /// <summary>
        /// Empty means no configuration arrived; the popup then shows a disabled placeholder.
        /// </summary>
        private string rawResult = "";
        private readonly List<CommandBarButton> popupMenuButtons = new List<CommandBarButton>();
        private FeedbackCentralConfigurationResponseModelOAuth feedbackCentralConfigurationResponseModel;
        private FeedbackTypeModel feedbackTypeModel;
        /// <summary>
        /// The popup opens under the button: left is the button's left, and top is its top plus its
        /// height, so a top of 40 and a height of 22 give 62.
        /// </summary>
        private int popupLeft;
        private int popupTop;
        private BackgroundWorker bgw;

        private delegate void feedbackTypeActionHandler(CommandBarButton ctrl, ref bool cancel);

        private void OutlookPluginHost_Startup(object sender, EventArgs e) {
            initializeConfiguration();
            logStartup();
            initializeFeedbackService();

            Explorer explorer = Application.ActiveExplorer();
            explorer.SelectionChange += new ExplorerEvents_10_SelectionChangeEventHandler(ExplorerSelectionChangeEvent);
            explorer.Close += new ExplorerEvents_10_CloseEventHandler(ExplorerCloseEvent);

            // The toolbar only exists below version 13; otherwise tlbHalogen stays null and the
            // ribbon is used.
            if (Common.GetMajorVersion(Common.GetComponentPath()) < 13) {
                AddToolbar();
                // This must run after AddToolbar, since it overwrites the position, row and
                // visibility that AddToolbar just set, including Visible = true.
                LoadCommandBarSettings(tlbHalogen);
                // Every new explorer gets a fresh toolbar, and tlbHalogen and btnFeedBackCentral
                // then point at that one.
                Application.Explorers.NewExplorer += new ExplorersEvents_NewExplorerEventHandler(AddToCommandBar);
            }
        }

        /// <summary>
        /// Adds the toolbar named by toolbarName with the Feedback Central button, which opens the
        /// feedback type popup.
        /// </summary>
        private void AddToolbar() {
            // The last argument makes the bar temporary, so Office does not keep it between
            // sessions; its placement is stored through the settings on close and shutdown
            // instead.
            tlbHalogen = Application.ActiveExplorer().CommandBars.Add(GetResourceManager().GetString("toolbarName", Common.GetCulture()), MsoBarPosition.msoBarTop, missing, true);
            btnFeedBackCentral = (CommandBarButton)tlbHalogen.Controls.Add(MsoControlType.msoControlButton, missing, missing, missing, true);
            btnFeedBackCentral.Caption = GetResourceManager().GetString("productName", Common.GetCulture());
            btnFeedBackCentral.Style = MsoButtonStyle.msoButtonCaption;
            btnFeedBackCentral.TooltipText = GetResourceManager().GetString("btnFeedBackCentralTooltipEnabled", Common.GetCulture());
            btnFeedBackCentral.Click += new _CommandBarButtonEvents_ClickEventHandler(feedbackTypeMenuClickHandler);
            tlbHalogen.Visible = true;
        }

        /// <summary>
        /// Adds a button for the feedback type to the menu; its Tag is the type's id.
        /// </summary>
        private CommandBarButton addFeedBackTypeMenuItem(CommandBar menu, FeedbackTypeModel model, bool beginGroup, int faceId, feedbackTypeActionHandler handler, bool enabled) {
            CommandBarButton button = (CommandBarButton)menu.Controls.Add(MsoControlType.msoControlButton, missing, missing, missing, true);
            button.Caption = model.text;
            // feedbackTypeItemClickHandler looks the model up by this id.
            button.Tag = model.feedbackTypeId;
            button.TooltipText = model.description;
            button.BeginGroup = beginGroup;
            button.FaceId = faceId;
            button.Style = faceId > 0 ? MsoButtonStyle.msoButtonIconAndCaption : MsoButtonStyle.msoButtonCaption;
            button.Enabled = enabled;
            button.Click += new _CommandBarButtonEvents_ClickEventHandler(handler);
            return button;
        }
    }
}
