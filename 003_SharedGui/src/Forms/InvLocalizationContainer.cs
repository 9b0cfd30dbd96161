/*
 * A SplitContainer with a fixed 1-pixel splitter that moves the splitter so one chosen panel is
 * just wide enough for the text of its child controls. The other panel keeps at least a minimum
 * width, and children of both panels are stretched to their panel's width. Refitting runs on every
 * resize and on any text change in a child of either panel. In the designer it also runs when
 * controls are added or the chosen panel changes. Layout properties of the base class are hidden
 * from the property grid, but they still work from code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms {
    /// <summary>
    /// Обертка класса <see cref="System.Windows.Forms.SplitContainer"/> для автоматической подгонки размеров панелей под содержимое.
    /// </summary>
    [DefaultProperty("AutoSizePanel")]
    public class InvLocalizationContainer : SplitContainer, IStyleSupport {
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

        /// <summary>
        /// Component setup must come first; the runtime-only rendering and style steps follow, and
        /// the panel event hooks come after them.
        /// </summary>
        public InvLocalizationContainer() {
            InitializeComponent();
            SetRenderingOptions();
            CustomInitialization();
        }

        private void SetRenderingOptions()
        {
            // Double buffering and styling are applied only at runtime, so the designer shows the
            // plain control.
            if (GuiUtility.RuntimeMode)
            {
                DoubleBuffered = true;
            }
        }

        private void CustomInitialization()
        {
            if (GuiUtility.RuntimeMode)
            {
                TuneControl();
                ApplyStyle();
            }
            // Hooked in every mode, so children added in the designer also get their TextChanged
            // handlers.
            Panel1.ControlAdded += OnAutoSizePanelControlAdded;
            Panel2.ControlAdded += OnAutoSizePanelControlAdded;
        }

        /// <summary>
        /// Метод для вызова после объявления контрола, с целью изменения настроек контрола по умолчанию.
        /// </summary>
        protected virtual void TuneControl() {
            ResizeRedraw = true;
            SplitterWidth = 1;
            IsSplitterFixed = true;
            Panel1MinSize = 1;
            Panel2MinSize = 1;
        }

        /// <summary>
        /// Устанавливает стиль оформления контрола
        /// </summary>
        public virtual void ApplyStyle()
        {
            Panel1.BackColor = InvColor.FormBackground;
            Panel2.BackColor = InvColor.FormBackground;

            Invalidate();
        }

        #region From base class, hide them

        /// <summary>
        /// Hidden from the property grid only; each property passes straight through to the base
        /// member.
        /// </summary>
        [Browsable(false)]
        new public SplitterPanel Panel1 {
            get { return base.Panel1; }
        }

        [Browsable(false)]
        new public SplitterPanel Panel2 {
            get { return base.Panel2; }
        }

        [Browsable(false)]
        new public int SplitterDistance {
            get { return base.SplitterDistance; }
            set { base.SplitterDistance = value; }
        }


        [Browsable(false)]
        new public FixedPanel FixedPanel {
            get { return base.FixedPanel; }
            set { base.FixedPanel = value; }
        }

        [Browsable(false)]
        new public bool IsSplitterFixed {
            get { return base.IsSplitterFixed; }
            set { base.IsSplitterFixed = value; }
        }

        [Browsable(false)]
        new public bool Panel1Collapsed {
            get { return base.Panel1Collapsed; }
            set { base.Panel1Collapsed = value; }
        }

        [Browsable(false)]
        new public int Panel1MinSize {
            get { return base.Panel1MinSize; }
            set { base.Panel1MinSize = value; }
        }

        [Browsable(false)]
        new public bool Panel2Collapsed {
            get { return base.Panel2Collapsed; }
            set { base.Panel2Collapsed = value; }
        }

        [Browsable(false)]
        new public int Panel2MinSize {
            get { return base.Panel2MinSize; }
            set { base.Panel2MinSize = value; }
        }

        [Browsable(false)]
        new public int SplitterIncrement {
            get { return base.SplitterIncrement; }
            set { base.SplitterIncrement = value; }
        }

        [Browsable(false)]
        new public int SplitterWidth {
            get { return base.SplitterWidth; }
            set { base.SplitterWidth = value; }
        }

        [Browsable(false)]
        public new Orientation Orientation {
            get { return base.Orientation; }
            set { base.Orientation = value; }
        }

        #endregion

        /// <summary>
        /// Right maps to Panel2 and Left maps to Panel1 in GetAutoSizePanel.
        /// </summary>
        private PanelType autoSizePanel = PanelType.Right;

        /// <summary>
        /// Выбор панели контрола, для объектов локализации которой будут автоматически подбираться размеры этой панели.
        /// </summary>
        [DefaultValue(PanelType.Right)]
        [Description("Panel for localization controls")]
        public PanelType AutoSizePanel {
            get { return autoSizePanel; }
            // The panels are refit at once only in the designer; at runtime a new value takes
            // effect on the next resize or text change.
            set {
                autoSizePanel = value;
                if(DesignMode) {
                    FitPanels();
                }
            }
        }

        private int minAutoSizePanelWidth = 70;

        /// <summary>
        /// Минимальная ширина панели, размер которой автоматически подгоняется под содержимое.
        /// </summary>
        [DefaultValue(70)]
        public int MinAutoSizePanelWidth {
            get { return minAutoSizePanelWidth; }
            set { minAutoSizePanelWidth = value; }
        }

        private int minInvariablePanelWidth = 100;

        /// <summary>
        /// Минимальная ширина панели, размер которой не меняется в зависимости от содержимого.
        /// </summary>
        [DefaultValue(100)]
        public int MinInvariablePanelWidth {
            get { return minInvariablePanelWidth; }
            set { minInvariablePanelWidth = value; }
        }

        /// <summary>
        /// The splitter must be placed first, so the children are stretched to the new panel
        /// widths.
        /// </summary>
        public void FitPanels() {

            SetOptimalPanelWidth(GetAutoSizePanel());

            DockedControlToBorders(Panel1);
            DockedControlToBorders(Panel2);
        }

        protected override void OnResize(EventArgs eventargs) {
            base.OnResize(eventargs);
            FitPanels();
        }

        /// <summary>
        /// Each added control gets a TextChanged handler, so a later text change, such as after a
        /// language switch, triggers a refit.
        /// </summary>
        private void OnAutoSizePanelControlAdded(object sender, ControlEventArgs e) {
            e.Control.TextChanged += OnControlTextChanged;
            if(DesignMode) {
                FitPanels();
            }
        }

        private void OnControlTextChanged(object sender, EventArgs e) {
            FitPanels();
        }

        private Panel GetAutoSizePanel() {
            switch(AutoSizePanel) {
                case PanelType.Left:
                    return Panel1;
                case PanelType.Right:
                    return Panel2;
                default:
                    // Any PanelType value other than Left or Right is rejected.
                    throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// SplitterDistance is Panel1's width. With Width 400, content 120 and minimum 100, the gap
        /// 280 is more than 100, so a right auto panel gives a splitter at 280. With Width 200, the
        /// gap 80 is not more than 100, so the splitter is set to 100 and the auto panel gets what
        /// is left.
        /// </summary>
        private void SetOptimalPanelWidth(Control panel) {
            if(panel != null) {
                int optimalWidth;
                int maxControlWidth = CalculateMaxAutoSizePanelWidth();

                if(panel == Panel1) {
                    optimalWidth = (Width - maxControlWidth) > MinInvariablePanelWidth ? maxControlWidth : Width - MinInvariablePanelWidth;
                } else {
                    optimalWidth = (Width - maxControlWidth) > MinInvariablePanelWidth ? Width - maxControlWidth : MinInvariablePanelWidth;
                }

                // A result of zero or less, such as a Width below the minimum for the fixed panel,
                // leaves the splitter where it was.
                if(optimalWidth > 0) {
                    SplitterDistance = optimalWidth;
                }
            }
        }

        private void DockedControlToBorders(Control panel) {
            if(panel != null) {
                Point location;
                int width;
                // Each child keeps its Y. Left-panel children start at x=0 and stop Margin.Right
                // short of the splitter; right-panel children start at Margin.Left. Width is
                // applied only when positive, but the location is always set.
                foreach(Control control in panel.Controls) {
                    if(panel == Panel1) {
                        location = new Point(0, control.Location.Y);
                        width = panel.Width - Margin.Right;
                    } else {
                        location = new Point(Margin.Left, control.Location.Y);
                        width = panel.Width - Margin.Left;
                    }
                    if(width > 0) {
                        control.Width = width;
                    }
                    control.Location = location;
                }
            }
        }

        private int CalculateMaxAutoSizePanelWidth() {
            int result = 0;
            Panel ownerPanel = GetAutoSizePanel();
            foreach(Control control in ownerPanel.Controls) {
                // For each child, the measured text width plus a fixed 9-pixel allowance; the
                // widest one wins. With no children the result stays 0 until the minimum clamp.
                result = Math.Max(result, TextRenderer.MeasureText(control.Text, control.Font).Width + 7 + 2);
            }
            if(ownerPanel == Panel1) {
                result = result + Margin.Right;
            } else {
                // For the right panel the splitter width is added too, because SplitterDistance =
                // Width - result must also leave room for the splitter.
                result = result + Margin.Left + SplitterWidth;
            }

            // Clamped up to the minimum, so texts measuring 40 still reserve 70 pixels by default.
            if(result < MinAutoSizePanelWidth) {
                result = MinAutoSizePanelWidth;
            }

            return result;
        }
    }
}
