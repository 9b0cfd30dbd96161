using System.Drawing;
using System.Windows.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Helpers
{
    /// <summary>
    /// Shows the splash screen while the client starts (licence check, settings) and hides it before a
    /// dialog or the main window appears.
    /// </summary>
    internal static class SplashScreenProvider
    {
        private static Form splashScreen = null;

        /// <summary>
        /// Shows the splash screen: the about background with the product's name.
        /// </summary>
        public static void ShowSplashScreen()
        {
            // A second call while the splash is shown does nothing.
            if (splashScreen != null)
            {
                return;
            }

            splashScreen = new Form();
            splashScreen.FormBorderStyle = FormBorderStyle.None;
            splashScreen.StartPosition = FormStartPosition.CenterScreen;
            splashScreen.ShowInTaskbar = false;
            splashScreen.TopMost = true;
            splashScreen.BackgroundImage = GuiResources.HmbImage.About("background");
            // The form is sized exactly to its background image.
            splashScreen.ClientSize = splashScreen.BackgroundImage.Size;

            Label labelProduct = new Label();
            labelProduct.BackColor = Color.Transparent;
            labelProduct.Font = GuiResources.HmbFont.BoldBigBigBig;
            labelProduct.AutoSize = true;
            labelProduct.Location = new Point(20, 20);
            labelProduct.Text = GuiCommonStrings.ProjectName;
            splashScreen.Controls.Add(labelProduct);

            // Refresh paints the form synchronously, so it is drawn even if no messages are
            // processed before the next startup step.
            splashScreen.Show();
            splashScreen.Refresh();
        }

        /// <summary>
        /// Hides the splash screen, if it is shown.
        /// </summary>
        public static void HideSplashScreen()
        {
            if (splashScreen == null)
            {
                return;
            }

            splashScreen.Close();
            // Cleared so a later ShowSplashScreen creates a new form.
            splashScreen = null;
        }
    }
}
