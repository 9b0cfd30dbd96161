/*
 * Builds the main window's menu bar and its button toolbar on a single Infragistics toolbars
 * manager, and exposes each button through a read-only property so the owning code can attach
 * click handlers and toggle the Enabled state. The base-class hooks split the work.
 * InitChildControls creates every menu and button, TuneControl sets padding, InitEventHandlers
 * follows the host form's wait cursor, and ApplyStyle and Translate set images, captions and
 * tooltips. ApplyStyle and Translate read the tool fields, so InitChildControls must have run
 * before them. Two state fields, networkBrowserVisible and migrationMode, choose the network
 * browser's image and caption and the wizard's caption, and their setters refresh only the
 * affected button.
 */
#region Using

using System;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.UltraWinToolbars;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

using Dravelin.Valmezo.Client.Gui.Utils;

using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Forms;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Main.Toolbar {

    /// <summary>
    ///  ToolBar Control
    /// </summary>
    internal class ToolbarControl : InvUserControl
    {

        #region Constructors

        /// <summary>
        /// InitializeComponent creates only the toolbars manager, its dock areas and the logo box,
        /// so every menu and button field stays null until InitChildControls runs.
        /// </summary>
        public ToolbarControl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region control init logic

        /// <summary>
        /// Adds a top-level menu to the main menu bar; passing a null parent routes it there in the
        /// overload below.
        /// </summary>
        private PopupMenuTool AddPopupMenu(String key)
        {
            return this.AddPopupMenu(null, key);
        }

        /// <summary>
        /// The tool is registered in the manager's root Tools collection before it is placed in a
        /// menu. ApplyStyle and Translate walk only that root collection, so a tool placed without
        /// this step would get no background or caption from them. A null parent puts the menu on
        /// the main menu bar; otherwise it becomes a submenu.
        /// </summary>
        private PopupMenuTool AddPopupMenu(PopupMenuTool parent, String key)
        {
            PopupMenuTool tool = new PopupMenuTool(key);
            this.toolbarsManager.Tools.Add(tool);
            if (parent == null) {
                this.mainMenu.Tools.Add(tool);
            } else {
                parent.Tools.Add(tool);
            }
            return tool;
        }

        /// <summary>
        /// A null parent leaves the button out of every menu, and copyInToolbar adds the same
        /// button to the toolbar row as well. Both flags together give a button that appears in two
        /// places: toolHelp sits both in the Help menu and on the toolbar.
        /// </summary>
        private ButtonTool AddButton(PopupMenuTool parent, String key, Boolean copyInToolbar)
        {
            ButtonTool button = new ButtonTool(key);
            this.toolbarsManager.Tools.Add(button);
            if (parent != null) {
                parent.Tools.Add(button);
            }
            if (copyInToolbar) {
                this.toolbar.Tools.Add(button);
            }
            return button;
        }

        /// <summary>
        /// Both toolbars are added to the manager before any tool is created. Each AddPopupMenu
        /// call appends to the main menu bar, so the menus appear in call order: File, View, Tools,
        /// Migration, Help. Each copyInToolbar=true call appends to the toolbar, giving twelve
        /// toolbar buttons in this order: network browser, preferences, wizard, the eight task
        /// buttons, then help.
        /// </summary>
        protected override void InitChildControls()
        {
            this.mainMenu = new UltraToolbar("MainMenu");
            this.mainMenu.IsMainMenuBar = true;
            
            this.toolbar = new UltraToolbar("Toolbar");

            this.toolbarsManager.Toolbars.Add(this.toolbar);
            this.toolbarsManager.Toolbars.Add(this.mainMenu);

            this.menuFile = this.AddPopupMenu("MenuFile");
            this.toolExportSettings = this.AddButton(this.menuFile, "ToolExportSettings", false);
            this.toolImportSettings = this.AddButton(this.menuFile, "ToolImportSettings", false);
            this.toolExit = this.AddButton(this.menuFile, "ToolExit", false);

            this.menuView = this.AddPopupMenu("MenuView");
            this.toolNetworkBrowser = this.AddButton(this.menuView, "ToolNetworkBrowser", true);

            this.menuTools = this.AddPopupMenu("MenuTools");
            this.toolPreferences = this.AddButton(this.menuTools, "ToolPreferences", true);

            this.menuMigration = this.AddPopupMenu("MenuMigration");
            this.toolWizard = this.AddButton(this.menuMigration, "ToolWizard", true);

            // These task buttons have no parent menu, so they exist only on the toolbar. Translate
            // gives them tooltips but no caption.
            this.toolNewTask = this.AddButton(null, "New task", true);
            this.toolRemoveTask = this.AddButton(null, "Remove task", true);
            this.toolEditTask = this.AddButton(null, "Edit task", true);
            this.toolSaveTask = this.AddButton(null, "Save task", true);
            this.toolCancelTask = this.AddButton(null, "Cancel task", true);
            this.toolStartTask = this.AddButton(null, "Start task", true);
            this.toolStopTask = this.AddButton(null, "Stop task", true);
            this.toolTaskMonitor = this.AddButton(null, "Conversion Monitor", true);
            
            // Only New task starts enabled. The other seven task buttons are switched on by
            // outside code through their public properties.
            this.toolRemoveTask.SharedProps.Enabled = false;
            this.toolEditTask.SharedProps.Enabled = false;
            this.toolSaveTask.SharedProps.Enabled = false;
            this.toolCancelTask.SharedProps.Enabled = false;
            this.toolStartTask.SharedProps.Enabled = false;
            this.toolStopTask.SharedProps.Enabled = false;
            this.toolTaskMonitor.SharedProps.Enabled = false;
            
            // The Activation submenu is created with menuHelp as its parent, so it nests inside
            // Help, and the reactivate button sits one level deeper inside that submenu.
            this.menuHelp = this.AddPopupMenu("MenuHelp");
            this.subMenuActivation = this.AddPopupMenu(this.menuHelp, "MenuActivation");
            this.toolReactivate = this.AddButton(this.subMenuActivation, "ToolReactivate", false);
            this.toolHelpChm = this.AddButton(this.menuHelp, "ToolHelpChm", false);
            this.toolUserManual = this.AddButton(this.menuHelp, "ToolManual", false);
            this.toolSupport = this.AddButton(this.menuHelp, "ToolSupport", false);
            this.toolClearLogs = this.AddButton(this.menuHelp, "ClearLogs", false);
            this.toolHelp = this.AddButton(this.menuHelp, "ToolHelp", true);
        }

        /// <summary>
        /// Vertical padding differs between the two rows: 2 pixels above and below the menu bar,
        /// and 6 above and below the toolbar buttons.
        /// </summary>
        protected override void TuneControl()
        {
            this.mainMenu.Settings.PaddingTop = 2;
            this.mainMenu.Settings.PaddingBottom = 2;
            this.toolbar.Settings.PaddingTop = 6;
            this.toolbar.Settings.PaddingBottom = 6;

        }

        /// <summary>
        /// Casts the result of FindForm to InvForm. This assumes the control is already hosted on
        /// an InvForm when this hook runs.
        /// </summary>
        protected override void InitEventHandlers()
        {
            ((InvForm)this.FindForm()).WaitCursorChanged += this.OnFormCursorChanged;
        }

        #endregion

        #region control behavior

        /// <summary>
        /// Font and text colour are set once on the manager for all tools. The control's own
        /// BackgroundImage reuses the manager's "all" image so that any area not covered by a
        /// toolbar matches it. Then every registered tool is styled in turn.
        /// </summary>
        public override void ApplyStyle()
        {
            GuiTypeConverter.GetFontData(this.toolbarsManager.Appearance.FontData, GuiResources.HmbFont.Regular);
            this.toolbarsManager.Appearance.ForeColor = InvColor.ControlText;
            
            this.mainMenu.Settings.Appearance.ImageBackground = GuiResources.HmbImage.Toolbar("menu");
            this.toolbar.Settings.Appearance.ImageBackground = GuiResources.HmbImage.Toolbar("toolbar");
            this.toolbarsManager.Appearance.ImageBackground = GuiResources.HmbImage.Toolbar("all");
            this.BackgroundImage = this.toolbarsManager.Appearance.ImageBackground;

            foreach (ToolBase tool in this.toolbarsManager.Tools)
            {
                this.ApplyToolStyle(tool);
            }

        }

        /// <summary>
        /// Popup menus get only the menu background. A button is matched against the known fields
        /// by Key to pick an image key. Any button not listed, such as Exit or the settings items,
        /// returns early and keeps whatever image it had. For example, the network browser with
        /// networkBrowserVisible true resolves to "collapse", and with it false to "expand".
        /// </summary>
        private void ApplyToolStyle(ToolBase tool)
        {
            // Menus are handled and returned here so the key comparisons below only ever see
            // buttons.
            if (tool is PopupMenuTool)
            {
                ((PopupMenuTool)tool).Settings.Appearance.ImageBackground = GuiResources.HmbImage.Toolbar("menu");
                return;
            }
            String imageKey;
            if (tool.Key == this.toolNetworkBrowser.Key)
            {
                imageKey = this.networkBrowserVisible ? "collapse" : "expand";
            }
            else if (tool.Key == this.toolWizard.Key)
            {
                imageKey = "wizard";
            }
            else if (tool.Key == this.toolHelp.Key)
            {
                imageKey = "help";
            }
            else if (tool.Key == this.toolPreferences.Key)
            {
                imageKey = "preferences";
            }
            else if (tool.Key == this.toolStopTask.Key)
            {
                imageKey = "stop";
            }
            else if (tool.Key == this.toolStartTask.Key)
            {
                imageKey = "start";
            }
            else if (tool.Key == this.toolTaskMonitor.Key)
            {
                imageKey = "monitor";
            }
            else if (tool.Key == this.toolEditTask.Key)
            {
                imageKey = "edit";
            }
            else if (tool.Key == this.toolRemoveTask.Key)
            {
                imageKey = "remove";
            }
            else if (tool.Key == this.toolNewTask.Key)
            {
                imageKey = "addsingletask";
            }
            else if (tool.Key == this.toolCancelTask.Key)
            {
                imageKey = "cancel";
            }
            else if (tool.Key == this.toolSaveTask.Key)
            {
                imageKey = "save";
            } 
            else
            {
                return;
            }
            
            // Three appearance slots are filled. The small and large normal images both use the
            // HotTracked state and differ only in the last flag (true for small, false for large).
            // The large pressed image uses the Pressed state. UseLargeImagesOnToolbar is set in
            // InitializeComponent, so the toolbar shows the large images.
            var smallAppearance = tool.SharedProps.AppearancesSmall.Appearance;
            var largeAppearance = tool.SharedProps.AppearancesLarge.Appearance;
            var largePressedAppearance = tool.SharedProps.AppearancesLarge.PressedAppearance;

            smallAppearance.Image = GuiResources.HmbImage.ToolButton(imageKey, InvButtonState.HotTracked, true);
            largeAppearance.Image = GuiResources.HmbImage.ToolButton(imageKey, InvButtonState.HotTracked, false);
            largePressedAppearance.Image = GuiResources.HmbImage.ToolButton(imageKey, InvButtonState.Pressed, false);
        }

        /// <summary>
        /// Every popup menu, including the Activation submenu, gets its caption by looking up its
        /// own key under this control's type. Buttons are then handled one by one. The network
        /// browser and wizard go through helpers because their text keys depend on state.
        /// </summary>
        public override void Translate()
        {
            foreach (ToolBase tool in this.toolbarsManager.Tools)
            {
                if (tool is PopupMenuTool)
                {
                    tool.SharedProps.Caption = Translator.GetString(this.GetType(), tool.Key);
                }
            }

            this.toolExportSettings.SharedProps.Caption = Translator.GetString(this.GetType(), this.toolExportSettings.Key);
            this.toolImportSettings.SharedProps.Caption = Translator.GetString(this.GetType(), this.toolImportSettings.Key);
            this.toolExit.SharedProps.Caption = Translator.GetString(this.GetType(), this.toolExit.Key);

            // Done through the helper so that the NetworkBrowserVisible setter can later refresh
            // this caption alone.
            this.TranslateToolNetworkBrowser();

            this.TranslateToolWizard();

            this.toolPreferences.SharedProps.Caption = Translator.GetString(this.GetType(), this.toolPreferences.Key);
            this.toolPreferences.SharedProps.ToolTipText = GuiCommonStrings.GetTooltipString(this.GetType(), this.toolPreferences.Key);

            this.toolReactivate.SharedProps.Caption = Translator.GetString(this.GetType(), this.toolReactivate.Key);
            this.toolReactivate.SharedProps.ToolTipText = GuiCommonStrings.GetTooltipString(this.GetType(), this.toolReactivate.Key);

            this.toolSupport.SharedProps.Caption = Translator.GetString(this.GetType(), this.toolSupport.Key);
            this.toolSupport.SharedProps.ToolTipText = GuiCommonStrings.GetTooltipString(this.GetType(), this.toolSupport.Key);

            this.toolHelp.SharedProps.Caption = Translator.GetString(this.GetType(), this.toolHelp.Key);
            this.toolHelp.SharedProps.ToolTipText = GuiCommonStrings.GetTooltipString(this.GetType(), this.toolHelp.Key);
            this.toolHelpChm.SharedProps.Caption = Translator.GetString(this.GetType(), this.toolHelpChm.Key);
            this.toolUserManual.SharedProps.Caption = Translator.GetString(this.GetType(), this.toolUserManual.Key);
            this.toolHelpChm.SharedProps.ToolTipText = GuiCommonStrings.GetTooltipString(this.GetType(), this.toolHelpChm.Key);
            this.toolUserManual.SharedProps.ToolTipText = GuiCommonStrings.GetTooltipString(this.GetType(), this.toolUserManual.Key);

            this.toolClearLogs.SharedProps.Caption = Translator.GetString(this.GetType(), this.toolClearLogs.Key);
            
            // Task-button tooltips use the single-argument lookup with fixed keys rather than a
            // key scoped to this control's type and the button's own key.
            this.toolNewTask.SharedProps.ToolTipText = Translator.GetString("ToolTipCreateNewTask");
            this.toolRemoveTask.SharedProps.ToolTipText = Translator.GetString("ToolTipRemoveTask");
            this.toolEditTask.SharedProps.ToolTipText = Translator.GetString("ToolTipEditTask");
            this.toolSaveTask.SharedProps.ToolTipText = Translator.GetString("ToolTipSaveTask");
            this.toolCancelTask.SharedProps.ToolTipText = Translator.GetString("ToolTipCancelTaskEditing");
            this.toolStartTask.SharedProps.ToolTipText = Translator.GetString("ToolTipStartTask");
            this.toolStopTask.SharedProps.ToolTipText = Translator.GetString("ToolTipStopTask");
            this.toolTaskMonitor.SharedProps.ToolTipText = Translator.GetString("ToolTipOpenTaskMonitor");
        }

        /// <summary>
        /// Builds a state-dependent text key. With the button's key "ToolNetworkBrowser" and
        /// networkBrowserVisible true, the key is "ToolNetworkBrowser_Hide"; after hiding, it is
        /// "ToolNetworkBrowser_Show". The same key feeds both the caption and the tooltip.
        /// </summary>
        private void TranslateToolNetworkBrowser()
        {
            String key = this.toolNetworkBrowser.Key + "_" + (this.networkBrowserVisible ? "Hide" : "Show");
            this.toolNetworkBrowser.SharedProps.Caption = Translator.GetString(this.GetType(), key);
            this.toolNetworkBrowser.SharedProps.ToolTipText = GuiCommonStrings.GetTooltipString(this.GetType(), key);
        }

        /// <summary>
        /// Appends the enum name to the wizard's key. The default mode Demo gives
        /// "ToolWizard_Demo". Any new MigrationMode value therefore needs its own caption and
        /// tooltip entries under this control's type.
        /// </summary>
        private void TranslateToolWizard()
        {
            String key = this.toolWizard.Key + "_" + this.migrationMode.ToString();
            this.toolWizard.SharedProps.Caption = Translator.GetString(this.GetType(), key);
            this.toolWizard.SharedProps.ToolTipText = GuiCommonStrings.GetTooltipString(this.GetType(), key);
        }

        /// <summary>
        /// Copies the host form's WaitCursor flag onto the toolbars manager: true shows the wait
        /// cursor, false the default one.
        /// </summary>
        private void OnFormCursorChanged(Object sender, EventArgs e)
        {
            this.toolbarsManager.Cursor = ((InvForm)this.FindForm()).WaitCursor ? Cursors.WaitCursor : Cursors.Default;
        }
        #endregion

        #region control properties

        /// <summary>
        /// Read-only access to the button. Like the other button properties, it returns null until
        /// InitChildControls has created the tool.
        /// </summary>
        public ButtonTool ToolExportSettings
        {
            get
            {
                return this.toolExportSettings;
            }
        }

        public ButtonTool ToolImportSettings
        {
            get
            {
                return this.toolImportSettings;
            }
        }

        public ButtonTool ToolExit
        {
            get
            {
                return this.toolExit;
            }
        }

        public ButtonTool ToolNetworkBrowser
        {
            get
            {
                return this.toolNetworkBrowser;
            }
        }

        public ButtonTool ToolWizard
        {
            get
            {
                return this.toolWizard;
            }
        }

        public ButtonTool ToolPreferences
        {
            get
            {
                return this.toolPreferences;
            }
        }

        public ButtonTool ToolReactivate
        {
            get
            {
                return this.toolReactivate;
            }
        }

        public ButtonTool ToolSupport
        {
            get
            {
                return this.toolSupport;
            }
        }

        public ButtonTool ToolHelp
        {
            get
            {
                return this.toolHelp;
            }
        }

        public ButtonTool ToolHelpChm
        {
            get
            {
                return this.toolHelpChm;
            }
        }

        public ButtonTool ToolUserManual
        {
            get
            {
                return this.toolUserManual;
            }
        }

        public ButtonTool ToolClearLogs
        {
            get
            {
                return this.toolClearLogs;
            }
        }

        /// <summary>
        /// Starts disabled; the owning code enables it through this property.
        /// </summary>
        public ButtonTool ToolRemoveTask 
        { 
            get 
            { 
                return this.toolRemoveTask; 
            } 
        }

        public ButtonTool ToolNewTask
        {
            get
            {
                return this.toolNewTask;
            }
        }

        public ButtonTool ToolEditTask
        {
            get
            {
                return this.toolEditTask;
            }
        }

        public ButtonTool ToolSaveTask
        {
            get
            {
                return this.toolSaveTask;
            }
        }

        public ButtonTool ToolCancelTask
        {
            get
            {
                return this.toolCancelTask;
            }
        }

        public ButtonTool ToolStartTask
        {
            get
            {
                return this.toolStartTask;
            }
        }

        public ButtonTool ToolTaskMonitor
        {
            get
            {
                return this.toolTaskMonitor;
            }
        }

        public ButtonTool ToolStopTask
        {
            get
            {
                return this.toolStopTask;
            }
        }

        /// <summary>
        /// Changing the value refreshes the image before the caption, and both read the field, so
        /// the field is assigned first. Assigning the current value does nothing. Because
        /// ApplyToolStyle dereferences toolNetworkBrowser, a real change requires InitChildControls
        /// to have run.
        /// </summary>
        public Boolean NetworkBrowserVisible
        {
            get
            {
                return this.networkBrowserVisible;
            }
            set
            {
                if (value != this.networkBrowserVisible)
                {
                    this.networkBrowserVisible = value;
                    // Only this one button is restyled, not the whole set that ApplyStyle would
                    // redo.
                    this.ApplyToolStyle(this.ToolNetworkBrowser);
                    this.TranslateToolNetworkBrowser();
                }
            }
        }

        /// <summary>
        /// Only the caption and tooltip follow the mode. The wizard's image key is the same in
        /// every mode, so no restyle is needed.
        /// </summary>
        public MigrationMode MigrationMode
        {
            get
            {
                return this.migrationMode;
            }
            set
            {
                if (value != this.migrationMode)
                {
                    this.migrationMode = value;
                    // the designer sets the mode before Initialize makes the tools; Translate translates it then
                    if (this.toolWizard != null)
                        this.TranslateToolWizard();
                }
            }
        }


        #endregion

        #region Protected

        /// <summary>
        /// Minimum and maximum sizes share the same height and have zero width. In Windows Forms a
        /// zero dimension in these limits means no limit, so the height is fixed while the width
        /// stays free to follow the parent.
        /// </summary>
        private static readonly Size DefaultMinSize = lockControlHeight(GuiResources.HmbSize.ToolbarDefaultSize);
        private static readonly Size DefaultMaxSize = lockControlHeight(GuiResources.HmbSize.ToolbarDefaultSize);

        /// <summary>
        /// Drops the width and keeps the height. For example, a size of 600 by 78 becomes 0 by 78.
        /// </summary>
        private static Size lockControlHeight(Size size)
        {
            return new Size(0, size.Height);
        }

        /// <summary>
        /// The initial size uses the full resource size, width included, while the limits above pin
        /// only the height.
        /// </summary>
        protected override Size DefaultSize
        {
            get {
                return GuiResources.HmbSize.ToolbarDefaultSize;
            }
        }

        protected override Size DefaultMinimumSize
        {
            get
            {
                return DefaultMinSize;
            }
        }

        protected override Size DefaultMaximumSize
        {
            get
            {
                return DefaultMaxSize;
            }
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary> 
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary> 
        protected override void Dispose(bool disposing)
        {
            // The toolbars manager was built with the components container, so disposing the
            // container also disposes the manager and its tools.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary> 
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._ToolbarControl_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ToolbarControl_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ToolbarControl_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ToolbarControl_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.pictureLogo = new Dravelin.SharedGui.Forms.InvPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarsManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // toolbarsManager
            // 
            this.toolbarsManager.DesignerFlags = 1;
            this.toolbarsManager.DockWithinContainer = this;
            this.toolbarsManager.LockToolbars = true;
            this.toolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.toolbarsManager.ShowQuickCustomizeButton = false;
            this.toolbarsManager.SupportThemes = false;
            this.toolbarsManager.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            this.toolbarsManager.ToolbarSettings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            this.toolbarsManager.ToolbarSettings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            this.toolbarsManager.ToolbarSettings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            this.toolbarsManager.ToolbarSettings.AllowDockTop = Infragistics.Win.DefaultableBoolean.False;
            this.toolbarsManager.ToolbarSettings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            this.toolbarsManager.ToolbarSettings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            this.toolbarsManager.ToolbarSettings.BorderStyleDocked = Infragistics.Win.UIElementBorderStyle.None;
            this.toolbarsManager.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            this.toolbarsManager.ToolbarSettings.PaddingLeft = 10;
            this.toolbarsManager.ToolbarSettings.PaddingRight = 10;
            this.toolbarsManager.ToolbarSettings.ToolSpacing = 4;
            this.toolbarsManager.UseLargeImagesOnToolbar = true;
            // 
            // _ToolbarControl_Toolbars_Dock_Area_Left
            // 
            this._ToolbarControl_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ToolbarControl_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._ToolbarControl_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._ToolbarControl_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ToolbarControl_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 0);
            this._ToolbarControl_Toolbars_Dock_Area_Left.Name = "_ToolbarControl_Toolbars_Dock_Area_Left";
            this._ToolbarControl_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 78);
            this._ToolbarControl_Toolbars_Dock_Area_Left.ToolbarsManager = this.toolbarsManager;
            // 
            // _ToolbarControl_Toolbars_Dock_Area_Right
            // 
            this._ToolbarControl_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ToolbarControl_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._ToolbarControl_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._ToolbarControl_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ToolbarControl_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(600, 0);
            this._ToolbarControl_Toolbars_Dock_Area_Right.Name = "_ToolbarControl_Toolbars_Dock_Area_Right";
            this._ToolbarControl_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 78);
            this._ToolbarControl_Toolbars_Dock_Area_Right.ToolbarsManager = this.toolbarsManager;
            // 
            // _ToolbarControl_Toolbars_Dock_Area_Top
            // 
            this._ToolbarControl_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ToolbarControl_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._ToolbarControl_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._ToolbarControl_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ToolbarControl_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._ToolbarControl_Toolbars_Dock_Area_Top.Name = "_ToolbarControl_Toolbars_Dock_Area_Top";
            this._ToolbarControl_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(600, 0);
            this._ToolbarControl_Toolbars_Dock_Area_Top.ToolbarsManager = this.toolbarsManager;
            // 
            // _ToolbarControl_Toolbars_Dock_Area_Bottom
            // 
            this._ToolbarControl_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ToolbarControl_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._ToolbarControl_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._ToolbarControl_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ToolbarControl_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 78);
            this._ToolbarControl_Toolbars_Dock_Area_Bottom.Name = "_ToolbarControl_Toolbars_Dock_Area_Bottom";
            this._ToolbarControl_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(600, 0);
            this._ToolbarControl_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.toolbarsManager;
            // 
            // pictureLogo
            // 
            this.pictureLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictureLogo.Location = new System.Drawing.Point(441, 36);
            this.pictureLogo.Name = "pictureLogo";
            this.pictureLogo.Size = new System.Drawing.Size(139, 32);
            this.pictureLogo.TabIndex = 4;
            this.pictureLogo.TabStop = false;
            // 
            // ToolbarControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureLogo);
            this.Controls.Add(this._ToolbarControl_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._ToolbarControl_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._ToolbarControl_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._ToolbarControl_Toolbars_Dock_Area_Bottom);
            this.Name = "ToolbarControl";
            this.Size = new System.Drawing.Size(600, 78);
            ((System.ComponentModel.ISupportInitialize)(this.toolbarsManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    
        /// <summary>
        /// The menu bar and the toolbar are created in InitChildControls, not by the designer code.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.UltraToolbar mainMenu;
        private Infragistics.Win.UltraWinToolbars.UltraToolbar toolbar;

        /// <summary>
        /// Top-level menus, each appended to the main menu bar in creation order.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.PopupMenuTool menuFile;
        private Infragistics.Win.UltraWinToolbars.PopupMenuTool menuView;
        private Infragistics.Win.UltraWinToolbars.PopupMenuTool menuMigration;
        private Infragistics.Win.UltraWinToolbars.PopupMenuTool menuTools;
        private Infragistics.Win.UltraWinToolbars.PopupMenuTool menuHelp;

        /// <summary>
        /// Nested inside menuHelp rather than placed on the main menu bar.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.PopupMenuTool subMenuActivation;

        private Infragistics.Win.UltraWinToolbars.ButtonTool toolExit;

        private Infragistics.Win.UltraWinToolbars.ButtonTool toolExportSettings;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolImportSettings;

        private Infragistics.Win.UltraWinToolbars.ButtonTool toolNetworkBrowser;

        /// <summary>
        /// Toolbar-only task buttons. All but toolNewTask start disabled.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolNewTask;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolRemoveTask;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolEditTask;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolSaveTask;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolCancelTask;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolStartTask;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolStopTask;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolTaskMonitor;

        private Infragistics.Win.UltraWinToolbars.ButtonTool toolWizard;

        private Infragistics.Win.UltraWinToolbars.ButtonTool toolPreferences;

        private Infragistics.Win.UltraWinToolbars.ButtonTool toolReactivate;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolSupport;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolHelp;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolHelpChm;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolUserManual;
        private Infragistics.Win.UltraWinToolbars.ButtonTool toolClearLogs;

        /// <summary>
        /// Starts true, so the first ApplyStyle shows the "collapse" image and the first Translate
        /// uses the "_Hide" key.
        /// </summary>
        private Boolean networkBrowserVisible = true;
        /// <summary>
        /// Starts at Demo. Because the setter acts only on a change, assigning Demo before any
        /// other value leaves the wizard text untouched until Translate runs.
        /// </summary>
        private MigrationMode migrationMode = MigrationMode.Demo;
        /// <summary>
        /// The single root that owns every toolbar and tool. ApplyStyle and Translate both iterate
        /// its Tools collection.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager toolbarsManager;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ToolbarControl_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ToolbarControl_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ToolbarControl_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ToolbarControl_Toolbars_Dock_Area_Bottom;
        /// <summary>
        /// Anchored to the bottom-right corner in InitializeComponent. No image is assigned to it
        /// in this class.
        /// </summary>
        private InvPictureBox pictureLogo;

    }
}
