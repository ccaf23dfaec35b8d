using System.Windows.Forms;

namespace Ralbevan
{
    /// <summary>A check box that ReportOptions sets to look as a button (Appearance.Button).</summary>
    public class ToggleButton : CheckBox
    {
    }
}
