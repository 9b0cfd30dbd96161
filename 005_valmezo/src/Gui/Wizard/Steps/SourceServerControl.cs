/*
 * Wizard step that takes the name of the source computer and, on Next, reads that computer into
 * WizardCache.Task. NextAction returns at once when the same computer was already read. Otherwise
 * it builds a new InvComputer and, for a remote one, gets a login from the default user profile or
 * by asking, then checks that login. It then runs the ArcInfo tool and parses its XML into the
 * computer and the task. Because SourceServer is assigned only at the end, a throw anywhere leaves
 * the task's previous source computer in place.
 */
using System;
using System.Windows.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation.ArcInfo;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Helpers;
using Dravelin.Valmezo.Client.Tools.Implements;

namespace Dravelin.Valmezo.Client.Gui.Wizard.Steps
{
    /// <summary>
    /// Step that asks for the source computer and reads its disks, operating systems, network, memory and
    /// processors with the ArcInfo tool.
    /// </summary>
    internal class SourceServerControl : StepControl
    {
        private System.ComponentModel.IContainer components = null;
        private InvLabel labelSourceServer;
        private InvTextBox textSourceServer;

        public SourceServerControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.labelSourceServer = new Dravelin.SharedGui.Forms.InvLabel();
            this.textSourceServer = new Dravelin.SharedGui.Forms.InvTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.textSourceServer)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSourceServer
            // 
            this.labelSourceServer.Location = new System.Drawing.Point(30, 111);
            this.labelSourceServer.Name = "labelSourceServer";
            this.labelSourceServer.Size = new System.Drawing.Size(99, 15);
            this.labelSourceServer.TabIndex = 0;
            this.labelSourceServer.Text = "labelSourceServer";
            // 
            // textSourceServer
            // 
            this.textSourceServer.Location = new System.Drawing.Point(135, 108);
            this.textSourceServer.Name = "textSourceServer";
            this.textSourceServer.Size = new System.Drawing.Size(257, 21);
            this.textSourceServer.TabIndex = 1;
            // 
            // SourceServerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.textSourceServer);
            this.Controls.Add(this.labelSourceServer);
            this.Name = "SourceServerControl";
            this.Controls.SetChildIndex(this.labelStepsCounter, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.labelSourceServer, 0);
            this.Controls.SetChildIndex(this.textSourceServer, 0);
            ((System.ComponentModel.ISupportInitialize)(this.textSourceServer)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected override void InitChildControls()
        {
            // A task without a source computer starts with an empty box.
            textSourceServer.Text = WizardCache.Task.SourceServer == null ? String.Empty : WizardCache.Task.SourceServer.Name;
        }

        protected override void InitEventHandlers()
        {
            textSourceServer.ValueChanged += OnChildControlValueChanged;
        }

        public override void Translate()
        {
            labelTitle.Text = Translator.GetString(GetType(), "labelTitle");
            labelSourceServer.Text = Translator.GetString(GetType(), "labelSourceServer");
            ToolTipManager.SetToolTip(textSourceServer, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "textSourceServer")));
        }

        public override void UpdateUI()
        {
            // A name of only spaces counts as empty, so Next stays disabled until a real name is
            // typed.
            WizardCache.Buttons.Next.Enabled = textSourceServer.Text.Trim().Length > 0;
        }

        public override void NextAction()
        {
            string name = textSourceServer.Text.Trim();
            InvComputer current = WizardCache.Task.SourceServer;
            // The compare ignores case, so "srv1" after "SRV1" was read returns here without
            // running ArcInfo again; a computer whose PhysicalDisks is null is read afresh.
            if (current != null && current.PhysicalDisks != null && String.Compare(current.Name, name, true) == 0)
            {
                return;
            }

            InvComputer computer = new InvComputer(name);
            if (!computer.Local)
            {
                // firstly try the default user profile, then ask
                if (!UserSettings.Current.AlwaysAskCredentials)
                {
                    InvUserProfile profile = MainForm.GetDefaultUserProfile();
                    if (profile != null)
                    {
                        computer.CachedLogin = new InvLogin(profile.Login, profile.Password);
                    }
                }
                // AskLogin is only reached when no profile login was set; cancelling it throws a
                // validation exception, which WizardForm shows as a warning.
                if (computer.CachedLogin == null && LoginHelper.AskLogin(computer) != DialogResult.OK)
                {
                    throw new HmbValidationException(Translator.GetString(GetType(), "LoginCancelled"));
                }
                RemoteConnection.CheckLogin(computer, computer.CachedLogin);
            }

            string xmlFromArcinfo = new ArcinfoBackgroundTask(this).GetArcInfo(computer);
            // A null result ends the step with an error before anything is parsed or assigned.
            if (xmlFromArcinfo == null)
            {
                throw new InvToolException(100);
            }
            ArcInfoParser.ParseArcInfo(computer, xmlFromArcinfo);
            // IP settings are parsed into the task only, while RAM and CPU information take both
            // the task and the computer.
            ArcInfoParser.ParseIpInfo(WizardCache.Task, xmlFromArcinfo);
            ArcInfoParser.ParseRamInfo(WizardCache.Task, computer, xmlFromArcinfo);
            ArcInfoParser.ParseCpuInfo(WizardCache.Task, computer, xmlFromArcinfo);
            ComputerResourcesTaker.GetOsVersions(computer);
            WizardCache.Task.SourceServer = computer;
        }
    }
}
