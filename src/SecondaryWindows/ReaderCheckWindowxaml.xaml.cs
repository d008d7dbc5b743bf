/*
 * Shows a reader detection status: it opens with "Detecting..." and a visible progress bar, and
 * the owner reports the result through ChangeStatus, which hides the bar and, on failure, shows
 * the retry button. Clicking retry hides the button, shows the bar again and raises ReconnectEvent
 * so the owner can try again. On closing, IsClosed is set and CloseEvent is raised unless
 * IsReconnected has been set to true first.
 */
using System.ComponentModel;
using System.Windows;
using microsensys.DevTools;

namespace TELID200_Configuration_Tool.SecondaryWindows
{
    /// <summary>
    /// Interaction logic for ReaderCheckWindow.xaml
    /// </summary>
    public partial class ReaderCheckWindowxaml : Window
    {
        /// <summary>
        /// Set only in Window_Closing and never reset, so the owner can check whether this window
        /// has already closed.
        /// </summary>
        public bool IsClosed;
        public bool IsReconnected;

        public ReaderCheckWindowxaml()
        {
            //init main window elements
            InitializeComponent();
            //resets the reconnected flag
            IsReconnected = false;
            this.textBox_status.Text = "Detecting...";

            if (Button_retry.Visibility != Visibility.Visible)
            {
                this.Button_retry.Visibility = Visibility.Hidden;
            }
            if (this.progressBar.Visibility != Visibility.Visible)
            {
                this.progressBar.Visibility = Visibility.Visible;
            }
            
        }

        public delegate void RetryConnectionEvet(object sender);
        public event RetryConnectionEvet ReconnectEvent;

        public delegate void CloseConnectionEvet(object sender);
        public event CloseConnectionEvet CloseEvent;

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Tracer.WriteLine("Checking Reader window was closed");
            this.IsClosed = true;
            // CloseEvent fires only for a close without reconnection; the sender passed is a new
            // object, not this window.
            if (!IsReconnected && CloseEvent != null)
            {
                CloseEvent.Invoke(new object());
            }

        }

        /// <summary>
        /// changes the status message of the window 
        /// </summary>
        /// <param name="_status">true: detected, false: not detected</param>
        public void ChangeStatus(bool _status)
        {
            //only false if hidden 
            if (Button_retry.Visibility != Visibility.Visible)
            {
                // The button is only changed while not visible: false makes it visible, true
                // collapses it; once visible, later calls leave it visible.
                Button_retry.Visibility = (_status) ? Visibility.Collapsed : Visibility.Visible;
            }
            this.progressBar.Visibility = Visibility.Hidden;

            textBox_status.Text = (_status) ? "Reader connected succesfully": "Reader not connected!\r\n" +
                "Please check connection settings, connect a RFID reader and click 'Retry'.";
        }

        /// <summary>
        /// Button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_retry_Click(object sender, RoutedEventArgs e)
        {
            Tracer.WriteLine("Checking Reader window was closed");            
            // The click handler already runs on the window's thread, so this body runs straight
            // away, and ReconnectEvent handlers finish before the click returns.
            this.Dispatcher.Invoke((delegate {
                if (Button_retry.Visibility == Visibility.Visible)
                {
                    this.Button_retry.Visibility = Visibility.Hidden; 
                }
                if (this.progressBar.Visibility != Visibility.Visible)
                {
                    this.progressBar.Visibility = Visibility.Visible;
                }
                if (ReconnectEvent != null)
                {
                    ReconnectEvent.Invoke(new object());
                }               
            }));          
        }
    }
}
