namespace Dravelin.Valmezo.Client.Gui.Misc.Forms {
    partial class ScriptsAdjustForm {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Forms Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptsAdjustForm));
            this.controlGrid = new Dravelin.Valmezo.Client.Gui.Misc.Controls.ManageScriptsGridControl();
            this.invPanel1 = new Dravelin.SharedGui.Forms.InvPanel();
            this.buttonAddScriptFolder = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonMoveDown = new Dravelin.SharedGui.Forms.InvButton();
            this.scriptGroupBox = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.buttonMoveUp = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonOk = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonDeleteScript = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonAddScriptFile = new Dravelin.SharedGui.Forms.InvButton();
            this.labelEmptyGridNote = new Dravelin.SharedGui.Forms.InvLabel();
            this.invLocalizationContainer1 = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.labelCmdLine = new Dravelin.SharedGui.Forms.InvLabel();
            this.buttonSetMainScript = new Dravelin.SharedGui.Forms.InvButton();
            this.inputCmdLine = new Dravelin.SharedGui.Forms.InvTextBox();
            this.listLabel = new Dravelin.SharedGui.Forms.InvLabel();
            this.buttonDeleteFile = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonAddFile = new Dravelin.SharedGui.Forms.InvButton();
            this.listScriptEnvironment = new Dravelin.SharedGui.Forms.InvListView();
            this.invGroupBox1 = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.labelDescription = new Dravelin.SharedGui.Forms.InvLabel();
            this.canclButton = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonAddScript = new Dravelin.SharedGui.Forms.InvButton();
            this.invButton1 = new Dravelin.SharedGui.Forms.InvButton();
            this.invButton4 = new Dravelin.SharedGui.Forms.InvButton();
            this.invLabel1 = new Dravelin.SharedGui.Forms.InvLabel();
            this.invTextBox1 = new Dravelin.SharedGui.Forms.InvTextBox();
            this.moveDown = new Dravelin.SharedGui.Forms.InvButton();
            this.invLabel2 = new Dravelin.SharedGui.Forms.InvLabel();
            this.invPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scriptGroupBox)).BeginInit();
            this.scriptGroupBox.SuspendLayout();
            this.invLocalizationContainer1.Panel1.SuspendLayout();
            this.invLocalizationContainer1.Panel2.SuspendLayout();
            this.invLocalizationContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.inputCmdLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.listScriptEnvironment)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.invGroupBox1)).BeginInit();
            this.invGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.invTextBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.controlGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // controlGrid
            // 
            this.controlGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.controlGrid.Location = new System.Drawing.Point(9, 47);
            this.controlGrid.Name = "controlGrid";
            this.controlGrid.Size = new System.Drawing.Size(414, 136);
            this.controlGrid.TabIndex = 1;
            this.controlGrid.Text = "controlGrid";
            // 
            // invPanel1
            // 
            this.invPanel1.Controls.Add(this.buttonAddScriptFolder);
            this.invPanel1.Controls.Add(this.buttonMoveDown);
            this.invPanel1.Controls.Add(this.scriptGroupBox);
            this.invPanel1.Controls.Add(this.buttonMoveUp);
            this.invPanel1.Controls.Add(this.buttonCancel);
            this.invPanel1.Controls.Add(this.buttonOk);
            this.invPanel1.Controls.Add(this.buttonDeleteScript);
            this.invPanel1.Controls.Add(this.controlGrid);
            this.invPanel1.Controls.Add(this.buttonAddScriptFile);
            this.invPanel1.Controls.Add(this.labelEmptyGridNote);
            this.invPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.invPanel1.Location = new System.Drawing.Point(0, 0);
            this.invPanel1.Name = "invPanel1";
            this.invPanel1.Size = new System.Drawing.Size(552, 437);
            this.invPanel1.TabIndex = 1;
            // 
            // buttonAddScriptFolder
            // 
            this.buttonAddScriptFolder.Location = new System.Drawing.Point(429, 73);
            this.buttonAddScriptFolder.Name = "buttonAddScriptFolder";
            this.buttonAddScriptFolder.Size = new System.Drawing.Size(115, 23);
            this.buttonAddScriptFolder.TabIndex = 3;
            this.buttonAddScriptFolder.Text = "Add Folder";
            // 
            // buttonMoveDown
            // 
            this.buttonMoveDown.Location = new System.Drawing.Point(429, 157);
            this.buttonMoveDown.Name = "buttonMoveDown";
            this.buttonMoveDown.Size = new System.Drawing.Size(115, 23);
            this.buttonMoveDown.TabIndex = 6;
            this.buttonMoveDown.Text = "Move Down";
            // 
            // scriptGroupBox
            // 
            this.scriptGroupBox.Controls.Add(this.invLocalizationContainer1);
            this.scriptGroupBox.Controls.Add(this.inputCmdLine);
            this.scriptGroupBox.Controls.Add(this.listLabel);
            this.scriptGroupBox.Controls.Add(this.buttonDeleteFile);
            this.scriptGroupBox.Controls.Add(this.buttonAddFile);
            this.scriptGroupBox.Controls.Add(this.listScriptEnvironment);
            this.scriptGroupBox.Location = new System.Drawing.Point(3, 181);
            this.scriptGroupBox.Name = "scriptGroupBox";
            this.scriptGroupBox.Size = new System.Drawing.Size(546, 223);
            this.scriptGroupBox.SupportThemes = false;
            this.scriptGroupBox.TabIndex = 7;
            this.scriptGroupBox.Text = "scriptGroupBox";
            // 
            // buttonMoveUp
            // 
            this.buttonMoveUp.Location = new System.Drawing.Point(429, 132);
            this.buttonMoveUp.Name = "buttonMoveUp";
            this.buttonMoveUp.Size = new System.Drawing.Size(115, 23);
            this.buttonMoveUp.TabIndex = 5;
            this.buttonMoveUp.Text = "Move Up";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(429, 410);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(115, 23);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(308, 410);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(115, 23);
            this.buttonOk.TabIndex = 8;
            this.buttonOk.Text = "Ok";
            // 
            // buttonDeleteScript
            // 
            this.buttonDeleteScript.Location = new System.Drawing.Point(429, 97);
            this.buttonDeleteScript.Name = "buttonDeleteScript";
            this.buttonDeleteScript.Size = new System.Drawing.Size(115, 23);
            this.buttonDeleteScript.TabIndex = 4;
            this.buttonDeleteScript.Text = "Delete";
            // 
            // buttonAddScriptFile
            // 
            this.buttonAddScriptFile.Location = new System.Drawing.Point(429, 49);
            this.buttonAddScriptFile.Name = "buttonAddScriptFile";
            this.buttonAddScriptFile.Size = new System.Drawing.Size(115, 23);
            this.buttonAddScriptFile.TabIndex = 2;
            this.buttonAddScriptFile.Text = "Add File";
            // 
            // labelEmptyGridNote
            // 
            this.labelEmptyGridNote.Location = new System.Drawing.Point(15, 82);
            this.labelEmptyGridNote.Name = "labelEmptyGridNote";
            this.labelEmptyGridNote.Size = new System.Drawing.Size(408, 40);
            this.labelEmptyGridNote.TabIndex = 0;
            this.labelEmptyGridNote.Text = "Note: There are no scripts in selection.  Use \"Add File\" or \"Add Folder\" buttons " +
                "for adding some scripts.";
            // 
            // invLocalizationContainer1
            // 
            this.invLocalizationContainer1.Location = new System.Drawing.Point(6, 165);
            this.invLocalizationContainer1.Name = "invLocalizationContainer1";
            // 
            // invLocalizationContainer1.Panel1
            // 
            this.invLocalizationContainer1.Panel1.Controls.Add(this.labelCmdLine);
            // 
            // invLocalizationContainer1.Panel2
            // 
            this.invLocalizationContainer1.Panel2.Controls.Add(this.buttonSetMainScript);
            this.invLocalizationContainer1.Size = new System.Drawing.Size(414, 30);
            this.invLocalizationContainer1.SplitterDistance = 303;
            this.invLocalizationContainer1.TabIndex = 7;
            // 
            // labelCmdLine
            // 
            this.labelCmdLine.Location = new System.Drawing.Point(0, 14);
            this.labelCmdLine.Name = "labelCmdLine";
            this.labelCmdLine.Size = new System.Drawing.Size(293, 16);
            this.labelCmdLine.TabIndex = 3;
            this.labelCmdLine.Text = "labelCmdLine";
            // 
            // buttonSetMainScript
            // 
            this.buttonSetMainScript.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSetMainScript.Location = new System.Drawing.Point(3, 3);
            this.buttonSetMainScript.Name = "buttonSetMainScript";
            this.buttonSetMainScript.Size = new System.Drawing.Size(111, 22);
            this.buttonSetMainScript.TabIndex = 2;
            this.buttonSetMainScript.Text = "Set Main Executable";
            // 
            // inputCmdLine
            // 
            this.inputCmdLine.Location = new System.Drawing.Point(6, 196);
            this.inputCmdLine.Name = "inputCmdLine";
            this.inputCmdLine.Size = new System.Drawing.Size(414, 21);
            this.inputCmdLine.TabIndex = 4;
            // 
            // listLabel
            // 
            this.listLabel.Location = new System.Drawing.Point(6, 19);
            this.listLabel.Name = "listLabel";
            this.listLabel.Size = new System.Drawing.Size(414, 17);
            this.listLabel.TabIndex = 0;
            this.listLabel.Text = "listLabel";
            // 
            // buttonDeleteFile
            // 
            this.buttonDeleteFile.Location = new System.Drawing.Point(426, 62);
            this.buttonDeleteFile.Name = "buttonDeleteFile";
            this.buttonDeleteFile.Size = new System.Drawing.Size(115, 23);
            this.buttonDeleteFile.TabIndex = 6;
            this.buttonDeleteFile.Text = "Delete";
            // 
            // buttonAddFile
            // 
            this.buttonAddFile.Location = new System.Drawing.Point(426, 36);
            this.buttonAddFile.Name = "buttonAddFile";
            this.buttonAddFile.Size = new System.Drawing.Size(115, 23);
            this.buttonAddFile.TabIndex = 5;
            this.buttonAddFile.Text = "Add File";
            // 
            // listScriptEnvironment
            // 
            this.listScriptEnvironment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listScriptEnvironment.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.listScriptEnvironment.ItemSettings.DefaultImage = global::Dravelin.Valmezo.Client.Properties.Resources.link;
            this.listScriptEnvironment.Location = new System.Drawing.Point(6, 36);
            this.listScriptEnvironment.MainColumn.AllowMoving = Infragistics.Win.DefaultableBoolean.False;
            this.listScriptEnvironment.MainColumn.AllowSizing = Infragistics.Win.DefaultableBoolean.False;
            this.listScriptEnvironment.MainColumn.Width = 412;
            this.listScriptEnvironment.Name = "listScriptEnvironment";
            this.listScriptEnvironment.Size = new System.Drawing.Size(414, 123);
            this.listScriptEnvironment.TabIndex = 1;
            this.listScriptEnvironment.Text = "listScriptEnvironment";
            this.listScriptEnvironment.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.List;
            // 
            // invGroupBox1
            // 
            this.invGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.invGroupBox1.Controls.Add(this.labelDescription);
            this.invGroupBox1.Location = new System.Drawing.Point(3, 3);
            this.invGroupBox1.Name = "invGroupBox1";
            this.invGroupBox1.Size = new System.Drawing.Size(546, 40);
            this.invGroupBox1.SupportThemes = false;
            this.invGroupBox1.TabIndex = 2;
            // 
            // labelDescription
            // 
            this.labelDescription.Location = new System.Drawing.Point(6, 5);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(530, 33);
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = "labelDescription";
            // 
            // canclButton
            // 
            this.canclButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.canclButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.canclButton.Location = new System.Drawing.Point(297, 354);
            this.canclButton.Name = "canclButton";
            this.canclButton.Size = new System.Drawing.Size(126, 23);
            this.canclButton.TabIndex = 6;
            this.canclButton.Text = "Cancel";
            // 
            // buttonAddScript
            // 
            this.buttonAddScript.Location = new System.Drawing.Point(429, 49);
            this.buttonAddScript.Name = "buttonAddScript";
            this.buttonAddScript.Size = new System.Drawing.Size(115, 23);
            this.buttonAddScript.TabIndex = 5;
            this.buttonAddScript.Text = "Add File";
            // 
            // invButton1
            // 
            this.invButton1.Location = new System.Drawing.Point(429, 132);
            this.invButton1.Name = "invButton1";
            this.invButton1.Size = new System.Drawing.Size(115, 23);
            this.invButton1.TabIndex = 9;
            this.invButton1.Text = "Move Up";
            // 
            // invButton4
            // 
            this.invButton4.Location = new System.Drawing.Point(426, 36);
            this.invButton4.Name = "invButton4";
            this.invButton4.Size = new System.Drawing.Size(115, 23);
            this.invButton4.TabIndex = 5;
            this.invButton4.Text = "Add File";
            // 
            // invLabel1
            // 
            this.invLabel1.Location = new System.Drawing.Point(12, 19);
            this.invLabel1.Name = "invLabel1";
            this.invLabel1.Size = new System.Drawing.Size(144, 17);
            this.invLabel1.TabIndex = 7;
            this.invLabel1.Text = "List of dependent files:";
            // 
            // invTextBox1
            // 
            this.invTextBox1.Location = new System.Drawing.Point(6, 196);
            this.invTextBox1.Name = "invTextBox1";
            this.invTextBox1.Size = new System.Drawing.Size(414, 21);
            this.invTextBox1.TabIndex = 8;
            // 
            // moveDown
            // 
            this.moveDown.Location = new System.Drawing.Point(429, 157);
            this.moveDown.Name = "moveDown";
            this.moveDown.Size = new System.Drawing.Size(115, 23);
            this.moveDown.TabIndex = 10;
            this.moveDown.Text = "Move Down";
            // 
            // invLabel2
            // 
            this.invLabel2.Location = new System.Drawing.Point(15, 82);
            this.invLabel2.Name = "invLabel2";
            this.invLabel2.Size = new System.Drawing.Size(408, 40);
            this.invLabel2.TabIndex = 12;
            this.invLabel2.Text = "Note: There are no scripts in selection.  Use \"Add File\" or \"Add Folder\" buttons " +
                "for adding some scripts.";
            // 
            // ScriptsAdjustForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(552, 437);
            this.Controls.Add(this.invGroupBox1);
            this.Controls.Add(this.invPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScriptsAdjustForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ScriptsAdjustForm";
            this.invPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scriptGroupBox)).EndInit();
            this.scriptGroupBox.ResumeLayout(false);
            this.scriptGroupBox.PerformLayout();
            this.invLocalizationContainer1.Panel1.ResumeLayout(false);
            this.invLocalizationContainer1.Panel2.ResumeLayout(false);
            this.invLocalizationContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.inputCmdLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.listScriptEnvironment)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.invGroupBox1)).EndInit();
            this.invGroupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.invTextBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.controlGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private Controls.ManageScriptsGridControl controlGrid;
        private SharedGui.Forms.InvPanel invPanel1;
        private SharedGui.Forms.InvButton buttonAddScriptFolder;
        private SharedGui.Forms.InvButton buttonMoveDown;
        private SharedGui.Forms.InvGroupBox scriptGroupBox;
        private SharedGui.Forms.InvButton buttonMoveUp;
        private SharedGui.Forms.InvButton buttonCancel;
        private SharedGui.Forms.InvButton buttonOk;
        private SharedGui.Forms.InvButton buttonDeleteScript;
        private SharedGui.Forms.InvButton buttonAddScriptFile;
        private SharedGui.Forms.InvLabel labelEmptyGridNote;
        private SharedGui.Forms.InvButton buttonAddScript;
        private SharedGui.Forms.InvLabel listLabel;
        private SharedGui.Forms.InvButton buttonDeleteFile;
        private SharedGui.Forms.InvButton buttonAddFile;
        private SharedGui.Forms.InvListView listScriptEnvironment;
        private SharedGui.Forms.InvButton invButton1;
        private SharedGui.Forms.InvButton invButton4;
        private SharedGui.Forms.InvLabel invLabel1;
        private SharedGui.Forms.InvTextBox invTextBox1;
        private SharedGui.Forms.InvButton moveDown;
        private SharedGui.Forms.InvLabel labelCmdLine;
        private SharedGui.Forms.InvButton buttonSetMainScript;
        private SharedGui.Forms.InvGroupBox invGroupBox1;
        private SharedGui.Forms.InvLabel labelDescription;
        private SharedGui.Forms.InvButton canclButton;
        private SharedGui.Forms.InvTextBox inputCmdLine;
        private SharedGui.Forms.InvLabel invLabel2;
        private SharedGui.Forms.InvLocalizationContainer invLocalizationContainer1;
    }
}
