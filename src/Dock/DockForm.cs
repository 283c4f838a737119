/*
 * Hosts the GisAra component container in a borderless form that the Netcad dock manager places on
 * the right, where it cannot be closed or floated. MainControl must be set before CreateForm or
 * RenewForm runs. RenewForm is how a replaced container is swapped in. DOCK_NAME serves as the
 * caption and is also the name by which the module recognizes and activates this panel.
 */
using System;
using System.Windows.Forms;
using Netcad.Interop.DockManager;
using GisAra.Forms;

namespace Netcad.Modules.Dock
{
    public class DockForm : Form, INetcadDockForm
    {
        /// <summary>
        /// Shared key: MainModule compares it with the docking event's argument and passes it to
        /// ActivateDockPanel, so changing it affects both.
        /// </summary>
        public static string DOCK_NAME = "GisAra";

        private GisAraComponentContainer mainControl;

        public DockForm() {
            this.FormBorderStyle = FormBorderStyle.None;
        }

        public bool CanClose
        {
            get
            {
                return false;
            }
        }

        public bool CanFloat
        {
            get
            {
                return false;
            }
        }

        public string Caption
        {
            get
            {
                return DOCK_NAME;
            }
        }

        public void CreateForm(uint parentWindowHandle)
        {
            this.MainControl.Dock = DockStyle.Fill;
            this.Controls.Add(this.MainControl);
        }

        public void RenewForm()
        {
            // Clearing first removes the previous container, so only the current MainControl
            // remains in the form.
            this.Controls.Clear();
            this.MainControl.Dock = DockStyle.Fill;
            this.Controls.Add(this.MainControl);
            this.Refresh();
        }

        public GisAraComponentContainer MainControl
        {
            get { return mainControl; }
            set { mainControl = value; }
        }
                
        #region INetcadDockForm Members

        public int DllInstance
        {
            // Resolves the module handle of the assembly that contains MainModule.
            get { return MainModule.GetHINSTANCE(typeof(MainModule)); }
        }

        public int DockPriority
        {
            get { return 0; }
        }

        public string DockTarget
        {
            get { return string.Empty; }
        }

        public TNCDockingType DockType
        {
            get { return TNCDockingType.ntkDockRight; }
        }

        public uint FormHandle
        {
            get { return Convert.ToUInt32(this.Handle.ToInt32()); }
        }

        public int FreeForm()
        {
            // Disposes the form, which also disposes its child container, and reports 1.
            this.Dispose();
            return 1;
        }

        public bool Position(out int ALeft, out int ATop, out int AWidth, out int AHeight)
        {
            // Reports the panel at origin 0,0 with the form's current size.
            ALeft = 0;
            ATop = 0;
            AWidth = this.Width;
            AHeight = this.Height;

            return true;
        }

        public void Resize(int NewWidth, int NewHeight)
        {
            this.Width = NewWidth;
            this.Height = NewHeight;
        }

        #endregion

        #region INetcadDockForm Members


        public string ResourceBmpName
        {
            get { return "GISARA_K"; }
        }

        #endregion

        #region INetcadDockForm Members

        public bool ProjectSpecific
        {
            get { return false;}
        }

        #endregion

          
    }
}
