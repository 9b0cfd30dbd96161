using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;
using Dravelin.SharedGui.Forms.Design;

namespace Dravelin.SharedGui.Forms {
    ///<summary>
    /// Control is used to assemble main menu bar and common toolbars bar.
    ///</summary>
    [Designer(typeof(InvToolbarDesigner))]
    public class InvToolbar : InvUserControl {
    
        private UltraToolbar mainMenu;
        private UltraToolbar toolbar;
        private Image toolbarBackgroundImage;
        private Color toolbarBackgroundColor = SystemColors.Control;
        private bool logoVisible;        

        private IContainer components;
        private UltraToolbarsManager toolbarsManager;
        private UltraToolbarsDockArea _InvToolbar_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _InvToolbar_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _InvToolbar_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _InvToolbar_Toolbars_Dock_Area_Bottom;
        private InvPictureBox pictureLogo;
        
        #region Constructors

        ///<summary> Constructor </summary>
		public InvToolbar() {
			// Initialize runs only at run time, so in the designer mainMenu and toolbar stay null.
			// Members that use them (ApplyStyle, UpdateHeight, ToolbarBackgroundImage) assume
			// run-time mode.
			InitializeComponent();
            if(GuiUtility.RuntimeMode) {
                Initialize();
            }
			// This goes through base.Dock because the overridden Dock setter discards every value.
			base.Dock = DockStyle.Top;
		}

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.components = new Container();
            this.toolbarsManager = new UltraToolbarsManager(this.components);
            this._InvToolbar_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
            this._InvToolbar_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
            this._InvToolbar_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
            this._InvToolbar_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
            this.pictureLogo = new InvPictureBox();
            ((ISupportInitialize)(this.toolbarsManager)).BeginInit();
            ((ISupportInitialize)(this.pictureLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // toolbarsManager
            // 
            this.toolbarsManager.DesignerFlags = 1;
            this.toolbarsManager.DockWithinContainer = this;
            // 
            // _InvToolbar_Toolbars_Dock_Area_Left
            // 
            this._InvToolbar_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
            this._InvToolbar_Toolbars_Dock_Area_Left.BackColor = SystemColors.Control;
            this._InvToolbar_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
            this._InvToolbar_Toolbars_Dock_Area_Left.ForeColor = SystemColors.ControlText;
            this._InvToolbar_Toolbars_Dock_Area_Left.Location = new Point(0, 0);
            this._InvToolbar_Toolbars_Dock_Area_Left.Name = "_InvToolbar_Toolbars_Dock_Area_Left";
            this._InvToolbar_Toolbars_Dock_Area_Left.Size = new Size(0, 78);
            this._InvToolbar_Toolbars_Dock_Area_Left.ToolbarsManager = this.toolbarsManager;
            // 
            // _InvToolbar_Toolbars_Dock_Area_Right
            // 
            this._InvToolbar_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
            this._InvToolbar_Toolbars_Dock_Area_Right.BackColor = SystemColors.Control;
            this._InvToolbar_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
            this._InvToolbar_Toolbars_Dock_Area_Right.ForeColor = SystemColors.ControlText;
            this._InvToolbar_Toolbars_Dock_Area_Right.Location = new Point(600, 0);
            this._InvToolbar_Toolbars_Dock_Area_Right.Name = "_InvToolbar_Toolbars_Dock_Area_Right";
            this._InvToolbar_Toolbars_Dock_Area_Right.Size = new Size(0, 78);
            this._InvToolbar_Toolbars_Dock_Area_Right.ToolbarsManager = this.toolbarsManager;
            // 
            // _InvToolbar_Toolbars_Dock_Area_Top
            // 
            this._InvToolbar_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
            this._InvToolbar_Toolbars_Dock_Area_Top.BackColor = SystemColors.Control;
            this._InvToolbar_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
            this._InvToolbar_Toolbars_Dock_Area_Top.ForeColor = SystemColors.ControlText;
            this._InvToolbar_Toolbars_Dock_Area_Top.Location = new Point(0, 0);
            this._InvToolbar_Toolbars_Dock_Area_Top.Name = "_InvToolbar_Toolbars_Dock_Area_Top";
            this._InvToolbar_Toolbars_Dock_Area_Top.Size = new Size(600, 0);
            this._InvToolbar_Toolbars_Dock_Area_Top.ToolbarsManager = this.toolbarsManager;
            // 
            // _InvToolbar_Toolbars_Dock_Area_Bottom
            // 
            this._InvToolbar_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
            this._InvToolbar_Toolbars_Dock_Area_Bottom.BackColor = SystemColors.Control;
            this._InvToolbar_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
            this._InvToolbar_Toolbars_Dock_Area_Bottom.ForeColor = SystemColors.ControlText;
            this._InvToolbar_Toolbars_Dock_Area_Bottom.Location = new Point(0, 78);
            this._InvToolbar_Toolbars_Dock_Area_Bottom.Name = "_InvToolbar_Toolbars_Dock_Area_Bottom";
            this._InvToolbar_Toolbars_Dock_Area_Bottom.Size = new Size(600, 0);
            this._InvToolbar_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.toolbarsManager;
            // 
            // pictureLogo
            // 
            this.pictureLogo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pictureLogo.InitialImage = null;
            this.pictureLogo.Location = new Point(480, 36);
            this.pictureLogo.Name = "pictureLogo";
            this.pictureLogo.Size = new Size(100, 32);
            this.pictureLogo.TabIndex = 4;
            this.pictureLogo.TabStop = false;
            // 
            // InvToolbar
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this.pictureLogo);
            this.Controls.Add(this._InvToolbar_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._InvToolbar_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._InvToolbar_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._InvToolbar_Toolbars_Dock_Area_Bottom);
            this.Name = "InvToolbar";
            this.Size = new Size(600, 78);
            ((ISupportInitialize)(this.toolbarsManager)).EndInit();
            ((ISupportInitialize)(this.pictureLogo)).EndInit();
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// Creates the two bars that the rest of the class uses. TuneControl and ApplyStyle run
        /// after this and rely on both fields being set.
        /// </summary>
        protected override void InitChildControls() {
            mainMenu = new UltraToolbar("MainMenu");
            mainMenu.IsMainMenuBar = true;

            toolbar = new UltraToolbar("Toolbar");

            toolbarsManager.Toolbars.Add(toolbar);
            toolbarsManager.Toolbars.Add(mainMenu);
        }
                
        protected override void TuneControl() {
            // Setup settings that are the same for appearance of this toolbar in all Inv applications. 
            toolbarsManager.LockToolbars = true;
            toolbarsManager.RuntimeCustomizationOptions = RuntimeCustomizationOptions.None;
            toolbarsManager.ShowQuickCustomizeButton = false;
            toolbarsManager.ToolbarSettings.AllowCustomize = DefaultableBoolean.False;
            toolbarsManager.ToolbarSettings.AllowDockBottom = DefaultableBoolean.False;
            toolbarsManager.ToolbarSettings.AllowDockLeft = DefaultableBoolean.False;
            toolbarsManager.ToolbarSettings.AllowDockRight = DefaultableBoolean.False;
            toolbarsManager.ToolbarSettings.AllowDockTop = DefaultableBoolean.False;
            toolbarsManager.ToolbarSettings.AllowFloating = DefaultableBoolean.False;
            toolbarsManager.ToolbarSettings.AllowHiding = DefaultableBoolean.False;
            toolbarsManager.ToolbarSettings.BorderStyleDocked = UIElementBorderStyle.None;
            toolbarsManager.ToolbarSettings.FillEntireRow = DefaultableBoolean.True;
            toolbarsManager.ToolbarSettings.PaddingLeft = 10;
            toolbarsManager.ToolbarSettings.PaddingRight = 10;
            toolbarsManager.ToolbarSettings.ToolSpacing = 4;
            toolbarsManager.UseLargeImagesOnToolbar = true;

            // These paddings feed into the bar heights that UpdateHeight sums: the menu gets 2
            // above and below, the toolbar 6.
            this.mainMenu.Settings.PaddingTop = 2;
            this.mainMenu.Settings.PaddingBottom = 2;
            this.toolbar.Settings.PaddingTop = 6;
            this.toolbar.Settings.PaddingBottom = 6;

            // This toolbar should be possible to place inside of different forms 
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.TabStop = false;
        }

        protected override void InitEventHandlers() {
            // The handler is attached only when the control already sits on an InvForm at this
            // point. Otherwise the toolbar cursor does not follow the form's WaitCursor.
            InvForm invForm = this.FindForm() as InvForm;
            if(invForm != null) {
                invForm.WaitCursorChanged += OnFormCursorChanged;
            }
        }

        /// <summary>
        /// This is write-only. The image is kept so that later ApplyStyle calls use it instead of
        /// the loaded defaults. The toolbar must already exist.
        /// </summary>
        public Image ToolbarBackgroundImage {
            set {
                toolbarBackgroundImage = value;
                toolbar.Settings.Appearance.ImageBackground = value;
                toolbarsManager.Appearance.ImageBackground = value;
            }
        }

        #region "Properties"
        /// <summary> This property points to a Manager for toolbars.</summary>
        [Browsable(false)]
        public UltraToolbarsManager ToolbarsManager {
            get {
                return toolbarsManager;
            }
        }
        /// <summary> This property points to a MainMenu of an application using this toolbars.</summary>
        [Browsable(false)]
        public UltraToolbar MainMenu {
            get {
                return mainMenu;
            }
        }
        /// <summary> This property points to a Toolbar of an application using this toolbars.</summary>
        [Browsable(false)]
        public UltraToolbar Toolbar {
            get {
                return toolbar;
            }
        }
        /// <summary> This property sets a logotype. If you will set up logotype property at your application there must be another.
        /// In another case logotype will overlay controls of the toolbars.</summary>
        [Category("Appearance")]
        [DefaultValue(null)]
        public Image Logotype {
            get { return pictureLogo.Image; }
            set {
                pictureLogo.Image = value;
                // The logo shows only while an image is set.
                pictureLogo.Visible = (value != null);
                // The layout is deferred until both bars exist; OnLoad lays the logo out again.
                if(mainMenu != null && toolbar != null) {
                    LayoutLogotype();
                }
            }
        }
        /// <summary> This is override of property Dock. This property is blocked on realtime. </summary>
        [DefaultValue(DockStyle.Top)]
        public override DockStyle Dock {
            get {
                return base.Dock;
            }
            set {
                // Obviously it is imposible to allow to modify Dock property of this control 
                // because it implies readjusting of its Height.
                // Therefore the property value is fixed as DockStyle.Top
            }
        }
        /// <summary> This property shows or hides custom logo located at the right of the control. </summary>
        public bool LogoVisible {
            get {
                // Falls back to the stored flag while pictureLogo has not been created yet.
                return pictureLogo != null ? pictureLogo.Visible : logoVisible;
            }
            set {
                logoVisible = value;
                if(pictureLogo != null) {
                    pictureLogo.Visible = logoVisible;
                }
            }
        }
        #endregion

        /// <summary>
        /// Requires both bars, so it must run after InitChildControls, as Initialize orders it.
        /// </summary>
        public override void ApplyStyle() {
            GuiTypeConverter.GetFontData(toolbarsManager.Appearance.FontData, InvFont.Regular);
            toolbarsManager.Appearance.ForeColor = InvColor.ControlText;
            toolbarsManager.Appearance.ForeColorDisabled = InvColor.ControlTextDisabled;

            // This must be set before the tool loop below, because ApplyToolStyle copies this
            // background into every popup menu.
            mainMenu.Settings.Appearance.ImageBackground = ImageLoader.GetToolbarBackground("menu");

            // The following is dependent on how this control is used - have it include "blank" background?
            if(toolbarBackgroundImage == null) {
                toolbar.Settings.Appearance.ImageBackground = ImageLoader.GetToolbarBackground("toolbar");
                toolbarsManager.Appearance.ImageBackground = ImageLoader.GetToolbarBackground("all");
            }
            else {
                toolbar.Settings.Appearance.ImageBackground = toolbarBackgroundImage;
                toolbarsManager.Appearance.ImageBackground = toolbarBackgroundImage;
            }
            
            // This control may be used without toolbar 
            this.BackgroundImage = toolbarsManager.Appearance.ImageBackground;

            // Transparent so the control's background image shows around the logo.
            pictureLogo.BackColor = Color.Transparent;

            // Set up tool appearance
            foreach (ToolBase tool in toolbarsManager.Tools) {
                ApplyToolStyle(tool);
            }
        }

        /// <summary>
        /// Only popup menus are changed: they take the main menu's background, whatever that is at
        /// call time.
        /// </summary>
        protected virtual void ApplyToolStyle(ToolBase tool) {
            PopupMenuTool popupMenuTool = tool as PopupMenuTool;
            if (popupMenuTool != null) {
                popupMenuTool.Settings.Appearance.ImageBackground = mainMenu.Settings.Appearance.ImageBackground;
            }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Bar heights are only meaningful once loaded at run time; the designer keeps the
            // fixed layout.
            if(!this.DesignMode) {
                UpdateHeight();
                LayoutLogotype();
            }
        }

        private void OnFormCursorChanged(object sender, EventArgs e) {
            // The cast assumes the form is still an InvForm, which held when the handler was
            // attached.
            toolbarsManager.Cursor = ((InvForm)FindForm()).WaitCursor ? Cursors.WaitCursor : Cursors.Default;
        }

        private void UpdateHeight() {
            // The height is the sum of both bars plus 4. For example, a 24 menu and a 40 toolbar
            // give 68.
            Size = new Size(Width, mainMenu.Height + toolbar.Height + 4);
        }

        private void LayoutLogotype() {
            if(pictureLogo.Image != null) {
                // The right edge stays fixed and the logo is centred vertically in the toolbar
                // band under the menu. For example, Right 580, a 100x32 image, menu 24 and toolbar
                // 40 give (480, 28).
                pictureLogo.Location = new Point(pictureLogo.Right - pictureLogo.Image.Width, mainMenu.Height + (toolbar.Height - pictureLogo.Image.Height) / 2);
                pictureLogo.Size = new Size(pictureLogo.Image.Width, pictureLogo.Image.Height);
            }
        }

        #region "Methods"
        /// <summary>
        /// Adds new menu on the main menu bar.
        /// Designed to be used by application that is embedded control.
        /// </summary>
        /// <param name="key">Unique id of the menu</param>
        public PopupMenuTool AddPopupMenu(string key) {
            return AddPopupMenu(null, key);
        }

        /// <summary>
        /// Adds new submenu on one of the main menu bar menus.
        /// Designed to be used by application that is embedded control.
        /// </summary>
        /// <param name="parent">Usually a reference to a main menu of an application top ui</param>
        /// <param name="key">Unique id of the menu</param>
        public PopupMenuTool AddPopupMenu(PopupMenuTool parent, string key) {
            var popupMenu = new PopupMenuTool(key);
            // Tools are added to the manager's Tools collection before being placed on a menu or
            // bar, as UltraToolbarsManager requires.
            toolbarsManager.Tools.Add(popupMenu);

            // A null parent makes the menu a top-level entry on the main menu bar.
            if (parent != null) {
                parent.Tools.Add(popupMenu);
            } else {
                mainMenu.Tools.Add(popupMenu);
            }

            ApplyToolStyle(popupMenu);

            return popupMenu;
        }

        /// <summary>
        /// Adds new menu item to one of the main menu bar menus and if needed add button 
        /// for the new menu item to the common toolbar.
        /// Designed to be used only by application embedded toolbar.
        /// </summary>
        /// <param name="parent">Usually a reference to a main menu of an application top ui</param>
        /// <param name="key">Unique id of the menu</param>
        /// <param name="copyInToolbar">States if appropriate button for the menu item should be 
        /// added to the common toolbar</param>
        public ButtonTool AddButton (PopupMenuTool parent, string key, bool copyInToolbar) {
            var button = new ButtonTool(key);
            toolbarsManager.Tools.Add(button);
            // parent must not be null. The same button is shown both in the menu and, optionally,
            // on the toolbar.
            parent.Tools.Add(button);
        
            if (copyInToolbar) {
                toolbar.Tools.Add(button);
            }

            ApplyToolStyle(button);

            // A new toolbar button can change the toolbar height, so the height and logo are
            // refreshed.
            UpdateHeight();
            LayoutLogotype();

            return button;
        }

        /// <summary>
        /// Inserts new menu item to one of the main menu bar menus and if needed insert button 
        /// for the new menu item to the common toolbar.
        /// Designed to be used only by application embedded toolbar.
        /// </summary>
        /// <param name="possition">Possition of a new item inside of a menu</param>
        /// <param name="parent">Usually a reference to a main menu of an application top ui</param>
        /// <param name="key">Unique id of the menu</param>
        /// <param name="copyInToolbar">States if appropriate button for the menu item should be 
        /// inserted to the common toolbar</param>
        public ButtonTool InsertButton (PopupMenuTool parent, int possition, string key, bool copyInToolbar) {
            ButtonTool button = new ButtonTool(key);
            toolbarsManager.Tools.Add(button);
            // The position is used as given here and must be valid for the parent menu.
            parent.Tools.Insert(possition, button);
        
            if (copyInToolbar) {
                // The toolbar may hold fewer tools than the menu, so the index is clamped. For
                // example, position 5 with 2 toolbar tools appends at index 2.
                toolbar.Tools.Insert(Math.Min(possition, toolbar.Tools.Count), button);
            }
            ApplyToolStyle(button);
            UpdateHeight();
            LayoutLogotype();
            return button;
        }
        #endregion
    }    
}
