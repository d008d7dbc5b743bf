using System;
using System.Windows;

namespace TELID200_Configuration_Tool.SecondaryWindows
{
    /// <summary>
    /// Interaction logic for ConfirmProgramWin.xaml
    /// </summary>
    public partial class ConfirmProgramWin : Window
    {
        /// <summary>
        /// Mirrors the "Do not show again" check box, so a caller can preset the saved choice and
        /// read it back after the dialog closes.
        /// </summary>
        public bool NotShowEnabled
        {
            get { return DeleteCheckbox.IsChecked.Value; }
            set { DeleteCheckbox.IsChecked = value; }
        }

        /// <summary>
        /// Default constructor, constructs a dummy window
        /// </summary>
        public ConfirmProgramWin()
        {
            //initiates window
            InitializeComponent();

            //restores the default settings
            DeleteCheckbox.IsChecked = false;
            TextBox_InfoMessage.Text = "";            

            //checks if window should show up
            if (NotShowEnabled)
            {
                //closes window
                this.Close();
            }
        }

        /// <summary>
        /// Constructor with individual settings
        /// </summary>
        /// <param name="_image">image above text</param>
        /// <param name="_text">main text to show </param>
        /// <param name="_checkOption">initial state of the check box</param>
        public ConfirmProgramWin(string _image, string _text, bool _checkOption = false) : this()
        {
            //restores the default settings
            DeleteCheckbox.IsChecked = _checkOption;
            // This constructor runs the default one first, so these values replace its defaults.
            // The image name is a file name resolved relative to the Resources folder.
            TextBox_InfoMessage.Text = _text;
            //set image (from resources folder)
            this.IconImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"\Resources\" + _image, UriKind.Relative)); 
            
        }

        /// <summary>
        /// Ok button, 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, and ShowDialog then
            // returns true.
            DialogResult = true;            
        }

        /// <summary>
        /// Cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_cancel_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns false. Escape also ends up here because the button is marked
            // IsCancel.
            DialogResult = false;            
        }
    }
}
