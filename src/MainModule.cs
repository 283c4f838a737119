/*
 * Acts as the Netcad plugin entry point that builds the GisAra panel and keeps it in step with
 * Netcad events. OnInit calls RunApplication, which creates the component container and the dock
 * form that holds it. InitGisAraEditor initializes the container later, either when this panel is
 * docked after Netcad has started or when a command finds it uninitialized. After-events
 * reinitialize the data helper on document changes and refresh components when the coordinate
 * system changes. When the container raises EditorsRenewed, a fresh one replaces it.
 */
using System;

using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using NCVGA.Forms;

using GisAra.Forms;
using GisAra.Data;
using GisAra.Contracts;

using Netcad.Interop.Modules;
using Netcad.Interop.NcApi;
using Netcad.Interop.NcApiX;
using Netcad.Interop.DockManager;
using Netcad.Interop;
using Netcad.Modules.Commands;
using Netcad.Modules.Dock;

namespace Netcad.Modules
{
    /// <summary>
    /// Bu class'ın adı Netcad plugin manager'deki
    /// Plugin Name ile aynı olmak zorundadır
    /// </summary>
    public sealed class MainModule : NetcadModule
    {
        /// <summary>
        /// Last projection seen; it starts as Empty, so the first ProjectionChanged event compares
        /// the current projection against Empty.
        /// </summary>
        private TProjectionRecord oldProjection = TProjectionRecord.Empty;

        /// <summary>
        /// Set only by the StartNetcad after-event; until then, a docking event does not initialize
        /// the editor.
        /// </summary>
        private bool isNetcadOpened = false;
        private GisAraComponentContainer baseContainer;
        private DockForm DockWindow;

        /// <summary>
        /// constructor
        /// </summary>
        public MainModule() { }


        #region Module Overrides

        protected override TModuleInfo OnCreate(ModuleInitEventArgs e)
        {
            return new TModuleInfo()
            {
                //Modül ismi
                Name = "NCGISARA",
                Description = "Netcad GisAra",
                Author = this.Author,
                Version = Assembly.GetExecutingAssembly().GetName().Version,
                Date = new DateTime(2012, 11, 16)
            };
        }

        protected override void OnRegisterEvents(RegisterNetcadEventEventArgs e)
        {
            e.Register(NetcadEventType.DocumentOpened, NetcadEventPriority.EventThird);
            e.Register(NetcadEventType.DocumentCreated, NetcadEventPriority.EventFourth);
            e.Register(NetcadEventType.CopyFromWorldFileCommand, NetcadEventPriority.EventThird);
            e.Register(NetcadEventType.MimeDroppedRaw, NetcadEventPriority.EventThird);

            //Window DockForm lendiğinde GisAraEditor'ü init eder.
            e.Register(NetcadEventType.WindowDockForm, NetcadEventPriority.EventThird);

            e.Register(NetcadEventType.StartNetcad, NetcadEventPriority.EventThird);
            e.Register(NetcadEventType.ProjectionChanged, NetcadEventPriority.EventThird);

            base.OnRegisterEvents(e);
        }

        protected override void OnRegisterMenuItems(RegisterMenuItemEventArgs e)
        {
            base.OnRegisterMenuItems(e);     
        }

        protected override bool OnBeforeEvent(NetcadEventArgs e)
        {
            // The event argument is read as an ANSI string, so only the docking of the panel named
            // DOCK_NAME triggers initialization. The base result is returned either way.
            if (isNetcadOpened && e.Event == NetcadEventType.WindowDockForm && Marshal.PtrToStringAnsi(e.Argument) == DockForm.DOCK_NAME)
            {
                this.InitGisAraEditor ();
            }
            return base.OnBeforeEvent(e);
        }

        public void InitGisAraEditor()
        {
            // Does nothing when RunApplication has not created a container. Otherwise the data
            // helper is initialized before the container, and RenewForm then re-adds the container
            // to the dock window.
            if (baseContainer != null)
            {
                DataHelperFactory.InitializeDataHelper(DataHelperFactory.Instance, DataConfiguration.Instance);
                baseContainer.Init();
                DockWindow.RenewForm();
            }
        }

        protected override bool OnAfterEvent(NetcadEventArgs e)
        {
            // Document events only reinitialize the data helper, and only when a container exists
            // and the configuration asks for Netcad events to be caught.
            if (e.Event == NetcadEventType.DocumentCreated || e.Event == NetcadEventType.DocumentOpened || e.Event == NetcadEventType.MimeDroppedRaw || e.Event == NetcadEventType.CopyFromWorldFileCommand)
            {
                if (baseContainer != null && GisAra.Data.DataConfiguration.Instance.IsCatchNetcadEvent())
                {
                    DataHelperFactory.InitializeDataHelper(DataHelperFactory.Instance, DataConfiguration.Instance);
                }
            }
            else if (e.Event == NetcadEventType.ProjectionChanged) //sistemin cs değiştirilip değiştirilmediğini sakladım
            {
                if (GisAra.Data.DataConfiguration.Instance.IsChangeEditorsAccordingToProjection)
                {
                    // The new projection is stored and components are refreshed only when the
                    // coordinate system actually differs from the stored one.
                    if (!NetcadHelperGISAra.IsCoordinateSystemSame(NetcadApplication.Current.Netcad.Projection, oldProjection))
                    {
                        oldProjection = NetcadApplication.Current.Netcad.Projection;
                        if (baseContainer != null && GisAra.Data.DataConfiguration.Instance.IsChangeEditorsAccordingToProjection)
                        {
                            this.baseContainer.RefreshComponentsData();
                        }
                    }
                }
                else
                {
                    // With the option off, the current projection is still recorded, so turning
                    // the option on later compares against the latest projection.
                    oldProjection = NetcadApplication.Current.Netcad.Projection;
                }


            }
            else if (e.Event == NetcadEventType.StartNetcad)
            {
                isNetcadOpened = true;


            }
            return base.OnAfterEvent(e);
        }

        protected override int OnMenuItemClick(MenuItemClickEventArgs e)
        {
            return base.OnMenuItemClick(e);
        }

        protected override void OnRegisterCommands(RegisterCommandEventArgs e)
        {
            // Each command receives this module before registration, because its OnExecute reads
            // Modul and BaseContainer.
            SearchCommand searchCommand = new SearchCommand();
            searchCommand.Modul = this;

            CommandExecuterCommand commandExecuter = new CommandExecuterCommand();
            commandExecuter.Modul = this;

            e.Register(searchCommand);
            e.Register(commandExecuter);
            base.OnRegisterCommands(e);
        }

        protected override bool OnClose()
        {
            return base.OnClose();
        }

        protected override bool OnInit(ModuleInitEventArgs e)
        {
            // The result of RunApplication is ignored: on failure the error is logged and base
            // initialization still runs.
            RunApplication();
            return base.OnInit(e);
        }

        #endregion

        public GisAraComponentContainer BaseContainer
        {
            get { return baseContainer; }
            set { baseContainer = value; }
        }

        public bool RunApplication()
        {
            try
            {
                DevExpressUtils.RegisterDevExpressSkins();

                // The container is created and subscribed here but not initialized;
                // InitGisAraEditor does that later.
                this.baseContainer = new GisAraComponentContainer();
                this.baseContainer.EditorsRenewed += new GisAra.Forms.GisAraComponentContainer.RenewEditorsEventHandler(baseContainer_EditorsRenewed);

                this.DockWindow = new DockForm();
                this.DockWindow.MainControl = this.baseContainer;

                NetcadApplication.Current.Netcad.DockManager.DockForm(this.DockWindow);
                return true;

            }
            catch (Exception ex)
            {
                // Any exception is logged and false is returned; fields assigned before the
                // failing step keep their values.
                NCVGA.Forms.Log.ErrorException(ex);
            }
            return false;
        }

        private void baseContainer_EditorsRenewed(object sender, EventArgs e)
        {
            if (baseContainer != null)
            {
                // Unsubscribing before disposal detaches this handler from the outgoing instance.
                this.baseContainer.EditorsRenewed -= new GisAra.Forms.GisAraComponentContainer.RenewEditorsEventHandler(this.baseContainer_EditorsRenewed);
                this.baseContainer.Dispose();
            }
            // Unlike in RunApplication, the replacement is initialized immediately and then
            // subscribed, so the next renewal is handled the same way.
            this.baseContainer = new GisAraComponentContainer();
            this.baseContainer.Init();
            this.baseContainer.EditorsRenewed += new GisAra.Forms.GisAraComponentContainer.RenewEditorsEventHandler(baseContainer_EditorsRenewed);

            // Setting MainControl alone leaves the old control in the form; RenewForm replaces it,
            // and then the panel is activated.
            this.DockWindow.MainControl = this.baseContainer;
            this.DockWindow.RenewForm();
            // The dock manager names this panel by its caption, DOCK_NAME.
            NetcadApplication.Current.Netcad.DockManager.ActivateDockPanel(TNCDockingType.ntkDockRight, DockForm.DOCK_NAME);
        }

        internal static int GetHINSTANCE(Type pType)
        {
            return Marshal.GetHINSTANCE(pType.Module).ToInt32();
        }
    }
}
