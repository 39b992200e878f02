// Stand-in for the Infragistics WinForms controls (Infragistics.Win, Infragistics.Win.Misc and
// Infragistics.Win.UltraWinEditors), which no registry serves. Only what Options.cs uses is here,
// as thin subclasses of the WinForms controls, so that WinForms does the real work.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum HAlign { Default, Left, Center, Right }

    public class Appearance
    {
        public HAlign TextHAlign { get; set; }
    }
}

namespace Infragistics.Win.Misc
{
    public class UltraLabel : Label { }

    public class UltraButton : Button { }
}

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraCheckEditor : CheckBox { }

    public class UltraTextEditor : TextBox, ISupportInitialize
    {
        private Infragistics.Win.Appearance appearance;

        public Infragistics.Win.Appearance Appearance
        {
            get { return appearance; }
            set
            {
                appearance = value;
                TextAlign = value.TextHAlign == HAlign.Center ? HorizontalAlignment.Center
                    : value.TextHAlign == HAlign.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            }
        }

        public bool Nullable { get; set; } = true;

        public string NullText { get; set; }

        public object Value
        {
            get { return Text; }
            set { Text = Convert.ToString(value); }
        }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
