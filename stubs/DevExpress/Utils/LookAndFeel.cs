/* Stand-in for the DevExpress look-and-feel settings (DevExpress.LookAndFeel.UserLookAndFeel): the
 * designer's values are only stored; the stand-in controls keep the system look. */
namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public bool UseDefaultLookAndFeel { get; set; }
        public bool UseWindowsXPTheme { get; set; }
    }
}
