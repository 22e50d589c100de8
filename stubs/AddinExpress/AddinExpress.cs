// Stand-in for Add-in Express (assembly AddinExpress.MSO), the framework that Outlook loads the
// add-in through. Not the real framework: only the members that the add-in calls, plus the host
// side that connects a module to the Outlook stand-in and clicks its ribbon buttons.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
    public delegate void ADXOlExplorerInlineResponseCloseEx_EventHandler(object sender, object sourceObject);
    public delegate void ADXOlInspector_EventHandler(object sender, object inspector, string folderName);

    [Flags]
    public enum ADXRibbons { msrOutlookMailCompose = 1, msrOutlookExplorer = 2 }
    public enum ADXRibbonXControlSize { Regular, Large }
    public enum ADXOfficeHostApp { ohaOutlook }

    public interface IRibbonControl
    {
        /// <summary>The inspector or explorer whose ribbon holds the control.</summary>
        object Context { get; }
    }

    public class ADXRibbonControl : Component
    {
        public string Id { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; }
        public ADXRibbons Ribbons { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXRibbonControlCollection Controls { get; private set; }
        internal ADXRibbonControl Parent { get; set; }

        public ADXRibbonControl(IContainer container)
        {
            Visible = true;
            Controls = new ADXRibbonControlCollection(this);
            container.Add(this);
        }
    }

    public class ADXRibbonControlCollection
    {
        private readonly ADXRibbonControl owner;
        internal ADXRibbonControlCollection(ADXRibbonControl owner) { this.owner = owner; }
        /// <summary>
        /// Only sets the control's Parent, which Shown walks up through. Nothing is kept, so unlike
        /// the real collection this one holds no items to count or enumerate.
        /// </summary>
        public void Add(ADXRibbonControl control) { control.Parent = owner; }
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        public ADXRibbonTab(IContainer container) : base(container) { }
        public string IdMso { get; set; }
        public string Context { get; set; }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        public ADXRibbonGroup(IContainer container) : base(container) { }
        public string InsertAfterIdMso { get; set; }
    }

    public class ADXRibbonSeparator : ADXRibbonControl
    {
        public ADXRibbonSeparator(IContainer container) : base(container) { }
    }

    public class ADXRibbonButton : ADXRibbonControl
    {
        public ADXRibbonButton(IContainer container) : base(container) { }
        public Image Glyph { get; set; }
        public ADXRibbonXControlSize Size { get; set; }
        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>Shown when it, its group and its tab are all visible.</summary>
        public bool Shown
        {
            get
            {
                for (ADXRibbonControl control = this; control != null; control = control.Parent)
                    if (!control.Visible) return false;
                return true;
            }
        }

        internal void Click(object context)
        {
            // Pressed is always false here, while the real event passes the button's pressed
            // state, which matters for toggle buttons.
            if (OnClick != null) OnClick(this, new RibbonControl(context), false);
        }

        private class RibbonControl : IRibbonControl
        {
            internal RibbonControl(object context) { Context = context; }
            public object Context { get; private set; }
        }
    }

    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container) { container.Add(this); }
        public event EventHandler Quit;
        public event ADXOlExplorerInlineResponseCloseEx_EventHandler ExplorerInlineResponseCloseEx;
        public event ADXOlInspector_EventHandler InspectorClose;

        internal void OnQuit() { if (Quit != null) Quit(this, EventArgs.Empty); }
        internal void OnInlineResponseClose(object explorer) { if (ExplorerInlineResponseCloseEx != null) ExplorerInlineResponseCloseEx(this, explorer); }
        internal void OnInspectorClose(object inspector) { if (InspectorClose != null) InspectorClose(this, inspector, string.Empty); }
    }

    public class ADXAddinModule : Component
    {
        public const string AddinsKey = @"Software\Microsoft\Office\Outlook\Addins\";
        private Outlook.Application application;

        public static ADXAddinModule CurrentInstance { get; private set; }
        public object HostApplication { get { return application; } }
        /// <summary>
        /// Always 16 here, whichever application is connected; the real property reports the major
        /// version of the Office host that loaded the add-in.
        /// </summary>
        public int HostMajorVersion { get { return 16; } }
        public string AddinName { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinFinalize;

        public virtual IContainer GetContainer() { return null; }
        public virtual void UninstallControls() { }

        /// <summary>Writes the key under which Outlook finds the add-in by its ProgId.</summary>
        public static void ADXRegister(Type t)
        {
            string name;
            using (ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(t))
                name = module.AddinName;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddinsKey + ProgId(t)))
            {
                key.SetValue("FriendlyName", name);
                key.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
            }
        }

        public static void ADXUnregister(Type t)
        {
            Registry.CurrentUser.DeleteSubKeyTree(AddinsKey + ProgId(t), false);
        }

        public static string ProgId(Type t)
        {
            return ((ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute))).Value;
        }

        private IEnumerable<T> Components<T>()
        {
            return GetContainer().Components.OfType<T>();
        }

        /// <summary>Host side: Outlook loads the add-in. Returns what a handler threw, or null.</summary>
        public Exception Connect(Outlook.Application app)
        {
            application = app;
            CurrentInstance = this;
            ((Outlook.ApplicationEvents_11_Event)app).Quit += OnQuit;
            app.InspectorClosed += OnInspectorClosed;
            app.InlineResponseClosed += OnInlineResponseClosed;
            return Report(() => { if (AddinInitialize != null) AddinInitialize(this, EventArgs.Empty); });
        }

        /// <summary>Host side: Outlook unloads the add-in.</summary>
        public Exception Disconnect()
        {
            ((Outlook.ApplicationEvents_11_Event)application).Quit -= OnQuit;
            application.InspectorClosed -= OnInspectorClosed;
            application.InlineResponseClosed -= OnInlineResponseClosed;
            Exception error = Report(() => { if (AddinFinalize != null) AddinFinalize(this, EventArgs.Empty); });
            if (CurrentInstance == this)
                CurrentInstance = null;
            return error;
        }

        /// <summary>Host side: the ribbon buttons with this caption, on the ribbons given.</summary>
        public ADXRibbonButton FindButton(string caption, ADXRibbons ribbon)
        {
            return Components<ADXRibbonButton>().FirstOrDefault(b => b.Caption == caption && (b.Ribbons & ribbon) != 0);
        }

        public IEnumerable<ADXRibbonButton> Buttons { get { return Components<ADXRibbonButton>(); } }

        /// <summary>Host side: a click on a button, with the inspector or explorer as its context.</summary>
        public Exception Click(ADXRibbonButton button, object context)
        {
            return Report(() => button.Click(context));
        }

        private void OnQuit() { Report(() => Components<ADXOutlookAppEvents>().ToList().ForEach(e => e.OnQuit())); }
        private void OnInspectorClosed(Outlook.Inspector inspector) { Report(() => Components<ADXOutlookAppEvents>().ToList().ForEach(e => e.OnInspectorClose(inspector))); }
        private void OnInlineResponseClosed(Outlook.Explorer explorer) { Report(() => Components<ADXOutlookAppEvents>().ToList().ForEach(e => e.OnInlineResponseClose(explorer))); }

        /// <summary>An exception that the add-in throws is reported, as Outlook does, and not rethrown.</summary>
        private static Exception Report(Action action)
        {
            try
            {
                action();
                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine("Add-in error: " + e.GetType().Name + ": " + e.Message);
                return e;
            }
        }
    }
}
