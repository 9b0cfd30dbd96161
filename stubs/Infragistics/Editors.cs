// Stand-in for Infragistics (NetAdvantage WinForms): the editors of Infragistics.Win.UltraWinEditors,
// each on the WinForms control that fits: text editor on TextBox, combo editor on ComboBox, check
// editor on CheckBox, option set on a panel of RadioButtons, date editor on DateTimePicker, numeric
// editor on NumericUpDown. Value is the editor's value as an object, as the callers cast it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>A button shown inside an editor.</summary>
    public class EditorButtonBase
    {
        private Appearance appearance;
        public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } }
    }

    /// <summary>The buttons shown at one side of an editor; the stand-in's editors show none.</summary>
    public class EditorButtonsCollection : IEnumerable
    {
        private readonly List<EditorButtonBase> buttons = new List<EditorButtonBase>();
        public IEnumerator GetEnumerator() { return buttons.GetEnumerator(); }
    }

    /// <summary>The editor behind an editor control; raises <see cref="ValueChanged"/> when its value changes.</summary>
    public class EmbeddableEditorBase
    {
        public event EventHandler ValueChanged;

        internal void OnValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(sender, e);
        }
    }
}

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>A text editor (<see cref="TextBox"/>); its value is its text.</summary>
    public class UltraTextEditor : TextBox, ISupportInitialize
    {
        private readonly EmbeddableEditorBase editor = new EmbeddableEditorBase();
        private readonly EditorButtonsCollection buttonsRight = new EditorButtonsCollection();
        private Appearance appearance;

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public EditorButtonsCollection ButtonsRight { get { return buttonsRight; } }
        public EmbeddableEditorBase Editor { get { return editor; } }
        public bool AlwaysInEditMode { get; set; }
        public bool FlatMode { get; set; }
        public bool SupportThemes { get; set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public ScrollBars Scrollbars { get { return ScrollBars; } set { ScrollBars = value; } }

        public object Value
        {
            get { return Text; }
            set { Text = value != null ? value.ToString() : string.Empty; }
        }

        /// <summary>Raised when the text changes.</summary>
        public event EventHandler ValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (ValueChanged != null)
                ValueChanged(this, e);
            editor.OnValueChanged(this, e);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>
    /// A combo editor (<see cref="ComboBox"/>) that lists <see cref="Items"/> by their display text;
    /// its value is the data value of the selected item (or, in the DropDown style, the typed text).
    /// </summary>
    public class UltraComboEditor : ComboBox, ISupportInitialize
    {
        private readonly ValueListItemsCollection items = new ValueListItemsCollection();
        private Appearance appearance, itemAppearance;
        private DropDownStyle dropDownStyle;
        private bool syncing;

        public UltraComboEditor()
        {
            items.Changed += delegate { SyncItems(); };
        }

        public new ValueListItemsCollection Items { get { return items; } }
        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public Appearance ItemAppearance { get { return itemAppearance ?? (itemAppearance = new Appearance()); } set { itemAppearance = value; } }
        public bool AlwaysInEditMode { get; set; }
        public bool AutoComplete { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public bool FlatMode { get; set; }
        public bool LimitToList { get; set; }
        public bool Nullable { get; set; }
        public bool SupportThemes { get; set; }

        public new DropDownStyle DropDownStyle
        {
            get { return dropDownStyle; }
            set
            {
                dropDownStyle = value;
                base.DropDownStyle = value == DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            }
        }

        /// <summary>The index of the selected item; like the real editor, an index outside the list selects none.</summary>
        public new int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set { base.SelectedIndex = value >= 0 && value < base.Items.Count ? value : -1; }
        }

        public new ValueListItem SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null; }
            set { SelectedIndex = value == null ? -1 : items.IndexOf(value); }
        }

        public object Value
        {
            get
            {
                ValueListItem item = SelectedItem;
                if (item != null)
                    return item.DataValue;
                return base.DropDownStyle == ComboBoxStyle.DropDown && Text.Length > 0 ? Text : null;
            }
            set
            {
                int index = items.IndexOfDataValue(value);
                SelectedIndex = index;
                if (index < 0 && base.DropDownStyle == ComboBoxStyle.DropDown)
                    Text = value != null ? value.ToString() : string.Empty;
            }
        }

        /// <summary>Raised before the list drops down; cancelling keeps it closed.</summary>
        public event CancelEventHandler BeforeDropDown;
        /// <summary>Raised when another item is selected.</summary>
        public event EventHandler SelectionChanged;
        /// <summary>Raised when the value changes: another item is selected or, in the DropDown style, the text is edited.</summary>
        public event EventHandler ValueChanged;

        /// <summary>Shows the items again, keeping the selected one.</summary>
        private void SyncItems()
        {
            int selected = SelectedIndex;
            object before = selected >= 0 && selected < base.Items.Count ? base.Items[selected] : null;
            syncing = true;
            BeginUpdate();
            base.Items.Clear();
            foreach (ValueListItem item in items)
                base.Items.Add(item);
            EndUpdate();
            if (selected < items.Count)
                SelectedIndex = selected;
            syncing = false;
            // Like the real editor, a new display text or list raises no change unless the selected item changed.
            if (SelectedItem != before)
                OnSelectedIndexChanged(EventArgs.Empty);
        }

        protected override void OnDropDown(EventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs();
            if (BeforeDropDown != null)
                BeforeDropDown(this, args);
            if (args.Cancel)
            {
                DroppedDown = false;
                return;
            }
            base.OnDropDown(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (syncing)
                return;
            base.OnSelectedIndexChanged(e);
            if (SelectionChanged != null)
                SelectionChanged(this, e);
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        protected override void OnTextUpdate(EventArgs e)
        {
            base.OnTextUpdate(e);
            if (ValueChanged != null && base.DropDownStyle == ComboBoxStyle.DropDown)
                ValueChanged(this, e);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A check box (<see cref="CheckBox"/>).</summary>
    public class UltraCheckEditor : CheckBox
    {
        private Appearance appearance;

        public new Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public bool FlatMode { get; set; }
        public bool SupportThemes { get; set; }

        /// <summary>Raised when the check state changes, by a click or from code.</summary>
        public event EventHandler CheckedValueChanged;

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (CheckedValueChanged != null)
                CheckedValueChanged(this, e);
        }
    }

    /// <summary>
    /// A set of options of which one is checked: a panel with one <see cref="RadioButton"/> per item,
    /// one below the other. Its value is the data value of the checked item.
    /// </summary>
    public class UltraOptionSet : Panel, ISupportInitialize
    {
        private readonly ValueListItemsCollection items = new ValueListItemsCollection();
        private readonly List<RadioButton> buttons = new List<RadioButton>();
        private Appearance appearance;
        private int itemSpacingHorizontal, itemSpacingVertical;
        private bool creating;

        public UltraOptionSet()
        {
            items.Changed += delegate { CreateButtons(); };
        }

        public ValueListItemsCollection Items { get { return items; } }
        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public Appearance ItemAppearance { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public bool FlatMode { get; set; }
        public bool SupportThemes { get; set; }
        public int ItemSpacingHorizontal { get { return itemSpacingHorizontal; } set { itemSpacingHorizontal = value; LayoutButtons(); } }
        public int ItemSpacingVertical { get { return itemSpacingVertical; } set { itemSpacingVertical = value; LayoutButtons(); } }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public int CheckedIndex
        {
            get { return buttons.FindIndex(b => b.Checked); }
            set
            {
                for (int i = 0; i < buttons.Count; i++)
                    buttons[i].Checked = i == value;
            }
        }

        public ValueListItem CheckedItem
        {
            get
            {
                int index = CheckedIndex;
                return index < 0 ? null : items[index];
            }
        }

        public object Value
        {
            get
            {
                ValueListItem item = CheckedItem;
                return item != null ? item.DataValue : null;
            }
            set { CheckedIndex = items.IndexOfDataValue(value); }
        }

        /// <summary>Raised when another item is checked.</summary>
        public event EventHandler ValueChanged;

        private void CreateButtons()
        {
            object value = Value;
            foreach (RadioButton button in buttons)
            {
                Controls.Remove(button);
                button.Dispose();
            }
            buttons.Clear();
            foreach (ValueListItem item in items)
            {
                RadioButton button = new RadioButton();
                button.AutoSize = true;
                button.Text = item.DisplayText;
                button.CheckedChanged += delegate(object sender, EventArgs e)
                {
                    if (((RadioButton)sender).Checked && !creating && ValueChanged != null)
                        ValueChanged(this, e);
                };
                buttons.Add(button);
                Controls.Add(button);
            }
            LayoutButtons();
            creating = true;
            if (value != null)
                Value = value;
            creating = false;
            // Like the real option set, new display texts or items raise no change unless the checked value changed.
            if (!Equals(Value, value) && ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        private void LayoutButtons()
        {
            int top = 0;
            foreach (RadioButton button in buttons)
            {
                button.Location = new System.Drawing.Point(itemSpacingHorizontal, top);
                top += button.Height + itemSpacingVertical;
            }
        }

        void ISupportInitialize.BeginInit() { SuspendLayout(); }
        void ISupportInitialize.EndInit() { ResumeLayout(false); }
    }

    /// <summary>A date editor (<see cref="DateTimePicker"/>).</summary>
    public class UltraDateTimeEditor : DateTimePicker, ISupportInitialize
    {
        private Appearance appearance;

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public DropDownListAlignment DropDownCalendarAlignment { get; set; }
        public bool FlatMode { get; set; }
        /// <summary>Kept only: a DateTimePicker always holds a date.</summary>
        public bool Nullable { get; set; }
        public char PromptChar { get; set; }
        public bool SupportThemes { get; set; }

        /// <summary>The date shown.</summary>
        public DateTime DateTime { get { return base.Value; } }

        /// <summary>The date shown, as a boxed <see cref="System.DateTime"/>.</summary>
        public new object Value
        {
            get { return base.Value; }
            set { base.Value = Convert.ToDateTime(value); }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A whole-number editor (<see cref="NumericUpDown"/>); its value is a boxed int.</summary>
    public class UltraNumericEditor : NumericUpDown
    {
        public object MinValue { get { return (int)Minimum; } set { Minimum = Convert.ToDecimal(value); } }
        public object MaxValue { get { return (int)Maximum; } set { Maximum = Convert.ToDecimal(value); } }

        public new object Value
        {
            get { return (int)base.Value; }
            set { base.Value = Convert.ToDecimal(value); }
        }
    }
}
