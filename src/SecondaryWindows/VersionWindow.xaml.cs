using System;
using System.Windows;
using System.Windows.Input;
using TELID200_Configuration_Tool.HelperFunctions;

namespace TELID200_Configuration_Tool.SecondaryWindows
{
    public partial class VersionWindow : Window
    {
        /// <summary>
        /// Gets or sets the current version text.
        /// </summary>
        /// <value>
        /// The current version.
        /// </value>
        public string CurrentVersion
        {
            get
            {
                return Version_label.Text;
            }
            set
            {
                Version_label.Text = value;
            }

        }

        /// <summary>
        /// basic info window constructor
        /// </summary>
        public VersionWindow()
        {
            //Initalize window
            InitializeComponent();
            //adds the supported readers in the legal info
            AddSupportedReaders();
        }

        /// <summary>
        /// Info window closed, if it was opened by a button
        /// using ShowDialog => not not necessary
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InfoWindow_Closed(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// escape pressed, close window if key is pressed on window active.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            //close window when escaped button is pressed
            if (e.Key == Key.Escape)
            {
                // The Escape key closes the window even when it was opened without ShowDialog.
                Dispatcher.Invoke(new Action(delegate
                {
                    Close();
                }));
            }
        }

        /// <summary>
        /// open the vendor site in default browser
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // On .NET Framework, Process.Start with a single string goes through the shell, which
            // passes the address to the default browser.
            System.Diagnostics.Process.Start("www.rfid-vendor.example");
        }

        /// <summary>
        /// Adds the enum supported devices to the legal section 
        /// of this window
        /// </summary>
        private void AddSupportedReaders()
        {
            // The enum's declaration order sets the order of the list.
            var supportedTELIDS = Enum.GetNames(typeof(HelperFunctions.TELIDsupported));
            if (supportedTELIDS != null && supportedTELIDS.Length > 0)
            {
                foreach (var _type in supportedTELIDS)
                {
                    // The "Unbekannt" entry is left out, and each kept name gets ", " appended.
                    // Underscores become ®, so a name "TELID_200" shows as "TELID®200".
                    if (_type != "Unbekannt")
                        Supported_List.Text += string.Format("{0}, ", _type.Replace('_', '®'));
                    //replaces all the '_' by the ® symbol
                }
                // Strips the separator after the last name, turning "A, B, " into "A, B". With no
                // names the text stays as it was.
                Supported_List.Text = Supported_List.Text.TrimEnd(new char[] { ',', ' ' });
            }
            Supported_List.Text.TrimEnd(new char[] { ' ' });
        }
    }
}
