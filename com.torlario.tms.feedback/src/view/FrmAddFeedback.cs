/*
 * Windows Forms dialog for composing one feedback entry. It fills its fields from a
 * FeedbackCentralModel, lets the user pick recipients through a type-ahead search, and posts the
 * result as JSON. Callers set FeedbackCentralModel, CurrentUser and Service before the form loads,
 * because the Load handler builds the UI from the model and every request goes through the
 * service. Search text is debounced by a one-shot timer, fetched page by page from the feedback
 * type's recipient URL, and gathered in recipientsList by background workers before it reaches the
 * autocomplete source. Recipients are ItemLabel controls in recipientContainer, each tagged with
 * its model and named by its id. The Send button is enabled only while a title and at least one
 * real recipient exist.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using com.torlario.tms.common.listener;
using com.torlario.tms.common.util.json;
using System.Resources;
using System.Reflection;
using Itenso.Rtf;
using Itenso.Rtf.Converter.Html;
using Itenso.Rtf.Interpreter;
using Itenso.Rtf.Support;
using com.torlario.tms.feedback.model;
using System.Timers;
using Newtonsoft.Json;
using com.torlario.tms.feedback.service;
using com.torlario.tms.common;
using System.Diagnostics;
using RichTextBoxExtended;
using Halogen.Controls;
using com.torlario.tms.communication.service;

namespace com.torlario.tms.feedback.view {
    public class FrmAddFeedback : Form {


        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblFor;
        private System.Windows.Forms.CheckBox chkAllowManagementView;
        private Button btnSend;
        private TableLayoutPanel tblLayoutPanel;
        private Label lblTitle;
        private TableLayoutPanel tblUserSearchPanel;
        private PictureBox feedbackTypeImage;
        private Halogen.Controls.SearchTextBox userSearchBox;
        private CheckBox chkAllowEmployeeToView;
        private Label lblExceededMax;
        private Label lblFeedbackSharedWithEmployee;
        private Button btnClear;
        private Panel pnlTitle;
        private TextBox txtTitle;
        private FlowLayoutPanel recipientContainer;
        private RichTextBoxExtended.RichTextBoxExtended rcEditor;
        /// <summary>
        /// Backs the search box's autocomplete. Only its contents change and the field is never
        /// reassigned, so the binding made in the Load handler stays valid.
        /// </summary>
        AutoCompleteStringCollection autoCompleteDataSource = new AutoCompleteStringCollection();
        private FeedbackCentralModel feedbackCentralModel;
        private IService service = null;
        private ResourceManager resourceManager;
        /// <summary>
        /// Author of every send. For a send-to-self-only feedback type it is also the single
        /// recipient that initUiFromModel adds.
        /// </summary>
        private FeedbackCentralRecipientModelOAuth currentUser;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(FrmAddFeedback));
        private const string incompleteSearchString = "...";
        /// <summary>
        /// Applied only when the title comes from the model: longer titles are cut to their first
        /// 100 characters.
        /// </summary>
        private const int MAX_TITLE_SIZE = 100;
        /// <summary>
        /// Upper bound on the length of the converted HTML description, not of the visible text, so
        /// markup counts against it.
        /// </summary>
        private const int MAX_TEXT_SIZE = 30000;
        private ToolTip toolTipSendBtn;
        /// <summary>
        /// Stops the Send tooltip from being shown again on every mouse move; reset when the
        /// pointer is over no child control.
        /// </summary>
        bool IsShown = false;
        private RtfHtmlConvertSettings rtfConversionSettings;
        /// <summary>
        /// Debounce timer for the search box. Its inputText holds the latest search text and
        /// decides which responses are still wanted.
        /// </summary>
        private FrmAddFeedbackTimer fastTypeTimer = null;
        /// <summary>
        /// Matches for the current search. It is rebuilt on each page-0 request, appended to for
        /// each later page, and locked while a worker appends.
        /// </summary>
        private List<FeedbackCentralRecipientModelRest> recipientsList;
        /// <summary>
        /// The only worker whose results are processed; any other worker cancels itself in
        /// bgw_DoTypeHeadWork.
        /// </summary>
        private FrmAddFeedbackBackgroundWorker currentBackgroundWorker = null; 
        /// <summary>
        /// Workers that have started processing a search. Cleared on every keystroke, and also used
        /// as the lock object for the type-ahead state.
        /// </summary>
        List<FrmAddFeedbackBackgroundWorker> recipientsThreads =
            new List<FrmAddFeedbackBackgroundWorker>();

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout in tblLayoutPanel: recipients at column 1 row 0, search panel
        /// at row 1, limit warning at row 2, title at row 5 and editor at row 6, with their labels
        /// and the type image in column 0. Send, Clear, the search box's TextChanged and Leave, the
        /// title's TextChanged, Load and MouseMove are wired here; the search box's KeyDown and
        /// Click are wired in the Load handler.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAddFeedback));
            this.lblFor = new System.Windows.Forms.Label();
            this.lblFeedbackSharedWithEmployee = new System.Windows.Forms.Label();
            this.chkAllowEmployeeToView = new System.Windows.Forms.CheckBox();
            this.chkAllowManagementView = new System.Windows.Forms.CheckBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.tblLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.recipientContainer = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.feedbackTypeImage = new System.Windows.Forms.PictureBox();
            this.tblUserSearchPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblExceededMax = new System.Windows.Forms.Label();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.userSearchBox = new Halogen.Controls.SearchTextBox(FrmAddFeedbackRecipientsList.recipientsFilterMinChars);
            this.rcEditor = new RichTextBoxExtended.RichTextBoxExtended();
            this.tblLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.feedbackTypeImage)).BeginInit();
            this.tblUserSearchPanel.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFor
            // 
            resources.ApplyResources(this.lblFor, "lblFor");
            this.lblFor.Name = "lblFor";
            // 
            // lblFeedbackSharedWithEmployee
            // 
            resources.ApplyResources(this.lblFeedbackSharedWithEmployee, "lblFeedbackSharedWithEmployee");
            this.lblFeedbackSharedWithEmployee.Name = "lblFeedbackSharedWithEmployee";
            // 
            // chkAllowEmployeeToView
            // 
            resources.ApplyResources(this.chkAllowEmployeeToView, "chkAllowEmployeeToView");
            this.chkAllowEmployeeToView.Name = "chkAllowEmployeeToView";
            this.chkAllowEmployeeToView.UseVisualStyleBackColor = true;
            // 
            // chkAllowManagementView
            // 
            resources.ApplyResources(this.chkAllowManagementView, "chkAllowManagementView");
            this.chkAllowManagementView.Name = "chkAllowManagementView";
            this.chkAllowManagementView.UseVisualStyleBackColor = true;
            // 
            // btnSend
            // 
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.Name = "btnSend";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnClear
            // 
            resources.ApplyResources(this.btnClear, "btnClear");
            this.btnClear.Name = "btnClear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // tblLayoutPanel
            // 
            this.tblLayoutPanel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            resources.ApplyResources(this.tblLayoutPanel, "tblLayoutPanel");
            this.tblLayoutPanel.Controls.Add(this.recipientContainer, 1, 0);
            this.tblLayoutPanel.Controls.Add(this.lblTitle, 0, 5);
            this.tblLayoutPanel.Controls.Add(this.feedbackTypeImage, 0, 6);
            this.tblLayoutPanel.Controls.Add(this.tblUserSearchPanel, 1, 1);
            this.tblLayoutPanel.Controls.Add(this.lblExceededMax, 1, 2);
            this.tblLayoutPanel.Controls.Add(this.pnlTitle, 1, 5);
            this.tblLayoutPanel.Controls.Add(this.lblFor, 0, 0);
            this.tblLayoutPanel.Controls.Add(this.rcEditor, 1, 6);
            this.tblLayoutPanel.Name = "tblLayoutPanel";
            this.tblLayoutPanel.TabStop = true;
            // 
            // recipientContainer
            // 
            resources.ApplyResources(this.recipientContainer, "recipientContainer");
            this.recipientContainer.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.recipientContainer.Name = "recipientContainer";
            this.recipientContainer.TabStop = true;
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // feedbackTypeImage
            // 
            resources.ApplyResources(this.feedbackTypeImage, "feedbackTypeImage");
            this.feedbackTypeImage.Name = "feedbackTypeImage";
            this.feedbackTypeImage.TabStop = false;
            // 
            // tblUserSearchPanel
            // 
            resources.ApplyResources(this.tblUserSearchPanel, "tblUserSearchPanel");
            this.tblUserSearchPanel.Controls.Add(this.userSearchBox, 0, 0);
            this.tblUserSearchPanel.Name = "tblUserSearchPanel";
            // 
            // userSearchBox
            // 
            resources.ApplyResources(this.userSearchBox, "userSearchBox");
            this.userSearchBox.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.userSearchBox.ForeColor = System.Drawing.SystemColors.GrayText;
            this.userSearchBox.InactiveFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.userSearchBox.InactiveForeColor = System.Drawing.SystemColors.WindowText;
            this.userSearchBox.InactiveText = null;
            this.userSearchBox.Name = "userSearchBox";
            this.userSearchBox.ShowIcon = false;
            this.userSearchBox.TextChanged += new System.EventHandler(this.userSearchBox_TextChanged);
            this.userSearchBox.Leave += new System.EventHandler(this.userSearchBox_LeaveFocus);
            // 
            // lblExceededMax
            // 
            resources.ApplyResources(this.lblExceededMax, "lblExceededMax");
            this.lblExceededMax.ForeColor = System.Drawing.Color.Red;
            this.lblExceededMax.Name = "lblExceededMax";
            // 
            // pnlTitle
            // 
            resources.ApplyResources(this.pnlTitle, "pnlTitle");
            this.pnlTitle.BackColor = System.Drawing.SystemColors.Window;
            this.pnlTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTitle.Controls.Add(this.txtTitle);
            this.pnlTitle.Name = "pnlTitle";
            // 
            // txtTitle
            // 
            this.txtTitle.AcceptsTab = true;
            resources.ApplyResources(this.txtTitle, "txtTitle");
            this.txtTitle.BackColor = System.Drawing.SystemColors.Window;
            this.txtTitle.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.TextChanged += new System.EventHandler(this.titleBox_TextChanged);
            // 
            // rcEditor
            // 
            this.rcEditor.AcceptsTab = false;
            resources.ApplyResources(this.rcEditor, "rcEditor");
            this.rcEditor.AutoWordSelection = true;
            this.rcEditor.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.rcEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rcEditor.DetectURLs = true;
            this.rcEditor.Name = "rcEditor";
            this.rcEditor.ReadOnly = false;
            // 
            // rcEditor.RichTextBox
            // 
            this.rcEditor.RichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("rcEditor.RichTextBox.Anchor")));
            this.rcEditor.RichTextBox.AutoWordSelection = true;
            this.rcEditor.RichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rcEditor.RichTextBox.BulletIndent = ((int)(resources.GetObject("rcEditor.RichTextBox.BulletIndent")));
            this.rcEditor.RichTextBox.Location = ((System.Drawing.Point)(resources.GetObject("rcEditor.RichTextBox.Location")));
            this.rcEditor.RichTextBox.Margin = ((System.Windows.Forms.Padding)(resources.GetObject("rcEditor.RichTextBox.Margin")));
            this.rcEditor.RichTextBox.MaxLength = ((int)(resources.GetObject("rcEditor.RichTextBox.MaxLength")));
            this.rcEditor.RichTextBox.Name = "rtb1";
            this.rcEditor.RichTextBox.Size = ((System.Drawing.Size)(resources.GetObject("rcEditor.RichTextBox.Size")));
            this.rcEditor.RichTextBox.TabIndex = ((int)(resources.GetObject("rcEditor.RichTextBox.TabIndex")));
            this.rcEditor.ShowBold = true;
            this.rcEditor.ShowBullets = true;
            this.rcEditor.ShowItalic = true;
            this.rcEditor.ShowToolBarText = false;
            this.rcEditor.ShowUnderline = true;
            this.rcEditor.StampAction = RichTextBoxExtended.StampActions.EditedBy;
            this.rcEditor.StampColor = System.Drawing.Color.Blue;
            // 
            // rcEditor.Toolbar
            // 
            this.rcEditor.Toolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.rcEditor.Toolbar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("rcEditor.Toolbar.ImeMode")));
            this.rcEditor.Toolbar.Location = ((System.Drawing.Point)(resources.GetObject("rcEditor.Toolbar.Location")));
            this.rcEditor.Toolbar.Name = "tb1";
            this.rcEditor.Toolbar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.rcEditor.Toolbar.Size = ((System.Drawing.Size)(resources.GetObject("rcEditor.Toolbar.Size")));
            this.rcEditor.Toolbar.TabIndex = ((int)(resources.GetObject("rcEditor.Toolbar.TabIndex")));
            this.rcEditor.Toolbar.TabStop = true;
            // 
            // FrmAddFeedback
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.Controls.Add(this.lblFeedbackSharedWithEmployee);
            this.Controls.Add(this.tblLayoutPanel);
            this.Controls.Add(this.chkAllowEmployeeToView);
            this.Controls.Add(this.chkAllowManagementView);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnClear);
            this.Name = "FrmAddFeedback";
            this.Load += new System.EventHandler(this.FrmAddFeedback_Load);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FrmAddFeedback_MouseMove);
            this.tblLayoutPanel.ResumeLayout(false);
            this.tblLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.feedbackTypeImage)).EndInit();
            this.tblUserSearchPanel.ResumeLayout(false);
            this.tblUserSearchPanel.PerformLayout();
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds the form only. The model, user and service are not known yet, so anything that
        /// depends on them waits for the Load handler.
        /// </summary>
        public FrmAddFeedback() {
            // ####### SETUP LOGGING #######
            log4net.Config.XmlConfigurator.Configure();

            InitializeComponent();
            if (log.IsInfoEnabled) {
                log.Info("Loading FrmAddFeedback...");
            }

            setupLayoutDirection();
            setupColorTheme();
            // With an empty title and no recipients, the Send button starts disabled. The
            // RTF-to-HTML settings created below are reused by every send and give the four quote
            // characters their typographic forms in the output.
            showHideSendButton();

            // ####### ADD RTF <--> HTML Conversion #######
            // BUG AMER-5320 FeedbackCentral: Feedback creation fails while converting HTML to RTF
            rtfConversionSettings = new RtfHtmlConvertSettings();
            //BUG AMER-5446 Feedback Central: Feedback View : Characters get replaced incorrectly preventing users fr
            rtfConversionSettings.SpecialCharsRepresentation = "LeftSingleQuote=‘,RightSingleQuote=’,LeftDoubleQuote=“,RightDoubleQuote=”";
        }

        private void setupColorTheme() {
            if (log.IsDebugEnabled) {
                log.Debug("Setting up color theme...");
            }
            // The default is the same light blue as Normal. Silver and HighContrastBlack switch to
            // light grey, and any other theme from Common.GetOutlookTheme keeps the default.
            Color formBackColor = Color.FromArgb(0xE3, 0xEF, 0xFF);
            switch (Common.GetOutlookTheme()) {
                case Common.OutlookThemes.Silver:
                    formBackColor = Color.FromArgb(240, 240, 240);
                    break;
                case Common.OutlookThemes.Normal:
                    formBackColor = Color.FromArgb(227, 239, 255);
                    break;
                case Common.OutlookThemes.HighContrastBlack:
                    formBackColor = Color.FromArgb(240, 240, 240);
                    break;
            }
            // Each background area takes the chosen colour, while check box and label text is set
            // to black whatever the theme.
            recipientContainer.BackColor = formBackColor;
            BackColor = formBackColor;
            tblLayoutPanel.BackColor = formBackColor;
            chkAllowEmployeeToView.ForeColor = Color.Black;
            chkAllowEmployeeToView.BackColor = formBackColor;
            chkAllowManagementView.ForeColor = Color.Black;
            chkAllowManagementView.BackColor = formBackColor;
            lblFeedbackSharedWithEmployee.ForeColor = Color.Black;
            lblFeedbackSharedWithEmployee.BackColor = formBackColor;
            // The same cap is formatted into the warning text.
            lblExceededMax.Text = String.Format(getLocalizedString("FrmAddRecipientLimitReachedText"), FeedbackCentralConstants.MAX_SELECTED_EMPLOYEES);
        }

        private void setupLayoutDirection() {
            // Both flags follow Common.IsRightToLeft, so text direction and control mirroring
            // change together.
            RightToLeft = Common.IsRightToLeft() ? RightToLeft.Yes : RightToLeft.No;
            RightToLeftLayout = Common.IsRightToLeft();
        }

        private void initUiFromModel() {
            // Without a model nothing is filled in and only an error is logged, so the designer
            // defaults stay on screen.
            if (feedbackCentralModel != null) {

                if (log.IsDebugEnabled) {
                    log.Debug("Fetching model information: " + feedbackCentralModel.ToString());
                }

                // Runs first, so an empty container shows its placeholder before any self
                // recipient is added; addUserToUIList then removes it.
                showNoRecipientsIfRequired();

                if (feedbackCentralModel.Title != null) {
                    // A 130-character title is shown as its first 100 characters. A null title
                    // leaves the text box unchanged, while Clear sets an empty title so that the
                    // box is emptied.
                    if (feedbackCentralModel.Title.Length > MAX_TITLE_SIZE) {
                        // limit max length on the title 
                        this.txtTitle.Text = feedbackCentralModel.Title.Substring(0, MAX_TITLE_SIZE);
                    } else {
                        this.txtTitle.Text = feedbackCentralModel.Title;
                    }

                    if (log.IsDebugEnabled) {
                        log.Debug("Using title=[" + txtTitle.Text + "]");
                    }
                } else {
                    if (log.IsDebugEnabled) {
                        log.Debug("No title available.");
                    }
                }

                if (feedbackCentralModel.FeedbackTypeModel != null) {
                    if (!String.IsNullOrEmpty(feedbackCentralModel.FeedbackTypeModel.image)) {
                        feedbackTypeImage.Image = Common.Base64ToImage(feedbackCentralModel.FeedbackTypeModel.image);
                    }

                    // Check box visibility comes from the feedback type. Both boxes are unchecked
                    // every time the UI is rebuilt, so Clear also resets the sharing choices.
                    chkAllowManagementView.Visible = feedbackCentralModel.FeedbackTypeModel.shareWithManagerOptionEnabled;
                    chkAllowEmployeeToView.Visible = feedbackCentralModel.FeedbackTypeModel.shareWithEmployeeOptionEnabled;

                    //Different text for each scenario in post-AMER UI
                    chkAllowEmployeeToView.Checked = false;
                    chkAllowManagementView.Checked = false;

                    //Changes needed depending on visibility (which will be based on sendToSelfOnly)
                    if (!chkAllowEmployeeToView.Visible && !chkAllowManagementView.Visible) {
                        lblFeedbackSharedWithEmployee.Visible = true;
                    }

                    // hide the recipient add UI if this is only a self feedback type 
                    if (feedbackCentralModel.FeedbackTypeModel.sendToSelfOnly) {
                        // Self-only types get the current user as the fixed recipient, with
                        // DisplayByType.Department and showImage false. After Clear the container
                        // is empty, so the user is added again.
                        addUserToUIList(currentUser, false, FeedbackCentralRecipientModelBase.DisplayByType.Department);

                        tblUserSearchPanel.Visible = false;
                        userSearchBox.Visible = false;

                        // BUG AMER-27846
                        // Row 1 holds the search panel. Removing only the control would leave its
                        // empty row in the layout, so the row style is removed too, once: Clear
                        // rebuilds the UI with the panel already gone.
                        if (tblLayoutPanel.Controls.ContainsKey("tblUserSearchPanel")) {
                            tblLayoutPanel.Controls.RemoveByKey("tblUserSearchPanel");
                            tblLayoutPanel.RowStyles.RemoveAt(1);
                        }
                        tblUserSearchPanel.Invalidate(true);
                    }
                } else {
                    if (log.IsErrorEnabled) {
                        log.Error("Missing Feedback type model; something bad happened as we should always have a feedback type model to initialize the UI.");
                    }
                }

                // set window title
                Text = getLocalizedString("FrmAddFeedbackWindowTitle") + " - " + feedbackCentralModel.FeedbackTypeTitle;
                rcEditor.ResetText();

                // The model's description is expected to hold RTF: its UTF-8 bytes are loaded with
                // RichTextBoxStreamType.RichText. An empty or null description just clears the
                // editor.
                if (!String.IsNullOrEmpty(feedbackCentralModel.Description)) {
                    if (log.IsDebugEnabled) { log.Debug("Populating text editor with content... [" + feedbackCentralModel.Description + "]"); }

                    MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(feedbackCentralModel.Description));
                    rcEditor.RichTextBox.LoadFile(ms, RichTextBoxStreamType.RichText);
                } else {
                    rcEditor.RichTextBox.Clear();
                }

            } else {
                if (log.IsErrorEnabled) { log.Error("No feedbackCentralModel defined."); }
            }
        }

        /// <summary>
        /// True only for non-empty text that starts with the RTF header; for example "{\rtf1\ansi
        /// ..." passes and "&lt;p&gt;text&lt;/p&gt;" does not.
        /// </summary>
        private bool isRtfText(String txt) {
            if (String.IsNullOrEmpty(txt)) {
                return false;
            }

            if (txt.StartsWith(@"{\rtf")) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the wait cursor set by btnSend_Click, then closes and disposes the form.
        /// </summary>
        public void handleAddFBSuccessResponse(object sender, ResultEventArgs e) {
            if (log.IsInfoEnabled) { log.Info("Feedback successfully sent. Dismissing FrmAddFeedback form."); }

            Cursor.Current = Cursors.Arrow;
            Close();
            Dispose();
        }

        /// <summary>
        /// On failure the form stays open with its content intact. Showing the error is left to
        /// Common.HandleFailureResponseFromRequest.
        /// </summary>
        public void handleAddFBFailureResponse(object sender, ResultEventArgs e) {
            if (log.IsErrorEnabled) { log.Error("Failed to send feedback " + e.ToString()); }
            Cursor.Current = Cursors.Arrow;
            Common.HandleFailureResponseFromRequest(sender, e);
        }

        /// <summary>
        /// The placeholder label is also a control in recipientContainer, so a count above zero is
        /// not enough by itself. For example, a title of "  " fails after trimming, and a container
        /// holding only NoRecipientLabel fails on the key check.
        /// </summary>
        private bool isValidFeedback() {
            return ((txtTitle.Text.Trim().Length > 0) && (recipientContainer.Controls.Count > 0) && !recipientContainer.Controls.ContainsKey("NoRecipientLabel"));
        }

        private void btnSend_Click(object sender, EventArgs e) {
            try {
                if (!isValidFeedback()) {
                    if (log.IsDebugEnabled) { log.Debug("Feedback isn't valid - prompt user!"); }

                    MessageBox.Show(getLocalizedString("FrmAddFeedbackMissingRequiredFieldText"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                String htmlDescriptionToSend = "";
                try {
                    // The editor's RTF is parsed and converted with the shared settings. Any parse
                    // or conversion exception stops the send with an error box, and nothing is
                    // posted.
                    IRtfDocument document = RtfInterpreterTool.BuildDoc(rcEditor.RichTextBox.Rtf);
                    RtfHtmlConverter htmlConversion = new RtfHtmlConverter(document, rtfConversionSettings);
                    htmlDescriptionToSend = htmlConversion.Convert();

                    // A true result means the document contains images. The user can cancel here,
                    // before any request is made.
                    if (htmlConversion.GetImageCountInDocument()) {
                        DialogResult result = MessageBox.Show(getLocalizedString("FrmSendWarningFeedbackTextHasImages"),
                            getLocalizedString("FrmAddFeedbackWindowTitle"),
                            MessageBoxButtons.OKCancel);

                        if (result == DialogResult.Cancel) {
                            return;
                        }
                    }

                } catch (Exception rtfConversionError) {
                    if (log.IsErrorEnabled) { log.Error("Failed to convert editor content from rtf to html!", rtfConversionError); }
                    MessageBox.Show(this, "Error " + rtfConversionError.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // The check runs after conversion, so the limit applies to the HTML: 30001
                // characters of HTML are rejected even if the visible text is much shorter.
                if (htmlDescriptionToSend.Length > MAX_TEXT_SIZE) {
                    if (log.IsErrorEnabled) { log.Error(@"html content is too large.  Size is [" + htmlDescriptionToSend.Length + "]"); }
                    MessageBox.Show(getLocalizedString("FrmAddFeedbackCharacterLimitExceededText"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Opening request; show the wait cursor 
                Cursor.Current = Cursors.WaitCursor;

                // The payload is built as nested Hashtables and encoded by JSON.JsonEncode:
                // shared, title, description, feedbackType {href}, author {href}, recipients
                // [{href}, ...] and status FINAL.
                Hashtable json = new Hashtable();

                // shareAlways forces shared to true. Otherwise one ticked box is enough:
                // management ticked and employee unticked gives true, and neither ticked gives
                // false.
                if (feedbackCentralModel.FeedbackTypeModel.shareAlways) {
                    json.Add("shared", true);
                } else {
                    if (chkAllowManagementView.Checked || chkAllowEmployeeToView.Checked) {
                        json.Add("shared", true);
                    } else {
                        json.Add("shared", false);
                    }
                }


                json.Add("title", this.txtTitle.Text);
                json.Add("description", htmlDescriptionToSend);

                Hashtable feedbackTypeHref = new Hashtable();
                feedbackTypeHref["href"] = feedbackCentralModel.FeedbackHRef;
                json.Add("feedbackType", feedbackTypeHref);

                Hashtable authorHref = new Hashtable();
                authorHref["href"] = currentUser.href;
                json.Add("author", authorHref);

                // AMER-5609 Accessibility: VO does not allow screen reader users to view
                // the recipients list in the Feedback content form.  Store the required href
                // in the label just as we do for the Author and FeedbackType 

                ArrayList recipientsObj = new ArrayList();
                // Each control is cast to ItemLabel. This holds because isValidFeedback has
                // already rejected a container that still contains the NoRecipientLabel
                // placeholder. Recipients with no model or no href are left out of the array.
                foreach (ItemLabel recipient in this.recipientContainer.Controls) {
                    FeedbackCentralRecipientModelBase fcRecipient = (FeedbackCentralRecipientModelBase)recipient.Tag;
                    if (fcRecipient != null && fcRecipient.GetHRef() != null) {
                        Hashtable recipientHref = new Hashtable();
                        recipientHref["href"] = fcRecipient.GetHRef();
                        recipientsObj.Add(recipientHref);
                    }
                }
                json.Add("recipients", recipientsObj);

                json.Add("status", "FINAL");

                string jsonText = JSON.JsonEncode(json);
                if (log.IsDebugEnabled) { log.Debug("Sending payload to feedback [" + jsonText + "]"); }


                // The request runs without waiting here: the result arrives through the two
                // handlers, and the wait cursor is reset there.
                this.service.StartRequest(HttpMethod.POST,
                    "/ui-api/feedback",
                    jsonText,
                    String.Empty,
                    new ResultEventArgs.RequestSuccessfulEvent(this.handleAddFBSuccessResponse),
                    new ResultEventArgs.RequestFailureEvent(this.handleAddFBFailureResponse));

            } catch (Exception addFeedbackException) {
                // Exceptions outside the conversion step are only logged, and the user sees no
                // message.
                if (log.IsErrorEnabled) { log.Error("Failed to send feedback. ", addFeedbackException); }
            }
        }

        private void userSearchBox_KeyDown(object sender, KeyEventArgs e) {
            // Only Return adds a recipient. The typed text must match a fetched recipient's
            // display text, ignoring case, or nothing is added.
            if (e.KeyCode == Keys.Return) {

                // suppress Ding with return
                e.SuppressKeyPress = true;

                // Recipients are capped at MAX_SELECTED_EMPLOYEES. The warning label shows once the
                // cap is reached, and removing a recipient hides it again.
                if (recipientContainer.Controls.Count < FeedbackCentralConstants.MAX_SELECTED_EMPLOYEES) {
                    addUserToUIList(
                        findIdForUsername(userSearchBox.Text),
                        true,
                        FeedbackCentralRecipientModelBase.DisplayByType.None);
                }

                if (recipientContainer.Controls.Count >= FeedbackCentralConstants.MAX_SELECTED_EMPLOYEES) {
                    lblExceededMax.Visible = true;
                }

                // The box is emptied in both cases. This raises TextChanged, which cancels the
                // workers, and the empty text is too short to start a new search.
                userSearchBox.Text = "";
            }
        }

        /// <summary>
        /// Same add path as pressing Return, used when the box is clicked while it holds text.
        /// </summary>
        private void userSearchBox_Click(object sender, EventArgs e) {
            if (userSearchBox.Text != "") {
                if (recipientContainer.Controls.Count < FeedbackCentralConstants.MAX_SELECTED_EMPLOYEES) {
                    addUserToUIList(
                        findIdForUsername(userSearchBox.Text),
                        true,
                        FeedbackCentralRecipientModelBase.DisplayByType.None);
                }

                if (recipientContainer.Controls.Count >= FeedbackCentralConstants.MAX_SELECTED_EMPLOYEES) {
                    lblExceededMax.Visible = true;
                }

                userSearchBox.Text = "";
            }
        }

        /// <summary>
        /// Matches on the recipient's display string, which is the same text pushed into the
        /// autocomplete list. Both sides are upper-cased before comparing.
        /// </summary>
        private static Predicate<FeedbackCentralRecipientModelRest> SearchByUsername(String userName) {
            return delegate(FeedbackCentralRecipientModelRest model) {
                return model.ToString().ToUpper().Equals(userName.ToUpper());
            };
        }

        /// <summary>
        /// Returns null when no search has run yet or nothing matches; addUserToUIList then only
        /// logs.
        /// </summary>
        private FeedbackCentralRecipientModelRest findIdForUsername(String userName) {
            if (recipientsList == null) {
                return null;
            }
            return recipientsList.Find(SearchByUsername(userName));
        }

        /// <summary>
        /// Each label's Name is the recipient id, so the ContainsKey check rejects duplicates and
        /// adding the same person twice leaves one label. The model's displayByType is overwritten
        /// before its ToString supplies the label text.
        /// </summary>
        private void addUserToUIList(FeedbackCentralRecipientModelBase model, bool showImage, FeedbackCentralRecipientModelBase.DisplayByType displayByType) {
            try {
                if (model != null) {
                    //BUG AMER-5648 FC: Feedback Central: Recipient result error when selecting only a few recipients using multiple
                    if (!recipientContainer.Controls.ContainsKey(model.GetId())) {
                        if (recipientContainer.Controls.ContainsKey("NoRecipientLabel")) {
                            // remove the no recipients label
                            recipientContainer.Controls.RemoveByKey("NoRecipientLabel");
                        }

                        if (log.IsDebugEnabled) { log.Debug("Adding " + model.ToString() + " [" + model.GetId() + "] to TO list as " + ((recipientContainer.Controls.Count + 1)) + " user"); }

                        ItemLabel userLabel = new ItemLabel();
                        model.displayByType = displayByType;
                        userLabel.Tag = model;
                        userLabel.Text = model.ToString();
                        userLabel.Name = model.GetId();
                        userLabel.BackColor = Color.FromArgb(0xEC, 0xEC, 0xEC);
                        userLabel.ShowImage = showImage;
                        // Clicking the label removes that recipient through userItemRemove_Click.
                        userLabel.ItemLabelClick += new Halogen.Controls.ItemLabel.ItemClickedEventHandler(userItemRemove_Click);

                        recipientContainer.Controls.Add(userLabel);

                        showNoRecipientsIfRequired();
                    }
                } else {
                    if (log.IsDebugEnabled) { log.Debug("Failed to add user to For list.  FeedbackCentralRecipientModel is invalid."); }
                }
            } catch (Exception userAddException) {
                if (log.IsErrorEnabled) { log.Error("Failed to add user to For list. ", userAddException); }
            } finally {
                // Runs even when adding fails or is skipped, so the Send button's state matches
                // the container.
                showHideSendButton();
            }
        }

        /// <summary>
        /// A removal always drops the count below the cap, so the limit warning is hidden without a
        /// check. An emptied container gets its placeholder back.
        /// </summary>
        private void userItemRemove_Click(object sender, EventArgs e) {
            ItemLabel userLabel = (ItemLabel)sender;
            if (log.IsDebugEnabled) { log.Debug("Removing user " + userLabel.Text + " [" + ((FeedbackCentralRecipientModelRest)userLabel.Tag).GetId() + "]"); }

            recipientContainer.Controls.Remove(userLabel);
            showNoRecipientsIfRequired();
            lblExceededMax.Visible = false;
            showHideSendButton();
        }

        /// <summary>
        /// Adds the placeholder only when the container is completely empty. Its Name is the key
        /// that isValidFeedback and addUserToUIList look for.
        /// </summary>
        private void showNoRecipientsIfRequired() {
            if (recipientContainer.Controls.Count == 0) {
                // update recipients to say none available
                Label noRecipientLabel = new Label();
                noRecipientLabel.Text = getLocalizedString("FrmAddFeedbackNoRecipientsText");
                noRecipientLabel.Name = "NoRecipientLabel";
                noRecipientLabel.Margin = new Padding(3, 3, 3, 0);
                noRecipientLabel.AutoSize = true;
                recipientContainer.Controls.Add(noRecipientLabel);
            }
        }

        /// <summary>
        /// Runs after a worker finishes. A cancelled worker clears the suggestions, and a finished
        /// one replaces them with every entry gathered so far in recipientsList. AutoSuggection is
        /// turned on only when at least one entry was added.
        /// </summary>
        void bgw_RunTypeAheadWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            try {
                lock (recipientsThreads) {
                    // Read before BeginInvoke, because the delegate runs later on the UI thread.
                    bool pushSuggestion = !e.Cancelled;

                    if (recipientsList != null) {
                        if (log.IsDebugEnabled) { log.Debug("Populating type ahead with " + recipientsList.Count + " users..."); }
                        // BeginInvoke runs the update on the UI thread, because the collection is
                        // bound to the search box as its autocomplete source. It does not wait
                        // while this lock is held, as the UI thread may be waiting for it in
                        // userSearchBox_TextChanged.
                        userSearchBox.BeginInvoke((MethodInvoker)delegate() {
                            autoCompleteDataSource.Clear();
                            if (pushSuggestion) {
                                foreach (FeedbackCentralRecipientModelRest model in recipientsList) {
                                    autoCompleteDataSource.Add(model.ToString());
                                }
                            }

                            userSearchBox.AutoSuggection = (autoCompleteDataSource.Count > 0);
                        });
                    }
                    else {
                        if (log.IsErrorEnabled) { 
                            log.Error("No FeedbackCentralRecipientResponse Model available or user list from request."); 
                        }
                    }
                }
            } catch (Exception bgwException) {
                if (log.IsErrorEnabled) { log.Error("Failed to fetch recipients for.", bgwException); }
            } finally {
                if (log.IsDebugEnabled) { log.Debug("Finished populating type ahead with " + userSearchBox.AutoCompleteCustomSource.Count + " users..."); }
                Cursor.Current = Cursors.Arrow;
            }
        }

        /// <summary>
        /// DoWork entry for a newly started worker. Registering it in recipientsThreads makes
        /// handleTypeAheadSuccess treat later responses sent by this worker as follow-up pages.
        /// </summary>
        void bgw_DoTypeHeadWork_NewThread(object sender, DoWorkEventArgs e) {
            lock (recipientsThreads) {
                recipientsThreads.Add(sender as FrmAddFeedbackBackgroundWorker);
            }
            bgw_DoTypeHeadWork(sender, e);
        }

        /// <summary>
        /// Processes one page of search results. It stops if the worker is cancelled or has been
        /// replaced by a newer currentBackgroundWorker; otherwise it deserializes the page and
        /// appends its users.
        /// </summary>
        void bgw_DoTypeHeadWork(object sender, DoWorkEventArgs e) {
            try {
                FrmAddFeedbackBackgroundWorker bgw = sender as FrmAddFeedbackBackgroundWorker;
                if (bgw.CancellationPending) {
                    e.Cancel = true;
                    return;
                }

                if (bgw != currentBackgroundWorker) {
                    bgw.CancelAsync();
                    e.Cancel = true;
                    return;
                }
     
                // e.Argument carries the raw JSON response text. A null or malformed payload ends
                // in the catch, which only logs.
                FeedbackCentralRecipientResponseModelRest response =
                    JsonConvert.DeserializeObject<FeedbackCentralRecipientResponseModelRest>(
                    e.Argument as string);

                if (response != null) {
                    bool maxReached = false;

                    lock (recipientsList) {
                        // Fetching stops once recipientsListMax entries have been collected, even
                        // if the server has more pages.
                        recipientsList.AddRange(response.users);

                        /**
                         * Stop fetching user if we've reached maximum allowed to display
                         */
                        maxReached =
                            (recipientsList.Count >= FrmAddFeedbackRecipientsList.recipientsListMax);
                    }

                    // Page numbers start at zero: page 0 of 3 gives 1 < 3 and asks for page 1,
                    // while page 2 of 3 gives 3 < 3 and stops.
                    bool hasNext = (response.page.number + 1) < response.page.totalPages;

                    if (!maxReached) {
                        if (hasNext) {
                            // The next page reuses the worker's inputText, so it is requested with
                            // the same search text as the first page.
                            preloadTypeAheadRecipients(response.page.number + 1,
                                bgw.inputText);
                        }
                    }
                }
            } catch (Exception bgwException) {
                if (log.IsErrorEnabled) {
                    log.Error("Failed to deserialize recipients for " + e.Argument + ". ", bgwException);
                }
            }
        }

        /// <summary>
        /// Requests one page of recipients matching toFind. Page 0 starts a new recipientsList and
        /// later pages append to it. Nothing is requested when the feedback type has no recipient
        /// URL or the filtered text is shorter than recipientsFilterMinChars.
        /// </summary>
        private void preloadTypeAheadRecipients(int page, string toFind) {
            if (page == 0) {
                recipientsList = new List<FeedbackCentralRecipientModelRest>();
            }

            if (!String.IsNullOrEmpty(toFind)) {
                /**
                 * Make sure we filter out name by removing spaces.  
                 */
                string filteredName = FrmAddFeedbackRecipientsList.filterName(toFind);

                /**
                 * Build url with validRecipientsUrl passed on from the payload
                 */
                string urlToSend = feedbackCentralModel.FeedbackTypeModel.validRecipientUrl;

                /**
                 * Make sure we have a valid url to send to, and the 
                 * filteredName meets the requirements as defined by FrmAddRecipientList.recipientsFilterMinChars
                 */
                if (urlToSend != null
                    && urlToSend.Length > 0
                    && filteredName.Length >= FrmAddFeedbackRecipientsList.recipientsFilterMinChars) {
                    /**
                     * Populate the visual cue so the user knows an operation is being performed
                     */
                    userSearchBox.ProgressIndicator = true;
                    /**
                     * Start the request
                     */
                    try {
                        Hashtable query = new Hashtable();
                        query["keyword"] = filteredName;

                        // Query shape: q is the URL-escaped JSON {"keyword": filteredName},
                        // followed by page and size. For example, page 2 appends &page=2 and then
                        // &size= with the configured page size.
                        string searchTerm = "?q=" + System.Uri.EscapeDataString(JSON.JsonEncode(query));
                        searchTerm += ("&page=" + page);
                        searchTerm += ("&size=" + FrmAddFeedbackRecipientsList.recipientsListPageSize);

                        urlToSend += searchTerm;

                        if (log.IsDebugEnabled) { log.Debug("Fetching recipients for type ahead..." + feedbackCentralModel.ToString()); }
                        // The raw search text is sent as the request value. handleTypeAheadSuccess
                        // compares it with the timer's latest text to drop stale answers.
                        this.service.StartRequest(HttpMethod.GET,
                            urlToSend,
                            String.Empty,
                            toFind,
                            new ResultEventArgs.RequestSuccessfulEvent(this.handleTypeAheadSuccess),
                            new ResultEventArgs.RequestFailureEvent(this.handleTypeAheadFailure));
                    } catch (Exception findRecipientsTypeAheadError) {
                        if (log.IsErrorEnabled) { log.Error("Failed recipients  fetch for type ahead. " + findRecipientsTypeAheadError.Message); }
                    } finally {
                        // Cleanup; reset the progress indicator within the textbox
                        if (toFind == fastTypeTimer.inputText) {
                            // The indicator is turned off only if no newer search has replaced
                            // this one.
                            userSearchBox.ProgressIndicator = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Routes a search response. If the sender is a registered, uncancelled worker, the
        /// response is its next page and is handled inline. Otherwise it is accepted only when its
        /// request text equals the latest search; a new worker then becomes currentBackgroundWorker
        /// and processes it in the background. Any other response is dropped.
        /// </summary>
        public void handleTypeAheadSuccess(object sender, ResultEventArgs e) {
            Cursor cursor = Cursor.Current;
            try {
                Cursor.Current = Cursors.WaitCursor;
                if (log.IsDebugEnabled) { log.Debug("Preloading recipients for type ahead..."); }

                FrmAddFeedbackBackgroundWorker bgw = sender as FrmAddFeedbackBackgroundWorker;

                if (recipientsThreads.Contains(bgw)) {
                    if (!bgw.CancellationPending) {
                        bgw_DoTypeHeadWork(bgw,
                            new DoWorkEventArgs(e.response));
                    }
                }
                else if (e.request == this.fastTypeTimer.inputText) {
                    currentBackgroundWorker = new FrmAddFeedbackBackgroundWorker();
                    currentBackgroundWorker.WorkerSupportsCancellation = true;
                    currentBackgroundWorker.DoWork += new DoWorkEventHandler(bgw_DoTypeHeadWork_NewThread);
                    currentBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_RunTypeAheadWorkerCompleted);
                    currentBackgroundWorker.inputText = e.request;
                    currentBackgroundWorker.RunWorkerAsync(e.response);
                }
            } catch (Exception findEmployeesForTypeAheadError) {
                if (log.IsErrorEnabled) { log.Error("Failed to fetch recipients for type ahead. " + findEmployeesForTypeAheadError.Message); }
            } finally {
                // Restores whatever cursor was in effect before the call, whatever the outcome.
                Cursor.Current = cursor;
            }
        }

        /// <summary>
        /// Logs the error and passes it to the shared failure handler; the current suggestion list
        /// is left unchanged.
        /// </summary>
        public void handleTypeAheadFailure(object sender, ResultEventArgs e) {
            if (log.IsErrorEnabled) { log.Error("Failed to fetch employeesearch results for search ahead : " + e.ToString()); }
            Cursor.Current = Cursors.Arrow;
            Common.HandleFailureResponseFromRequest(sender, e);
        }

        public FeedbackCentralModel FeedbackCentralModel {
            get { return feedbackCentralModel; }
            set { feedbackCentralModel = value; }
        }

        #region  Service interface methods

        public IService Service {
            get {
                return this.service;
            }
            set {
                this.service = value;
            }
         }
        #endregion

        /**
         * Getter/Setters
         */
        public FeedbackCentralRecipientModelOAuth CurrentUser {
            get { return this.currentUser; }
            set { this.currentUser = value; }
        }

        /// <summary>
        /// Completes the setup that needs the model: localized texts first, then initUiFromModel,
        /// then the autocomplete binding and check box placement, which depend on the visibility
        /// that the model sets.
        /// </summary>
        private void FrmAddFeedback_Load(object sender, EventArgs e) {
            /**
             * Load static event handlers 
             */
            this.userSearchBox.KeyDown += new KeyEventHandler(this.userSearchBox_KeyDown);
            this.userSearchBox.Click += new EventHandler(this.userSearchBox_Click);

            // lookup localized resources
            resourceManager = new ResourceManager("FrmAddFeedback.Properties.Resources", Assembly.GetExecutingAssembly());

            if (log.IsDebugEnabled) { log.Debug("Setting up UI FrmAddFeedback...."); }
            // Set localized values for UI elements

            lblFor.Text = getLocalizedString("FrmAddFeedbackForText");
            lblTitle.Text = getLocalizedString("FrmAddFeedbackTitleText");
            chkAllowManagementView.Text = getLocalizedString("FeedbackContentSourceAllowManagementViewText");
            chkAllowEmployeeToView.Text = getLocalizedString("FeedbackContentSourceAllowEmployeeViewText");
            btnSend.Text = getLocalizedString("FeedbackContentSendText");
            userSearchBox.InactiveText = getLocalizedString("FeedbackContentUserSearchInactiveText");
            lblFeedbackSharedWithEmployee.Text = getLocalizedString("FrmAddRecipientFeedbackSharedWithEmployeeText");
            btnClear.Text = getLocalizedString("FrmAddRecipientFeedbackClearText");

            initUiFromModel();

            /**
             * Update auto suggestion data source from global variable defined in class.
             * NOTE: this updates with an empty set (the set is updated with valid recipients 
             * when applicable ). 
             */
            userSearchBox.AutoCompleteCustomSource = autoCompleteDataSource;

            /**
             * Update Y value for the check boxes
             */
            setUIElement(chkAllowManagementView, chkAllowManagementView.Location.Y, chkAllowManagementView.Location.X);
            // The shared label is placed on the management check box's row, and the employee check
            // box keeps its own Y. Hidden controls are not moved.
            setUIElement(lblFeedbackSharedWithEmployee, chkAllowManagementView.Location.Y, lblFeedbackSharedWithEmployee.Location.X);
            setUIElement(chkAllowEmployeeToView, chkAllowEmployeeToView.Location.Y, (chkAllowManagementView.Visible || lblFeedbackSharedWithEmployee.Visible) ? chkAllowEmployeeToView.Location.X : chkAllowManagementView.Location.X);
            // Evaluated again because initUiFromModel may have added a self recipient. The tooltip
            // used by the MouseMove handler is created last.
            showHideSendButton();
            toolTipSendBtn = new ToolTip();
        }

        /**
         * Convenience method to set UI element on x,y.
         * Only updates when the component is visible.
         * @param component
         * @param x
         * @param y 
         * @return void
         */
        private void setUIElement(Control component, int y, int x) {
            // Only visible controls move. X is taken from lblExceededMax's position minus the
            // table's and the label's left margins, lining each control up with the warning label.
            // Y is the value passed in.
            if (component.Visible) {
                Point p = component.Location;
                p.X = lblExceededMax.Location.X - tblLayoutPanel.Margin.Left - lblExceededMax.Margin.Left;
                p.Y = y;
                component.Location = p;
            }
        }

        /// <summary>
        /// Reads from the service assembly's resources in the culture from Common.GetCulture().
        /// Only an exception makes it return the key itself; a key that is not found gives null
        /// from ResourceManager.GetString.
        /// </summary>
        private String getLocalizedString(String keyName) {
            try {
                return com.torlario.tms.feedback.service.Properties.Resources.ResourceManager.GetString(keyName, Common.GetCulture());
            } catch (Exception e) {
                if (log.IsErrorEnabled) { log.Error("Failed to get localized value for " + keyName + ". " + e.Message); }
            }
            return keyName;
        }

        private void titleBox_TextChanged(object sender, EventArgs e) {
            showHideSendButton();
        }

        /// <summary>
        /// Text that produced no suggestions is thrown away when focus leaves, so a half-typed name
        /// does not stay in the box.
        /// </summary>
        private void userSearchBox_LeaveFocus(object sender, EventArgs e) {
            if (!userSearchBox.AutoSuggection) {
                userSearchBox.Text = "";
            }
        }

        /// <summary>
        /// Each text change cancels every registered worker and the current one. A new one-shot
        /// timer is armed only if the trimmed text reaches recipientsFilterMinChars; shorter text
        /// just stops searching. Suggestions stay off until a worker completes.
        /// </summary>
        private void userSearchBox_TextChanged(object sender, EventArgs e) {
            TextBox tb = (TextBox)sender;
            string toFind = tb.Text.Trim();

            if (fastTypeTimer != null) {
                // Closing the previous timer leaves only the newest text pending, which is what
                // debounces fast typing.
                fastTypeTimer.Close();
            }

            lock (recipientsThreads) {
                foreach (FrmAddFeedbackBackgroundWorker bgw in recipientsThreads) {
                    bgw.CancelAsync();
                }
                recipientsThreads.Clear();

                if (currentBackgroundWorker != null) {
                    currentBackgroundWorker.CancelAsync();
                    currentBackgroundWorker = null;
                }
            }


            if (toFind.Length >= FrmAddFeedbackRecipientsList.recipientsFilterMinChars) {
                fastTypeTimer = new FrmAddFeedbackTimer();
                fastTypeTimer.Elapsed += new ElapsedEventHandler(OnFastTypeTimerEvent);
                fastTypeTimer.AutoReset = false; // it should fire once only
                fastTypeTimer.inputText = toFind;
                fastTypeTimer.Start();
            }

            userSearchBox.AutoSuggection = false;
        }

        /// <summary>
        /// Runs when the timer fires and requests the first page for the text the timer was armed
        /// with.
        /// </summary>
        private void OnFastTypeTimerEvent(Object source, ElapsedEventArgs e) {
            FrmAddFeedbackTimer timer = source as FrmAddFeedbackTimer;
            if (timer != null) {
                preloadTypeAheadRecipients(0, timer.inputText);
            }
        }

        /// <summary>
        /// After confirmation, the model's description, recipients and title are blanked and the
        /// container is emptied. initUiFromModel then rebuilds the UI from the blank model,
        /// restoring the placeholder or the self recipient.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e) {
            DialogResult result = MessageBox.Show(getLocalizedString("FrmAddRecipientFeedbackClearContentPromptText"),
                getLocalizedString("FrmAddRecipientFeedbackClearContentPromptCaption"),
                MessageBoxButtons.YesNo);

            if (result == DialogResult.Yes) {
                feedbackCentralModel.Description = "";
                feedbackCentralModel.Recipients.Clear();
                feedbackCentralModel.Title = "";
                recipientContainer.Controls.Clear();

                initUiFromModel();
            }
        }

        /**
         * Method which determines if the send button should be shown or not.
         * @param void
         * @return void
         *
         */
        private void showHideSendButton() {
            // Called after title edits, recipient adds and removals, and at load, so the button's
            // state keeps pace with isValidFeedback.
            btnSend.Enabled = isValidFeedback();
        }

        /// <summary>
        /// Finds the form's child control under the pointer. Over the disabled Send button it shows
        /// the missing-fields tooltip once; it hides the tooltip when the pointer is over no child
        /// control.
        /// </summary>
        private void FrmAddFeedback_MouseMove(object sender, MouseEventArgs e)
        {
            Control c = this.GetChildAtPoint(e.Location);
            if (c != null) 
            {
                if (c == btnSend && !IsShown && !btnSend.Enabled)
                {
                    toolTipSendBtn.Show(getLocalizedString("FrmAddFeedbackMissingRequiredFieldText"), btnSend, btnSend.Width/2, btnSend.Height/2);
                    IsShown = true;
                }
            }
            else 
            {
                toolTipSendBtn.Hide(btnSend);
                IsShown = false;
            }
        }
    }
}
