/*
 * A base main form that saves its window position, size and state to the user settings when it
 * closes and restores them when it loads. Restoring happens only once a save has been recorded,
 * and all work is skipped when there are no settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.SharedCore.Application;

namespace Dravelin.SharedGui.Forms.Specialized {
    public class MainFormBase : InvForm {
        private IContainer components;

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
        }

        public MainFormBase() {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Restores only when the saved flag is set, so the first start keeps the form's
            // default placement.
            if(InvApplication.UserSettings != null && InvApplication.UserSettings.MainWindowPropertiesSaved) {
                Location = InvApplication.UserSettings.MainWindowLocation;
                Size = InvApplication.UserSettings.MainWindowSize;
                WindowState = InvApplication.UserSettings.MainWindowState;
            }
        }

        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);
            if(InvApplication.UserSettings != null) {
                // When the window is maximized or minimized, RestoreBounds supplies its normal
                // bounds, so un-maximizing after a restore returns to a real size and not the
                // full-screen one.
                if(WindowState == FormWindowState.Normal) {
                    InvApplication.UserSettings.MainWindowLocation = Location;
                    InvApplication.UserSettings.MainWindowSize = Size;
                } else {
                    InvApplication.UserSettings.MainWindowLocation = RestoreBounds.Location;
                    InvApplication.UserSettings.MainWindowSize = RestoreBounds.Size;
                }
                // A minimized window is saved as Normal, so the next start never opens minimized;
                // a maximized window stays maximized.
                InvApplication.UserSettings.MainWindowState = (WindowState == FormWindowState.Minimized) ? FormWindowState.Normal : WindowState;
                InvApplication.UserSettings.Save();
            }
        }
    }
}
