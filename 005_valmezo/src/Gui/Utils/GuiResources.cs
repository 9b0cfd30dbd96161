/*
 * Supplies the client UI's shared drawing resources: fonts, status colours, images, the tray icon
 * and default sizes. Most images come from one lookup that builds a resource name from a prefix
 * and arguments, lowercases it and reads it from the project's embedded resources. The colour
 * methods and several image methods take migration task statuses. The default sizes are read from
 * the heights of two loaded images, so both images must exist in the resources.
 */
namespace Dravelin.Valmezo.Client.Gui.Utils
{
    using System;
    using System.Drawing;

    internal static class GuiResources
    {
        internal static class HmbFont
        {
            private static readonly string DefaultFontFamily = "Tahoma";

            /// <summary>
            /// Four base fonts share one family and differ only in size (11, 13, 18 and 26 world
            /// units). The public fonts below are built from them, and each keeps its base's family
            /// and size but sets its own style.
            /// </summary>
            private static readonly Font Default = new Font(DefaultFontFamily, 11f, GraphicsUnit.World);
            private static readonly Font DefaultBig = new Font(DefaultFontFamily, 13f, GraphicsUnit.World);
            private static readonly Font DefaultBigBig = new Font(DefaultFontFamily, 18f, GraphicsUnit.World);
            private static readonly Font DefaultBigBigBig = new Font(DefaultFontFamily, 26f, GraphicsUnit.World);

            internal static readonly Font Regular = new Font(Default, FontStyle.Regular);
            internal static readonly Font Bold = new Font(Default, FontStyle.Bold);
            internal static readonly Font RegularBig = new Font(DefaultBig, FontStyle.Regular);
            internal static readonly Font BoldBig = new Font(DefaultBig, FontStyle.Bold);
            internal static readonly Font RegularBigBig = new Font(DefaultBigBig, FontStyle.Regular);
            internal static readonly Font BoldBigBig = new Font(DefaultBigBig, FontStyle.Bold);
            internal static readonly Font BoldBigBigBig = new Font(DefaultBigBigBig, FontStyle.Bold);
        }

        internal static class HmbColor
        {
            /// <summary>
            /// Gives a background colour for each task status. Waiting and StageI share Blue.
            /// Disabled and any status not listed fall to the default and get Color.Empty.
            /// </summary>
            internal static Color AppointmentColor(Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus status)
            {
                switch (status) 
                {
                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.NotStarted :
                        return Color.White;

                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.Waiting :
                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.StageI :
                        return Color.Blue;

                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.Completed :
                        return Color.Green;

                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.Failed :
                        return Color.Red;

                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.IncorrectlyAborted :
                        return Color.DarkRed;

                    default :
                        return Color.Empty;
                }
            }

            /// <summary>
            /// Gives a text colour for each task status, Black or Yellow. This set of statuses
            /// differs from AppointmentColor's: Disabled is listed here and maps to Black, while
            /// Failed gets Black text and Completed gets Yellow.
            /// </summary>
            internal static Color AppointmentFontColor(Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus status)
            {
                switch (status)
                {
                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.NotStarted :
                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.Failed :
                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.Disabled :
                        return Color.Black;

                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.Waiting :
                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.Completed :
                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.IncorrectlyAborted :
                    case Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus.StageI :
                        return Color.Yellow;

                    default :
                        return Color.Empty;
                }
            }

            internal static readonly Color DefaultTextCaption = Color.FromArgb(73, 176, 40);
            internal static readonly Color MigrationTaskText = Color.FromArgb(34, 84, 186);
            internal static readonly Color MigrationTaskBackgroundSelected = Color.FromArgb(228, 236, 250);
        }

        internal static class HmbImage
        {
            /// <summary>
            /// Every image lookup in this class, except the two size fields, goes through here. The
            /// name is lowercased first, so callers may pass mixed case; for example "Arrow_To" and
            /// "arrow_to" find the same resource. ResourceManager.GetObject returns null for an
            /// unknown name, so callers get null, not an exception, when a resource is missing. A
            /// null name throws at ToLower.
            /// </summary>
            private static Image GetImage(string name)
            {
                return (Image)Properties.Resources.ResourceManager.GetObject(name.ToLower());
            }

            internal static Image BrowserIcon(bool folder)
            {
                return GetImage(folder ? "folder" : "file");
            }

            /// <summary>
            /// Builds the name as name_number. For example, ("spin", 3) looks up "spin_3".
            /// </summary>
            internal static Image AnimationFrame(string name, int num) 
            {
                return GetImage(string.Format("{0}_{1}", name, num));
            }

            internal static Image Image(string name)
            {
                return GetImage(name);
            }

            internal static Image Toolbar(string part)
            {
                return GetImage(string.Format("toolbar_{0}", part));
            }

            internal static Image ToolButton(string type, Dravelin.SharedGui.Common.InvButtonState state, bool small)
            {
                // The button state is cast to char, so its numeric value is used as a character
                // code in the name. The optional "_s" suffix picks the small variant. For example,
                // type "Save" with small set gives "toolbutton_Save_<c>_s", which GetImage
                // lowercases to "toolbutton_save_<c>_s".
                return GetImage(string.Format("toolbutton_{0}_{1}{2}", type, (char)state, small ? "_s" : ""));
            }

            internal static Image Banner(string part)
            {
                return GetImage(string.Format("banner_{0}", part));
            }

            internal static Image Migration(Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTaskStatus status)
            {
                // Formatting an enum writes its member name. For example, Completed becomes
                // "migration_Completed" and is then looked up as "migration_completed". Renaming
                // an enum member therefore changes the resource that is looked up.
                return GetImage(string.Format("migration_{0}", status));
            }

            internal static Image Progress(Dravelin.SharedCore.Tools.Implementation.Migration.Process.MigrationProgressItemStatus status)
            {
                return GetImage(string.Format("progress_{0}", status));
            }

            internal static Image About(string name)
            {
                return GetImage(string.Format("about_{0}", name));
            }

            internal static Image Tip()
            {
                return GetImage("tip");
            }

            internal static Image ArrowTo()
            {
                return GetImage("arrow_to");
            }

            internal static Image Tree(string type, Dravelin.SharedGui.Common.InvButtonState state)
            {
                // Uses the same char cast of the state as ToolButton, but has no small variant.
                return GetImage(string.Format("tree_{0}_{1}", type, (char)state));
            }

            internal static Image Mode(Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationMode mode)
            {
                return GetImage(string.Format("wizard_mode_{0}", mode));
            }

            /// <summary>
            /// This getter calls GetImage again on each read; it does not cache the result.
            /// </summary>
            internal static Image BackgroundButtons
            {
                get { return GetImage("wizard_background_buttons"); }
            }

            internal static Image BackgroundStep
            {
                get { return GetImage("wizard_background_step"); }
            }
        }

        internal static class HmbIcon
        {
            internal static Icon TrayIcon
            {
                // Read from the typed resource property, so it bypasses GetImage and its
                // lowercasing.
                get { return Properties.Resources.icon_tray; }
            }
        }

        internal static class HmbSize
        {
            /// <summary>
            /// The widths are fixed, and the heights come from loading images while the class
            /// initializes. If "toolbar_all" or "banner_left_source" is missing, GetImage returns
            /// null and reading Height throws. The first access to HmbSize then fails with a type
            /// initialization error.
            /// </summary>
            internal static readonly Size ToolbarDefaultSize = new Size(600, GuiResources.HmbImage.Toolbar("all").Height);
            internal static readonly Size BannerDefaultSize = new Size(500, GuiResources.HmbImage.Banner("left_source").Height);
        }
    }
}
