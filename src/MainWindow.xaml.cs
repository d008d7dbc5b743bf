/*
 * Drives a WPF window that reads and writes the measurement configuration of an NFC tag through an
 * RFID reader, and can also load new firmware into the tag. Each button handler sets TELID_OpMode
 * and starts a tag search. Every operation is a list of Command objects passed to
 * InterfaceControl.StartSendingCommands, and every result comes back through
 * RFIDreader_CommandResultChanged, which branches on the command name. The handler for the last
 * command of one list builds and starts the next list. Fields such as m_UID, m_config, pwd_auth,
 * m_RndBytes and m_responseBytes carry state from one list to the next, so a write or firmware
 * update depends on an earlier successful read. RFIDreader_PreCommandExecute rewrites the password
 * commands just before they are sent, using the random bytes stored by the GET_RANDOM result that
 * comes before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TELID200_Configuration_Tool.HelperFunctions;
using TELID200_Configuration_Tool.Configurations;
using TELID200_Configuration_Tool.Communication;
using TELID200_Configuration_Tool.HelperControls;
using TELID200_Configuration_Tool.SecondaryWindows;
using microsensys.DevTools;
using microsensys.DevTools.Communication.SerialPort;
using microsensys.DevTools.Communication;
using microsensys.DevTools.Converter;
using microsensys.DevTools.Folder;
using microsensys.DevTools.DataStructures.UHF;
using microsensys.DevTools.Communication.InterfaceControl;
using microsensys.DevTools.Communication.Protocols;
using microsensys.DevTools.Communication.Protocols.iIDv4;
using microsensys.DevTools.DataStructures.NFC;
using microsensys.DevTools.DataStructures.NFC.TLV_Blocks;
using NDEF_Record = microsensys.DevTools.DataStructures.NFC.TLV_Blocks.NdefMessageTlv.NDEF_Record;

namespace TELID200_Configuration_Tool
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Private Member

        /// <summary>
        /// Reader connection that runs every command list. InitializateReader disposes any previous
        /// instance and creates a new one; Window_Closing disposes it.
        /// </summary>
        private InterfaceControl m_RFIDreader;
        /// <summary>
        /// Either loaded from stored settings or built from fixed defaults in InitializateReader.
        /// If it is still null after that, the application exits.
        /// </summary>
        private ReaderConnectionSettings readerSettings;
        /// <summary>
        /// Set from each reader-information event and true only for ReaderState.OK.
        /// ChangeReaderStatus reads it to colour the status indicator, so it must be set before
        /// that call.
        /// </summary>
        private volatile bool reader_connected;
        /// <summary>
        /// ID of the reader last reported as OK. The reader-info command list starts only when an
        /// OK event carries a different ID. NO_READER sets it back to 0, so the next OK event
        /// counts as a new reader.
        /// </summary>
        private volatile int m_readerID;
        /// <summary>
        /// Startup window shown until a reader answers. Its reconnect and close events call back
        /// into this window, and InitializateReader reports the port state through it.
        /// </summary>
        private ReaderCheckWindowxaml Checking_Window;
        /// <summary>
        /// Memory map of the tag built during a read: NDEF message, synch block bytes and config
        /// profiles. It is null until a read succeeds, and it is set back to null when a new read
        /// starts, when the NDEF format is bad, and when the result handler throws. Set
        /// configuration refuses to start while it is null.
        /// </summary>
        private TELID200mMemMap m_config;
        /// <summary>
        /// Chooses what follows CHECK_PROTECTION_CONFIG: a read, a write or a firmware update.
        /// Button handlers set it, and the CHECK_PROTECTION_CONFIG handler sets it back to NULL
        /// once the chosen branch has started.
        /// </summary>
        private OperationModes TELID_OpMode;
        /// <summary>
        /// Value of TELID_ID when a write starts. It is written back into TELID_ID after the search
        /// so that the tag picture and description replace the search image.
        /// </summary>
        private string lastTELID;
        /// <summary>
        /// UID bytes of the tag from the last SEARCH_TELID result. SELECT commands and ICMfgCode
        /// use it. It is null before the first search and is cleared when a new read starts.
        /// </summary>
        private List<byte> m_UID;
        /// <summary>
        /// Collects the bytes of every GET_CONFIG_PROFILE response in the order they arrive.
        /// GET_CONFIG_COMPLETE builds ConfigParamInfo from it.
        /// </summary>
        private List<byte> TELIDConfigBytes;
        /// <summary>
        /// Counts consecutive results with code 36. It is reset by a successful search, by reaching
        /// the retry limit, and by the 255 error branch once its message has been shown.
        /// </summary>
        private int m_errorcounter;
        /// <summary>
        /// Set once result code 36 has exceeded the retry limit. The 254 result that follows then
        /// shows the tag-not-found message and clears the form. START_SEARCH clears it again.
        /// </summary>
        private bool TAGnotfound;
        /// <summary>
        /// True after a configuration write has completed. Any change of profile selection clears
        /// it, and Window_Closing checks it before warning about unsaved changes.
        /// </summary>
        private volatile bool save_configuration;
        private object prevInfo;
        /// <summary>
        /// When true, the confirmation for writing to a tag other than the one read is skipped. The
        /// dialog's NotShowEnabled value sets it, and each new read clears it.
        /// </summary>
        private bool showConfirmEnable;
        /// <summary>
        /// True when the protection config read reported password protection. While true,
        /// GET_RANDOM and SET_PASSWORD commands are placed before the protected reads and writes.
        /// </summary>
        private bool pwd_auth;
        /// <summary>
        /// The two random bytes from the last GET_RANDOM result. RFIDreader_PreCommandExecute uses
        /// them to mask the passwords. A SELECT result creates a two-byte array when none exists
        /// yet.
        /// </summary>
        private byte[] m_RndBytes;
        /// <summary>
        /// Full path of the firmware file chosen for the update. The progress window shows only its
        /// file-name part.
        /// </summary>
        string m_SelectedFileFullPath;

        /// <summary>
        /// TELID® response bytes (TRANSPONDER)
        /// </summary>
        private List<byte> m_responseBytes;

        /// <summary>
        /// TELID® FW data bytes (TRANSPONDER)
        /// </summary>
        List<byte> FWDataBytes
        {
            get;
            set;
        }
        /// <summary>
        /// update process window (Progress)
        /// </summary>
        UpdateProgressWindow ProgressWin;

        // Counts the progress command
        private int Progresscount
        {
            get;
            set;
        }
        #endregion

        #region Propertys

        /// <summary>
        /// Profile that was active on the tag at the last read. Window_Closing compares it with the
        /// profile chosen in the combo box to detect unsaved changes.
        /// </summary>
        private ConfigProfile lastProfileSelection;

        /// <summary>
        /// TELID® ID Information
        /// </summary>
        public string TELID_ID
        {
            get { return TextBlock_TELIDid.Text; }
            set
            {
                // The ID text, description and picture are cleared first, so a null or empty value
                // leaves the display blank, and a later exception starts from a cleared state.
                TextBlock_TELIDid.Text = TextBox_TELIDdescription.Text = "";
                Image_TELID.Source = null;
                if (string.IsNullOrEmpty(value)) return;

                try
                {
                    // The ID text is set before parsing, so it stays visible even when the catch
                    // below replaces the picture.
                    TextBlock_TELIDid.Text = string.Format("{0}", value);
                    // UHF_TagUID_MSS splits the ID string into product group, code and version. A
                    // parse failure goes to the catch, which shows the no-tag picture.
                    UHF_TagUID_MSS product = new UHF_TagUID_MSS(value);
                    // Only product group 'O' is handled. Any other group gets the no-tag picture
                    // and the 'Not supported TELID' text.
                    if (product.ProductGroup == 'O')
                    {
                        // The product code chooses the description and picture. For 'B' and 'J'
                        // the version also chooses the picture. The humidity and pressure check
                        // boxes are enabled or disabled to match the type.
                        switch (product.ProductCode)
                        {
                            case 'A':
                                TextBox_TELIDdescription.Text = string.Format("{0}", TELID_Info_Strings.TELID200m);
                                Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\T21x_Pictogram.png", UriKind.Relative));
                                break;

                            case 'B':
                                // Type 'B' offers neither humidity nor pressure, so both check
                                // boxes are disabled here.
                                if (CheckBox_Hum.IsEnabled) CheckBox_Hum.IsEnabled = false;
                                if (CheckBox_Press.IsEnabled) CheckBox_Press.IsEnabled = false;

                                // Version '4' has its own description text; every other 'B'
                                // version shares one text.
                                if (product.ProductVersion == '4')
                                    TextBox_TELIDdescription.Text = string.Format("{0}", TELID_Info_Strings.TELID_211_m);
                                else
                                    TextBox_TELIDdescription.Text = string.Format("{0}", TELID_Info_Strings.TELID_21x_m);

                                switch (product.ProductVersion)
                                {
                                    case '0':
                                    case '1':
                                    case '4':
                                        Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID21x_D14.png", UriKind.Relative));
                                        break;

                                    case '2':
                                        Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID21x_D24.png", UriKind.Relative));
                                        break;

                                    case '3':
                                        Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID21x_Q43.png", UriKind.Relative));
                                        break;

                                    default:
                                        Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\T21x_Pictogram.png", UriKind.Relative));
                                        break;
                                }
                                break;

                            case 'J':
                                // Type 'J' offers humidity and pressure, so both check boxes are
                                // switched back on if an earlier 'B' tag disabled them.
                                if (!CheckBox_Hum.IsEnabled) CheckBox_Hum.IsEnabled = true;
                                if (!CheckBox_Press.IsEnabled) CheckBox_Press.IsEnabled = true;
                                switch (product.ProductVersion)
                                {
                                    case '0':
                                    case '1':
                                        Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID29x_D14.png", UriKind.Relative));
                                        break;

                                    case '2':
                                        Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID29x_D24.png", UriKind.Relative));
                                        break;

                                    case '3':
                                        Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID29x_Q43.png", UriKind.Relative));
                                        break;

                                    default:
                                        Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\T29x_Pictogram.png", UriKind.Relative));
                                        break;
                                }
                                TextBox_TELIDdescription.Text = string.Format("{0}", TELID_Info_Strings.TELID_290_m);
                                break;

                            case 'E':
                                // Type 'E' re-enables only the pressure check box; humidity keeps
                                // whatever state it had.
                                if (!CheckBox_Press.IsEnabled) CheckBox_Press.IsEnabled = true;
                                TextBox_TELIDdescription.Text = string.Format("{0}", TELID_Info_Strings.TELID_24x_m);
                                Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID24x_keller.png", UriKind.Relative));
                                break;

                            case 'H':
                                // Codes 'H' and 'G' set only a picture and leave the description
                                // empty, so the fallback below supplies one.
                                Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\T25x_Pictogram.png", UriKind.Relative));
                                break;

                            case 'G':
                                Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\T26x_Pictogram.png", UriKind.Relative));
                                break;

                            default:
                                Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID200-configuration-tool---no-TELID.png", UriKind.Relative));
                                break;
                        }

                        // The single & evaluates both operands. The description grid is made
                        // visible only when some description text exists.
                        if (!string.IsNullOrEmpty(TextBox_TELIDdescription.Text) & GridDescripton.Visibility != Visibility.Visible)
                        {
                            GridDescripton.Visibility = Visibility.Visible;
                        }
                        // Fallback for codes that set no description, for example 'H', 'G' or an
                        // unknown code under group 'O'.
                        if (string.IsNullOrEmpty(TextBox_TELIDdescription.Text))
                            TextBox_TELIDdescription.Text = string.Format("{0}", TELID_Info_Strings.TELID200m);
                    }
                    else
                    {
                        Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID200-configuration-tool---no-TELID.png", UriKind.Relative));
                        TextBox_TELIDdescription.Text = string.Format("{0}", "Not supported TELID");
                    }
                }
                catch
                {
                    // Any exception while parsing the ID or loading a resource ends here, leaving
                    // the ID text and showing the no-tag picture.
                    Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID200-configuration-tool---no-TELID.png", UriKind.Relative));
                }
            }
        }
        /// <summary>
        /// TELID® Information
        /// </summary>
        public string TELID_Type
        {
            get { return TextBlock_TELIDtyp.Text; }
            set { TextBlock_TELIDtyp.Text = string.Format("{0}", value); }
        }
        /// <summary>
        /// Current MSS TELID® typ Code
        /// </summary>
        public string MSSCode
        {
            get
            {
                // Combines group, code and version into one three-character string. For example,
                // group 'O', code 'J' and version '2' give "OJ2". Returns null while no ID is
                // shown. Firmware file matching uses the whole string; Substring(1, 1) gives the
                // product code alone.
                if (!string.IsNullOrEmpty(TELID_ID))
                {
                    UHF_TagUID_MSS MSScode = new UHF_TagUID_MSS(TELID_ID);
                    return string.Format("{0}{1}{2}", MSScode.ProductGroup, MSScode.ProductCode, MSScode.ProductVersion);
                }
                return null;
            }
        }
        /// <summary>
        /// TELID® Custom Data Text
        /// </summary>
        public string TELID_Custom_Data
        {
            get { return TextBox_CustomInfo.Text; }
            set { TextBox_CustomInfo.Text = string.Format("{0}", value); }
        }
        /// <summary>
        /// Manufacturer Code of tag IC
        /// </summary>
        public byte ICMfgCode
        {
            get
            {
                // Returns byte 6 of the UID from the last search, or 4 while no UID is known.
                // Every transparent ISO15 command built in this window takes this value.
                if (m_UID != null)
                    return m_UID[6];
                else
                    return 4;
            }
        }
        #endregion

        public MainWindow()
        {
            // Sets the window title and the log, and creates the local folder that
            // CheckUpdateAvailable scans for .tff files if it is missing. The reader itself is
            // opened only in Window_Loaded.
            InitializeComponent();
            this.Title = string.Format("{0}", AppInfo.APP_NAME);
            Tracer.Initialize(AppInfo.APP_NAME);
            Tracer.WriteLine(string.Format("SW Version: {0}", AppInfo.GetBuildVersion()));
            
            if(!Folder.Exists(AppInfo.Localfilepath))
                Folder.Create(AppInfo.Localfilepath);

            m_readerID = 0;
            reader_connected = false;
            TELID_OpMode = OperationModes.NULL;
            // -1 means no profile is selected, and ComboBox_profile_SelectionChanged ignores that
            // value until profiles have been loaded.
            ComboBox_profile.SelectedIndex = -1;
            TextBlock_TELIDtyp.Text = TextBlock_TELIDid.Text = "";
        }

        #region Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The parameter grid stays disabled until a read fills it. The progress bar stays
                // hidden until a search starts.
                Tracer.WriteLine("MainWindow was loaded -> Reader Prüfung Window startet");
                ProgressBar_process.Visibility = Visibility.Hidden;
                GridConfigParam.IsEnabled = false;
                // The check window must exist before InitializateReader runs, because that method
                // reports the port state through it without checking it for null.
                Checking_Window = new ReaderCheckWindowxaml();
                Checking_Window.ReconnectEvent += Checking_Window_ReconnectEvent;
                Checking_Window.CloseEvent += Checking_Window_CloseEvent;
                Checking_Window.Owner = this;
                Checking_Window.Show();
                InitializateReader();
            }
            catch (Exception ex)
            {
                Tracer.WriteLine("Window Load Exception: " + ex.Message);
            }
        }

        private void Checking_Window_CloseEvent(object sender)
        {
            try
            {
                // Closes the main window only when the check window reports IsClosed. Activate()
                // must return true first, and the && skips IsClosed when it does not.
                if (Checking_Window != null && Checking_Window.Activate() && Checking_Window.IsClosed)
                {
                    this.Close();
                }
            }
            catch { }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Tracer.WriteLine("Window closing");

            // Warns only after a read has happened. When the combo-box profile differs from the
            // profile read, and no write has finished since, the user is asked, and answering No
            // cancels the close.
            bool select_enable = false;
            if (lastProfileSelection != null && m_config != null)
            {
                // With no selection, select_enable stays false, which also counts as a pending
                // change.
                if (ComboBox_profile != null && ComboBox_profile.SelectedIndex != -1)
                    select_enable = lastProfileSelection.Equals(m_config.ConfigProfile.Profiles[ComboBox_profile.SelectedIndex]);

                if (select_enable == false && !save_configuration)
                {
                    if (MessageBox.Show("Last configuration changes was not save in TELID®. Would you like close the application ? ", "Pending changes", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // The two result events are detached before disposal, then the reader is disposed, and
            // the tracer is disposed last so these steps can still be logged.
            if (m_RFIDreader != null)
            {
                m_RFIDreader.ReaderInformationChanged -= new InterfaceControl.ReaderInformationEventHandler(RFIDreader_ReaderInformationChanged);
                m_RFIDreader.CommandResultChanged -= new InterfaceControl.CommandResultEventHandler(RFIDreader_CommandResultChanged);
                m_RFIDreader.Dispose();
                Tracer.WriteLine("InterfaceControl disposed");
            }

            Tracer.WriteLine("Log Tracer disposed");
            Tracer.Dispose();
        }

        private void Checking_Window_ReconnectEvent(object sender)
        {
            try
            {
                // A reconnect request from the check window rebuilds the reader connection from
                // scratch.
                InitializateReader();
            }
            catch (Exception ex)
            {
                Tracer.WriteLine("Window Load Exception: " + ex.Message);
            }
        }

        #endregion

        #region Reader

        /// <summary>
        /// Initializate the Reader with the Reader Connection settings
        /// </summary>
        /// <returns></returns>
        private bool InitializateReader()
        {
            // Returns true only when the port opened and the communication thread started; any
            // exception gives false. Event handlers are attached only after the port has opened.
            try
            {
                // Dispose the old reader
                if (m_RFIDreader != null)
                {
                    Tracer.WriteLine("RFIDReader != null -> Dispose");
                    m_RFIDreader.Dispose();
                }

                // Without stored settings, fixed interface, port and protocol type values are used
                // as defaults.
                if (ReaderConnectionSettings.ExistReaderConnectionSettings() == false)
                {
                    Tracer.WriteLine("Standard Reader Connections Settings");
                    readerSettings = new ReaderConnectionSettings
                    {
                        InterfaceType = 1356,
                        PortType = 4,
                        ProtocolType = 3,
                    };
                }
                else
                {
                    string loadError;
                    readerSettings = ReaderConnectionSettings.Load(out loadError);
                    // A load error is only logged. The null check below decides whether the
                    // application can continue.
                    if (!string.IsNullOrEmpty(loadError))
                    {
                        Tracer.WriteLine("Load Connections Setting Error: " + loadError);
                    }
                }

                if (readerSettings == null)
                {
                    MessageBox.Show("Reader connection Setting couldn't be load. Please you check your reader connection settings and try it again\r\n\r\nThe Application will be closed", "Port Information", MessageBoxButton.OK, MessageBoxImage.Hand);
                    Tracer.WriteLine("Reader Settings load error -> Application will be closed");
                    // Environment.Exit ends the process here, so the return after it is never
                    // reached.
                    System.Environment.Exit(0);
                    return false;
                }

                m_RFIDreader = new InterfaceControl(readerSettings);
                Tracer.WriteLine("InterfaceControl initialized");

                if (!m_RFIDreader.OpenPort())
                {
                    Tracer.WriteLine("Port couldn't open");
                    // A failed open is shown in the check window, where the user can ask for a
                    // reconnect.
                    Checking_Window.ChangeStatus(false);
                    return false;
                }

                if (Checking_Window != null)
                    Checking_Window.IsReconnected = true;

                Checking_Window.ChangeStatus(true);
                m_RFIDreader.ReaderInformationChanged += new InterfaceControl.ReaderInformationEventHandler(RFIDreader_ReaderInformationChanged);
                m_RFIDreader.CommandResultChanged += new InterfaceControl.CommandResultEventHandler(RFIDreader_CommandResultChanged);
                m_RFIDreader.PreCommandExecute += RFIDreader_PreCommandExecute;
                Tracer.WriteLine("InterfaceContols EventHandlers Assigned");

                // IsBTDevice readers get a default maximum timeout of 800 instead of the
                // InterfaceControl default.
                if (m_RFIDreader.IsBTDevice)
                {
                    m_RFIDreader.DefaultMaxTimeout = 800;
                }
                // The thread started here raises ReaderInformationChanged and
                // CommandResultChanged, which the handlers below process on the UI thread.
                return m_RFIDreader.StartCommunicationThread(true);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Raised on the reader thread. Dispatcher.Invoke moves the work onto the UI thread because
        /// it touches controls and shared fields. An OK event with a new reader ID closes the check
        /// window and starts the reader-info list. NO_READER disables both config buttons and
        /// forgets the ID.
        /// </summary>
        private void RFIDreader_ReaderInformationChanged(object sender, ReaderInformationEventArgs e)
        {
            try
            {
                // Dispatcher because interThread call
                this.Dispatcher.Invoke(() =>
                {
                    Tracer.WriteLine(string.Format("{0} - RID: {1}", e.readerState.ToString(), e.readerIDAsInteger.ToString()));
                    // Must be set before any ChangeReaderStatus call below so that the indicator
                    // colour matches this event.
                    reader_connected = e.readerState == ReaderState.OK;

                    switch (e.readerState)
                    {
                        case ReaderState.PORT_CLOSE:
                        case ReaderState.PORT_ERROR:
                            // The state name is shown with underscores replaced by spaces; for
                            // example, PORT_ERROR becomes "PORT ERROR".
                            ChangeReaderStatus(string.Format(UIInfoString.PortError, e.readerState.ToString().Replace("_", " ")));
                            break;

                        case ReaderState.OK:
                            // Repeated OK events with the same ID do nothing, so the reader-info
                            // list runs once per connected reader.
                            if (m_readerID != e.readerIDAsInteger)
                            {
                                if (Checking_Window != null && !Checking_Window.IsClosed)
                                {
                                    Checking_Window.Close();
                                    Tracer.WriteLine("Reader Detect Window still open -> CLOSE");
                                }
                                m_readerID = e.readerIDAsInteger;
                                ChangeReaderStatus(string.Format(UIInfoString.ReaderInfo, m_readerID));
                                StartGetReaderInfocommand();
                            }
                            break;

                        case ReaderState.NO_READER:
                            if (m_RFIDreader.IsOpen & m_readerID == -1 && Checking_Window.IsActive)
                            {
                                Checking_Window.ChangeStatus(false);
                                break;
                            }
                            // Resetting to 0 makes the next OK event count as a new reader, which
                            // runs the reader-info list again.
                            m_readerID = 0;

                            if (Button_GetConfig.IsEnabled)
                                Button_GetConfig.IsEnabled = false;

                            if (Button_SetConfig.IsEnabled)
                                Button_SetConfig.IsEnabled = false;

                            ChangeReaderStatus(string.Format(UIInfoString.NoReader));
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                Tracer.WriteLine("Reader_Info Exception: " + ex.Message + " ; Source: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Called for each command just before it is sent. It logs the command bytes. For the two
        /// SET_PASSWORD commands it replaces the placeholder password with the stored password
        /// XOR-masked by the random bytes. The matching GET_RANDOM result must therefore already be
        /// stored; if m_RndBytes is null, the command is sent unchanged.
        /// </summary>
        private void RFIDreader_PreCommandExecute(Command _cmd)
        {
            try
            {
                if (_cmd.Bytes != null)
                    Tracer.WriteLine(string.Format("{0} - {1}", HEXString.FromByteArray(_cmd.Bytes.ToArray(), " "), _cmd.Name));

                switch (_cmd.Name)
                {
                    case CommandNames.SET_PASSWORD_AREA1write:
                    case CommandNames.SET_PASSWORD_AREA1read:
                        if (m_RndBytes != null)
                        {
                            uint orgPwd = 0;
                            byte writeOrRead;
                            // The read area and the write area each have their own identifier and
                            // stored password.
                            if (_cmd.Name == CommandNames.SET_PASSWORD_AREA1read)
                            {
                                writeOrRead = NTAG_PWD_identifier.Read_Area1;
                                orgPwd = NTAG_PWD.PWD_Read;
                            }
                            else
                            {
                                writeOrRead = NTAG_PWD_identifier.Write_Area1;
                                orgPwd = NTAG_PWD.PWD_Write;
                            }

                            // Spreads the two random bytes over 32 bits. For example, random bytes
                            // 0x12 and 0x34 give 0x12341234, which is then XORed with the stored
                            // password.
                            uint rndValue = (uint)m_RndBytes[0] * 0x1000000 + (uint)m_RndBytes[1] * 0x10000 + (uint)m_RndBytes[0] * 0x100 + (uint)m_RndBytes[1];
                            uint pwdValue = orgPwd ^ rndValue;

                            List<byte> cmdBytes = new List<byte>();
                            // cmdBytes is filled from the original command: wrapped for TCP/UDP or
                            // PCan readers, otherwise copied as it is. The code then only checks
                            // that it is not empty before rebuilding the command.
                            if (m_RFIDreader.ConnectionSettings.IsTcpReader || m_RFIDreader.ConnectionSettings.IsUdpReader)
                                cmdBytes.AddRange(ProtocolCheckPCan.GetCommandBytes(ProtocolCheckUdp.GetPCanCommandBytes(_cmd.Bytes.ToArray())));

                            if (cmdBytes.Count == 0 && m_RFIDreader.ConnectionSettings.IsPCanReader)
                                cmdBytes.AddRange(ProtocolCheckPCan.GetCommandBytes(_cmd.Bytes.ToArray()));

                            if (cmdBytes.Count == 0)
                                cmdBytes.AddRange(_cmd.Bytes.ToArray());

                            if (cmdBytes.Count > 0)
                            {
                                _cmd.Bytes.Clear();
                                // Big-endian split. For example, 0x12345678 becomes 0x12, 0x34,
                                // 0x56, 0x78.
                                byte[] pwbytes = new byte[] { (byte)((pwdValue & 0xFF000000)>>24), (byte)((pwdValue & 0x00FF0000) >> 16), (byte)((pwdValue & 0x0000FF00) >> 8), (byte)((pwdValue & 0x000000FF)) };
                                // Rebuilds the bytes of the same Command object in place, so the
                                // reader sends the masked password in place of the 0xFF
                                // placeholder bytes.
                                _cmd.Bytes.AddRange(Communication.TransparentCMD.ISO15_SET_PASSWORD_TranspCMD(0x12, ICMfgCode, writeOrRead, pwbytes, m_RFIDreader.IsBTDevice));
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Tracer.WriteLine("PreCommand_EventHanlder Exception: " + ex.Message + " ; Source: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This is the central state machine. Every command list ends up here once per command, and
        /// the branch is chosen by the command's name, the CommandNames value passed to
        /// new Command(...) elsewhere in this file.
        /// </summary>
        private void RFIDreader_CommandResultChanged(object sender, CommandResultEventArgs e)
        {
            // Exceptions that reach the outer catch drop m_config and cancel the running list.
            // Result 0 means success and is handled by operation name. Codes 254, 255 and 36 each
            // have their own recovery, and any other code cancels the list.
            try
            {
                // Dispatcher because interThread call
                this.Dispatcher.Invoke(() =>
                {
                    // Every result is logged, with its data bytes when there are any, otherwise
                    // with the operation name.
                    if (e.Data != null)
                        Tracer.WriteCMD_Result((byte)e.Result, HEXString.FromByteArray(e.Data.ToArray(), " "));
                    else
                        Tracer.WriteCMD_Result((byte)e.Result, e.OperationName);

                    if (e.Result == 0)
                    {
                        switch (e.OperationName)
                        {
                            // These markers only end a phase and need no UI work.
                            case CommandNames.NDEF_WRITE_COMPLETE:
                                return;

                            case CommandNames.STOP_SCRIPT:
                                Tracer.WriteLine("SPC STOPPED -> Set Reader DOC Mode");
                                return;

                            case CommandNames.GET_READER_INFO:
                                // As parsed here, the response is 8 header bytes, a count byte,
                                // and then that many entries, each starting with its own length.
                                // For example, bytes 01 03 AA 02 CC after the header give one
                                // entry of length 3; its byte at offset 2 is 0x02, so the check
                                // passes and 4 bytes are removed.
                                if (e.Data == null)
                                    return;

                                e.Data.RemoveRange(0, 8);
                                int count = e.Data[0];
                                e.Data.RemoveAt(0);
                                if (count > 0)
                                {
                                    int j = 0;
                                    for (int i = 0; i < count; i++)
                                    {
                                        j = e.Data[0];
                                        // Every entry must have bit 0x02 set in its byte at offset
                                        // 2. A single entry without it shows a message and exits
                                        // the application.
                                        if ((e.Data[2] & 0x02) == 0)
                                        {
                                            MessageBox.Show(UIInfoString.notSupportedReader, "Reader not supported", MessageBoxButton.OK, MessageBoxImage.Hand);
                                            Environment.Exit(0);
                                            return;
                                        }

                                        e.Data.RemoveRange(0, j + 1);
                                    }
                                }

                                // The config buttons become usable only after the reader has
                                // passed this check.
                                if (!Button_GetConfig.IsEnabled) Button_GetConfig.IsEnabled = true;
                                if (!Button_SetConfig.IsEnabled) Button_SetConfig.IsEnabled = true;
                                Button_GetConfig.Focus();
                                return;

                            case CommandNames.START_SEARCH:
                                // START_SEARCH carries no bytes; its result only marks the start
                                // of a search. The form is cleared only for a read, so a write or
                                // update keeps the loaded configuration on screen.
                                TAGnotfound = false;
                                ProgressBar_process.IsIndeterminate = true;
                                if (ProgressBar_process.Visibility != Visibility.Visible)
                                    ProgressBar_process.Visibility = Visibility.Visible;
                                if (TELID_OpMode != OperationModes.GET_CONFIG) return;
                                ResetCurrentParameters();
                                return;

                            case CommandNames.SEARCH_TELID:
                                // The result data is the UID of the tag that was found.
                                if (e.Data == null)
                                    return;
                                ((Storyboard)FindResource("DAscanning")).Stop(Image_TELID);

                                // During a write, a tag whose UID differs from the one read asks
                                // for confirmation, unless the user opted out. Declining cancels
                                // the list before anything is written.
                                if (TELID_OpMode == OperationModes.SET_CONFIG && m_UID != null && !m_UID.SequenceEqual(e.Data) && !showConfirmEnable)
                                {
                                    ConfirmProgramWin dialog = new ConfirmProgramWin("ndef_custom.png", UIInfoString.RewriteTELIDinfo, false);
                                    dialog.Owner = this;
                                    var ergebnis = dialog.ShowDialog();
                                    if (ergebnis == false)
                                    {
                                        m_RFIDreader.CancelOperation();
                                        return;
                                    }
                                    showConfirmEnable = dialog.NotShowEnabled;
                                }

                                if (ProgressBar_process.IsIndeterminate)
                                    ProgressBar_process.IsIndeterminate = false;

                                ProgressBar_process.Value = 0;
                                // The new UID replaces the old one and feeds ICMfgCode and the
                                // SELECT commands that follow.
                                m_UID = e.Data;
                                m_errorcounter = 0;
                                // The next list selects the tag and reads its protection config.
                                // Its last result continues below.
                                StartSensdingSecProtectionCommands();
                                break;

                            case CommandNames.SELECT:
                                // Ensures RFIDreader_PreCommandExecute has an array to read even
                                // when no GET_RANDOM has run yet.
                                if (m_RndBytes == null)
                                    m_RndBytes = new byte[2];
                                break;

                            case CommandNames.CHECK_PROTECTION_CONFIG:
                                // Without data the next list cannot be chosen, so the operation
                                // stops.
                                if (e.Data == null)
                                {
                                    m_RFIDreader.CancelOperation();
                                    return;
                                }

                                // With an OK transparent status, bytes 3 and 4 equal to 0 and 1
                                // mean password protection. A response that fails the status check
                                // leaves pwd_auth at its previous value.
                                if (e.Data.Count >= 4 && Communication.TransparentCMD.IsTransparentStatusOk(e.Data))
                                {
                                    if (e.Data[3] == 0 & e.Data[4] == 1)
                                        pwd_auth = true;
                                    else
                                        pwd_auth = false;
                                }

                                // Continues with the operation chosen by the button handler. Each
                                // branch starts a new command list.
                                switch (TELID_OpMode)
                                {
                                    case OperationModes.GET_CONFIG:
                                        // A fresh memory map receives the NDEF and config data
                                        // read by the following lists.
                                        m_config = new TELID200mMemMap();
                                        StartSendingReadNDEFHeaderCommands();
                                        break;

                                    case OperationModes.SET_CONFIG:
                                        // Restores the ID display and its picture, which were
                                        // replaced by the search image when the write started.
                                        if (!string.IsNullOrEmpty(lastTELID))
                                            TELID_ID = lastTELID;
                                        // GetCurrentProfileParam throws when no map is loaded and
                                        // returns null when no NDEF message exists.
                                        // StartSendWriteConfigCommands returns without sending on
                                        // null.
                                        TELID200mMemMap dataConfig = GetCurrentProfileParam();
                                        StartSendWriteConfigCommands(dataConfig);
                                        break;

                                    case OperationModes.FW_UPDATE:
                                        StartBootloaderCommands();
                                        break;
                                }
                                // Reset here, so any 255 error later in the chain shows the
                                // generic message rather than a mode-specific one.
                                TELID_OpMode = OperationModes.NULL;
                                break;

                            case CommandNames.GET_RANDOM:
                                // Expects status byte 0 followed by two random bytes. Anything
                                // else cancels, because the following password commands could not
                                // be masked.
                                if (e.Data != null && e.Data[0] == 0)
                                {
                                    m_RndBytes = new byte[] { e.Data[1], e.Data[2] };
                                }
                                else
                                {
                                    m_RFIDreader.CancelOperation();
                                }
                                break;

                            case CommandNames.GET_NDEF_HEADER:
                                // A header response longer than 16 bytes has its first byte
                                // dropped before decoding.
                                if (e.Data == null)
                                    return;
                                if (e.Data.Count > 16) e.Data.RemoveAt(0);
                                try
                                {
                                    // The decoder reports through StillToRead how much NDEF data
                                    // remains after the header, and that value sizes the read
                                    // list.
                                    m_config.NDEF_message = new NfcTlvDecoder(5);
                                    m_config.NDEF_message.AddReadBytes(e.Data.ToArray());
                                    int BlockToRead = m_config.NDEF_message.StillToRead;
                                    StartSendingNdefAndConfigCommands(BlockToRead);
                                }
                                catch
                                {
                                    ((Storyboard)FindResource("DAscanning")).Stop(Image_TELID);
                                    // A header that does not decode counts as a badly formatted
                                    // tag. The picture is reset and the operation is cancelled.
                                    Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID200-configuration-tool---no-TELID.png", UriKind.Relative));
                                    MessageBox.Show(UIInfoString.BadFormatTELID);
                                    m_RFIDreader.CancelOperation();
                                }
                                break;

                            case CommandNames.READ_SYNCH_BLOCK:
                                if (e.Data == null)
                                    return;
                                // Ignored when no map exists, for example after a failed NDEF
                                // check.
                                if (m_config == null)
                                    break;
                                // Keeps the two bytes after the status byte. Start_ReadCurrentFw
                                // later uses them as the address for READ_LAST_BLOCK.
                                m_config.SynchByteBlock = e.Data.GetRange(1, 2).ToArray();
                                break;

                            case CommandNames.GET_NDEF_DATA:
                                if (e.Data == null)
                                    return;
                                // Responses longer than 4 bytes lose their first byte before the
                                // remaining bytes are decoded.
                                if (e.Data.Count > 4)
                                    e.Data.RemoveAt(0);
                                if (m_config == null)
                                    return;
                                if(m_config.NDEF_message == null)
                                    m_config.NDEF_message = new NfcTlvDecoder(5);

                                m_config.NDEF_message.AddReadBytes(e.Data.ToArray());
                                // Each NDEF data chunk advances the progress bar by one step.
                                ProgressBar_process.Value++;
                                break;

                            case CommandNames.NDEF_COMPLETE:
                                // The tag must carry at least three records. The second holds the
                                // ID and type text, and the third holds the custom text shown in
                                // the form.
                                NDEF_Record[] records = m_config.NDEF_message.GetNdefRecordsOfFirstNdefMessage();
                                if (records == null || records != null && records.Count() < 3)
                                {
                                    m_config = null;
                                    ((Storyboard)FindResource("DAscanning")).Stop(Image_TELID);
                                    Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID200-configuration-tool---no-TELID.png", UriKind.Relative));
                                    MessageBox.Show("The current TELID have not a right NDEF Format!. Please check the Initialization of TELID®.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    m_RFIDreader.CancelOperation();
                                    return;
                                }
                                TELIDConfigBytes = new List<byte>();
                                // The ID is the 16 characters starting at offset 4 of the second
                                // record's text, with trailing spaces removed. The type is
                                // everything from offset 34 onwards.
                                TELID_ID = records[1].GetPayloadString().Substring(4, 16).TrimEnd(' ');
                                TELID_Type = records[1].GetPayloadString().Substring(34);
                                ProgressBar_process.Value++;
                                break;

                            case CommandNames.GET_CONFIG_PROFILE:
                                if (e.Data == null)
                                    return;
                                // The single | evaluates both tests. Responses longer than 32
                                // bytes, or exactly 5 bytes long, lose their first byte before
                                // being collected.
                                if (e.Data.Count > 32 | e.Data.Count == 5)
                                    e.Data.RemoveAt(0);

                                TELIDConfigBytes.AddRange(e.Data.ToArray());
                                ProgressBar_process.Value++;
                                break;

                            case CommandNames.GET_CONFIG_COMPLETE:
                                if (TELIDConfigBytes == null | TELIDConfigBytes.Count < 0)
                                {
                                    MessageBox.Show(UIInfoString.ConfigError, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }

                                // ProfileSelection is 1-based, so a selection of 1 refers to index
                                // 0 of Profiles.
                                m_config.ConfigProfile = new ConfigParamInfo(TELIDConfigBytes);
                                lastProfileSelection = m_config.ConfigProfile.Profiles[m_config.ConfigProfile.ProfileSelection - 1];
                                // The next list writes the firmware-version request and reads the
                                // answer, using the stored synch block bytes as an address.
                                Start_ReadCurrentFw(m_config.SynchByteBlock);
                                break;

                            case CommandNames.WRITE_REQUEST_FW_VERSION:
                                // Every request block empties the response buffer, so
                                // READ_RESPONSE_FW_VERSION starts from an empty list.
                                if (m_responseBytes == null)
                                {
                                    m_responseBytes = new List<byte>();
                                }
                                else
                                {
                                    m_responseBytes.Clear();
                                }

                                if (ProgressBar_process.Value < ProgressBar_process.Maximum)
                                {
                                    ProgressBar_process.Value++;
                                }
                                break;

                            case CommandNames.READ_RESPONSE_FW_VERSION:
                                // The response after its first byte is appended and parsed. The
                                // first three data bytes form the version; for example, 0x01,
                                // 0x02, 0x0A show "01.02.0A". At least five data bytes are
                                // required.
                                if (Communication.TransparentCMD.IsTransparentStatusOk(e.Data))
                                {
                                    m_responseBytes.AddRange(e.Data.GetRange(1, e.Data.Count() - 1));
                                    byte[] dataInBytes = ProtocolCheck.GetDataInAnswer(m_responseBytes.ToArray(), false);
                                    if (dataInBytes != null && dataInBytes.Count() >= 5)
                                    {
                                        Texblock_fwinfo.Text = string.Format("{0:X2}.{1:X2}.{2:X2}", dataInBytes[0], dataInBytes[1], dataInBytes[2]);

                                        if (Panel_update.Visibility != Visibility.Visible)
                                            Panel_update.Visibility = Visibility;
                                        // The update button is visible only when a matching .tff
                                        // file exists in the local folder.
                                        if (CheckUpdateAvailable() == false)
                                            Button_update.Visibility = Visibility.Hidden;
                                        else
                                            Button_update.Visibility = Visibility.Visible;
                                        if (Button_update.IsEnabled == false) Button_update.IsEnabled = true;
                                    }
                                    if (ProgressBar_process.Value < ProgressBar_process.Maximum)
                                    {
                                        ProgressBar_process.Value++;
                                    }
                                }
                                // Whatever the version read returned, the field is switched off
                                // and the form is filled from m_config, which completes the read.
                                StartSendingFieldOFFCommand();
                                UpdateUIControl(m_config);
                                if (Expander_AppParam.IsExpanded == false)
                                    Expander_AppParam.IsExpanded = true;

                                if (ProgressBar_process.Value < ProgressBar_process.Maximum)
                                {
                                    // Forces the bar to full, since some steps may not have
                                    // advanced it.
                                    ProgressBar_process.Value = ProgressBar_process.Maximum;
                                }
                                // Both buttons become usable again only at the very end of a read.
                                Button_SetConfig.IsEnabled = Button_GetConfig.IsEnabled = true;
                                break;

                            case CommandNames.CHECK_CUSTOM_RECORD:
                                // CompareOK false means the custom record check failed, so the
                                // list stops before anything is written.
                                if (!e.CompareOK)
                                {
                                    MessageBox.Show("Invalid Custom NDEF Record Format!", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    m_RFIDreader.CancelOperation();
                                    return;
                                }
                                break;

                            case CommandNames.SET_NDEF_CONFIG:
                            case CommandNames.SET_CONFIG_PROFILE:
                                ProgressBar_process.Value++;
                                break;

                            case CommandNames.SET_CONFIG_COMPLETE:
                                ProgressBar_process.Value++;
                                // Marks the configuration as saved, so Window_Closing does not
                                // warn about it.
                                save_configuration = true;

                                if (ProgressBar_process.Value < ProgressBar_process.Maximum)
                                {
                                    ProgressBar_process.Value = ProgressBar_process.Maximum;
                                }
                                if (Expander_AppParam.IsExpanded == false)
                                    Expander_AppParam.IsExpanded = true;

                                MessageBox.Show(" TELID® configuration written succesfully ", "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                break;

                            case CommandNames.WRITE_BL_START:
                                // Each bootloader-start block resets the counter and closes any
                                // progress window still open from an earlier update.
                                Progresscount = 0;
                                if (ProgressWin != null && ProgressWin.IsActive && ProgressWin.IsWindowOpen == true)
                                {
                                    ProgressWin.Close();
                                }
                                break;

                            case CommandNames.READ_BL_RESPONSE:
                                if (e.Data == null)
                                    return;
                                // A failed transparent status stops the update before the
                                // bootloader is started.
                                if (!Communication.TransparentCMD.IsTransparentStatusOk(e.Data))
                                {
                                    MessageBox.Show("FW update could not be started !! Please try again", "Update error", MessageBoxButton.OK, MessageBoxImage.None);
                                    m_RFIDreader.CancelOperation();
                                    return;
                                }

                                // Appends the response bytes after the first one to the buffer
                                // that StartBootloaderCommands emptied when it built the list.
                                m_responseBytes.AddRange(e.Data.GetRange(1, e.Data.Count() - 1));
                                if (ProtocolCheck.GetResultInAnswer(m_responseBytes.ToArray()) != 0)
                                {
                                    ((Storyboard)FindResource("DAscanning")).Stop(Image_TELID);
                                    Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID200-configuration-tool---no-TELID.png", UriKind.Relative));
                                    MessageBox.Show("Bootloader Status ERROR. Update could not be started!", "Bootloader ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }
                                byte[] respBytes = ProtocolCheck.GetDataInAnswer(m_responseBytes.ToArray(), false);
                                // The first two data bytes must be 0x42 and 0x01, and the 16-bit
                                // value in bytes 2 and 3 must be above 0. For example, 42 01 00 05
                                // passes and 42 01 00 00 does not. Only then are the firmware
                                // blocks sent.
                                if (respBytes[0] == 0x42 && respBytes[1] == 0x01 && (respBytes[2] * 256 + respBytes[3] > 0))
                                {
                                    StartFWupdateCommands();
                                }
                                else
                                {
                                    MessageBox.Show("FW update could not be started !! Please try again", "Update error", MessageBoxButton.OK, MessageBoxImage.None);
                                    m_RFIDreader.CancelOperation();
                                    return;
                                }
                                break;

                            case CommandNames.FW_UPDATE_STARTED:
                                // Keeps only the text after the last backslash; for example,
                                // C:\fw\a_OJ2.tff gives a_OJ2.tff.
                                string txt = m_SelectedFileFullPath.Substring(m_SelectedFileFullPath.LastIndexOf('\\') + 1);
                                // Progresscount already holds the number of commands in the update
                                // list, because StartFWupdateCommands sets it before sending.
                                ProgressWin = new UpdateProgressWindow(txt, Progresscount)
                                {
                                    Owner = this
                                };
                                ProgressWin.Show();
                                break;

                            case CommandNames.CHECK_SRAM_READY:
                                // A failed status cancels the whole update list.
                                if (!Communication.TransparentCMD.IsTransparentStatusOk(e.Data))
                                {
                                    m_RFIDreader.CancelOperation();
                                    break;
                                }
                                // Requires the low three bits of byte 1 set, bit 0x02 of byte 2
                                // clear, and the low nibble of byte 6 equal to 0x0B. Only then is
                                // progress shown and SetModifyCommandPointer(1) called; otherwise
                                // the list continues without that call.
                                if ((e.Data[1] & 0x07) == 0x07 && (e.Data[2] & 0x02) == 0x00 && (e.Data[6] & 0x0F) == 0x0B)
                                {
                                    ProgressWin.IncrementProgess("SRAM status OK");
                                    m_RFIDreader.SetModifyCommandPointer(1);
                                }
                                break;

                            case CommandNames.WRITE_SRAM_DATA:
                            case CommandNames.CHECK_BL_FINISH:
                            case CommandNames.WRITE_FW_COMPLETE:
                                if (ProgressWin != null && ProgressWin.IsActive && ProgressWin.IsWindowOpen == true)
                                {
                                    ProgressWin.IncrementProgess(e.OperationName);
                                }
                                break;

                            case CommandNames.CHECK_SRAM_DISABLE:
                                // Keeps the response without its first byte, so index 0 and index
                                // 6 below correspond to bytes 1 and 7 of the response.
                                m_responseBytes.Clear();
                                m_responseBytes.AddRange(e.Data.GetRange(1, e.Data.Count() - 1));
                                if (!Communication.TransparentCMD.IsTransparentStatusOk(e.Data))
                                {
                                    m_RFIDreader.CancelOperation();
                                    break;
                                }
                                // SetModifyCommandPointer(1) is called when both low bits of the
                                // first byte are set and bits 0x0C of byte 6 do not equal 0x08.
                                if ((m_responseBytes[0] & 0x03) == 0x03 && (m_responseBytes[6] & 0x0C) != 0x08)
                                {
                                    m_RFIDreader.SetModifyCommandPointer(1);
                                }
                                break;

                            case CommandNames.FW_UPDATE_COMPLETE:
                                if (ProgressWin != null && ProgressWin.IsActive && ProgressWin.IsWindowOpen == true)
                                    ProgressWin.UpdateComplete();
                                // The operation name is also used as the message text.
                                MessageBox.Show(e.OperationName, "FW update", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                break;

                            default:
                                // Commands without their own case, including the per-block
                                // "successfully written" markers, advance the progress window
                                // while it is open.
                                if (ProgressWin != null && ProgressWin.IsActive && ProgressWin.IsWindowOpen == true)
                                {
                                    ProgressWin.IncrementProgess(e.OperationName);
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Code 254 stops the scan animation and returns the UI to idle. The
                        // tag-not-found message appears only after code 36 has exceeded its retry
                        // limit.
                        if (e.Result == 254)
                        {
                            ((Storyboard)FindResource("DAscanning")).Stop(Image_TELID);
                            if (TAGnotfound == true)
                            {
                                MessageBox.Show(UIInfoString.TELIDnotfound, "Information", MessageBoxButton.OK, MessageBoxImage.Hand);
                                Image_TELID.Source = new BitmapImage(new Uri(@"\Resources\TELID200-configuration-tool---no-TELID.png", UriKind.Relative));
                                ResetCurrentParameters();
                            }

                            // An open progress window means the failure happened during an update,
                            // so it is closed and the update button is re-enabled.
                            if (ProgressWin != null && ProgressWin.IsActive == true)
                            {
                                ProgressWin.Close();
                                MessageBox.Show("FW Update process ERROR !!", "FW update", MessageBoxButton.OK, MessageBoxImage.Hand);
                                if (Button_update.IsEnabled == false) Button_update.IsEnabled = true; ;
                            }

                            if (ProgressBar_process.Visibility != Visibility.Collapsed)
                                ProgressBar_process.Visibility = Visibility.Hidden;
                            if (Button_GetConfig.IsEnabled == false) Button_GetConfig.IsEnabled = true;
                            if (Button_SetConfig.IsEnabled == false) Button_SetConfig.IsEnabled = true;
                            Button_GetConfig.Focus();
                        }
                        else if (e.Result == 255)
                        {
                            // A message appears only when code 36 was counted earlier. Otherwise a
                            // 255 result only hides the description and locks the form.
                            if (m_errorcounter > 0)
                            {
                                m_errorcounter = 0;

                                // TELID_OpMode goes back to NULL after CHECK_PROTECTION_CONFIG, so
                                // failures after that point in a read, write or update show the
                                // final message.
                                if (TELID_OpMode == OperationModes.SET_CONFIG)
                                {
                                    MessageBox.Show(string.Format("TELID could not be written !!\r\n( Info:  {0} -> ERROR ) ", e.OperationName), "Information", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                                else if (TELID_OpMode == OperationModes.GET_CONFIG)
                                {
                                    MessageBox.Show(string.Format("TELID configuration could not be read !!\r\n( Info: {0} -> ERROR )", e.OperationName), "Information", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                                else if (TELID_OpMode == OperationModes.FW_UPDATE)
                                {
                                    MessageBox.Show(string.Format("TELID FW could not be updated !!\r\n( Info: {0} -> ERROR )", e.OperationName), "Information", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                                else
                                {
                                    MessageBox.Show(string.Format("TELID FW Version could not be read!!\r\n( Info: {0} -> ERROR )", e.OperationName), "Information", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                            }

                            ((Storyboard)FindResource("DAscanning")).Stop(Image_TELID);
                            GridDescripton.Visibility = Visibility.Hidden;
                            GridConfigParam.IsEnabled = false;
                        }
                        else if (e.Result == 36)
                        {
                            // Code 36 is retried silently. Once the counter has reached 101, the
                            // next 36 cancels, so the 102nd consecutive occurrence ends the search
                            // with TAGnotfound set.
                            if (m_errorcounter > 100)
                            {
                                ((Storyboard)FindResource("DAscanning")).Stop(Image_TELID);
                                m_errorcounter = 0;
                                TAGnotfound = true;
                                m_RFIDreader.CancelOperation();
                                return;
                            }
                            m_errorcounter++;
                        }
                        else
                        {
                            // Any other non-zero code ends the running list.
                            m_RFIDreader.CancelOperation();
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // A handler exception throws away the partial memory map, so Set configuration
                // will ask for a new read.
                m_config = null;
                MessageBox.Show("Communication process Error. Please try again", "Communication Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                Tracer.WriteLine("Command_EventHanlder Exception: " + ex.Message + " ; Source: " + ex.StackTrace);
                m_RFIDreader.CancelOperation();
            }
        }

        #endregion

        #region Reader, Transmission and EEPROM-Functions

        /// <summary>
        /// Stops the reader script, reads the reader information and sets the field off value
        /// </summary>
        /// <returns></returns>
        private void StartGetReaderInfocommand()
        {
            // STOP_SCRIPT, GET_READER_INFO and SET_AUTO_OFF are sent in this order. The
            // GET_READER_INFO result validates the reader and enables the config buttons.
            List<Command> cmdset = new List<Command>()
            {
                new Command(CommandNames.STOP_SCRIPT, m_RFIDreader.getv4Command(0x10, Reader_CMDs.StopScript, new byte[] { 0x00 })),
                new Command(CommandNames.GET_READER_INFO, m_RFIDreader.getv4Command(0x10, Reader_CMDs.GetHardwareInformation, new byte[]{StdParams.GET_byte, 0x00})),
                new Command(CommandNames.SET_AUTO_OFF, m_RFIDreader.get3000Command(0xF5, new byte[] { 0xFF })),
            };
            m_RFIDreader.StartSendingCommands(cmdset);
        }

        /// <summary>
        /// Get the byte sequence to loggin the TELID Protectionregister
        /// </summary>
        /// <returns></returns>
        private Command[] GetNtagSetProtectionCommand()
        {
            // Empty when the tag is not password protected. Otherwise GET_RANDOM must come before
            // both SET_PASSWORD commands, because their 0xFF bytes are placeholders that
            // RFIDreader_PreCommandExecute replaces using the random bytes.
            List<Command> cmds = new List<Command>();
            if (pwd_auth)
            {
                cmds.Add(new Command(CommandNames.GET_RANDOM, Communication.TransparentCMD.ISO15_GET_RANDOM_TranspCMD(0x12, ICMfgCode, m_RFIDreader.IsBTDevice)));
                cmds.Add(new Command(CommandNames.SET_PASSWORD_AREA1read, Communication.TransparentCMD.ISO15_SET_PASSWORD_TranspCMD(0x12, ICMfgCode, NTAG_PWD_identifier.Read_Area1, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, m_RFIDreader.IsBTDevice)));
                cmds.Add(new Command(CommandNames.SET_PASSWORD_AREA1write, Communication.TransparentCMD.ISO15_SET_PASSWORD_TranspCMD(0x12, ICMfgCode, NTAG_PWD_identifier.Write_Area1, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, m_RFIDreader.IsBTDevice)));
            }
            return cmds.ToArray();
        }

        private Command[] GetNtag5CheckSecurityCmds()
        {
            // The same select, wait and protection-read sequence as
            // StartSensdingSecProtectionCommands, returned as an array so longer lists can include
            // it.
            List<Command> cmds = new List<Command>()
            {
                new Command(CommandNames.SELECT, Communication.TransparentCMD.ISO15_SELECT_TranspCMD(0x22, m_UID.ToArray(), m_RFIDreader.IsBTDevice)),
                new Command("WAIT", new CommandInfo.FixedWaitTime(100)),
                new Command(CommandNames.CHECK_PROTECTION_CONFIG, Communication.TransparentCMD.ISO15_READ_Config_TranspCMD(ICMfgCode, 63, 0, m_RFIDreader.IsBTDevice, null, 2))
            };
            return cmds.ToArray();
        }
        /// <summary>
        /// Sends the Commads to the TELID response ID and get information about the protectionregister
        /// </summary>
        private void StartSensdingSecProtectionCommands()
        {
            // A fixed wait separates the SELECT from the config read. The CHECK_PROTECTION_CONFIG
            // result decides which list runs next.
            List<Command> cmds = new List<Command>();
            cmds.Add(new Command(CommandNames.SELECT, Communication.TransparentCMD.ISO15_SELECT_TranspCMD(0x22, m_UID.ToArray(), m_RFIDreader.IsBTDevice)));
            cmds.Add(new Command("WAIT", new CommandInfo.FixedWaitTime(100)));
            cmds.Add(new Command(CommandNames.CHECK_PROTECTION_CONFIG, Communication.TransparentCMD.ISO15_READ_Config_TranspCMD(ICMfgCode, 63, 0, m_RFIDreader.IsBTDevice, null, 2)));
            m_RFIDreader.StartSendingCommands(cmds);
        }

        /// <summary>
        /// Method to scan the TELID
        /// </summary>
        private void StartTELIDSearchCommand()
        {
            // START_SEARCH carries no bytes and only signals the handler. SEARCH_TELID returns the
            // UID, and its handler starts the next list.
            List<Command> cmdset = new List<Command>()
            {
            new Command(CommandNames.START_SEARCH),
            new Command(CommandNames.SEARCH_TELID, m_RFIDreader.get3000Command(0x20, null), null, new CommandInfo.ErrorHandling(false, true, false)),
            };
            m_RFIDreader.StartSendingCommands(cmdset);
        }


        /// <summary>
        /// Sends the commands to the TELID and reads the ndef message blocks
        /// </summary>
        private void StartSendingReadNDEFHeaderCommands()
        {
            // A single read whose result sizes the NDEF read list.
            List<Command> cmdset = new List<Command>()
            {
                new Command(CommandNames.GET_NDEF_HEADER, Communication.TransparentCMD.ISO15_READ_Multiple_Block_TranspCMD(0x00, 0x03, m_RFIDreader.IsBTDevice, 0x02)),
            };
            m_RFIDreader.StartSendingCommands(cmdset);
        }

        /// <summary>
        /// Method starts the Commands for Gets the NDEF-Messages and Config-bytes from the selected TELID
        /// </summary>
        /// <param name="_BlockToRead">Count of Blocks to read at the moment</param>
        private void StartSendingNdefAndConfigCommands(int _BlockToRead)
        {
            // Adds one read per step of 0x10 in _BlockToRead, starting at Start_NDEFData_Block and
            // moving the start address forward by 8 each time. For example, 40 gives i = 0, 16 and
            // 32, so three reads; 0 gives none.
            List<Command> cmdset = new List<Command>();
            byte startAdr = InfoAddress.Start_NDEFData_Block;
            for (uint i = 0; i < _BlockToRead; i += 0x10)
            {
                cmdset.Add(new Command(CommandNames.GET_NDEF_DATA, Communication.TransparentCMD.ISO15_READ_Multiple_Block_TranspCMD(startAdr, 0x07, m_RFIDreader.IsBTDevice, 0x02)));
                startAdr += 0x08;
            }
            // A marker whose result checks the decoded records and fills in the ID and type.
            cmdset.Add(new Command(CommandNames.NDEF_COMPLETE));
            cmdset.Add(new Command(CommandNames.READ_SYNCH_BLOCK, Communication.TransparentCMD.ISO15_READ_Config_TranspCMD(ICMfgCode, InfoAddress.Ntag_SynchBlock, 0x01, m_RFIDreader.IsBTDevice, null, 2)));
            cmdset.AddRange(GetProfileConfigCommands(InfoAddress.Start_ProfileConfig_Block));
            // The maximum counts every command except GET_CONFIG_COMPLETE, which is added
            // afterwards.
            ProgressBar_process.Value = 0;
            ProgressBar_process.Maximum = cmdset.Count;
            cmdset.Add(new Command(CommandNames.GET_CONFIG_COMPLETE));
            m_RFIDreader.StartSendingCommands(cmdset);
        }

        private List<Command> GetProfileConfigCommands(int _startBAdr)
        {
            // Selects the tag and adds the password steps when it is protected. Then it adds 37
            // single-block extended reads from _startBAdr upwards: one before the loop and 36 from
            // i = 0 to 140 in steps of 4.
            List<Command> cmds = new List<Command>();
            byte[] adrArray = BitConverter.GetBytes(_startBAdr);
            cmds.Add(new Command(CommandNames.SELECT, Communication.TransparentCMD.ISO15_SELECT_TranspCMD(0x22, m_UID.ToArray(), m_RFIDreader.IsBTDevice)));
            if (pwd_auth)
            {
                cmds.Add(new Command(CommandNames.GET_RANDOM, Communication.TransparentCMD.ISO15_GET_RANDOM_TranspCMD(0x12, ICMfgCode, m_RFIDreader.IsBTDevice)));
                cmds.Add(new Command(CommandNames.SET_PASSWORD_AREA1read, Communication.TransparentCMD.ISO15_SET_PASSWORD_TranspCMD(0x12, ICMfgCode, NTAG_PWD_identifier.Read_Area1, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, m_RFIDreader.IsBTDevice)));
            }
            cmds.Add(new Command(CommandNames.GET_CONFIG_PROFILE, Communication.TransparentCMD.ISO15_Ext_READ_SingleBlock_TranspCMD(0x12, adrArray, m_RFIDreader.IsBTDevice)));
            _startBAdr++;

            for (uint i = 0; i < 144; i += 4)
            {
                var startadrbmem = BitConverter.GetBytes(_startBAdr);
                // Only the two low-order address bytes are sent, in the little-endian order that
                // BitConverter gives on Windows.
                cmds.Add(new Command(CommandNames.GET_CONFIG_PROFILE, Communication.TransparentCMD.ISO15_Ext_READ_SingleBlock_TranspCMD(0x12, new byte[] { startadrbmem[0], startadrbmem[1] }, m_RFIDreader.IsBTDevice)));
                _startBAdr++;
            }
            return cmds;
        }

        /// <summary>
        /// Method starts the Commands for set new NDEF-Messages and Config-bytes from the selected TELID
        /// </summary>
        /// <param name="_dataConfig">config object</param>
        private void StartSendWriteConfigCommands(TELID200mMemMap _dataConfig)
        {
            // Builds one list that writes the profile config bytes block by block. Only when the
            // custom text changed does it also rewrite the third NDEF record. The list ends with
            // FIELD_OFF and SET_CONFIG_COMPLETE. A null config or empty config bytes return
            // without sending anything.
            List<Command> cmdset = new List<Command>();
            List<byte> ndefConfigBytes = new List<byte>();
            List<byte> adaptedNDEFData = new List<byte>();
            int loopcounter = 0;
            if (_dataConfig == null)
            {
                new Exception("Profile data not valid!!");
                return;
            }

            ndefConfigBytes = new List<byte>(_dataConfig.ConfigProfile.GetProfileConfigBytes());
            if (ndefConfigBytes == null | ndefConfigBytes.Count() == 0)
            {
                new Exception("Profile data not valid!!");
                return;
            }

            try
            {
                // Pads to whole 4-byte blocks. For example, 141 bytes get 3 zero bytes, giving 144
                // bytes and 36 block writes.
                while (ndefConfigBytes.Count % 4 != 0)
                    ndefConfigBytes.Add(0x00);

                // The password commands come before the writes when the tag is protected.
                if (pwd_auth)
                    cmdset.AddRange(GetNtagSetProtectionCommand());

                int blockAdr = InfoAddress.Start_ProfileConfig_Block;
                // Because the length is a multiple of 4, the bound Count - 1 visits the same
                // offsets as Count would.
                for (; loopcounter < ndefConfigBytes.Count - 1; loopcounter += 4)
                {
                    byte[] msg = ndefConfigBytes.GetRange(loopcounter, 4).ToArray();
                    byte[] adrBytes = BitConverter.GetBytes(blockAdr);
                    cmdset.Add(new Command(CommandNames.SET_CONFIG_PROFILE, Communication.TransparentCMD.ISO15_Ext_WRITE_SingleBlock_TranspCMD(0x12, new byte[] { adrBytes[0], adrBytes[1] }, msg, m_RFIDreader.IsBTDevice)));
                    blockAdr++;
                }
                ndefConfigBytes.Clear();
                // The records come from the NDEF message read earlier. With fewer than three
                // records, the custom text is not written.
                List<NDEF_Record> NDEF_records = _dataConfig.NDEF_message != null ? _dataConfig.NDEF_message.GetNdefRecordsOfFirstNdefMessage().ToList() : null;
                if (NDEF_records != null && NDEF_records.Count > 2)
                {
                    NDEF_Record customRec = NDEF_records[2];
                    //convert payloads for Write information

                    if (!_dataConfig.customer_info.Equals(TELID_Custom_Data))
                    {

                        // add textencodingoption and language code
                        var add_txtstring = new List<byte>();
                        // Keeps the original status byte of the text record, then appends the
                        // language code taken from the combo box. By the NDEF text record format,
                        // bit 0x80 of the status byte selects UTF-16 instead of UTF-8.
                        add_txtstring.Add(customRec.PayloadBytes[0]);
                        add_txtstring.AddRange(ASCII.ToByteArray(comboBox_Languages.Text));
                        byte[] payload;
                        if ((customRec.PayloadBytes[0] & 0x80) == 0x00)
                            payload = Encoding.UTF8.GetBytes(TELID_Custom_Data);
                        else
                            payload = Encoding.Unicode.GetBytes(TELID_Custom_Data);

                        add_txtstring.AddRange(payload);
                        // Pads with spaces (32) up to the original payload length, so the
                        // rewritten record keeps its size.
                        while (add_txtstring.Count < customRec.PayloadLength)
                            add_txtstring.Add(32);
                        customRec.SetPayload(add_txtstring.ToArray());
                        adaptedNDEFData.AddRange(customRec.ToByteArray());
                        // Adds the terminator TLV only when this record ends the message and its
                        // bytes do not already end with that terminator.
                        if (customRec.MessageEnd && !adaptedNDEFData.GetRange(adaptedNDEFData.Count - 2, 2).SequenceEqual(TerminatorTlv.GetAsByteArray())) // if the record is the last then add the terminator
                            adaptedNDEFData.AddRange(TerminatorTlv.GetAsByteArray());
                        while (adaptedNDEFData.Count % 4 != 0) // TYPE5 write is allways multiple block (4 bytes at this version)
                            adaptedNDEFData.Add(0x00);

                        // convert EEPROM byteoffset to pagestart
                        loopcounter = InfoAddress.Start_CustomData_Block;
                        for (int i = 0; i < adaptedNDEFData.Count - 1; i += 4)
                        {
                            byte[] msg = adaptedNDEFData.GetRange(i, 4).ToArray();
                            cmdset.Add(new Command(CommandNames.SET_NDEF_CONFIG, Communication.TransparentCMD.ISO15_WRITE_Block_TranspCMD((byte)(loopcounter), msg, m_RFIDreader.IsBTDevice, 2)));
                            loopcounter++;
                        }
                        cmdset.Add(new Command(CommandNames.NDEF_WRITE_COMPLETE));
                    }
                }
                // A FIELD_OFF entry built from the reader-ID command, followed by the completion
                // marker.
                cmdset.Add(new Command("FIELD_OFF", m_RFIDreader.GetReaderIdCommand()));
                cmdset.Add(new Command(CommandNames.SET_CONFIG_COMPLETE));
                ProgressBar_process.Value = 0;
                // The bar maximum counts every command in the list, including the markers.
                ProgressBar_process.Maximum = cmdset.Count;
            }
            catch (Exception ex)
            {
                Tracer.WriteLine(ex.Message);
                // An exception while building empties the list, so the check below sends nothing.
                cmdset.Clear();
            }
            if(cmdset.Count > 0)
                m_RFIDreader.StartSendingCommands(cmdset);
        }

        /// <summary>
        /// Sends the Reader Field off
        /// </summary>
        private void StartSendingFieldOFFCommand()
        {
            List<Command> cmdset = new List<Command>()
            {
                new Command("FIELD_OFF", m_RFIDreader.getv4Command(0x10, Reader_CMDs.GetSetRFState, new byte[]{0x30, 0x00})),
            };
            m_RFIDreader.StartSendingCommands(cmdset);
        }

        /// <summary>
        ///     Sends the start of update mode process via TELID200
        ///     write the FW-Start Process in application memory
        /// </summary>
        private void StartBootloaderCommands()
        {
            // Writes a bootloader-start request into tag memory from block 472, turns the field
            // off, waits, reselects the tag, and reads three blocks from 472 back as
            // READ_BL_RESPONSE, whose handler starts the firmware transfer. Returns without
            // sending when no firmware is loaded.
            List<Command> cmdset = new List<Command>();
            if (FWDataBytes == null) return;
            // The frame count is the firmware size in 4-byte frames, sent big-endian. For example,
            // 1000 bytes give 250, sent as 0x00, 0xFA.
            int framecount = 0;
            if (FWDataBytes.Count > 0)
            {
                framecount += FWDataBytes.Count();
                framecount /= 4;
            }

            cmdset.AddRange(GetNtag5CheckSecurityCmds());
            cmdset.AddRange(GetNtagSetProtectionCommand());

            var memcmdbytes = new List<byte>(m_RFIDreader.get3000Command(0x20, new byte[]
            {
                0x42, (byte)((framecount & 0xFF00) >> 8), (byte)(framecount & 0xFF), 0x28,
                0x00, 0x23, 0x24,
                0x25, 0x26, 0x00, 0x00
            }));
            int startadr = 472;
            byte[] adrbmem;
            // Each pass writes four request bytes to the next block address and removes them from
            // the list.
            while (memcmdbytes.Count > 0)
            {
                adrbmem = BitConverter.GetBytes(startadr);
                cmdset.Add(new Command(CommandNames.WRITE_BL_START, Communication.TransparentCMD.ISO15_Ext_WRITE_SingleBlock_TranspCMD(0x12, new byte[] { adrbmem[0], adrbmem[1] }, new byte[] { memcmdbytes[0], memcmdbytes[1], memcmdbytes[2], memcmdbytes[3] }, m_RFIDreader.IsBTDevice)));
                memcmdbytes.RemoveRange(0, 4);
                startadr++;
            }
            // Turning the field off and waiting give the tag time to act on the request before it
            // is selected again.
            cmdset.Add(new Command("FIELD_OFF", m_RFIDreader.getv4Command(0x10, Reader_CMDs.GetSetRFState, new byte[] { 0x30, 0x00 })));
            cmdset.Add(new Command("WAIT", new CommandInfo.FixedWaitTime(500)));
            cmdset.AddRange(GetNtag5CheckSecurityCmds());
            cmdset.AddRange(GetNtagSetProtectionCommand());
            // Empties the shared buffer now, before READ_BL_RESPONSE appends to it. The buffer
            // must already exist, which the firmware-version read ensures.
            m_responseBytes.Clear();
            adrbmem = BitConverter.GetBytes(472);
            cmdset.Add(new Command(CommandNames.READ_BL_RESPONSE, Communication.TransparentCMD.ISO15_Ext_READ_MultipleBlock_TranspCMD(0x12, new byte[] { adrbmem[0], adrbmem[1] }, 3, 0, m_RFIDreader.IsBTDevice)));
            m_RFIDreader.StartSendingCommands(cmdset);
        }

        /// <summary>
        ///     Sends the commands to read firmware version from TELID.
        ///     Write the FW-Read command in app memmory
        ///     Set the Fielfoff
        /// </summary>
        private void Start_ReadCurrentFw(byte[] _synchBlockAdr)
        {
            // Writes a firmware-version request into tag memory from block 482, switches the field
            // off and waits. It then reselects the tag, reads the block at _synchBlockAdr, waits
            // again, and reads three blocks from 482 as READ_RESPONSE_FW_VERSION.
            List<Command> cmdset = new List<Command>();
            cmdset.AddRange(GetNtagSetProtectionCommand());
            List<byte> memcmdbytes = new List<byte>(m_RFIDreader.get3000Command(0xF4, null));
            // Pads to whole blocks. For example, 9 command bytes become 12 and are written as
            // three blocks at 482, 483 and 484.
            while (memcmdbytes.Count % 4 != 0)
                memcmdbytes.Add(0x00);
            int startadr = 482;
            byte[] adrbmem;
            while (memcmdbytes.Count > 0)
            {
                adrbmem = BitConverter.GetBytes(startadr);
                cmdset.Add(new Command(CommandNames.WRITE_REQUEST_FW_VERSION, Communication.TransparentCMD.ISO15_Ext_WRITE_SingleBlock_TranspCMD(0x12, new byte[] { adrbmem[0], adrbmem[1] }, new byte[] { memcmdbytes[0], memcmdbytes[1], memcmdbytes[2], memcmdbytes[3] }, m_RFIDreader.IsBTDevice)));
                memcmdbytes.RemoveRange(0, 4);
                startadr++;
            }
            cmdset.Add(new Command("TURN_FIELD_OFF", m_RFIDreader.getv4Command(0x10, Reader_CMDs.GetSetRFState, new byte[] { 0x30, 0x00 })));
            cmdset.Add(new Command("WAIT", new CommandInfo.FixedWaitTime(300)));
            cmdset.AddRange(GetNtag5CheckSecurityCmds());
            cmdset.AddRange(GetNtagSetProtectionCommand());
            // _synchBlockAdr comes from the READ_SYNCH_BLOCK result and is passed on unchanged as
            // the address.
            cmdset.Add(new Command(CommandNames.READ_LAST_BLOCK, Communication.TransparentCMD.ISO15_Ext_READ_SingleBlock_TranspCMD(0x12, _synchBlockAdr, m_RFIDreader.IsBTDevice)));
            cmdset.Add(new Command("WAIT", new CommandInfo.FixedWaitTime(500)));
            adrbmem = BitConverter.GetBytes(482);
            cmdset.Add(new Command(CommandNames.READ_RESPONSE_FW_VERSION, Communication.TransparentCMD.ISO15_Ext_READ_MultipleBlock_TranspCMD(0x12, new byte[] { adrbmem[0], adrbmem[1] }, 3, 0, m_RFIDreader.IsBTDevice)));
            m_RFIDreader.StartSendingCommands(cmdset);
        }

        /// <summary>
        /// Start the FW update commands
        /// </summary>
        /// <returns></returns>
        private bool StartFWupdateCommands()
        {
            // Returns false without sending when no firmware is loaded. For each transfer block it
            // adds a CHECK_SRAM_READY read followed by that block's SRAM writes. The list ends
            // with SRAM-disable and bootloader-finish checks and FW_UPDATE_COMPLETE.
            List<Command> cmdset = new List<Command>();
            cmdset.Add(new Command(CommandNames.FW_UPDATE_STARTED));
            List<byte[]> data = null;
            if (FWDataBytes != null)
                data = FWInfoFunctions.GetTransferBlocks(FWDataBytes);
            else
                return false;
            // The list from GetTransferBlocks is consumed by removing its first element on each
            // pass.
            while (data.Count > 0)
            {
                cmdset.Add(new Command(CommandNames.CHECK_SRAM_READY, Communication.TransparentCMD.ISO15_READ_Config_TranspCMD(ICMfgCode, 0xA0, 0x01, false, null, 18), null, new CommandInfo.ErrorHandling(false, false, false)));
                cmdset.AddRange(GetSramWriteCommands(data[0]));
                data.RemoveAt(0);
            }
            cmdset.Add(new Command(CommandNames.WRITE_FW_COMPLETE));
            cmdset.Add(new Command(CommandNames.CHECK_SRAM_DISABLE, Communication.TransparentCMD.ISO15_READ_Config_TranspCMD(ICMfgCode, 0xA0, 0x01, false, null, 2), null, new CommandInfo.ErrorHandling(false, false, false)));
            byte[] adrbmem = BitConverter.GetBytes(472);
            cmdset.Add(new Command(CommandNames.CHECK_BL_FINISH, Communication.TransparentCMD.ISO15_Ext_READ_SingleBlock_TranspCMD(0x12, new byte[] { adrbmem[0], adrbmem[1] }, false)));
            cmdset.Add(new Command("WAIT", new CommandInfo.FixedWaitTime(200)));
            cmdset.Add(new Command(CommandNames.FW_UPDATE_COMPLETE));
            // Stored before sending so that the FW_UPDATE_STARTED handler can size the progress
            // window.
            Progresscount = cmdset.Count();
            m_RFIDreader.StartSendingCommands(cmdset);
            return true;
        }

        private Command[] GetSramWriteCommands(byte[] _bytesToWrite)
        {
            // Splits a transfer block into 32-byte SRAM writes whose start block rises by 8 each
            // time. For example, a 256-byte block gives 8 writes at 0, 8, …, 56. The length must
            // be a multiple of 32, otherwise GetRange throws on the last part.
            var cmds = new List<Command>();
            List<byte> allBytes = new List<byte>(_bytesToWrite);
            byte startblock = 0;
            while (allBytes.Count > 0)
            {
                List<byte> blockBytes = allBytes.GetRange(0, 32);
                cmds.Add(new Command(CommandNames.WRITE_SRAM_DATA, Communication.TransparentCMD.ISO15_WRITE_SRAM_TranspCMD(0x04, startblock, 0x07, blockBytes.ToArray(), false, null, 2), null, new CommandInfo.ErrorHandling(false, true, false)));
                startblock += 8;
                allBytes.RemoveRange(0, 32);
            }
            // The marker name contains the byte at index 249, so a block must be at least 250
            // bytes long. Its result advances the progress window through the default case.
            cmds.Add(new Command(String.Format("Block {0} successfully written", _bytesToWrite[249])));
            cmds.Add(new Command("WAIT", new CommandInfo.FixedWaitTime(150)));
            return cmds.ToArray();
        }
        #endregion

        #region UI Methods and Functions

        /// <summary>
        /// Updates the UI with configuration data
        /// </summary>
        /// <param name="_dataconfig"></param>
        private void UpdateUIControl(TELID200mMemMap _dataconfig)
        {
            try
            {
                // Fills the profile combo box from the read config and selects the profile active
                // on the tag. Selecting it raises ComboBox_profile_SelectionChanged, which loads
                // that profile's controls. It then takes the custom text and language from the
                // third NDEF record. Any exception is logged and leaves the parameter grid
                // disabled.
                this.Dispatcher.Invoke(() =>
                {
                    if (_dataconfig.ConfigProfile.Profiles.Count > 0)
                    {
                        ComboBox_profile.Items.Clear();
                        foreach (ConfigProfile profile in _dataconfig.ConfigProfile.Profiles)
                        {
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = profile.ProfileName;
                            ComboBox_profile.Items.Add(item);
                        }
                    }
                    // ProfileSelection is 1-based; for example, 2 selects the second item.
                    ComboBox_profile.SelectedIndex = _dataconfig.ConfigProfile.ProfileSelection - 1;
                    // Stops with a message when the combo-box text matches no profile name.
                    if (_dataconfig.ConfigProfile.Profiles.Find(x => x.ProfileName.CompareTo(ComboBox_profile.Text) == 0) == null)
                    {
                        MessageBox.Show("Selection Profile Error", "Information", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    NDEF_Record customRecord = _dataconfig.NDEF_message.GetNdefRecordsOfFirstNdefMessage()[2];
                    _dataconfig.customer_info = customRecord.GetPayloadString();
                    TELID_Custom_Data = _dataconfig.customer_info;
                    // Payload bytes 1 and 2 are the language code that follows the status byte.
                    List<byte> _languageTag = new List<byte>( customRecord.PayloadBytes.ToList().GetRange(1, 2));
                    comboBox_Languages.SelectedIndex = ParamFunctions.LanguageSelection(_languageTag.ToArray());
                    // Three payload bytes hold the status and language code. For example, a
                    // 35-byte payload allows 32 characters.
                    TextBox_CustomInfo.MaxLength = (int)customRecord.PayloadLength - 3;
                    Label_customCount.Content = string.Format("/ {0} char", (customRecord.PayloadLength - 3));
                    if (GridConfigParam.IsEnabled == false) GridConfigParam.IsEnabled = true;
                });
            }
            catch (Exception ex)
            {
                Tracer.WriteLine(ex.Message);
                if (GridConfigParam.IsEnabled)
                    GridConfigParam.IsEnabled = false;
            }
        }

        /// <summary>
        /// Get the Config parameters from UI Application
        /// </summary>
        /// <returns></returns>
        private TELID200mMemMap GetCurrentProfileParam()
        {
            // Works on m_config itself, not a copy, so the changes remain in the loaded map. Only
            // ProfileSelection 3 is rebuilt from the controls; every other profile is written back
            // exactly as it was read. Returns null when no NDEF message was read.
            if (m_config == null) throw new Exception("profile data invalid");
            var _config = m_config;
            // SelectedIndex is 0-based while ProfileSelection is 1-based.
            _config.ConfigProfile.ProfileSelection = ComboBox_profile.SelectedIndex + 1;
            switch (_config.ConfigProfile.ProfileSelection)
            {
                case 3:
                    ConfigProfile newConfig = new ConfigProfile();
                    // An empty combo-box text keeps the stored name of the third profile.
                    newConfig.ProfileName = (!string.IsNullOrEmpty(ComboBox_profile.Text)) ? ComboBox_profile.Text : _config.ConfigProfile.Profiles[_config.ConfigProfile.ProfileSelection - 1].ProfileName;
                    UHF_TagUID_MSS MSScode = new UHF_TagUID_MSS(TELID_ID);
                    // All four unit parameters start from the same default and are replaced only
                    // for the magnitudes that are checked.
                    newConfig.Unit_param1 = new MeasureParam(0x00, 50);
                    newConfig.Unit_param2 = new MeasureParam(0x00, 50);
                    newConfig.Unit_param3 = new MeasureParam(0x00, 50);
                    newConfig.Unit_param4 = new MeasureParam(0x00, 50);

                    // MeasureMagnitude gets one bit per checked magnitude, with positions
                    // depending on the product code. Humidity adds 1. Under TELID_243m, pressure
                    // adds 1 and temperature adds 2. Under TELID_29Xm, pressure adds 2 and
                    // temperature adds 4. Otherwise temperature adds 1. For example, TELID_29Xm
                    // with humidity and temperature checked gives 5.
                    if (CheckBox_Hum.IsChecked == true)
                    {
                        newConfig.MeasureMagnitude += 1;
                        newConfig.Unit_param1 = (PanelParamUnit.Children[0] as AppParamControl).Get_HumUnitConfiguration();
                    }

                    if (CheckBox_Press.IsChecked == true)
                    {
                        if (MSSCode.Substring(1, 1) == TELIDProductCodes.TELID_243m)
                        {
                            newConfig.MeasureMagnitude += 0x01;
                            newConfig.Unit_param1 = (PanelParamUnit.Children[0] as AppParamControl).Get_PressUnitConfiguration();
                        }
                        else if (MSSCode.Substring(1, 1) == TELIDProductCodes.TELID_29Xm)
                        {
                            newConfig.MeasureMagnitude += 0x02;
                            newConfig.Unit_param2 = (PanelParamUnit.Children[0] as AppParamControl).Get_PressUnitConfiguration();
                        }
                    }

                    if (CheckBox_Temp.IsChecked == true)
                    {
                        if (MSSCode.Substring(1, 1) == TELIDProductCodes.TELID_243m)
                        {
                            newConfig.MeasureMagnitude += 0x02;
                            newConfig.Unit_param2 = (PanelParamUnit.Children[0] as AppParamControl).Get_TempUnitConfiguration();
                        }
                        else if (MSSCode.Substring(1, 1) == TELIDProductCodes.TELID_29Xm)
                        {
                            newConfig.MeasureMagnitude += 0x04;
                            newConfig.Unit_param3 = (PanelParamUnit.Children[0] as AppParamControl).Get_TempUnitConfiguration();
                        }
                        else
                        {
                            newConfig.MeasureMagnitude += 0x01;
                            newConfig.Unit_param1 = (PanelParamUnit.Children[0] as AppParamControl).Get_TempUnitConfiguration();
                        }

                    }
                    // Measurement Parameter
                    newConfig.DigitsSeparator = ParamFunctions.DecSeparatorfromSelection(ComboBox_Seperator.SelectedIndex);
                    newConfig.OutputFormat = ParamFunctions.DatasetFormatfromSelection(ComboBox_OutputFormat.SelectedIndex);
                    newConfig.NumMeasure = ParamFunctions.CountMeasurefromSelection(ComboBox_Meascount.SelectedIndex);
                    newConfig.AutoMeasure = CheckBox_Auto.IsChecked.Value;
                    // byte.Parse throws for text that is not a whole number from 0 to 255. The
                    // sensor fields below fall back to 0 only when their text is empty.
                    newConfig.Delayms = byte.Parse(TextBox_delay.Text);
                    newConfig.SynchTrg2 = CheckBox_Synch2.IsChecked == true;
                    newConfig.OutuptMode = ParamFunctions.ModeFromSelection(ComboBox_MeasOutputMode.SelectedIndex);

                    //Sensor Parameter
                    newConfig.messtype = ParamFunctions.MessTypeFromSelection(ComboBox_measureType.SelectedIndex);
                    newConfig.samplerate = (TextBox_MeasSample.Text != string.Empty ? byte.Parse(TextBox_MeasSample.Text) : (byte)0);
                    newConfig.resolution = (TextBox_MeasResoluction.Text != string.Empty ? byte.Parse(TextBox_MeasResoluction.Text) : (byte)0);
                    newConfig.range = (TextBox_MeasRange.Text != string.Empty ? byte.Parse(TextBox_MeasRange.Text) : (byte)0);
                    // Removes the profile with the same name. If none has that name, nothing is
                    // removed and the list gains an entry.
                    _config.ConfigProfile.Profiles.Remove(_config.ConfigProfile.Profiles.Find(x => x.ProfileName == newConfig.ProfileName));

                    _config.ConfigProfile.Profiles.Add(newConfig);
                    break;

                default:
                    break;
            }

            // The write needs the NDEF message from the read, so without it the caller receives
            // null and sends nothing.
            if (_config.NDEF_message == null)
            {
                MessageBox.Show("Attention: NDEF Format wurde nicht richtig generiert. Bitte Read configuration and try again", "Information", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }
            return _config;
        }

        /// <summary>
        /// Checks whether a FW-File for the current TELID type is available
        /// </summary>
        /// <returns></returns>
        private bool CheckUpdateAvailable()
        {
            try
            {
                // True when the local folder holds a .tff file whose name, split on '_', has the
                // MSS code as its second part. For example, "fw_OJ2_v1.tff" matches "OJ2". A .tff
                // name without '_' throws, and the catch returns false for the whole check.
                var file_paths = new List<string>(System.IO.Directory.GetFiles(AppInfo.Localfilepath));
                if (file_paths.Count() > 0)
                {
                    foreach (string extFile in file_paths)
                    {
                        if (extFile.EndsWith(".tff"))
                        {
                            // The firmware file name is split on '_', and the second part must
                            // equal the three-character MSS code.
                            string[] filestring = System.IO.Path.GetFileName(extFile).Split('_');
                            if (!string.IsNullOrEmpty(this.MSSCode) & filestring[1] == this.MSSCode)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Search the current FW file for the selected TELID Typ
        /// </summary>
        /// <returns></returns>
        private string GetFirmwareFileCurrentTyp()
        {
            try
            {
                // Returns the single path that contains the MSS code anywhere. No match or several
                // matches give null, an empty folder gives "", and an exception gives null. The
                // caller treats null and "" the same.
                var file_paths = new List<string>(System.IO.Directory.GetFiles(AppInfo.Localfilepath));
                if (file_paths.Count() > 0)
                {
                    List<string> filelist = file_paths.FindAll(x => x.Contains(this.MSSCode));
                    if (filelist != null && filelist.Count() == 1)
                    {
                        return filelist[0];
                    }
                    return null;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception) { return null; }
        }

        private void Button_Information_Click(object sender, RoutedEventArgs e)
        {
            VersionWindow dialog = new VersionWindow
            {
                Owner = this,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                CurrentVersion = AppInfo.GetBuildVersion()
            };
            dialog.ShowDialog();
            Tracer.WriteLine("Show Information Dialog. \n");
        }
        /// <summary>
        /// Button Method to search a possible TELID and Get the config information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Getconfig_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Refuses to start without a reader or while a command list is still running.
                if (m_RFIDreader == null)
                {
                    MessageBox.Show("RFID Reader was not connected", "Reader Information", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                if (m_RFIDreader.ThreadStatusActive == true)
                {
                    MessageBox.Show("Another process is running ...", "Running", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // Shows the search image with the scanning animation until the search result stops
                // it.
                Image_TELID.Source = new BitmapImage(new Uri(@"Resources\TELIDsearch.png", UriKind.Relative));
                ((Storyboard)FindResource("DAscanning")).Begin(Image_TELID, true);
                if (GridDescripton.Visibility != Visibility.Collapsed)
                    GridDescripton.Visibility = Visibility.Hidden;
               
                // Both buttons stay disabled until the read finishes or fails, when the result
                // handler enables them again.
                Button_SetConfig.IsEnabled = Button_GetConfig.IsEnabled = false;
                // Clears every result of the previous read, so later handlers build fresh state.
                // The rest of the read continues in RFIDreader_CommandResultChanged.
                m_UID = null;
                TELIDConfigBytes = new List<byte>();
                m_config = null;
                showConfirmEnable = false;
                TELID_OpMode = OperationModes.GET_CONFIG;
                StartTELIDSearchCommand();
            }
            catch (Exception ex)
            {
                Tracer.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Button Method to search a possible TELID and write the new config information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Setconfig_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_RFIDreader == null)
                {
                    MessageBox.Show("No Reader was connected", "Reader Information", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                if (m_RFIDreader.ThreadStatusActive == true)
                {
                    MessageBox.Show("Another process is running...", "Running", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                // A write needs a prior read, because the write list is built from m_config.
                if (m_config == null)
                {
                    MessageBox.Show("TELID® Info/Configuration was not read. Please read TELID® configuration before to set a new configuration.", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                TELID_OpMode = OperationModes.SET_CONFIG;
                // Saved before the picture is replaced by the search image, so the
                // CHECK_PROTECTION_CONFIG handler can restore the display.
                lastTELID = TELID_ID;
                Image_TELID.Source = new BitmapImage(new Uri(@"Resources\TELIDsearch.png", UriKind.Relative));
                ((Storyboard)FindResource("DAscanning")).Begin(Image_TELID, true);
                StartTELIDSearchCommand();
            }
            catch (Exception ex)
            {
                Tracer.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Method to load the firmware file and start the update
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_update_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Picks the firmware file for the current MSS code, checks its .tff extension,
                // loads it as XML, checks the product code and decodes the base64 firmware data.
                // Only then does it start a search in FW_UPDATE mode. The update button stays
                // disabled while this runs.
                if (FWDataBytes != null)
                    FWDataBytes.Clear();
                m_SelectedFileFullPath = GetFirmwareFileCurrentTyp();
                Button_update.IsEnabled = false;
                if (string.IsNullOrEmpty(m_SelectedFileFullPath) == false)
                {
                    if (System.IO.Path.GetExtension(m_SelectedFileFullPath) != ".tff")
                    {
                        MessageBox.Show("Invalid TELID Firmware file (tff). Please select a .tff file and try again", "Information", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    TELIDFWInfo newValue;
                    if (microsensys.DevTools.Serializer.XML.LoadFromXML<TELIDFWInfo>(m_SelectedFileFullPath, out newValue))
                    {
                        FWDataBytes = new List<byte>();
                        // The file's PCode must equal characters 9 to 11 of TELID_ID. An empty
                        // PCode skips this check.
                        if (string.IsNullOrEmpty(newValue.PCode) == false & newValue.PCode != TELID_ID.Substring(9, 3))
                        {
                            MessageBox.Show(string.Format("FW file (.tff) is not compatible with this product\r\n(Needed: {0})\r\nPlease select correct file and try again.", this.TELID_Type), "", MessageBoxButton.OK, MessageBoxImage.Hand);
                            Button_update.IsEnabled = true;
                            return;
                        }
                        if (newValue.FWData != null)
                            FWDataBytes = new List<byte>(Convert.FromBase64String(newValue.FWData));
                        else
                        {
                            MessageBox.Show("FW Data corrupt !! Please check the file and try again.", "File error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            Button_update.IsEnabled = false;
                            return;
                        }
                        TELID_OpMode = OperationModes.FW_UPDATE;
                        StartTELIDSearchCommand();
                    }
                    else
                    {
                        MessageBox.Show("FW File produce an error. Please check the file and try again.", "File error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            catch (Exception)
            {
                Button_update.IsEnabled = true;
            }
        }

        private void ComboBox_profile_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Once the text is longer than 16 characters, further key presses are marked as
                // handled.
                var cobobox = sender as ComboBox;
                if (cobobox.Text.Length > 16) e.Handled = true;
            }
            catch (Exception ex)
            {
                Tracer.WriteLine(ex.Message);
            }
        }

        private void ComboBox_profile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox configPselection = sender as ComboBox;
            // -1 after the items are cleared is ignored. Only the last item enables the three
            // parameter groups. Any selection change clears save_configuration, so Window_Closing
            // compares profiles again. The index must match m_config's Profiles list.
            if (configPselection.SelectedIndex != -1)
            {
                ComboBoxItem selectedItem = (ComboBoxItem)configPselection.Items[configPselection.SelectedIndex];
                GroupAppParam.IsEnabled = GroupMeasureParam.IsEnabled = GroupSensorParam.IsEnabled = ((configPselection.SelectedIndex) == (configPselection.Items.Count - 1));
                ChangeConfigProfile(m_config.ConfigProfile.Profiles[configPselection.SelectedIndex]);
                save_configuration = false;
            }
        }

        /// <summary>
        /// Method to change the configuration UI elements
        /// </summary>
        /// <param name="m_selected"></param>
        private void ChangeConfigProfile(ConfigProfile m_selected)
        {
            // Shows the check boxes that fit the product code and ticks them from the
            // MeasureMagnitude bits, using the same bit layout as GetCurrentProfileParam. For
            // example, for 'J' a magnitude of 5 ticks humidity and temperature. Then it rebuilds
            // the unit panel and loads the measurement and sensor controls.
            UHF_TagUID_MSS tid = new UHF_TagUID_MSS(TELID_ID);
            // Humidity, pressure and voltage are hidden first, and each case shows only what its
            // type offers.
            CheckBox_Hum.Visibility = CheckBox_Press.Visibility = CheckBox_Volt.Visibility = System.Windows.Visibility.Hidden;
            switch (tid.ProductCode)
            {
                case 'B':
                case 'A':
                    CheckBox_Temp.IsChecked = ((m_selected.MeasureMagnitude & 1) == 1);
                    CheckBox_Temp.Visibility = Visibility.Visible;
                    break;

                case 'E':
                    CheckBox_Press.IsChecked = ((m_selected.MeasureMagnitude & 1) == 1);
                    CheckBox_Temp.IsChecked = ((m_selected.MeasureMagnitude & 2) >> 1 == 1);
                    CheckBox_Press.IsEnabled = CheckBox_Temp.IsEnabled = true;
                    CheckBox_Press.Visibility = CheckBox_Temp.Visibility = Visibility.Visible;
                    break;

                case 'H':
                    CheckBox_Volt.IsChecked = ((m_selected.MeasureMagnitude & 1) == 1);
                    CheckBox_Volt.IsEnabled = true;
                    CheckBox_Volt.Visibility = Visibility.Visible;
                    break;

                case 'G':
                    CheckBox_Temp.IsChecked = ((m_selected.MeasureMagnitude & 1) == 1);
                    CheckBox_Volt.IsChecked = ((m_selected.MeasureMagnitude & 2) >> 1 == 1);
                    CheckBox_Volt.IsEnabled = true;
                    CheckBox_Volt.Visibility = Visibility.Visible;
                    break;

                case 'J':
                    CheckBox_Hum.IsEnabled =CheckBox_Press.IsEnabled = CheckBox_Temp.IsEnabled = true;
                    CheckBox_Hum.Visibility = CheckBox_Press.Visibility = CheckBox_Temp.Visibility = Visibility.Visible;
                    CheckBox_Hum.IsChecked = ((m_selected.MeasureMagnitude & 1) == 1);
                    CheckBox_Press.IsChecked = ((m_selected.MeasureMagnitude & 2) >> 1 == 1);
                    CheckBox_Temp.IsChecked = ((m_selected.MeasureMagnitude & 4) >> 2 == 1);
                    break;


                default:
                    if ((m_selected.MeasureMagnitude & 1) == 1)
                        CheckBox_Temp.IsChecked = true;
                    if ((m_selected.MeasureMagnitude & 1) == 1)
                    {
                        CheckBox_Hum.IsChecked = true;
                        CheckBox_Hum.Visibility = Visibility.Visible;
                    }
                    if ((m_selected.MeasureMagnitude & 1) == 1)
                    {
                        CheckBox_Press.IsChecked = true;
                        CheckBox_Press.Visibility = Visibility.Visible;
                    }
                    break;
            }

            // application Parameter
            PanelParamUnit.Children.Clear();
            // The unit panel receives the product code as a one-character string.
            AppParamControl appcont = new AppParamControl(m_selected, tid.ProductCode.ToString());
            if (appcont != null)
                PanelParamUnit.Children.Add(appcont);
            // Measurement Parameter
            ComboBox_Seperator.SelectedIndex = ParamFunctions.SelectionfromSeparator(m_selected.DigitsSeparator);
            ComboBox_OutputFormat.SelectedIndex = ParamFunctions.SelectionfromDataSetFormat(m_selected.OutputFormat);
            ComboBox_MeasOutputMode.SelectedIndex = ParamFunctions.GetModeSelection(m_selected.OutuptMode);
            ComboBox_Meascount.SelectedIndex = ParamFunctions.SelectionfromMeasureCount(m_selected.NumMeasure);
            CheckBox_Auto.IsChecked = m_selected.AutoMeasure;
            CheckBox_Synch2.IsChecked = m_selected.SynchTrg2;
            TextBox_delay.Text = string.Format("{0}", m_selected.Delayms);

            //Sensor Parameter
            ComboBox_measureType.SelectedIndex = ParamFunctions.GetMessTypeSelection(m_selected.messtype);
            TextBox_MeasSample.Text = string.Format("{0}", m_selected.samplerate);
            TextBox_MeasResoluction.Text = string.Format("{0}", m_selected.resolution);
            TextBox_MeasRange.Text = string.Format("{0}", m_selected.range);
            if (GridConfigParam.IsEnabled == false) GridConfigParam.IsEnabled = true;
        }

        /// <summary>
        /// Gets the Length in byte about the text string
        /// </summary>
        /// <param name="_textStr">Text string to check</param>
        /// <returns></returns>
        private int GetCustomTextLength(string _textStr)
        {
            // Counts UTF-8 bytes, not characters; for example, "aé" gives 3. Returns -1 when
            // counting throws, as it does for null.
            int lenght = -1;
            try
            { lenght = System.Text.Encoding.UTF8.GetByteCount(_textStr); }
            catch (Exception ex)
            { Tracer.WriteLine(ex.Message); }
            return lenght;
        }

        private void TextBox_CustomInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The counter updates on each edit and shows the byte count, which can exceed the
            // character count.
            TextBox_Remarkcount.Text = string.Format("{0}", GetCustomTextLength((sender as TextBox).Text));
        }

        private void CheckBox_Magnitude_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Recomputes the magnitude bits from the check boxes according to the product code
                // and stores them in the selected profile, then rebuilds the unit panel. For
                // example, TELID_243m with pressure and temperature checked gives 3. Exceptions,
                // such as no loaded config, are ignored.
                PanelParamUnit.Children.Clear();
                AppParamControl appcont;
                byte magSel = 0;
                switch (MSSCode.Substring(1, 1))
                {
                    case TELIDProductCodes.TELID_200m:
                    case TELIDProductCodes.TELID_21Xm:
                        // These two product codes always get 1, whatever the check boxes show.
                        magSel = 0x01;
                        break;

                    case TELIDProductCodes.TELID_26Xm:
                    case TELIDProductCodes.TELID_25Xm:
                        if (CheckBox_Volt.IsChecked == true)
                        {
                            magSel++;
                        }
                        break;

                    case TELIDProductCodes.TELID_243m:
                        if (CheckBox_Press.IsChecked == true)
                        {
                            magSel++;
                        }
                        if (CheckBox_Temp.IsChecked == true)
                        {
                            magSel += 2;
                        }
                        break;

                    case TELIDProductCodes.TELID_29Xm:
                    default:
                        if (CheckBox_Hum.IsChecked == true)
                        {
                            magSel++;
                        }
                        if (CheckBox_Press.IsChecked == true)
                        {
                            magSel += 2;
                        }
                        if (CheckBox_Temp.IsChecked == true)
                        {
                            magSel += 4;
                        }
                        break;
                }
                m_config.ConfigProfile.Profiles[ComboBox_profile.SelectedIndex].MeasureMagnitude = magSel;
                appcont = new AppParamControl(m_config.ConfigProfile.Profiles[ComboBox_profile.SelectedIndex], TELIDProductCodes.TELID_29Xm);
                if (appcont != null)
                    PanelParamUnit.Children.Add(appcont);
            }
            catch (Exception) { }
        }

        private void AppParameter_SelChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only the separator combo box is handled. The selected item's Tag is passed to
                // the unit panel's DecSeparator.
                var combobox = (sender as ComboBox);
                if (combobox.Name == ComboBox_Seperator.Name)
                {
                    string param_sel = string.Format("{0}", (combobox.Items[combobox.SelectedIndex] as ComboBoxItem).Tag.ToString());
                    (PanelParamUnit.Children[0] as AppParamControl).DecSeparator = param_sel;
                }

            }
            catch (Exception) { }
        }

        private void CheckBox_Synch2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unchecking synch turns automatic measurement on, so at least one of the two
                // stays checked.
                if (CheckBox_Synch2 != null)
                {
                    if (CheckBox_Synch2.IsChecked == false && CheckBox_Auto.IsChecked != true)
                    {
                        CheckBox_Auto.IsChecked = true;
                    }
                }
            }
            catch { }
        }

        #endregion

        private void ControlExpander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander exp = sender as Expander;
            // Collapses every other expander in PanelExpander, so only one stays open at a time.
            foreach (var item in PanelExpander.Children)
            {
                if ((item is Expander) && item != exp)
                {
                    (item as Expander).IsExpanded = false;
                }
            }
        }

        private void ChangeReaderStatus(string _StatusInfo)
        {
            // Marshals onto the UI thread. The colour is green only while reader_connected is
            // true.
            this.Dispatcher.Invoke(() =>
            {
                StatusLabel_State.Content = _StatusInfo;
                StatusLabel_Color.Background = (reader_connected ? Brushes.Green : Brushes.Red);
            });

        }

        private void ResetCurrentParameters()
        {
            // Clears the display of the last read and collapses and disables the parameter groups.
            // It runs when a read's search starts and after a tag was not found. m_config is not
            // touched here.
            TELID_Type = TextBlock_TELIDid.Text = TELID_Custom_Data = "";
            // Clearing the items leaves SelectedIndex at -1, which the selection handler ignores.
            ComboBox_profile.Items.Clear();
            if (Panel_update.Visibility != Visibility.Collapsed)
                Panel_update.Visibility = Visibility.Hidden;
            
            if (Expander_AppParam.IsExpanded) Expander_AppParam.IsExpanded = false;
            if (Expander_MeasParam.IsExpanded) Expander_MeasParam.IsExpanded = false;
            if (Expander_SensParam.IsExpanded) Expander_SensParam.IsExpanded = false;
            if (Expander_CustomParam.IsExpanded) Expander_CustomParam.IsExpanded = false;
            GroupAppParam.IsEnabled = GroupMeasureParam.IsEnabled = GroupSensorParam.IsEnabled = false;
        }


    }
}
