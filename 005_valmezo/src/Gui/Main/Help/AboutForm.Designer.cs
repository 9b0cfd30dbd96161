namespace Dravelin.Valmezo.Client.Gui.Main.Help {
	partial class AboutForm {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			this.labelProtectedSystemCount = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelProduct = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelVersion = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelCopyright = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelSerialNumber = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelSerialNumberValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelMigrationsLeftValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelMigrationsLeft = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelExpirationDateValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelExpirationDate = new Dravelin.SharedGui.Forms.InvLabel();
			this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
			this.labelRegisteredToValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelRegisteredTo = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelProtectedSystemCountValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.textBoxAdvancedLicensed = new Dravelin.SharedGui.Forms.InvTextBox();
			this.labelAllRightsReserved = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelLicensedSocketsAvailableCountValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelLicensedSocketsAvailableCount = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelLicensedSocketsCountValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelLicensedSocketsCount = new Dravelin.SharedGui.Forms.InvLabel();
			((System.ComponentModel.ISupportInitialize)(this.textBoxAdvancedLicensed)).BeginInit();
			this.SuspendLayout();
			// 
			// labelProtectedSystemCount
			// 
			this.labelProtectedSystemCount.Location = new System.Drawing.Point(36, 185);
			this.labelProtectedSystemCount.Name = "labelProtectedSystemCount";
			this.labelProtectedSystemCount.Size = new System.Drawing.Size(174, 15);
			this.labelProtectedSystemCount.TabIndex = 14;
			this.labelProtectedSystemCount.Text = "labelProtectedSystemCount";
			// 
			// labelProduct
			// 
			this.labelProduct.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelProduct.Location = new System.Drawing.Point(157, 22);
			this.labelProduct.Name = "labelProduct";
			this.labelProduct.Size = new System.Drawing.Size(222, 26);
			this.labelProduct.TabIndex = 2;
			this.labelProduct.Text = "labelProduct";
			// 
			// labelVersion
			// 
			this.labelVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelVersion.Location = new System.Drawing.Point(157, 88);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(222, 17);
			this.labelVersion.TabIndex = 4;
			this.labelVersion.Text = "labelVersion";
			// 
			// labelCopyright
			// 
			this.labelCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelCopyright.Location = new System.Drawing.Point(157, 52);
			this.labelCopyright.Name = "labelCopyright";
			this.labelCopyright.Size = new System.Drawing.Size(222, 17);
			this.labelCopyright.TabIndex = 5;
			this.labelCopyright.Text = "labelCopyright";
			// 
			// labelSerialNumber
			// 
			this.labelSerialNumber.Location = new System.Drawing.Point(36, 143);
			this.labelSerialNumber.Name = "labelSerialNumber";
			this.labelSerialNumber.Size = new System.Drawing.Size(174, 15);
			this.labelSerialNumber.TabIndex = 8;
			this.labelSerialNumber.Text = "labelSerialNumber";
			// 
			// labelSerialNumberValue
			// 
			this.labelSerialNumberValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelSerialNumberValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.labelSerialNumberValue.Location = new System.Drawing.Point(216, 143);
			this.labelSerialNumberValue.Name = "labelSerialNumberValue";
			this.labelSerialNumberValue.Size = new System.Drawing.Size(163, 15);
			this.labelSerialNumberValue.TabIndex = 9;
			this.labelSerialNumberValue.Text = "labelSerialNumberValue";
			// 
			// labelMigrationsLeftValue
			// 
			this.labelMigrationsLeftValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelMigrationsLeftValue.Location = new System.Drawing.Point(216, 157);
			this.labelMigrationsLeftValue.Name = "labelMigrationsLeftValue";
			this.labelMigrationsLeftValue.Size = new System.Drawing.Size(91, 15);
			this.labelMigrationsLeftValue.TabIndex = 11;
			this.labelMigrationsLeftValue.Text = "labelMigrationsLeftValue";
			// 
			// labelMigrationsLeft
			// 
			this.labelMigrationsLeft.Location = new System.Drawing.Point(36, 157);
			this.labelMigrationsLeft.Name = "labelMigrationsLeft";
			this.labelMigrationsLeft.Size = new System.Drawing.Size(174, 15);
			this.labelMigrationsLeft.TabIndex = 10;
			this.labelMigrationsLeft.Text = "labelMigrationsLeft";
			// 
			// labelExpirationDateValue
			// 
			this.labelExpirationDateValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelExpirationDateValue.Location = new System.Drawing.Point(216, 171);
			this.labelExpirationDateValue.Name = "labelExpirationDateValue";
			this.labelExpirationDateValue.Size = new System.Drawing.Size(91, 15);
			this.labelExpirationDateValue.TabIndex = 13;
			this.labelExpirationDateValue.Text = "labelExpirationDateValue";
			// 
			// labelExpirationDate
			// 
			this.labelExpirationDate.Location = new System.Drawing.Point(36, 171);
			this.labelExpirationDate.Name = "labelExpirationDate";
			this.labelExpirationDate.Size = new System.Drawing.Size(174, 15);
			this.labelExpirationDate.TabIndex = 12;
			this.labelExpirationDate.Text = "labelExpirationDate";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(313, 192);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 22);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "buttonOK";
			// 
			// labelRegisteredToValue
			// 
			this.labelRegisteredToValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelRegisteredToValue.Location = new System.Drawing.Point(216, 129);
			this.labelRegisteredToValue.Name = "labelRegisteredToValue";
			this.labelRegisteredToValue.Size = new System.Drawing.Size(163, 15);
			this.labelRegisteredToValue.TabIndex = 7;
			this.labelRegisteredToValue.Text = "labelRegisteredToValue";
			// 
			// labelRegisteredTo
			// 
			this.labelRegisteredTo.Location = new System.Drawing.Point(36, 129);
			this.labelRegisteredTo.Name = "labelRegisteredTo";
			this.labelRegisteredTo.Size = new System.Drawing.Size(174, 15);
			this.labelRegisteredTo.TabIndex = 6;
			this.labelRegisteredTo.Text = "labelRegisteredTo";
			// 
			// labelProtectedSystemCountValue
			// 
			this.labelProtectedSystemCountValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelProtectedSystemCountValue.Location = new System.Drawing.Point(216, 185);
			this.labelProtectedSystemCountValue.Name = "labelProtectedSystemCountValue";
			this.labelProtectedSystemCountValue.Size = new System.Drawing.Size(91, 15);
			this.labelProtectedSystemCountValue.TabIndex = 15;
			this.labelProtectedSystemCountValue.Text = "labelProtectedSystemCountValue";
			// 
			// textBoxAdvancedLicensed
			// 
			this.textBoxAdvancedLicensed.Location = new System.Drawing.Point(12, 216);
			this.textBoxAdvancedLicensed.Multiline = true;
			this.textBoxAdvancedLicensed.Name = "textBoxAdvancedLicensed";
			this.textBoxAdvancedLicensed.ReadOnly = true;
			this.textBoxAdvancedLicensed.Size = new System.Drawing.Size(376, 42);
			this.textBoxAdvancedLicensed.TabIndex = 17;
			this.textBoxAdvancedLicensed.Text = "textBoxAdvancedLicensed";
			// 
			// labelAllRightsReserved
			// 
			this.labelAllRightsReserved.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelAllRightsReserved.Location = new System.Drawing.Point(157, 70);
			this.labelAllRightsReserved.Name = "labelAllRightsReserved";
			this.labelAllRightsReserved.Size = new System.Drawing.Size(222, 17);
			this.labelAllRightsReserved.TabIndex = 18;
			this.labelAllRightsReserved.Text = "labelAllRightsReserved";
			// 
			// labelLicensedSocketsAvailableCountValue
			// 
			this.labelLicensedSocketsAvailableCountValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelLicensedSocketsAvailableCountValue.Location = new System.Drawing.Point(216, 199);
			this.labelLicensedSocketsAvailableCountValue.Name = "labelLicensedSocketsAvailableCountValue";
			this.labelLicensedSocketsAvailableCountValue.Size = new System.Drawing.Size(91, 15);
			this.labelLicensedSocketsAvailableCountValue.TabIndex = 22;
			this.labelLicensedSocketsAvailableCountValue.Text = "labelLicensedSocketsAvailableCountValue";
			// 
			// labelLicensedSocketsAvailableCount
			// 
			this.labelLicensedSocketsAvailableCount.Location = new System.Drawing.Point(36, 199);
			this.labelLicensedSocketsAvailableCount.Name = "labelLicensedSocketsAvailableCount";
			this.labelLicensedSocketsAvailableCount.Size = new System.Drawing.Size(174, 15);
			this.labelLicensedSocketsAvailableCount.TabIndex = 21;
			this.labelLicensedSocketsAvailableCount.Text = "labelLicensedSocketsAvailableCount";
			// 
			// labelLicensedSocketsCountValue
			// 
			this.labelLicensedSocketsCountValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelLicensedSocketsCountValue.Location = new System.Drawing.Point(216, 185);
			this.labelLicensedSocketsCountValue.Name = "labelLicensedSocketsCountValue";
			this.labelLicensedSocketsCountValue.Size = new System.Drawing.Size(91, 15);
			this.labelLicensedSocketsCountValue.TabIndex = 20;
			this.labelLicensedSocketsCountValue.Text = "labelLicensedSocketsCountValue";
			// 
			// labelLicensedSocketsCount
			// 
			this.labelLicensedSocketsCount.Location = new System.Drawing.Point(36, 185);
			this.labelLicensedSocketsCount.Name = "labelLicensedSocketsCount";
			this.labelLicensedSocketsCount.Size = new System.Drawing.Size(174, 15);
			this.labelLicensedSocketsCount.TabIndex = 19;
			this.labelLicensedSocketsCount.Text = "labelLicensedSocketsCount";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.BackgroundImage = Dravelin.Valmezo.Client.Properties.Resources.about_background;
			this.ClientSize = new System.Drawing.Size(400, 270);
			this.Controls.Add(this.labelLicensedSocketsAvailableCountValue);
			this.Controls.Add(this.labelLicensedSocketsAvailableCount);
			this.Controls.Add(this.labelLicensedSocketsCountValue);
			this.Controls.Add(this.labelLicensedSocketsCount);
			this.Controls.Add(this.labelAllRightsReserved);
			this.Controls.Add(this.textBoxAdvancedLicensed);
			this.Controls.Add(this.labelProtectedSystemCountValue);
			this.Controls.Add(this.labelProtectedSystemCount);
			this.Controls.Add(this.labelRegisteredToValue);
			this.Controls.Add(this.labelRegisteredTo);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelProduct);
			this.Controls.Add(this.labelSerialNumberValue);
			this.Controls.Add(this.labelExpirationDateValue);
			this.Controls.Add(this.labelSerialNumber);
			this.Controls.Add(this.labelMigrationsLeft);
			this.Controls.Add(this.labelExpirationDate);
			this.Controls.Add(this.labelCopyright);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelMigrationsLeftValue);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AboutForm";
			this.Opacity = 0.9;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "vConverter";
			((System.ComponentModel.ISupportInitialize)(this.textBoxAdvancedLicensed)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private Dravelin.SharedGui.Forms.InvLabel labelProduct;
		private Dravelin.SharedGui.Forms.InvLabel labelVersion;
		private Dravelin.SharedGui.Forms.InvLabel labelCopyright;
		private Dravelin.SharedGui.Forms.InvLabel labelSerialNumber;
		private Dravelin.SharedGui.Forms.InvLabel labelSerialNumberValue;
		private Dravelin.SharedGui.Forms.InvLabel labelMigrationsLeftValue;
		private Dravelin.SharedGui.Forms.InvLabel labelMigrationsLeft;
		private Dravelin.SharedGui.Forms.InvLabel labelExpirationDateValue;
		private Dravelin.SharedGui.Forms.InvLabel labelExpirationDate;
		private Dravelin.SharedGui.Forms.InvButton buttonOK;
		private Dravelin.SharedGui.Forms.InvLabel labelRegisteredToValue;
		private Dravelin.SharedGui.Forms.InvLabel labelRegisteredTo;
		private Dravelin.SharedGui.Forms.InvLabel labelProtectedSystemCountValue;
		private Dravelin.SharedGui.Forms.InvLabel labelProtectedSystemCount;
		private Dravelin.SharedGui.Forms.InvTextBox textBoxAdvancedLicensed;
		private Dravelin.SharedGui.Forms.InvLabel labelAllRightsReserved;
		private Dravelin.SharedGui.Forms.InvLabel labelLicensedSocketsAvailableCountValue;
		private Dravelin.SharedGui.Forms.InvLabel labelLicensedSocketsAvailableCount;
		private Dravelin.SharedGui.Forms.InvLabel labelLicensedSocketsCountValue;
		private Dravelin.SharedGui.Forms.InvLabel labelLicensedSocketsCount;
	}
}
