/*
 * Shows a modal about box with product, version and license details. Translate fills the fixed
 * captions and ApplyStyle sets fonts and the background. ShowAbout reads the serial number and
 * license information from the product activator, then fills or hides the value rows according to
 * the license restriction flags, and only then calls ShowDialog. If reading the license fails
 * because the trial period has ended, a separate dialog opens first and may end ShowAbout before
 * the about box appears. Escape and the OK button both close the form with an OK result.
 */
using System;
using System.Drawing;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Application;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Main.License;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Tools.Implements.License;

namespace Dravelin.Valmezo.Client.Gui.Main.Help {

	internal partial class AboutForm : InvForm {
	public AboutForm() {
			InitializeComponent();
		}

		#region Styler & Translator

		public override void ApplyStyle() {
			base.ApplyStyle();
			// This background image replaces the one assigned in InitializeComponent, and the
			// fonts below override the designer fonts on the header labels.
			BackgroundImage = GuiResources.HmbImage.About("background");

			labelProduct.Font = GuiResources.HmbFont.BoldBigBigBig;
			labelAllRightsReserved.Font = GuiResources.HmbFont.BoldBig;
			labelVersion.Font = GuiResources.HmbFont.BoldBig;
			labelCopyright.Font = GuiResources.HmbFont.BoldBig;
			textBoxAdvancedLicensed.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			textBoxAdvancedLicensed.BackColor = Color.FromArgb(241, 245, 254);
		}

		#endregion

		protected override void InitEventHandlers() {
			// Key events go to the focused control, so Escape is handled both on the form and on
			// the OK button, which is tab stop zero.
			KeyDown += OnEscPress;
			buttonOK.KeyDown += OnEscPress;
		}

		public override void Translate() {
			labelProduct.Text = Translator.GetString("Name");
			labelAllRightsReserved.Text = Translator.GetString(typeof(AboutForm), "labelAllRightsReserved");
			labelVersion.Text = Translator.GetString(typeof(AboutForm), "labelVersion").Replace("{version}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
			labelCopyright.Text = InvApplication.Copyright;
			labelSerialNumber.Text = Translator.GetString(typeof(AboutForm), "labelSerialNumber");
			labelMigrationsLeft.Text = Translator.GetString(typeof(AboutForm), "labelMigrationsLeft");
			labelExpirationDate.Text = Translator.GetString(typeof(AboutForm), "labelExpirationDate");
			labelRegisteredTo.Text = Translator.GetString(typeof(AboutForm), "labelRegisteredTo");
			labelProtectedSystemCount.Text = Translator.GetString(typeof(AboutForm), "labelProtectedSystemCount");
			labelLicensedSocketsCount.Text = Translator.GetString(typeof(AboutForm), "labelLicensedSocketsCount");
			labelLicensedSocketsAvailableCount.Text = Translator.GetString(typeof(AboutForm), "labelLicensedSocketsAvailableCount");
			textBoxAdvancedLicensed.Text = Translator.GetString(typeof(AboutForm), "AdvancedLicensed");
			buttonOK.Text = GuiCommonStrings.GetButtonName("OK");
			Text = Translator.GetString("Name");
		}

		#region Events

		private void OnEscPress(object sender, System.Windows.Forms.KeyEventArgs e) {
			// Setting DialogResult on a form shown with ShowDialog closes it, so Escape ends the
			// dialog with OK just as the button does; other keys are ignored.
			if(e.KeyCode == System.Windows.Forms.Keys.Escape)
				DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		#endregion

		public System.Windows.Forms.DialogResult ShowAbout() {
			labelSerialNumberValue.Text = InvApplication.ProductActivator.SerialNumber;
			labelRegisteredToValue.Text = ValmezoActivator.RegisteredTo;

			// licenseInfo stays null when GetLicenseInfo throws, which leads to the "n/a" branch
			// below.
			ClientLicenseInformation licenseInfo = null;
			try {
				licenseInfo = (ClientLicenseInformation)InvApplication.ProductActivator.GetLicenseInfo();
			} catch (Dravelin.SharedCore.License.ProductActivationException ex) {
				// Only ProductActivationException is caught. Any error code other than
				// TrialPeriodEnd is swallowed and the box shows "n/a" values. TrialPeriodEnd opens
				// the expired-trial dialog: a Cancel result returns Cancel without showing the
				// about box, and any other result falls through to the "n/a" branch.
				if(ex.ErrorCode == Dravelin.SharedCore.License.Enums.LicenseServerResponseCode.TrialPeriodEnd) {
				TrialPeriodExpiredDialog form = new TrialPeriodExpiredDialog();
				form.Initialize();
				if(form.ShowDialog() == System.Windows.Forms.DialogResult.Cancel) {
					return System.Windows.Forms.DialogResult.Cancel;
				}
				}
			}

			if(licenseInfo != null) {
				labelRegisteredToValue.Text = licenseInfo.RegisteredTo;
				labelSerialNumberValue.Text = InvApplication.ProductActivator.SerialNumber;

				// 22.10.2007 
				// проверяю на то, что введён пустой номер
				// если все знаки числа равны 0, то напишу "пробный период"
				bool needStandartTrialText = true;
				// The loop reads the first SerialNumberSize characters of SerialNumber, so the
				// serial must be at least that long; it stops at the first character that is not
				// '0'.
				for (int serialNumberIndex = 0; serialNumberIndex < ValmezoActivator.SerialNumberSize; serialNumberIndex++)
				{
					if (!InvApplication.ProductActivator.SerialNumber[serialNumberIndex].Equals('0'))
					{
						needStandartTrialText = false;
						break;
					}
				}

				if (needStandartTrialText)
				{
					labelRegisteredToValue.Text = Translator.GetString(GetType(), "Trial");
					labelSerialNumberValue.Text = Translator.GetString(GetType(), "NoSerial");
				}

				// если есть ыесениы то начинаейм устанвливать его вместо предыдущего
				// значения( если не было то оно и замениться)
				if ((licenseInfo.RestrictionMask & LicenseEnums.LicenseRestrictionMask.RestrictTimePeriod) ==
					LicenseEnums.LicenseRestrictionMask.RestrictTimePeriod)
				{
					// Each restriction is a bit flag tested with (mask & flag) == flag. The date
					// is computed from today, so with 30 trial days left it shows the date 30 days
					// ahead, formatted by "d" as the current culture's short date.
					labelExpirationDateValue.Text = DateTime.Now.AddDays(licenseInfo.TrialDaysLeft).ToString("d");
				} else {
					labelExpirationDateValue.Text = Translator.GetString(GetType(), "infinity");
				}

				if ((licenseInfo.RestrictionMask & LicenseEnums.LicenseRestrictionMask.RestrictMigrationCount) == 
					LicenseEnums.LicenseRestrictionMask.RestrictMigrationCount)
				{
					// лицензия с ограниченным количеством миграций
					labelMigrationsLeftValue.Text = licenseInfo.MigrationsCountLeft.ToString();
				} else {
					labelMigrationsLeftValue.Text = Translator.GetString(GetType(), "infinity");
				}

				if ((licenseInfo.RestrictionMask & LicenseEnums.LicenseRestrictionMask.RestrictSourceSystemsCount) ==
					LicenseEnums.LicenseRestrictionMask.RestrictSourceSystemsCount)
				{
					// лицензия с ограниченным количеством защищенных систем
					labelProtectedSystemCountValue.Text = licenseInfo.SourceSystemsCount.ToString();
				}
				else
				{
					// Without the source-systems flag this row is hidden rather than shown as
					// unlimited, unlike the expiration and migration rows.
					labelProtectedSystemCountValue.Visible = false;
					labelProtectedSystemCount.Visible = false;
				}

				// 04.08.2008
				if (((ValmezoActivator)InvApplication.ProductActivator).PerSocketEnabled)
				{
					// PerSocketCountInitial fills the licensed total and PerSocketCount the
					// available count; the cast above requires the activator to be a
					// ValmezoActivator.
					labelLicensedSocketsCountValue.Text = licenseInfo.PerSocketCountInitial.ToString();
					labelLicensedSocketsAvailableCountValue.Text = licenseInfo.PerSocketCount.ToString();
				}
				else
				{
					labelLicensedSocketsCount.Visible = false;
					labelLicensedSocketsCountValue.Visible = false;
					labelLicensedSocketsAvailableCount.Visible = false;
					labelLicensedSocketsAvailableCountValue.Visible = false;
				}
			} else {
				// The serial value label has its own 8-point font from the designer; copying the
				// registered-to font gives every "n/a" value the same look.
				labelSerialNumberValue.Font = labelRegisteredToValue.Font;
				labelRegisteredToValue.Text = "n/a";
				labelSerialNumberValue.Text = "n/a";
				labelExpirationDateValue.Text = "n/a";
				labelMigrationsLeftValue.Text = "n/a";
				labelProtectedSystemCountValue.Visible = false;
				labelProtectedSystemCount.Visible = false;

				labelLicensedSocketsCount.Visible = false;
				labelLicensedSocketsCountValue.Visible = false;
				labelLicensedSocketsAvailableCount.Visible = false;
				labelLicensedSocketsAvailableCountValue.Visible = false;
			}

			// Returns the result the about box closes with, which is OK from either the button or
			// Escape.
			return ShowDialog();
		}
	}
}
