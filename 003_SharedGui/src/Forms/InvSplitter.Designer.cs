namespace Dravelin.SharedGui.Forms
{
    #region References

    #endregion

    /// <summary>
    /// This class overrides some key properties and behaviours
    /// for the splitter control.
    /// </summary>
    public partial class InvSplitter
    {
        #region Initialization

        #region Designer Generated Code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // InvSplitter
            // 
            ResumeLayout(false);
        }

        #endregion

        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #endregion
    }
}
