/*
 * Displays rich text in the shared regular font and control colors, applying them at runtime only.
 * Text can be given in a marked form in which each \b{...} marker is shown bold without its marker
 * characters. Active state goes through GuiUtility.SetControlActiveState, which receives both the
 * active and enabled fields by reference. Clicked links are started as processes.
 */
namespace Dravelin.SharedGui.Forms
{
    #region References

    using System.ComponentModel;
    using System.Diagnostics;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Dravelin.SharedGui.Common;
    using Dravelin.SharedGui.Common.Drawing;
    using Dravelin.SharedGui.Utils;

    #endregion

    /// <summary>
    /// Provides an enhanced <see cref="RichTextBox"/> control that 
    /// handles <see cref="InvFont"/> and <see cref="InvColor"/> values.
    /// </summary>
    public partial class InvRichTextBox : RichTextBox, IStyleSupport, IActiveControl
    {
        #region Initialization

        public InvRichTextBox()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            if (GuiUtility.RuntimeMode)
            {
                TuneControl();

                ApplyStyle();
            }
        }

        /// <summary>
        /// Called from <see cref="CustomInitialization"/> in order to tune default settings.
        /// </summary>
        protected virtual void TuneControl()
        {
            BorderStyle = BorderStyle.None;
        }

        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual bool Active
        {
            get
            {
                return active;
            }
            set
            {
                GuiUtility.SetControlActiveState(this, value, ref active, ref enabled);
            }
        }

        /// <summary>
        /// Overridden only to give the designer an empty-string default; get and set pass straight
        /// through to the base.
        /// </summary>
        [DefaultValue("")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        [DefaultValue("")]
        [Category("Appearance")]
        public string MarkedText
        {
            get
            {
                return markedText;
            }
            // Each assignment replaces the whole Text and reapplies bold formatting; the getter
            // returns the stored marked string, not the current Text.
            set
            {
                markedText = value;
                ConvertMarkedTextToText();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Overloaded. Applies the control <see cref="InvFont"/> 
        /// and <see cref="InvColor"/> values.
        /// </summary>
        public virtual void ApplyStyle()
        {
            // Font
            Font = InvFont.Regular;

            // BackColor / ForeColor
            BackColor = InvColor.ControlBackground;
            ForeColor = InvColor.ControlText;
        }

        #endregion

        #region Protected Methods

        private void ConvertMarkedTextToText()
        {
            Text = markedText;

            // Search offset into the edited text, so each marker is looked up after the previous
            // replacement.
            int start = 0;

            // Matches are taken from the unedited text, so their indexes go stale after the first
            // replacement; that is why each tag is searched for again with Find.
            foreach (Match match in BoldRegex.Matches(Text))
            {
                string btag = match.Groups["btag"].Value;
                string btext = match.Groups["btext"].Value;

                int index = Find(btag, start, RichTextBoxFinds.None);

                // Find returns -1 when the tag is not found; that match is then skipped and start
                // is unchanged.
                if (index != -1)
                {
                    Select(index, btag.Length);
                    SelectionFont = InvFont.Bold;
                    SelectedText = btext;
                    // For "a \b{x} c", the tag is found at index 2, its five characters become a
                    // bold "x", and start becomes 3.
                    start = index + btext.Length;
                }
            }
        }

        #endregion

        #region Event Handlers

        #region Overrides

        protected override void OnLinkClicked(LinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);

            ProcessStartInfo startInfo = new ProcessStartInfo(e.LinkText);

            // Any failure to start the link is swallowed.
            try
            {
                Process.Start(startInfo);
            }
            catch
            {
            }
        }

        #endregion

        #endregion

        #region Fields

        private bool active = true;
        private bool enabled = true;

        private string markedText = string.Empty;

        /// <summary>
        /// btag captures the whole marker and btext only its content, which cannot contain a
        /// closing brace.
        /// </summary>
        private static readonly Regex BoldRegex = new Regex(@"(?<btag>\\b{(?<btext>[^}]*)})", RegexOptions.Compiled);

        #endregion
    }
}
