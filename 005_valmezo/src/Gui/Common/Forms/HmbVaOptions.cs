/*
 * A dialog for editing the virtual appliance settings held in a ServerInfo object. The caller must
 * set ServerInformation before the form loads, because OnLoad reads that object to fill the text
 * boxes. TemporaryHeader, if set, is added to the translated title. When the dialog closes with
 * OK, OnClosing first checks that both password boxes match, and keeps the dialog open with a
 * warning if they differ. Otherwise it writes the edited values back into the same ServerInfo
 * instance, so the caller sees the changes there.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.Valmezo.Client.Gui.Utils;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using System.Text.RegularExpressions;

namespace Dravelin.Valmezo.Client.Gui.Common.Forms
{
    public class HmbVaOptions : InvForm
    {
        private System.ComponentModel.IContainer components;
        private Dravelin.SharedGui.Forms.InvGroupBox groupBoxVaOptions;
        private Dravelin.SharedGui.Forms.InvButton buttonCancel;
        private Dravelin.SharedGui.Forms.InvButton buttonOk;
        private Dravelin.SharedGui.Forms.InvLabel labelVaVmName;
        private Dravelin.SharedGui.Forms.InvTextBox textboxVaVmName;
        private Dravelin.SharedGui.Forms.InvLabel labelVaRootPassRep;
        private Dravelin.SharedGui.Forms.InvTextBox textBoxRootVaPassRep;
        private Dravelin.SharedGui.Forms.InvLabel labelVaRootPass;
        private Dravelin.SharedGui.Forms.InvTextBox textBoxRootVaPass;
        private Dravelin.SharedGui.Forms.InvLabel labelVaName;
        private Dravelin.SharedGui.Forms.InvTextBox textboxVaName;
        private Dravelin.SharedGui.Forms.InvLabel labelVaDisksCount;
        private Dravelin.SharedGui.Forms.InvNumericBox textBoxVaDisksCount;
        private Dravelin.SharedGui.Forms.InvLabel labelVaRootLogin;
        private Dravelin.SharedGui.Forms.InvTextBox textBoxVaRootLogin;
        private Dravelin.SharedGui.Forms.InvLocalizationContainer invLocalizationContainer1;
        private Dravelin.SharedCore.Esx.ServerInfo si;
        private string temporaryHeader;

        #region content-management

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HmbVaOptions));
            this.groupBoxVaOptions = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.labelVaRootLogin = new Dravelin.SharedGui.Forms.InvLabel();
            this.textBoxVaRootLogin = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxVaDisksCount = new Dravelin.SharedGui.Forms.InvNumericBox();
            this.labelVaDisksCount = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelVaVmName = new Dravelin.SharedGui.Forms.InvLabel();
            this.textboxVaVmName = new Dravelin.SharedGui.Forms.InvTextBox();
            this.labelVaRootPassRep = new Dravelin.SharedGui.Forms.InvLabel();
            this.textBoxRootVaPassRep = new Dravelin.SharedGui.Forms.InvTextBox();
            this.labelVaRootPass = new Dravelin.SharedGui.Forms.InvLabel();
            this.textBoxRootVaPass = new Dravelin.SharedGui.Forms.InvTextBox();
            this.labelVaName = new Dravelin.SharedGui.Forms.InvLabel();
            this.textboxVaName = new Dravelin.SharedGui.Forms.InvTextBox();
            this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonOk = new Dravelin.SharedGui.Forms.InvButton();
            this.invLocalizationContainer1 = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxVaOptions)).BeginInit();
            this.groupBoxVaOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxVaRootLogin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxVaDisksCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textboxVaVmName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootVaPassRep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootVaPass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textboxVaName)).BeginInit();
            this.invLocalizationContainer1.Panel1.SuspendLayout();
            this.invLocalizationContainer1.Panel2.SuspendLayout();
            this.invLocalizationContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxVaOptions
            // 
            this.groupBoxVaOptions.Controls.Add(this.invLocalizationContainer1);
            this.groupBoxVaOptions.Location = new System.Drawing.Point(12, 12);
            this.groupBoxVaOptions.Name = "groupBoxVaOptions";
            this.groupBoxVaOptions.Size = new System.Drawing.Size(336, 190);
            this.groupBoxVaOptions.SupportThemes = false;
            this.groupBoxVaOptions.TabIndex = 0;
            this.groupBoxVaOptions.Text = "groupBoxVaOptions";
            // 
            // labelVaRootLogin
            // 
            this.labelVaRootLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelVaRootLogin.Location = new System.Drawing.Point(0, 61);
            this.labelVaRootLogin.Name = "labelVaRootLogin";
            this.labelVaRootLogin.Size = new System.Drawing.Size(114, 21);
            this.labelVaRootLogin.TabIndex = 35;
            this.labelVaRootLogin.Text = "labelVaRootLogin";
            // 
            // textBoxVaRootLogin
            // 
            this.textBoxVaRootLogin.Location = new System.Drawing.Point(3, 58);
            this.textBoxVaRootLogin.Name = "textBoxVaRootLogin";
            this.textBoxVaRootLogin.Size = new System.Drawing.Size(200, 21);
            this.textBoxVaRootLogin.TabIndex = 3;
            // 
            // textBoxVaDisksCount
            // 
            this.textBoxVaDisksCount.Location = new System.Drawing.Point(3, 139);
            this.textBoxVaDisksCount.MaxValue = 65535;
            this.textBoxVaDisksCount.MinValue = 0;
            this.textBoxVaDisksCount.Name = "textBoxVaDisksCount";
            this.textBoxVaDisksCount.Size = new System.Drawing.Size(200, 21);
            this.textBoxVaDisksCount.TabIndex = 6;
            this.textBoxVaDisksCount.Value = 2;
            // 
            // labelVaDisksCount
            // 
            this.labelVaDisksCount.Location = new System.Drawing.Point(0, 143);
            this.labelVaDisksCount.Name = "labelVaDisksCount";
            this.labelVaDisksCount.Size = new System.Drawing.Size(114, 22);
            this.labelVaDisksCount.TabIndex = 33;
            this.labelVaDisksCount.Text = "labelVaDisksCount";
            // 
            // labelVaVmName
            // 
            this.labelVaVmName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelVaVmName.Location = new System.Drawing.Point(0, 9);
            this.labelVaVmName.Name = "labelVaVmName";
            this.labelVaVmName.Size = new System.Drawing.Size(114, 21);
            this.labelVaVmName.TabIndex = 32;
            this.labelVaVmName.Text = "labelVaVmName";
            // 
            // textboxVaVmName
            // 
            this.textboxVaVmName.Location = new System.Drawing.Point(3, 6);
            this.textboxVaVmName.Name = "textboxVaVmName";
            this.textboxVaVmName.Size = new System.Drawing.Size(200, 21);
            this.textboxVaVmName.TabIndex = 1;
            // 
            // labelVaRootPassRep
            // 
            this.labelVaRootPassRep.Location = new System.Drawing.Point(0, 115);
            this.labelVaRootPassRep.Name = "labelVaRootPassRep";
            this.labelVaRootPassRep.Size = new System.Drawing.Size(114, 20);
            this.labelVaRootPassRep.TabIndex = 30;
            this.labelVaRootPassRep.Text = "labelVaRootPassRep";
            // 
            // textBoxRootVaPassRep
            // 
            this.textBoxRootVaPassRep.Location = new System.Drawing.Point(3, 112);
            this.textBoxRootVaPassRep.Name = "textBoxRootVaPassRep";
            this.textBoxRootVaPassRep.PasswordChar = '*';
            this.textBoxRootVaPassRep.Size = new System.Drawing.Size(200, 21);
            this.textBoxRootVaPassRep.TabIndex = 5;
            // 
            // labelVaRootPass
            // 
            this.labelVaRootPass.Location = new System.Drawing.Point(0, 88);
            this.labelVaRootPass.Name = "labelVaRootPass";
            this.labelVaRootPass.Size = new System.Drawing.Size(114, 22);
            this.labelVaRootPass.TabIndex = 29;
            this.labelVaRootPass.Text = "labelVaRootPass";
            // 
            // textBoxRootVaPass
            // 
            this.textBoxRootVaPass.Location = new System.Drawing.Point(3, 85);
            this.textBoxRootVaPass.Name = "textBoxRootVaPass";
            this.textBoxRootVaPass.PasswordChar = '*';
            this.textBoxRootVaPass.Size = new System.Drawing.Size(200, 21);
            this.textBoxRootVaPass.TabIndex = 4;
            // 
            // labelVaName
            // 
            this.labelVaName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelVaName.Location = new System.Drawing.Point(0, 36);
            this.labelVaName.Name = "labelVaName";
            this.labelVaName.Size = new System.Drawing.Size(114, 21);
            this.labelVaName.TabIndex = 28;
            this.labelVaName.Text = "labelVaName";
            // 
            // textboxVaName
            // 
            this.textboxVaName.Location = new System.Drawing.Point(3, 33);
            this.textboxVaName.Name = "textboxVaName";
            this.textboxVaName.Size = new System.Drawing.Size(200, 21);
            this.textboxVaName.TabIndex = 2;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(266, 208);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(82, 23);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(185, 208);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 7;
            this.buttonOk.Text = "buttonOk";
            // 
            // invLocalizationContainer1
            // 
            this.invLocalizationContainer1.AutoSizePanel = Dravelin.SharedGui.Forms.PanelType.Panel1;
            this.invLocalizationContainer1.Location = new System.Drawing.Point(6, 13);
            this.invLocalizationContainer1.MinAutoSizePanelWidth = 1;
            this.invLocalizationContainer1.MinInvariablePanelWidth = 1;
            this.invLocalizationContainer1.Name = "invLocalizationContainer1";
            // 
            // invLocalizationContainer1.Panel1
            // 
            this.invLocalizationContainer1.Panel1.Controls.Add(this.labelVaVmName);
            this.invLocalizationContainer1.Panel1.Controls.Add(this.labelVaRootLogin);
            this.invLocalizationContainer1.Panel1.Controls.Add(this.labelVaName);
            this.invLocalizationContainer1.Panel1.Controls.Add(this.labelVaRootPass);
            this.invLocalizationContainer1.Panel1.Controls.Add(this.labelVaRootPassRep);
            this.invLocalizationContainer1.Panel1.Controls.Add(this.labelVaDisksCount);
            // 
            // invLocalizationContainer1.Panel2
            // 
            this.invLocalizationContainer1.Panel2.Controls.Add(this.textboxVaVmName);
            this.invLocalizationContainer1.Panel2.Controls.Add(this.textBoxVaRootLogin);
            this.invLocalizationContainer1.Panel2.Controls.Add(this.textboxVaName);
            this.invLocalizationContainer1.Panel2.Controls.Add(this.textBoxVaDisksCount);
            this.invLocalizationContainer1.Panel2.Controls.Add(this.textBoxRootVaPass);
            this.invLocalizationContainer1.Panel2.Controls.Add(this.textBoxRootVaPassRep);
            this.invLocalizationContainer1.Size = new System.Drawing.Size(324, 171);
            this.invLocalizationContainer1.SplitterDistance = 117;
            this.invLocalizationContainer1.TabIndex = 36;
            // 
            // HmbVaOptions
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(360, 242);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxVaOptions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HmbVaOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "HmbVaOptions";
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxVaOptions)).EndInit();
            this.groupBoxVaOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textBoxVaRootLogin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxVaDisksCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textboxVaVmName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootVaPassRep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootVaPass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textboxVaName)).EndInit();
            this.invLocalizationContainer1.Panel1.ResumeLayout(false);
            this.invLocalizationContainer1.Panel2.ResumeLayout(false);
            this.invLocalizationContainer1.Panel2.PerformLayout();
            this.invLocalizationContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion

        #endregion

        public HmbVaOptions()
        {
            InitializeComponent();
            // With an empty header the title becomes the translated title followed by a single
            // trailing space.
            temporaryHeader = "";
        }

        private bool CheckForIp(string checkString)
        {
            Regex re = new Regex(@"([0-9]+\.){3}[0-9]+");
            return re.Match(checkString).Success;
        }

        #region Overrides
        public override void Translate()
        {
            this.labelVaName.Text = Translator.GetString(GetType(), "labelVaName");
            this.labelVaVmName.Text = Translator.GetString(GetType(), "labelVaVmName");
            this.labelVaRootPass.Text = Translator.GetString(GetType(), "labelVaRootPass");
            this.labelVaRootPassRep.Text = Translator.GetString(GetType(), "labelVaRootPassRep");
            this.labelVaDisksCount.Text = Translator.GetString(GetType(), "labelVaDisksCount");
            this.labelVaRootLogin.Text = Translator.GetString(GetType(), "labelVaRootLogin");
            this.groupBoxVaOptions.Text = Translator.GetString(GetType(), "groupBoxUseVa");
            this.buttonOk.Text = GuiCommonStrings.GetButtonName("OK");
            this.buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
            
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A single box shows the appliance name, or the address when the name is empty.
            this.textboxVaName.Text = si.VaName == "" ? si.VaAddress : si.VaName;
            this.textboxVaVmName.Text = si.VaVmName;
            this.textBoxRootVaPass.Text = si.VaRootPassword;
            this.textBoxRootVaPassRep.Text = si.VaRootPassword;
            // The login falls back to "root" only when it is null. An empty login stays empty.
            this.textBoxVaRootLogin.Text = si.VaLogin == null ? "root" : si.VaLogin;
            // This overwrites the designer default of 2. The box limits the value to the range 0
            // to 65535.
            this.textBoxVaDisksCount.Value = si.DisksCount;
            this.Text = Translator.GetString(GetType(), "title") + " " + temporaryHeader;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Validation and write-back happen only for OK. Cancel leaves the ServerInfo object
            // untouched.
            if (DialogResult == DialogResult.OK)
            {
                // Any difference between the two password boxes cancels the close before any field
                // of si is changed.
                if (this.textBoxRootVaPass.Text.CompareTo(this.textBoxRootVaPassRep.Text) != 0)
                {
                    InvMessageBox.ShowWarning(this, Translator.GetString("MW_RootVaPassword"));
                    e.Cancel=true;
                    return;
                }
                // Text that looks like an IP is stored as the address and clears the name. Any
                // other text replaces only the name, so VaAddress keeps its previous value.
                if (CheckForIp(this.textboxVaName.Text))
                {
                    si.VaAddress = this.textboxVaName.Text;
                    si.VaName = "";
                }
                else
                {
                    si.VaName = this.textboxVaName.Text;
                }
                si.VaLogin = textBoxVaRootLogin.Text;
                si.VaVmName = this.textboxVaVmName.Text;
                si.VaRootPassword = this.textBoxRootVaPass.Text;
                // The numeric box's 0 to 65535 limit keeps this conversion within int range.
                si.DisksCount = Convert.ToInt32(this.textBoxVaDisksCount.Value);
            }
            base.OnClosing(e);
        }

        #region Properties

        /// <summary>
        /// This returns the same object the caller set, which OnClosing modifies in place.
        /// </summary>
        public Dravelin.SharedCore.Esx.ServerInfo ServerInformation
        {
            set
            {
                si = value;
            }
            get
            {
                return si;
            }
        }

        /// <summary>
        /// This property is write-only. It must be set before the form loads to appear in the
        /// title.
        /// </summary>
        public string TemporaryHeader
        {
            set
            {
                temporaryHeader = value;
            }
        }
        #endregion

        #endregion
    }
}
