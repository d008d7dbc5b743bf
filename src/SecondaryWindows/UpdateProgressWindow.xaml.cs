using System;
using System.Linq;
using System.Windows;

namespace TELID200_Configuration_Tool.SecondaryWindows
{
    /// <summary>
    /// Update progress bar in the updater. Shows which file was updated, how much
    /// was already updated and in what step we are.
    /// </summary>

    public partial class UpdateProgressWindow : Window
    {        
        /// <summary>
        /// Counts IncrementProgess calls. Window_LostFocus compares it with OperationCounter.
        /// </summary>
        private int m_currentOp;

        /// <summary>
        /// true if window open
        /// </summary>
        public bool IsWindowOpen
        {
            get
            {
                return Application.Current.Windows.OfType<UpdateProgressWindow>().Contains(this);
            }
        }
        /// <summary>
        /// how many operations to perform copy/delete/create
        /// </summary>
        public int OperationCounter { get; set; }


        /// <summary>
        /// Basic c'tor
        /// </summary>
        public UpdateProgressWindow()
        {
            //initiaLizes window
            InitializeComponent();

            TextBlock_Filename.Text = "no file selected";
            TextBlock_status.Text = "waiting...";
            ProgressBar_process.Value = 0;
            m_currentOp = 0;
        }

        /// <summary>
        /// Basic c'tor with input settings
        /// </summary>
        /// <param name="_name">current file name processed</param>
        /// <param name="_progress">Overall files processed</param>
        public UpdateProgressWindow(string _name, int _progress) : this()
        {
            TextBlock_Filename.Text = _name;
            // _progress is the total number of steps. It sets both the target count and the bar
            // maximum, so each increment moves the bar one step. With 4 steps, two increments fill
            // half the bar.
            OperationCounter = _progress;
            ProgressBar_process.Maximum = _progress;
        }

        /// <summary>
        /// Increments the progress bar by one step, _info is printed in the StatusBox
        /// </summary>
        /// <param name="_info">Status of increment to print</param>
        public void IncrementProgess(string _info)
        {
            // Invoke lets the updater call this from a worker thread. It blocks until the UI
            // thread has applied the change.
            Dispatcher.Invoke(new Action(delegate
            {
                ProgressBar_process.Value++;
                if (!String.IsNullOrEmpty(_info))
                {
                    // Shows the count before this call's increment. With 3 steps, the first call
                    // shows "( 0/3 )" and the third shows "( 2/3 )".
                    TextBlock_status.Text = String.Format("{0}... ( {1}/{2} ) ", _info,
                        m_currentOp, OperationCounter);
                }
                m_currentOp++;
            }));
        }

        /// <summary>
        /// update complete of all files and steps
        /// </summary>
        public void UpdateComplete()
        {
            // Fills the bar however many increments actually ran.
            ProgressBar_process.Value = ProgressBar_process.Maximum;
            Close();
        }

        /// <summary>
        /// keeps the form in critical state always in focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only exact equality stops the window from pulling focus back. The count must reach
            // OperationCounter and not go past it.
            if (m_currentOp != OperationCounter)
            {
                //get focus again if not all is done from the system
                this.Focus();
            }
        }
    }
}
