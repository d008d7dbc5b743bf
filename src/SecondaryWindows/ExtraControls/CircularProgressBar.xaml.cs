using System.Windows.Controls;

namespace TELID200_Configuration_Tool.SecondaryWindows.ExtraControls
{
    /// <summary>
    /// A ring that spins from the moment it is loaded; the owner shows and hides it.
    /// </summary>
    public partial class CircularProgressBar : UserControl
    {
        public CircularProgressBar()
        {
            InitializeComponent();
        }
    }
}
