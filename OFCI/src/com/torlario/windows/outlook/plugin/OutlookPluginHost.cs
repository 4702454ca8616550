namespace com.torlario.windows.outlook.plugin {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.Diagnostics;
    using System.Security.Permissions;
    using System.Windows.Forms;

    using Microsoft.Office.Interop.Outlook;
    using Microsoft.Office.Tools.Outlook;
    using Microsoft.VisualStudio.Tools.Applications.Runtime;
    using log4net;
    using System.Reflection;
    using System.Configuration;
    using com.torlario.tms.feedback.service;
    using com.torlario.tms.common;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using com.torlario.tms.feedback.model;
    using com.torlario.tms.common.listener;
    using Exception = System.Exception;
    using OFCI;

    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
    public sealed partial class OutlookPluginHost : Microsoft.Office.Tools.Outlook.OutlookAddInBase {
		private static readonly ILog log = LogManager.GetLogger(typeof(OutlookPluginHost));

		private void initializeFeedbackService() {

			try {
				this.fbService = new FeedbackCentralService(this.config);
			}
			catch (Exception e) {
				if (log.IsErrorEnabled)
					log.Error("Failed to create and initialize FeedbackCentralService." + e.Message, e);
			}
		}

		private void logStartup() {

			try {
				if (log.IsInfoEnabled) {
					log.Info("------------------------------------------------------------------------------------------");
					log.Info("Starting " + Application.Name + "...");

					foreach (KeyValuePair<String, String> entry in this.config) {
						log.Info("key: [" + entry.Key + "]  value: [" + entry.Value + "]");
					}
				}
			}
			catch (Exception e) {
				if (log.IsErrorEnabled)
					log.Error("Failed to initialize OAuthForm: " + e.Message);

			}

		}

		protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject() {
			return new OFCI.Ribbons();
		}

		#region Additional Menu Options
		private static String GetResourceText(String resourceName) {
            Assembly asm = Assembly.GetExecutingAssembly();
            String[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i) {
                if (String.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0) {
                    using (System.IO.StreamReader resourceReader =
                        new System.IO.StreamReader(asm.GetManifestResourceStream(resourceNames[i]))) {
                        if (resourceReader != null) {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }
		#endregion

        #region Another method for detecting a selection change on that active Explorer window
		private void ExplorerSelectionChangeEvent() {
			MAPIFolder currentFolder = Application.ActiveExplorer().CurrentFolder;

			try {
				Selection selection = Application.ActiveExplorer().Selection;
				int majorVersion = Common.GetMajorVersion(Common.GetComponentPath());
				if (majorVersion < 13) {
					//allow feedback to be sent only when single email selected
					if (selection.Count >= 1) {
						Object item = selection[1];
						if (item is MailItem) {
                            btnFeedBackCentral.Enabled = (selection.Count <= 1);
							btnFeedBackCentral.TooltipText = GetResourceManager().GetString("btnFeedBackCentralTooltip" + (selection.Count > 1 ? "Disabled" : "Enabled"), Common.GetCulture());
						}
					}
					else {
						if (log.IsDebugEnabled)
							log.Debug("No selection available");
					}
				}
				else {
					if (m_Ribbon != null) {
						m_Ribbon.Invalidate();
					}

				}

			}
			catch (Exception e) {
				if (log.IsErrorEnabled)
					log.Error("Failed to set Feedback Central Button. " + e.Message);
			}
		}
		
		private void ExplorerCloseEvent() {
			SaveCommandBarSettings(tlbHalogen);
		}

		private void LoadCommandBarSettings(Microsoft.Office.Core.CommandBar commandBar) {
			int majorVersion = Common.GetMajorVersion(Common.GetComponentPath());
			if (majorVersion < 13) {
				try {

					if (log.IsDebugEnabled)
						log.Debug("Loading command bar settings:");

					Microsoft.Office.Core.MsoBarPosition backupPosition = (Microsoft.Office.Core.MsoBarPosition)OFCI.Properties.Settings.Default["CommandBarPosition"];
					commandBar.Position = backupPosition;
					int backupRow = Convert.ToInt32(OFCI.Properties.Settings.Default["CommandBarRowIndex"]);
					commandBar.RowIndex = backupRow;
					int backupTop = Convert.ToInt32(OFCI.Properties.Settings.Default["CommandBarTop"]);
					commandBar.Top = backupTop;
					int backupLeft = Convert.ToInt32(OFCI.Properties.Settings.Default["CommandBarLeft"]);
					commandBar.Left = backupLeft;
					bool backupVisible = Convert.ToBoolean(OFCI.Properties.Settings.Default["CommandBarVisible"]);
					commandBar.Visible = backupVisible;

					if (log.IsDebugEnabled)
						log.Debug("Command bar settings: [position: " + backupPosition + ", rowIndex: " + backupRow + ", top: " + backupTop + " left: " + backupLeft + "]");
				}
				catch (Exception e) {
					if (log.IsErrorEnabled)
						log.Error("Failed to load command bar settings", e);
				}

			}
		}

		private void SaveCommandBarSettings(Microsoft.Office.Core.CommandBar commandBar) {
			int majorVersion = Common.GetMajorVersion(Common.GetComponentPath());
			if (majorVersion < 13) {
				try {
					if (log.IsDebugEnabled)
						log.Debug("Saving command bar settings:");

					if (log.IsDebugEnabled)
						log.Debug("Command bar settings: [position: " + tlbHalogen.Position + ", rowIndex: " + tlbHalogen.RowIndex + ", top: " + tlbHalogen.Top + " left: " + tlbHalogen.Left + "]");

					OFCI.Properties.Settings.Default["CommandBarTop"] = tlbHalogen.Top;
					OFCI.Properties.Settings.Default["CommandBarLeft"] = tlbHalogen.Left;
					OFCI.Properties.Settings.Default["CommandBarVisible"] = tlbHalogen.Visible;
					OFCI.Properties.Settings.Default["CommandBarPosition"] = (int)tlbHalogen.Position;
					OFCI.Properties.Settings.Default["CommandBarRowIndex"] = tlbHalogen.RowIndex;
					OFCI.Properties.Settings.Default.Save();
				}
				catch (Exception e) {
					if (log.IsErrorEnabled)
						log.Error("Failed to SaveCommandBarSettings: ", e);
				}

			}
		}
		#endregion

		#region System Services
		private void initializeConfiguration() {
			config = OfciConfig.Config();
		}

		private static String getLocalizedProductName() {
			return GetResourceManager().GetString("applicationName",Common.GetCulture());
		}

		private static System.Resources.ResourceManager GetResourceManager() {

			return OFCI.Properties.Resources.ResourceManager;

		}
		#endregion


		private void OutlookPluginHost_Shutdown(object sender, System.EventArgs e) {
			try {
				if (log.IsInfoEnabled)
					log.Info("Terminating " + Application.Name + "...");

				SaveCommandBarSettings(this.tlbHalogen);

				log.Info("------------------------------------------------------------------------------------------");
				LogManager.Shutdown();
			}
			catch (Exception ex) {
				if (log.IsErrorEnabled)
					log.Error("Failed to shutdown: ", ex);

			}
		}

		private void AddToCommandBar(Microsoft.Office.Interop.Outlook.Explorer new_Explorer) {
			new_Explorer.Activate();
			tlbHalogen = null;

			AddToolbar();

		}

		private void populateFeedBackTypes() {
			lock (thisLock) {
				Cursor.Current = Cursors.WaitCursor;

				try {
					// The popup of an earlier opening that was dismissed, or left through help or
					// about, still holds the name: it goes first.
					if (ctxMenu != null)
						ctxMenu.Delete();
					ctxMenu = this.Application.ActiveExplorer().CommandBars.Add("feedBackTypesContextMenu", Microsoft.Office.Core.MsoBarPosition.msoBarPopup, this.missing, true);

					btnFeedBackCentral.State = Microsoft.Office.Core.MsoButtonState.msoButtonUp;

					if (rawResult.Length > 0) {
						try {
							popupMenuButtons.Clear();
							if (log.IsDebugEnabled)
								log.Debug("Converting feedbackTypes to FeedbackCentralConfigurationResponseModel... rawResult=[" + rawResult + "]");
							feedbackCentralConfigurationResponseModel = JsonConvert.DeserializeObject<FeedbackCentralConfigurationResponseModelOAuth>(rawResult);
							foreach (FeedbackTypeModel feedbackTypeModel in feedbackCentralConfigurationResponseModel.feedBackTypes) {
								popupMenuButtons.Add(addFeedBackTypeMenuItem(ctxMenu, feedbackTypeModel, false, 0, new feedbackTypeActionHandler(feedbackTypeItemClickHandler), true));
							}
						}
						catch (Exception jex) {
							if (log.IsErrorEnabled)
								log.Error("Failed to parse feedback type configuration: " + rawResult, jex);
						}
					}
					else {
						if (log.IsWarnEnabled)
							log.Warn("No configuration data returned from server query!!");
						FeedbackTypeModel feedbackTypeModel = new FeedbackTypeModel();
						feedbackTypeModel.text = GetResourceManager().GetString("noFeedbackTypesAvailable", Common.GetCulture());
						feedbackTypeModel.description = GetResourceManager().GetString("noFeedbackTypesAvailable", Common.GetCulture());
						addFeedBackTypeMenuItem(ctxMenu, feedbackTypeModel, true, 0, new feedbackTypeActionHandler(helpClickHandler), false);
					}

					FeedbackTypeModel helpFeedbackTypeModel = new FeedbackTypeModel();
					helpFeedbackTypeModel.text = GetResourceManager().GetString("feedbackTypeMenuItemHelp", Common.GetCulture());
					helpFeedbackTypeModel.description = GetResourceManager().GetString("feedbackTypeMenuItemHelpDescription", Common.GetCulture());
					addFeedBackTypeMenuItem(ctxMenu, helpFeedbackTypeModel, true, 3998, new feedbackTypeActionHandler(helpClickHandler), true);

					helpFeedbackTypeModel.text = GetResourceManager().GetString("feedbackTypeMenuItemAbout", Common.GetCulture());
					helpFeedbackTypeModel.description = GetResourceManager().GetString("feedbackTypeMenuItemAboutDescription", Common.GetCulture());
					addFeedBackTypeMenuItem(ctxMenu, helpFeedbackTypeModel, false, 0, new feedbackTypeActionHandler(aboutClickHandler), true);

					if (log.IsDebugEnabled)
						log.Debug("populateFeedBackTypes: show feedback type menu");
					ctxMenu.ShowPopup(this.popupLeft, this.popupTop);
				}
				finally {
					Cursor.Current = Cursors.Hand;
				}
			}

		}

		private FeedbackTypeModel getFeedbackTypeModelById(String feedbackTypeId) {
			if(this.feedbackCentralConfigurationResponseModel != null) {
				foreach (FeedbackTypeModel feedbackTypeModel in feedbackCentralConfigurationResponseModel.feedBackTypes) {
					if (feedbackTypeModel.feedbackTypeId.Equals(feedbackTypeId))
						return feedbackTypeModel;
				}
			}
			return null;
		}

		private void bgw_RunPopulateFeedbackTypesWorker(object sender, RunWorkerCompletedEventArgs e) {
			populateFeedBackTypes();
		}
		private void bgw_DoEmptyWork(object sender, DoWorkEventArgs e) { }

		#region response handlers for HTTP response

		public void configurationSuccessResponseHandler(object obj, ResultEventArgs e) {
			Cursor.Current = Cursors.WaitCursor;
			try {
				this.rawResult = e.response;

				if (log.IsDebugEnabled)
					log.Debug("Setting up background thread for configurationSuccessResponseHandler=[" + this.rawResult + "]");

				bgw = new System.ComponentModel.BackgroundWorker();
				bgw.DoWork += new DoWorkEventHandler(bgw_DoEmptyWork);
				bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bgw_RunPopulateFeedbackTypesWorker);
				bgw.RunWorkerAsync(bgw);

			}
			catch (Exception ex) {
				if (log.IsErrorEnabled)
					log.Error(ex);
			}
			finally { Cursor.Current = Cursors.Hand; }
		}

		public void configurationFailureResponseHandler(object obj, ResultEventArgs e) {
			Cursor.Current = Cursors.WaitCursor;
			try {
				if (log.IsDebugEnabled)
					log.Debug("configurationFailureResponseHandler: Handling configuration response [" + e.response + "][code=" + e.code + "]");

				Common.HandleFailureResponseFromRequest(obj, e);

			}
			catch (Exception ex) {
				if (log.IsErrorEnabled)
					log.Error(ex);
			}
			finally { Cursor.Current = Cursors.Hand; }
		}
		#endregion

		#region menu handlers

		private void feedbackTypeMenuClickHandler(object ctrl, ref bool cancel) {
			System.Windows.Forms.Cursor savedCursor = System.Windows.Forms.Cursor.Current;
			try {
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				if (log.IsDebugEnabled)
					log.Debug("fetching configuration from TMS...");

				Microsoft.Office.Core.CommandBarButton btn = ctrl as Microsoft.Office.Core.CommandBarButton;
				// Set Popup location regardless of order of delegate execution
				if (btn != null) {
					this.popupLeft = btn.Left;
					this.popupTop = btn.Top + btn.Height;
					this.fbService.fetchConfiguration(new ResultEventArgs.RequestSuccessfulEvent(this.configurationSuccessResponseHandler),
																new ResultEventArgs.RequestFailureEvent(this.configurationFailureResponseHandler));
				}
				else {
					if (log.IsErrorEnabled)
						log.Error("Cannot use button.");
				}
			}
			catch (Exception e) {
				if (log.IsErrorEnabled)
					log.Error("Failed to fetch configuration. " + e.ToString());
			}
			finally { System.Windows.Forms.Cursor.Current = savedCursor; }

		}

		private void helpClickHandler(Microsoft.Office.Core.CommandBarButton ctrl, ref bool cancel) {
			openHelpDialog();
		}

		public void openHelpDialog() {
			Cursor savedCursor = Cursor.Current;
			try {
				Cursor.Current = Cursors.WaitCursor;

				string url = Common.getHelpURL();
				if (log.IsDebugEnabled)
					log.Debug("Launching help: [" + url + "]");

				System.Diagnostics.Process.Start(url);
			}
			catch (HelpConnectionException e) {
				if (log.IsWarnEnabled)
					log.Warn("Failed to connect to help: " + e);
				MessageBox.Show(GetResourceManager().GetString("helpUnavailableMessage"),
					GetResourceManager().GetString("helpUnavailableTitle"));
			}
			catch (HelpUrlNotDefinedException) {
				if (log.IsWarnEnabled)
					log.Warn("No helpURL configuration entry in " + Globals.OutlookPluginHost.Application.Name + ".config file.");
				MessageBox.Show(GetResourceManager().GetString("missingHelpUrlMessage"),
					GetResourceManager().GetString("missingHelpUrlTitle"));
			}
			catch (Exception ex) {
				if (log.IsErrorEnabled)
					log.Error("Failed to launch help: ", ex);
			}
			finally { Cursor.Current = savedCursor; }
		}

		private void aboutClickHandler(Microsoft.Office.Core.CommandBarButton ctrl, ref bool cancel) {
			Cursor savedCursor = Cursor.Current;
			try {
				Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				if (log.IsDebugEnabled)
					log.Debug("Launching about dialog");
				using (OFCI.AboutBox aboutBox = new OFCI.AboutBox()) {
					aboutBox.FormBorderStyle = FormBorderStyle.FixedToolWindow;
					aboutBox.StartPosition = FormStartPosition.CenterParent;
					aboutBox.ShowDialog();
				}
			}
			catch (Exception ex) {
				if (log.IsErrorEnabled) {
					log.Error("Exception occured trying to show about window: ", ex);
				}
			}
			finally { Cursor.Current = savedCursor; }
		}

		private void feedbackTypeItemClickHandler(Microsoft.Office.Core.CommandBarButton ctrl, ref bool cancel) {
			Cursor savedCursor = Cursor.Current;
			try {
				Cursor.Current = Cursors.WaitCursor;
				if (log.IsDebugEnabled)
					log.Debug("caption: " + ctrl.Caption + " [" + ctrl.Tag + "]");

				showAddFeedbackWindow(getFeedbackTypeModelById(ctrl.Tag));
				clearPopup();
				ctxMenu.Delete();
				ctxMenu = null;

			}
			catch (Exception ex) {
				if (log.IsErrorEnabled)
					log.Error("Exception occured trying to show addFeedback window: " + ex.ToString());
			}
			finally { Cursor.Current = savedCursor; }
		}

		private void bgw_RunShowAddFeedbackDialogWorker(object sender, RunWorkerCompletedEventArgs e) {
			if (log.IsInfoEnabled) log.Info("showing AddFeedbackDialog...");
			fbService.showAddFeedbackDialog(getFeedbackCentralModel(), feedbackCentralConfigurationResponseModel.user);
		}

		private void showAddFeedbackWindow(FeedbackTypeModel feedbackTypeModel) {
			Cursor savedCursor = Cursor.Current;
			try {
				Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				this.feedbackTypeModel = feedbackTypeModel;

				if (log.IsDebugEnabled)
					log.Debug("Setting up background thread for showAddFeedbackWindow");

				bgw = new System.ComponentModel.BackgroundWorker();
				bgw.DoWork += new DoWorkEventHandler(bgw_DoEmptyWork);
				bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bgw_RunShowAddFeedbackDialogWorker);
				bgw.RunWorkerAsync(bgw);

			}
			finally { Cursor.Current = Cursors.Hand; }
		}
		#endregion


		public FeedbackCentralModel getFeedbackCentralModel() {
			if (log.IsDebugEnabled)
				log.Debug($"Building FeedbackCentralModel for {feedbackTypeModel.text} id={feedbackTypeModel.feedbackTypeId}");

			MailItem mailItem = null;
			try {
				Selection selection = Application.ActiveExplorer().Selection;
				if (selection.Count < 2) {
					if (selection.Count == 1) {
						Object item = selection[1];
						if (item is MailItem) {
							mailItem = (MailItem)item;
						}
					}
					else {
						if (log.IsErrorEnabled)
							log.Error("Trying to send feedback on a non-mail item.  This is unsupported at this time and shouln't be occuring.");
					}
				}
				else if (log.IsErrorEnabled)
					log.Error("Trying to send feedback on multiple email selections. This is unsupported at this time and shouldn't be occuring.");

			}
			catch (Exception e) {
				if (log.IsErrorEnabled)
					log.Error("Failed to build feedback central model from email.", e);
			}
			return new OfciConverter().getFeedbackCentralModel(feedbackTypeModel, mailItem);
		}

		private void clearPopup() {
			try {
				for (int i = 1; i <= this.ctxMenu.Controls.Count; i++) {
					this.ctxMenu.Controls[i].Delete(1);
					i--;
				}
			}
			catch (Exception ex) {
				if (log.IsErrorEnabled)
					log.Error("Failed to clear popup menu. " + ex.Message);
			}


		}
		#region VSTO Designer generated code

		//Required by designer
		private void InternalStartup() {
            this.Startup += new System.EventHandler(this.OutlookPluginHost_Startup);
            this.Shutdown += new System.EventHandler(this.OutlookPluginHost_Shutdown);
		}
		#endregion

		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[DebuggerNonUserCodeAttribute()]
		protected override void Initialize() {
			base.Initialize();
			this.Application = base.GetHostItem<Microsoft.Office.Interop.Outlook.Application>(typeof(Microsoft.Office.Interop.Outlook.Application), "Application");
			Globals.OutlookPluginHost = this;
			System.Windows.Forms.Application.EnableVisualStyles();
			this.InitializeCachedData();
			this.InitializeControls();
			this.InitializeComponents();
			this.InitializeData();
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[DebuggerNonUserCodeAttribute()]
		protected override void FinishInitialization() {
			this.InternalStartup();
			this.OnStartup();
		}

		[DebuggerNonUserCodeAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		protected override void InitializeDataBindings() {
			this.BeginInitialization();
			this.BindToData();
			this.EndInitialization();
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		private void InitializeCachedData() {
			if ((this.DataHost == null)) {
				return;
			}
			if (this.DataHost.IsCacheInitialized) {
				this.DataHost.FillCachedData(this);
			}
		}

		[DebuggerNonUserCodeAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		private void InitializeData() {
		}

		[DebuggerNonUserCodeAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		private void BindToData() {
		}

		[DebuggerNonUserCodeAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		private void StartCaching(string MemberName) {
			this.DataHost.StartCaching(this, MemberName);
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		[DebuggerNonUserCodeAttribute()]
		private void StopCaching(string MemberName) {
			this.DataHost.StopCaching(this, MemberName);
		}

		[DebuggerNonUserCodeAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		private bool IsCached(string MemberName) {
			return this.DataHost.IsCached(this, MemberName);
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[DebuggerNonUserCodeAttribute()]
		private void BeginInitialization() {
			this.BeginInit();
			this.CustomTaskPanes.BeginInit();
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[DebuggerNonUserCodeAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		private void EndInitialization() {
			this.CustomTaskPanes.EndInit();
			this.EndInit();
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[DebuggerNonUserCodeAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		private void InitializeControls() {
			this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[DebuggerNonUserCodeAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		private void InitializeComponents() {
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		[DebuggerNonUserCodeAttribute()]
		private bool NeedsFill(string MemberName) {
			return this.DataHost.NeedsFill(this, MemberName);
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
		[DebuggerNonUserCodeAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		protected override void OnShutdown() {
			this.CustomTaskPanes.Dispose();
			base.OnShutdown();
		}
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
	[DebuggerNonUserCodeAttribute()]
	internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase {
		internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) :
			base(factory) {
		}

		internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector] {
			get { return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector); }
		}

		internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer] {
			get { return this.GetRibbonContextCollection<ThisRibbonCollection>(explorer); }
		}
	}
}
