/*
 * Shows a server banner for the migration wizard steps: a background image and a title chosen by
 * the Source or Target type, plus name and IP address value labels. Content comes from either a
 * migration task or a computer object. A task, when set, takes precedence over the server, and
 * assigning Server discards any task. Type changes refresh the image and title through UpdateUI,
 * while content changes go through UpdateContent. Styling picks each label's font from its name
 * suffix, and the control's height is fixed to the source banner image height while its width may
 * grow from 300.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration
{
    /// <summary>
    /// Control that is used on the server selection and service configuration steps.
    /// </summary>
    /// <remarks>
    /// Use <see cref="ServerBannerControl.BannerType"/> and <see cref="ServerBannerControl.Server"/>
    /// properties to customize the banner.
    /// </remarks>
    internal class ServerBannerControl : InvUserControl
    {
        #region Constants and Fields

        /// <summary>
        /// Type of the banner (the source or the target).
        /// </summary>
        public enum ServerBannerType
        {
            /// <summary>
            /// Source banner.
            /// </summary>
            Source,

            /// <summary>
            /// Target banner.
            /// </summary>
            Target
        }

        /// <summary>
        /// The banner type.
        /// </summary>
        private ServerBannerType bannerType;

        /// <summary>
        /// The <see cref="InvComputer"/> object representing
        /// a server that should be shown in the banner.
        /// </summary>
        private InvComputer server;

        /// <summary>
        /// Migration task whose target labels take precedence over server in UpdateContent; cleared
        /// whenever Server is assigned.
        /// </summary>
        private MigrationTask task;

        /// <summary>
        /// Default size is 300 pixels wide and exactly as tall as the source banner image, read
        /// once when the type is first used.
        /// </summary>
        static readonly Size bannerDefaultSize = new Size(300, GuiResources.HmbImage.Banner("left_source").Height);

        /// <summary>
        /// Minimum size equals the default size, so the control can't shrink below 300 wide by the
        /// banner height.
        /// </summary>
        static readonly Size DefaultMinSize = lockControlSize(bannerDefaultSize);
        /// <summary>
        /// Maximum size keeps the banner height but has width 0, which Windows Forms treats as no
        /// width limit. With an image 75 pixels tall, for example, the control stays 75 high and
        /// can widen from 300 without bound.
        /// </summary>
        static readonly Size DefaultMaxSize = lockControlHeight(bannerDefaultSize);

        private IContainer components;
        private InvPanel panelLeft;
        private InvLabel labelServerTitle;
        private InvLabel labelNameValue;
        private InvLabel labelIpAddressValue;
        private InvLabel labelIpAddress;
        private InvLabel labelName;

        #endregion


        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ServerBannerControl"/> class.
        /// </summary>
        public ServerBannerControl()
        {
            InitializeComponent();
        }
        #endregion


        #region Overrides

        /// <summary>
        /// Clears the placeholder texts that InitializeComponent puts into the two value labels, so
        /// the banner starts empty until a server or task is assigned.
        /// </summary>
        protected override void TuneControl()
        {
            labelNameValue.Text = string.Empty;
            labelIpAddressValue.Text = string.Empty;
        }

        /// <summary>
        /// Chooses the font by the label's name suffix: labelServerTitle gets BoldBig,
        /// labelNameValue and labelIpAddressValue get Regular, and the captions labelName and
        /// labelIpAddress get Bold. Renaming a label therefore changes its font.
        /// </summary>
        private void ApplyLabelStyle(InvLabel label)
        {
            if (label.Name.EndsWith("Title"))
            {
                label.Font = GuiResources.HmbFont.BoldBig;
            }
            else if (label.Name.EndsWith("Value"))
            {
                label.Font = GuiResources.HmbFont.Regular;
            }
            else
            {
                label.Font = GuiResources.HmbFont.Bold;
            }

            // Every label uses the control background color for its text and sizes itself to that
            // text, so a long server name widens the label instead of being clipped.
            label.Appearance.ForeColor = InvColor.ControlBackground;
            label.AutoSize = true;
        }

        /// <summary>
        /// Styles only the labels that sit directly in panelLeft, then refreshes the image and
        /// title for the current banner type.
        /// </summary>
        public override void ApplyStyle()
        {
            foreach (Control control in panelLeft.Controls)
            {
                InvLabel label = control as InvLabel;
                if (label != null)
                {
                    ApplyLabelStyle(label);
                }
            }

            UpdateUI();
        }

        public override void Translate()
        {
            // The title resource key is built from the enum name, so Target gives
            // labelServerTitle_Target; the name and IP captions use fixed keys.
            labelServerTitle.Text = Translator.GetString(GetType(), "labelServerTitle_" + BannerType);
            labelName.Text = Translator.GetString(GetType(), "labelName");
            labelIpAddress.Text = Translator.GetString(GetType(), "labelIpAddress");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Updates the banner with new server information.
        /// </summary>
        private void UpdateContent()
        {
            // A task overrides the server: its target labels are shown and server is ignored until
            // Server is assigned again or Task is set to null.
            if (task != null)
            {
                labelNameValue.Text = task.TargetLabel;
                labelIpAddressValue.Text = task.TargetLabelIp;
                return;
            }

            if (server != null)
            {
                labelNameValue.Text = server.Name;
                // An unavailable server still shows its name, but its IP address is left blank.
                if (server.Available)
                {
                    labelIpAddressValue.Text = server.IpAddress.ToString();
                }
                else
                {
                    labelIpAddressValue.Text = string.Empty;
                }
            }
            else
            {
                // With neither a task nor a server, both values are blanked.
                labelNameValue.Text = string.Empty;
                labelIpAddressValue.Text = string.Empty;
            }
        }

        /// <summary>
        /// Updates the user interface.
        /// </summary>
        private void UpdateUI()
        {
            // The image key also comes from the enum name, giving left_Source or left_Target.
            panelLeft.BackgroundImage = GuiResources.HmbImage.Banner("left_" + bannerType);
            labelServerTitle.Text = Translator.GetString(GetType(), "labelServerTitle_" + BannerType);
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// Gets or sets the type of the banner.
        /// </summary>
        [DefaultValue(ServerBannerType.Source)]
        public ServerBannerType BannerType
        {
            get { return bannerType; }

            set
            {
                bannerType = value;
                // At design time only the field changes; the image and title are not refreshed
                // here.
                if (!DesignMode)
                {
                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// Returns a new size with the same width and height; used for the minimum size.
        /// </summary>
        private static Size lockControlSize(Size size)
        {
            return new Size(size.Width, size.Height);
        }

        /// <summary>
        /// Zeroes the width and keeps only the height as a limit; used for the maximum size.
        /// </summary>
        private static Size lockControlHeight(Size size)
        {
            return new Size(0, size.Height);
        }

        protected override Size DefaultSize
        {
            get { return bannerDefaultSize; }
        }

        protected override Size DefaultMinimumSize
        {
            get { return DefaultMinSize; }
        }

        protected override Size DefaultMaximumSize
        {
            get { return DefaultMaxSize; }
        }

        /// <summary>
        /// Gets or sets the <see cref="InvComputer"/> object
        /// representing a server that should be shown in the banner.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InvComputer Server
        {
            get { return server; }
            set
            {
                server = value;
                // Assigning a server, even null, drops any task so that the server's data is what
                // gets shown.
                task = null;
                UpdateContent();
            }
        }

        /// <summary>
        /// Write-only. Setting a task does not clear server, so setting Task back to null makes the
        /// banner show the server's data again.
        /// </summary>
        public MigrationTask Task
        {
            set
            {
                task = value;
                UpdateContent();
            }
        }

        #endregion


        #region Component Designer generated code

        /// <summary>
        /// All five labels live in panelLeft, which fills the control. The captions labelName and
        /// labelIpAddress start hidden, and the value labels hold placeholder text until
        /// TuneControl clears it.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelLeft = new InvPanel();
            this.labelIpAddressValue = new InvLabel();
            this.labelIpAddress = new InvLabel();
            this.labelNameValue = new InvLabel();
            this.labelName = new InvLabel();
            this.labelServerTitle = new InvLabel();
            this.panelLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.labelIpAddressValue);
            this.panelLeft.Controls.Add(this.labelIpAddress);
            this.panelLeft.Controls.Add(this.labelNameValue);
            this.panelLeft.Controls.Add(this.labelName);
            this.panelLeft.Controls.Add(this.labelServerTitle);
            this.panelLeft.Dock = DockStyle.Fill;
            this.panelLeft.Location = new Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new Size(435, 75);
            this.panelLeft.TabIndex = 0;
            // 
            // labelIpAddressValue
            // 
            this.labelIpAddressValue.BackColor = Color.Transparent;
            this.labelIpAddressValue.Location = new Point(88, 48);
            this.labelIpAddressValue.Name = "labelIpAddressValue";
            this.labelIpAddressValue.Size = new Size(108, 14);
            this.labelIpAddressValue.TabIndex = 4;
            this.labelIpAddressValue.Text = "labelIpAddressValue";
            // 
            // labelIpAddress
            // 
            this.labelIpAddress.BackColor = Color.Transparent;
            this.labelIpAddress.Location = new Point(273, 14);
            this.labelIpAddress.Name = "labelIpAddress";
            this.labelIpAddress.Size = new Size(79, 14);
            this.labelIpAddress.TabIndex = 2;
            this.labelIpAddress.Text = "labelIpAddress";
            this.labelIpAddress.Visible = false;
            // 
            // labelNameValue
            // 
            this.labelNameValue.BackColor = Color.Transparent;
            this.labelNameValue.Location = new Point(88, 33);
            this.labelNameValue.Name = "labelNameValue";
            this.labelNameValue.Size = new Size(87, 14);
            this.labelNameValue.TabIndex = 3;
            this.labelNameValue.Text = "labelNameValue";
            // 
            // labelName
            // 
            this.labelName.BackColor = Color.Transparent;
            this.labelName.Location = new Point(328, 34);
            this.labelName.Name = "labelName";
            this.labelName.Size = new Size(58, 14);
            this.labelName.TabIndex = 1;
            this.labelName.Text = "labelName";
            this.labelName.Visible = false;
            // 
            // labelServerTitle
            // 
            this.labelServerTitle.BackColor = Color.Transparent;
            this.labelServerTitle.Location = new Point(78, 7);
            this.labelServerTitle.Name = "labelServerTitle";
            this.labelServerTitle.Size = new Size(88, 14);
            this.labelServerTitle.TabIndex = 0;
            this.labelServerTitle.Text = "labelServerTitle";
            // 
            // ServerBannerControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelLeft);
            this.Name = "ServerBannerControl";
            this.Size = new Size(435, 75);
            this.panelLeft.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
