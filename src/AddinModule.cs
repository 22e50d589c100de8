/*
 * Outlook add-in module: on startup it writes a session marker to Log, loads the new-mail and
 * sent-mail settings and creates the AddinManager behind the ribbon actions. On finalize or
 * Outlook quit it disposes that manager, saves the settings and flushes the log. The Explorer tab
 * opens settings, about and help, while the two "Send As Private" buttons pass the current message
 * to manager.SendByClick. A reply being edited inline in the reading pane is first popped out into
 * its own inspector, and scSending carries that request to the inline-response close event, which
 * then sends from the active inspector.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using AddinExpress.MSO;

using System.Reflection;
using System.Windows.Forms;

namespace SecureMail {
  /// <summary>
  ///   Add-in Express Outlook Add-in Module
  /// </summary>
  [GuidAttribute("0D0A60D7-2B57-4D83-B177-A3B81F235F9F"),
  ProgId("SecureMail.AddinModule")]
  public class AddinModule : AddinExpress.MSO.ADXAddinModule {
    // Required designer variable.
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Null when the host is not an Outlook _Application.
    /// </summary>
    public Microsoft.Office.Interop.Outlook._Application OutlookApp {
      get { return HostApplication as Microsoft.Office.Interop.Outlook._Application; }
    }

    /// <summary>
    ///   Add-in Express Ribbon Tab 
    /// </summary>
    private AddinExpress.MSO.ADXRibbonTab explRibbonTab;
    /// <summary>
    ///   Add-in Express Ribbon Group 
    /// </summary>
    private AddinExpress.MSO.ADXRibbonGroup ribbonGroup;
    private AddinExpress.MSO.ADXRibbonButton ribbonButtonSettings;
    private AddinExpress.MSO.ADXRibbonSeparator ribbonSeparator;
    private AddinExpress.MSO.ADXRibbonButton ribbonButtonAbout;
    internal AddinExpress.MSO.ADXOutlookAppEvents outlookEvents;
    private AddinExpress.MSO.ADXRibbonButton ribbonButtonHelp;
    private AddinExpress.MSO.ADXRibbonTab inspRibbonTab;
    private AddinExpress.MSO.ADXRibbonGroup inspRibbonGroupSP;
    private AddinExpress.MSO.ADXRibbonButton adxRibbonButton2;
    private AddinExpress.MSO.ADXRibbonTab explMessageTab;
    private AddinExpress.MSO.ADXRibbonGroup explRibbonGroupSP;
    private AddinExpress.MSO.ADXRibbonButton adxRibbonButton1;

    AddinManager manager = null;

    /// <summary>
    /// Visual styles are turned on before InitializeComponent, so controls created from then on,
    /// including the add-in's later forms, use them.
    /// </summary>
    public AddinModule() {
      System.Windows.Forms.Application.EnableVisualStyles();
      // Required for Windows.Forms Class Composition Designer support
      InitializeComponent();
    }
    /// <summary>
    /// Lazily creates the container that InitializeComponent fills with the ribbon controls and the
    /// Outlook event component; Dispose releases it.
    /// </summary>
    public override System.ComponentModel.IContainer GetContainer() {
      if (components == null) 			
        components = new System.ComponentModel.Container();
      return components;
    }

    /// <summary>
    /// Runs during COM registration of the assembly and hands the work to Add-in Express.
    /// </summary>
    [ComRegisterFunction()]
    public static void AddinRegister(Type t) {
      ADXAddinModule.ADXRegister(t);
    }

    [ComUnregisterFunction()]
    public static void AddinUnregister(Type t) {
      ADXAddinModule.ADXUnregister(t);
    }
		
    public override void UninstallControls() {
      base.UninstallControls();
    }

    /// <summary>
    /// Null when no module instance exists or it is of another type.
    /// </summary>
    public static AddinModule CurrentInstance {
      get { return ADXAddinModule.CurrentInstance as AddinModule; }
    }

    /// <summary>
    /// Quit runs the same shutdown as AddinFinalize; the manager null check makes a second run skip
    /// disposal, while settings are saved and the log flushed on each run.
    /// </summary>
    void OnAppQuit(object sender, EventArgs e) {
      OnAddinFinalize(this, null);
		}

    void OnAddinInitialize(object sender, EventArgs e) {
      Log.AddMessage("Start new session =========================================", true);

      NewMailSettings.Instance.Load();
      SentMailSettings.Instance.Load();

      // Created after the settings load; the click handlers check manager for null and do nothing
      // before this runs or after finalize.
      manager = new AddinManager();
    }

    void OnAddinFinalize(object sender, EventArgs e) {
      if (manager != null) {
        manager.Dispose();
        manager = null;
      }

      
      NewMailSettings.Instance.Save();
      SentMailSettings.Instance.Save();

      Log.AddMessage("Shutdown", false);
      Log.Flush();
    }

    /// <summary>
    /// Both private-send groups start hidden in InitializeComponent; this shows or hides them
    /// together from UseSeparateSendButton.
    /// </summary>
    internal void UpdateControls() {
      inspRibbonGroupSP.Visible = SecureAccountOptions.Instance.UseSeparateSendButton;
      explRibbonGroupSP.Visible = SecureAccountOptions.Instance.UseSeparateSendButton;
    }

    private void OnAboutClick(object sender, IRibbonControl control, bool pressed) {
      if (manager != null)
        manager.ShowAboutForm();
    }

    private void OnSettingsClick(object sender, IRibbonControl control, bool pressed) {
      if (manager != null)
        manager.ShowSettingsForm();
    }

    private void OnHelpClick(object sender, IRibbonControl control, bool pressed) {
      Process.Start(Consts.HelpUrl);
    }

    /// <summary>
    /// Context is an Inspector for the compose-window button and an Explorer for the button on the
    /// reading-pane compose tab.
    /// </summary>
    private void OnSendButonClick(object sender, IRibbonControl control, bool pressed) {
      if (manager != null) {
        var inspector = control.Context as Microsoft.Office.Interop.Outlook.Inspector;
        if (inspector != null) {
          manager.SendByClick(inspector);
        }
        else {
          var explorer = control.Context as Microsoft.Office.Interop.Outlook.Explorer;
          if (explorer != null) {
            // Read through reflection rather than the typed interface; ActiveInlineResponse is
            // null when no inline reply is open, and then nothing happens.
            var inlineResponse = explorer.GetType().InvokeMember("ActiveInlineResponse",
              BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, explorer, null);
            if (inlineResponse != null) {
              var mailItem = inlineResponse as Microsoft.Office.Interop.Outlook._MailItem;
              if (mailItem != null) {
                var fInspector = mailItem.GetInspector;
                if (fInspector != null) {
                  // Set before Display so the inline-response close event that follows can tell
                  // this pop-out apart and finish the send.
                  scSending = true;
                  fInspector.Display(Type.Missing);
                  Marshal.ReleaseComObject(fInspector);
                }
              }
              // The mail item is the inline response object itself, so releasing it once is enough.
              Marshal.ReleaseComObject(inlineResponse);
            }
          }
        }
      }
    }

    /// <summary>
    /// Shared by the send click and the inline-response close event; true only between popping out
    /// an inline reply and that close.
    /// </summary>
    bool scSending = false;
    private void OnExplorerInlineResponseCloseEx(object sender, object sourceObject) {
      if (scSending) {
        scSending = false;

        // The send is posted with 100 as its last argument instead of running inside the close
        // event, and it acts on whichever inspector is active when the callback runs; that
        // inspector reference is released after use.
        manager.PostCallback((param) => {
          var insp = OutlookApp.ActiveInspector();
          if (insp != null) {
            manager.SendByClick(insp);
            Marshal.ReleaseComObject(insp);
          }
        }, null, 100);
      }
    }


    #region Component Designer generated code
    /// <summary>
    /// Required by the Designer
    /// </summary>
    /// It can be modified using the Visual Component Designer 
    /// or manually. 
    /// Warning: Do not modify its contents with the code editor.
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.outlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
      this.explRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
      this.ribbonGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
      this.ribbonButtonSettings = new AddinExpress.MSO.ADXRibbonButton(this.components);
      this.ribbonSeparator = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
      this.ribbonButtonAbout = new AddinExpress.MSO.ADXRibbonButton(this.components);
      this.ribbonButtonHelp = new AddinExpress.MSO.ADXRibbonButton(this.components);
      this.inspRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
      this.inspRibbonGroupSP = new AddinExpress.MSO.ADXRibbonGroup(this.components);
      this.adxRibbonButton2 = new AddinExpress.MSO.ADXRibbonButton(this.components);
      this.explMessageTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
      this.explRibbonGroupSP = new AddinExpress.MSO.ADXRibbonGroup(this.components);
      this.adxRibbonButton1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
      // 
      // outlookEvents
      // 
      this.outlookEvents.Quit += new System.EventHandler(this.OnAppQuit);
      this.outlookEvents.ExplorerInlineResponseCloseEx += new AddinExpress.MSO.ADXOlExplorerInlineResponseCloseEx_EventHandler(this.OnExplorerInlineResponseCloseEx);
      // 
      // explRibbonTab
      // 
      this.explRibbonTab.Caption = "MAILGUARD";
      this.explRibbonTab.Controls.Add(this.ribbonGroup);
      this.explRibbonTab.Id = "adxRibbonTab_a1c63c93550a49cb9d4f64cb1f6dfcf7";
      this.explRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
      // 
      // ribbonGroup
      // 
      this.ribbonGroup.Caption = "Secure Mail";
      this.ribbonGroup.Controls.Add(this.ribbonButtonSettings);
      this.ribbonGroup.Controls.Add(this.ribbonSeparator);
      this.ribbonGroup.Controls.Add(this.ribbonButtonAbout);
      this.ribbonGroup.Controls.Add(this.ribbonButtonHelp);
      this.ribbonGroup.Id = "adxRibbonGroup_a393d5c8534741739bb467bba044896c";
      this.ribbonGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.ribbonGroup.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
      // 
      // ribbonButtonSettings
      // 
      this.ribbonButtonSettings.Caption = "Settings";
      this.ribbonButtonSettings.Glyph = global::SecureMail.AddinImages.Settings;
      this.ribbonButtonSettings.Id = "adxRibbonButton_575ef19fa76c4ffbb13869e6bca10673";
      this.ribbonButtonSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.ribbonButtonSettings.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
      this.ribbonButtonSettings.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
      this.ribbonButtonSettings.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnSettingsClick);
      // 
      // ribbonSeparator
      // 
      this.ribbonSeparator.Id = "adxRibbonSeparator_7f3c2ac21fcf4f2ca57a6aa7632e16f4";
      this.ribbonSeparator.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
      // 
      // ribbonButtonAbout
      // 
      this.ribbonButtonAbout.Caption = "About";
      this.ribbonButtonAbout.Glyph = global::SecureMail.AddinImages.About;
      this.ribbonButtonAbout.Id = "adxRibbonButton_03666480640046c583261cbc4348a3f5";
      this.ribbonButtonAbout.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.ribbonButtonAbout.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
      this.ribbonButtonAbout.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
      this.ribbonButtonAbout.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnAboutClick);
      // 
      // ribbonButtonHelp
      // 
      this.ribbonButtonHelp.Caption = "Help";
      this.ribbonButtonHelp.Glyph = global::SecureMail.AddinImages.help;
      this.ribbonButtonHelp.Id = "adxRibbonButton_167c3f39aae94c019c10a5b2e85f614c";
      this.ribbonButtonHelp.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.ribbonButtonHelp.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
      this.ribbonButtonHelp.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
      this.ribbonButtonHelp.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnHelpClick);
      // 
      // inspRibbonTab
      // 
      this.inspRibbonTab.Caption = "MAILGUARD";
      this.inspRibbonTab.Controls.Add(this.inspRibbonGroupSP);
      this.inspRibbonTab.Id = "adxRibbonTab_53281908abdc455b89c9c8f9d9d6d82f";
      this.inspRibbonTab.IdMso = "TabNewMailMessage";
      this.inspRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
      // 
      // inspRibbonGroupSP
      // 
      this.inspRibbonGroupSP.Caption = "Secure Mail";
      this.inspRibbonGroupSP.Controls.Add(this.adxRibbonButton2);
      this.inspRibbonGroupSP.Id = "adxRibbonGroup_e6554d59f3ad4c77b930d61e058ff565";
      this.inspRibbonGroupSP.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.inspRibbonGroupSP.InsertAfterIdMso = "GroupClipboard";
      this.inspRibbonGroupSP.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
      this.inspRibbonGroupSP.Visible = false;
      // 
      // adxRibbonButton2
      // 
      this.adxRibbonButton2.Caption = "Send As Private";
      this.adxRibbonButton2.Glyph = global::SecureMail.AddinImages.app_icon_32;
      this.adxRibbonButton2.Id = "adxRibbonButton_bce8a7f28e5d428bb01257ba5c062f2f";
      this.adxRibbonButton2.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.adxRibbonButton2.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
      this.adxRibbonButton2.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
      this.adxRibbonButton2.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnSendButonClick);
      // 
      // explMessageTab
      // 
      this.explMessageTab.Caption = "Message";
      this.explMessageTab.Context = "Outlook.TabComposeTools";
      this.explMessageTab.Controls.Add(this.explRibbonGroupSP);
      this.explMessageTab.Id = "adxRibbonTab_e5f8a3c4ec7e4a7ebbe1d92678be1cf7";
      this.explMessageTab.IdMso = "TabMessage";
      this.explMessageTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
      // 
      // explRibbonGroupSP
      // 
      this.explRibbonGroupSP.Caption = "Secure Mail";
      this.explRibbonGroupSP.Controls.Add(this.adxRibbonButton1);
      this.explRibbonGroupSP.Id = "adxRibbonGroup_f391e85ed23348d1974b196e75e545d7";
      this.explRibbonGroupSP.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.explRibbonGroupSP.InsertAfterIdMso = "GroupClipboard";
      this.explRibbonGroupSP.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
      this.explRibbonGroupSP.Visible = false;
      // 
      // adxRibbonButton1
      // 
      this.adxRibbonButton1.Caption = "Send As Private";
      this.adxRibbonButton1.Glyph = global::SecureMail.AddinImages.app_icon_32;
      this.adxRibbonButton1.Id = "adxRibbonButton_8487bd7b81214ce68ded0712038d2276";
      this.adxRibbonButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.adxRibbonButton1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
      this.adxRibbonButton1.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
      this.adxRibbonButton1.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnSendButonClick);
      // 
      // AddinModule
      // 
      this.AddinName = "SecureMail";
      this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
      this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.OnAddinInitialize);
      this.AddinFinalize += new AddinExpress.MSO.ADXEvents_EventHandler(this.OnAddinFinalize);

    }
    #endregion

    /// <summary>
    /// Disposing components tears down the ribbon controls and event component created with it in
    /// InitializeComponent.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)){
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
