// Stand-in for Infragistics (NetAdvantage WinForms): the masked editor of
// Infragistics.Win.UltraWinMaskedEdit on a MaskedTextBox. It edits a time (the culture's short time
// pattern) or a whole number ("nnn" input masks); the mask is cut into sections that can be read and
// written one by one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinMaskedEdit
{
    public enum MaskMode { Raw, IncludeLiterals, IncludePromptChars, IncludeBoth }
    public enum EditAsType { UseSpecifiedMask, String, Integer, Double, Currency, Date, Time, DateTime }

    /// <summary>A part of the mask: <see cref="Length"/> characters of the text from <see cref="Start"/>.</summary>
    public class SectionBase
    {
        internal UltraMaskedEdit Owner;
        internal int Start, Length;
    }

    /// <summary>A part of the mask that the user types into.</summary>
    public class EditSectionBase : SectionBase
    {
        /// <summary>What is typed in the section, without prompt characters.</summary>
        public string GetText()
        {
            return Owner.FullText.Substring(Start, Length).Replace(Owner.Prompt.ToString(), string.Empty).Trim();
        }

        /// <summary>Puts <paramref name="text"/> in the section, digits right-aligned.</summary>
        public void SetText(string text)
        {
            if (!(this is AMPMSection))
                text = text.PadLeft(Length, '0');
            StringBuilder all = new StringBuilder(Owner.FullText);
            for (int i = 0; i < Length; i++)
                all[Start + i] = i < text.Length ? text[i] : Owner.Prompt;
            Owner.Text = all.ToString();
        }
    }

    public class HourSection : EditSectionBase { }
    public class MinuteSection : EditSectionBase { }
    public class SecondSection : EditSectionBase { }
    public class AMPMSection : EditSectionBase { }
    public class NumberSection : EditSectionBase { }

    /// <summary>The sections of a masked editor, in the order they stand in the text.</summary>
    public class SectionsCollection : IEnumerable
    {
        internal readonly List<SectionBase> Items = new List<SectionBase>();
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    /// <summary>A masked editor (<see cref="MaskedTextBox"/>) for a time or a whole number.</summary>
    public class UltraMaskedEdit : MaskedTextBox
    {
        private readonly SectionsCollection sections = new SectionsCollection();
        private Appearance appearance;
        private EditAsType editAs;
        private string inputMask;
        private string timePattern;

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public MaskMode DisplayMode { get; set; }
        public bool FlatMode { get; set; }
        public bool Nullable { get; set; }
        public SpinButtonDisplayStyle SpinButtonDisplayStyle { get; set; }
        public bool SpinWrap { get; set; }
        public bool SupportThemes { get; set; }
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public CultureInfo CultureInfo { get { return Culture; } }
        public SectionsCollection Sections { get { return sections; } }

        public EditAsType EditAs { get { return editAs; } set { editAs = value; BuildMask(); } }
        public string InputMask { get { return inputMask; } set { inputMask = value; BuildMask(); } }

        /// <summary>Kept only: the places not typed yet show the MaskedTextBox's own prompt character.</summary>
        public new char PromptChar { get; set; }

        /// <summary>The character that stands in the text for a place not typed yet.</summary>
        internal char Prompt { get { return base.PromptChar; } }

        /// <summary>The text with every literal and a prompt character in each place not typed yet.</summary>
        internal string FullText { get { return MaskedTextProvider.ToString(true, true); } }

        /// <summary>The time (today's date with the time typed) or the number typed; null while incomplete.</summary>
        public object Value
        {
            get
            {
                if (editAs == EditAsType.Time)
                {
                    DateTime time;
                    return DateTime.TryParseExact(DisplayText(), timePattern, Culture, DateTimeStyles.NoCurrentDateDefault, out time)
                        ? (object)DateTime.Today.Add(time.TimeOfDay) : null;
                }
                int number;
                return int.TryParse(DisplayText().Trim(), NumberStyles.Integer, Culture, out number) ? (object)number : null;
            }
            set
            {
                if (value is DateTime)
                    Text = ((DateTime)value).ToString(timePattern, Culture);
                else
                    Text = value == null ? string.Empty : Convert.ToString(value, Culture).PadLeft(Mask.Length, base.PromptChar);
            }
        }

        /// <summary>The text with the prompt characters shown as blanks.</summary>
        private string DisplayText()
        {
            return FullText.Replace(base.PromptChar, ' ');
        }

        /// <summary>Makes the mask and its sections from <see cref="EditAs"/> and <see cref="InputMask"/>.</summary>
        private void BuildMask()
        {
            sections.Items.Clear();
            StringBuilder mask = new StringBuilder();
            if (editAs == EditAsType.Time)
            {
                // Two places for each part of the culture's short time pattern.
                string pattern = Culture.DateTimeFormat.ShortTimePattern;
                StringBuilder normal = new StringBuilder();
                for (int i = 0; i < pattern.Length; i++)
                {
                    char c = pattern[i];
                    int run = 1;
                    while (i + run < pattern.Length && pattern[i + run] == c)
                        run++;
                    i += run - 1;
                    SectionBase section = c == 'h' || c == 'H' ? new HourSection() : c == 'm' ? new MinuteSection()
                        : c == 's' ? (SectionBase)new SecondSection() : c == 't' ? new AMPMSection() : null;
                    if (section == null)
                    {
                        normal.Append(c, run);
                        mask.Append('\\').Append(c, 1);
                        continue;
                    }
                    section.Owner = this;
                    section.Start = mask.Length - CountEscapes(mask);
                    section.Length = 2;
                    sections.Items.Add(section);
                    normal.Append(c, 2);
                    mask.Append(c == 't' ? "LL" : "00");
                }
                timePattern = normal.ToString();
            }
            else if (inputMask != null)
            {
                // "n" is an optional digit.
                NumberSection section = new NumberSection { Owner = this, Start = 0, Length = inputMask.Length };
                sections.Items.Add(section);
                mask.Append('9', inputMask.Length);
            }
            Mask = mask.ToString();
        }

        private static int CountEscapes(StringBuilder mask)
        {
            int count = 0;
            for (int i = 0; i < mask.Length; i++)
                if (mask[i] == '\\')
                {
                    count++;
                    i++;
                }
            return count;
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            // A number outside MinValue..MaxValue is brought to the nearer bound.
            if (editAs == EditAsType.Integer && Value is int)
            {
                int number = (int)Value;
                if (MinValue != null && number < Convert.ToInt32(MinValue))
                    Value = MinValue;
                else if (MaxValue != null && number > Convert.ToInt32(MaxValue))
                    Value = MaxValue;
            }
            base.OnValidating(e);
        }
    }
}
