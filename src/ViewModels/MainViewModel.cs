/*
 * Runs a serial-terminal window: it opens and closes a port through the Serial wrapper, appends
 * incoming text to a bound monitor string and keeps a history of sent lines that can be stepped
 * through. It also edits, reorders and sends a project's stored messages, and loads and saves that
 * project as JSON. The constructor calls Loader first, which builds the Serial object, hooks its
 * DataReceived event, fills the baud list, restores settings and refreshes ports. It then wires
 * every command, reopens the last project and starts the splash timer. Several setters write
 * straight to Settings, so restoring a value also saves it again.
 */
using System;
using System.Collections.ObjectModel;
using Velvorio.Models;
using System.Linq;
using System.IO.Ports;
using MahApps.Metro.Controls.Dialogs;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using MahApps.Metro.Controls;
using System.Threading.Tasks;
using System.Threading;
using Utilities.Uart;
using Utilities.Assist;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using System.Windows;
using Microsoft.Win32;
using Utilites.Settings;
using Utilities.Diagnostic;
using System.Windows.Controls;

namespace Velvorio.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Window used for dialogs, busy and result feedback, and the Dispatcher that background
        /// tasks use to reach the UI thread.
        /// </summary>
        private MainWindow _view;
        /// <summary>
        /// Created in Loader before any command exists; every connect, send, read and port query
        /// goes through this instance.
        /// </summary>
        private Serial serial;
        /// <summary>
        /// Path of the open project file; empty or null means the next save must ask for a file
        /// name first.
        /// </summary>
        private string projectPath;
        /// <summary>
        /// Checked before each read and passed to Task.Run in Listener; no code in this class
        /// assigns it, so it keeps its default value.
        /// </summary>
        private CancellationToken readToken;
        /// <summary>
        /// Serializes Listener bodies, so overlapping DataReceived events cannot read the port or
        /// append to SerialMonitor at the same time.
        /// </summary>
        private readonly object listenerLock = new object();
        /// <summary>
        /// Position in Project.Messages of the message being edited, or -1 when the edit form has
        /// no target; ModificateMessage writes back to this slot.
        /// </summary>
        private int ModMessageIndex = -1;
        /// <summary>
        /// Becomes true once SplashOnStart finishes; until then RefreshPorts leaves IsProgress set
        /// so the startup busy state stays visible.
        /// </summary>
        private bool isSplashed;

        #region notifies
        private string _sysMsg;
        public string SysMsg
        {
            get { return _sysMsg; }
            set
            {
                _sysMsg = value;
                RaisePropertyChanged("SysMsg");
            }
        }

        private string _lastRecievedTime;
        public string LastRecievedTime
        {
            get { return _lastRecievedTime; }
            set
            {
                _lastRecievedTime = value;
                RaisePropertyChanged("LastRecievedTime");
            }
        }

        /// <summary>
        /// Starts true so the window opens busy; SplashOnStart clears it after five seconds.
        /// </summary>
        private bool _isProgress = true;
        public bool IsProgress
        {
            get
            {
                return _isProgress;
            }
            set
            {
                _isProgress = value;
                RaisePropertyChanged("IsProgress");
            }
        }

        private bool _isConnected;
        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                _isConnected = value;
                RaisePropertyChanged("IsConnected");
            }
        }

        private bool _dtrEnable;
        /// <summary>
        /// Setting this also saves it to Settings, so restoring it in Loader or OpenProject stores
        /// the value again.
        /// </summary>
        public bool IsDtrEnabled
        {
            get
            {
                return _dtrEnable;
            }
            set
            {
                _dtrEnable = value;
                RaisePropertyChanged("IsDtrEnabled");
                Settings.SetSetting(Settings.SettingType.DtrEnabled, value.ToString());
            }
        }
        private bool _ctrEnable;
        /// <summary>
        /// Saved to Settings on every set; apart from that setting, nothing in this class reads the
        /// value.
        /// </summary>
        public bool IsCtrEnabled
        {
            get
            {
                return _ctrEnable;
            }
            set
            {
                _ctrEnable = value;
                RaisePropertyChanged("IsCtrEnabled");
                Settings.SetSetting(Settings.SettingType.CtrEnabled, value.ToString());
            }
        }


        private bool _autoScrollEnabled = true;
        public bool AutoScrollEnabled
        {
            get
            {
                return _autoScrollEnabled;
            }
            set
            {
                _autoScrollEnabled = value;
                RaisePropertyChanged("AutoScrollEnabled");
                Settings.SetSetting(Settings.SettingType.AutoScroll, value.ToString());
            }
        }

        private bool _sendViaEnterEnabled = true;
        public bool SendViaEnterEnabled
        {
            get
            {
                return _sendViaEnterEnabled;
            }
            set
            {
                _sendViaEnterEnabled = value;
                RaisePropertyChanged("SendViaEnterEnabled");
                Settings.SetSetting(Settings.SettingType.SendViaEnter, value.ToString());
            }
        }


        private int _selectedBaudrate;
        /// <summary>
        /// The actual rate handed to serial.begin; Connect validates SelectedBaudrateIndex, not
        /// this value.
        /// </summary>
        public int SelectedBaudrate
        {
            get
            {
                return _selectedBaudrate;
            }
            set
            {
                _selectedBaudrate = value;
                RaisePropertyChanged("SelectedBaudrate");
            }
        }


        private string _msg;
        /// <summary>
        /// Text of the input box; SendMsg sends it and then clears it, and history navigation
        /// overwrites it.
        /// </summary>
        public string Msg
        {
            get { return _msg; }
            set
            {
                _msg = value;
                RaisePropertyChanged("Msg");
            }
        }

        private StoredProjects _project = new StoredProjects();
        public StoredProjects Project
        {
            get
            {
                return _project;
            }
            set
            {
                _project = value;
                RaisePropertyChanged("Project");
            }
        }


        private StoredMessage _selectedMessage;
        public StoredMessage SelectedMessage
        {
            get
            {
                return _selectedMessage;
            }
            set
            {
                _selectedMessage = value;
                RaisePropertyChanged("SelectedMessage");
            }
        }


        private ObservableCollection<string> _messages = new ObservableCollection<string>();
        /// <summary>
        /// Sent-line history, oldest first, with no duplicates; AddMsgToMessages moves a resent
        /// line to the end rather than adding a second copy.
        /// </summary>
        public ObservableCollection<string> Messages
        {
            get
            {
                return _messages;
            }
            set
            {
                _messages = value;
                RaisePropertyChanged("Messages");
            }
        }

        private StoredMessage _newMessage = new StoredMessage();
        public StoredMessage NewMessage
        {
            get
            {
                return _newMessage;
            }
            set
            {
                _newMessage = value;
                RaisePropertyChanged("NewMessage");
            }
        }

        private bool _isMessagesMovable;
        public bool IsMessagesMovable
        {
            get
            {
                return _isMessagesMovable;
            }
            set
            {
                _isMessagesMovable = value;
                RaisePropertyChanged("IsMessagesMovable");
            }
        }



        private int _previousMessageIndexer = -1;
        /// <summary>
        /// History cursor, where -1 means the user's own draft rather than a history entry; every
        /// set calls ShowSelectedMsg, so changing it also changes Msg.
        /// </summary>
        public int previousMessageIndexer
        {
            get
            {
                return _previousMessageIndexer;
            }
            set
            {
                _previousMessageIndexer = value;
                RaisePropertyChanged("previousMessageIndexer");
                ShowSelectedMsg();
            }
        }


        private string _serialMonitor = string.Empty;
        /// <summary>
        /// Whole received text as one string; Listener appends to it and only ClearOutput empties
        /// it.
        /// </summary>
        public string SerialMonitor
        {
            get
            {
                return _serialMonitor;
            }
            set
            {
                _serialMonitor = value;
                RaisePropertyChanged("SerialMonitor");
            }
        }


        private int _selectedBaudrateIndex = -1;
        /// <summary>
        /// Index into Baudrates, stored in Settings and in the project file instead of the rate
        /// itself, so both depend on the list order built in Loader.
        /// </summary>
        public int SelectedBaudrateIndex
        {
            get
            {
                return _selectedBaudrateIndex;
            }
            set
            {
                _selectedBaudrateIndex = value;
                Settings.SetSetting(Settings.SettingType.Baudrate, value.ToString());
                RaisePropertyChanged("SelectedBaudrateIndex");
            }
        }

        private ObservableCollection<int> _baudrates;
        public ObservableCollection<int> Baudrates
        {
            get
            {
                return _baudrates;
            }
            set
            {
                _baudrates = value;
                RaisePropertyChanged("Baudrates");
            }
        }

        private bool _isConnectControlsEnabled = true;
        public bool IsConnectControlsEnabled
        {
            get { return _isConnectControlsEnabled; }
            set
            {
                _isConnectControlsEnabled = value;
                RaisePropertyChanged("IsConnectControlsEnabled");
            }
        }


        private bool _isDisconnectControlsEnabled;
        public bool IsDisconnectControlsEnabled
        {
            get
            {
                return _isDisconnectControlsEnabled;
            }
            set
            {
                _isDisconnectControlsEnabled = value;
                RaisePropertyChanged("IsDisconnectControlsEnabled");
            }
        }


        private ObservableCollection<string> _ports = new ObservableCollection<string>();
        public ObservableCollection<string> Ports
        {
            get
            {
                return _ports;
            }
            set
            {
                _ports = value;
                RaisePropertyChanged("Ports");
            }
        }


        private string _selectedPort;
        /// <summary>
        /// Saved to Settings only when non-empty, so clearing the selection keeps the last saved
        /// port.
        /// </summary>
        public string SelectedPort
        {
            get
            {
                return _selectedPort;
            }
            set
            {
                _selectedPort = value;
                RaisePropertyChanged("SelectedPort");
                if (!string.IsNullOrEmpty(value))
                {
                    Settings.SetSetting(Settings.SettingType.ComPort, value);
                }
            }
        }


        private int _selectedPortIndex = -1;
        /// <summary>
        /// Set by trySetPort only after it finds the name in Ports, so it always points at a listed
        /// port.
        /// </summary>
        public int SelectedPortIndex
        {
            get
            {
                return _selectedPortIndex;
            }
            set
            {
                _selectedPortIndex = value;
                RaisePropertyChanged("SelectedPortIndex");
            }
        }


        private bool _isSliderOpened = true;
        public bool IsSliderOpened
        {
            get
            {
                return _isSliderOpened;
            }
            set
            {
                _isSliderOpened = value;
                RaisePropertyChanged("IsSliderOpened");
            }
        }

        private bool _isNewMessageOpened;
        public bool IsNewMessageOpened
        {
            get
            {
                return _isNewMessageOpened;
            }
            set
            {
                _isNewMessageOpened = value;
                RaisePropertyChanged("IsNewMessageOpened");
            }
        }

        private bool _isModMessageOpened;
        public bool IsModMessageOpened
        {
            get
            {
                return _isModMessageOpened;
            }
            set
            {
                _isModMessageOpened = value;
                RaisePropertyChanged("IsModMessageOpened");
            }
        }

        private StoredMessage _modMessage;
        /// <summary>
        /// Detached copy being edited in the modify form, so changes stay out of the list until
        /// ModificateMessage copies them back.
        /// </summary>
        public StoredMessage ModMessage
        {
            get
            {
                return _modMessage;
            }
            set
            {
                _modMessage = value;
                RaisePropertyChanged("ModMessage");
            }
        }

        #endregion

        #region commands
        public ICommand ConnectCommand { get; private set; }
        public ICommand DisconnectCommand { get; private set; }
        public ICommand RefreshPortsCommand { get; private set; }
        public ICommand SendMsgCommand { get; private set; }
        public ICommand ReconnectCommand { get; private set; }
        public ICommand SliderControlCommand { get; private set; }
        public ICommand NewMessageFormCommand { get; private set; }
        public ICommand ModMessageFormCommand { get; private set; }
        public ICommand RemoveSelectedMsgCommand { get; private set; }
        public ICommand CancelFromNewMessageCommand { get; private set; }
        public ICommand AddNewMsgCommand { get; private set; }
        public ICommand ClearOutputCommand { get; private set; }
        public ICommand SaveProjectCommand { get; private set; }
        public ICommand OpenProjectCommand { get; private set; }
        public ICommand NewProjectCommand { get; private set; }
        public ICommand OpenInoCommand { get; private set; }

        /// <summary>
        /// Delegates wrapped by RelayCommand&lt;object&gt; in the constructor; the bound command
        /// parameter arrives as object and each handler checks that it is a StoredMessage.
        /// </summary>
        public Action<object> _sendStoredMsg;
        public ICommand SendStoredMsgCommand { get; set; }

        public Action<object> _modStoredMsg;
        public ICommand ModificateMsgCommand { get; set; }

        public ICommand CancelModMsgFormCommand { get; set; }

        public ICommand SendCtrlZCommand { get; private set; }

        public ICommand SetMovableCommand { get; private set; }
        public Action<object> _moveUpStoredMsg;
        public Action<object> _moveDownStoredMsg;
        public ICommand MoveUpMessageCommand { get; private set; }
        public ICommand MoveDownMessageCommand { get; private set; }
        #endregion

        /// <summary>
        /// ASCII SUB (Ctrl+Z); in the history it is shown as the label "&gt;&gt;ctrlz" and turned
        /// back into this character by SendMsg.
        /// </summary>
        private char ctrlz = (char)0x1A;

        public MainViewModel(MainWindow view)
        {
            _view = view;
            // Must run before the commands are built and before OpenStartupProject, because both
            // use serial, Baudrates and Ports, which Loader creates.
            Loader();
            _sendStoredMsg = new Action<object>(SendStoredMessage);
            _modStoredMsg = new Action<object>(ModMessageForm);
            _moveDownStoredMsg = new Action<object>(MoveDownMessage);
            _moveUpStoredMsg = new Action<object>(MoveUpMessage);
            RefreshPortsCommand = new RelayCommand(RefreshPorts);
            ConnectCommand = new RelayCommand(Connect);
            DisconnectCommand = new RelayCommand(Disconnect);
            SendMsgCommand = new RelayCommand(SendMsg);
            ReconnectCommand = new RelayCommand(Reconnect);
            SliderControlCommand = new RelayCommand(SliderControl);
            NewMessageFormCommand = new RelayCommand(NewMessageForm);
            // Cancel uses the same toggle as opening, so it closes the form by flipping
            // IsNewMessageOpened back.
            CancelFromNewMessageCommand = new RelayCommand(NewMessageForm);
            ClearOutputCommand = new RelayCommand(ClearOutput);
            RemoveSelectedMsgCommand = new RelayCommand(RemoveSelectedMessage);
            AddNewMsgCommand = new RelayCommand(AddNewMessage);
            OpenProjectCommand = new RelayCommand(OpenProject);
            SaveProjectCommand = new RelayCommand(SaveProject);
            NewProjectCommand = new RelayCommand(NewProject);
            OpenInoCommand = new RelayCommand(OpenIno);
            SendStoredMsgCommand = new RelayCommand<object>(_sendStoredMsg);
            ModMessageFormCommand = new RelayCommand<object>(_modStoredMsg);
            ModificateMsgCommand = new RelayCommand(ModificateMessage);
            CancelModMsgFormCommand = new RelayCommand(CancelFromModMessage);
            SendCtrlZCommand = new RelayCommand(SendCtrlZ);

            SetMovableCommand = new RelayCommand(SetMovable);
            MoveDownMessageCommand = new RelayCommand<object>(_moveDownStoredMsg);
            MoveUpMessageCommand = new RelayCommand<object>(_moveUpStoredMsg);
            // Both calls are async void: the constructor returns before the project load or the
            // five-second splash delay finish.
            OpenStartupProject();
            SplashOnStart();
        }


        /// <summary>
        /// Draft typed before history browsing began, restored when the cursor returns to -1.
        /// </summary>
        string currentMsg = string.Empty;
        /// <summary>
        /// Maps the cursor to Msg: -1 shows the saved draft, 0..Count-1 shows that entry, and Count
        /// wraps to -1. Setting the cursor inside this method calls it again, and the draft is
        /// shown either way. Example with 3 entries: cursor 3 becomes -1 and Msg becomes
        /// currentMsg.
        /// </summary>
        private void ShowSelectedMsg()
        {
            if (previousMessageIndexer == Messages.Count)
            {
                previousMessageIndexer = -1;
            }
            if (previousMessageIndexer == -1)
            {
                Msg = currentMsg;
                return;
            }
            Msg = Messages[previousMessageIndexer];
        }


        /// <summary>
        /// Steps back through history. From the draft it saves Msg and jumps to the newest entry.
        /// Later calls count down, and going down from 0 reaches -1, which brings back the draft.
        /// With 3 entries: -1, 2, 1, 0, -1.
        /// </summary>
        public void PreviousMessage()
        {
            if(Messages == null || Messages.Count == 0)
            {
                return;
            }
            if(previousMessageIndexer == -1)
            {
                currentMsg = Msg;
                previousMessageIndexer = Messages.Count - 1;
                return;
            }
            previousMessageIndexer--;
        }

        /// <summary>
        /// Steps forward; from the draft it saves Msg and moves to 0, the oldest entry. Going past
        /// the newest reaches Count, and ShowSelectedMsg wraps that to -1.
        /// </summary>
        public void NextMessage()
        {
            if (Messages == null || Messages.Count == 0)
            {
                return;
            }
            if (previousMessageIndexer == -1)
            {
                currentMsg = Msg;
            }
            previousMessageIndexer++;
        }

        /// <summary>
        /// The parameter name hides the Msg property, so every Msg in this method means the text
        /// being recorded, not the input box.
        /// </summary>
        private void AddMsgToMessages(string Msg)
        {
            // An empty collection is replaced too, not only null, which raises a change for the
            // whole Messages property.
            if(Messages == null || Messages.Count == 0)
            {
                Messages = new ObservableCollection<string>();
            }
            // Any text containing Ctrl+Z is stored only as the label, so "abc" + 0x1A and a bare
            // 0x1A give the same history entry.
            if (Msg.Contains(ctrlz.ToString()))
            {
                Msg = ">>ctrlz";
            }
            try
            {
                // IndexOf uses string equality, so resending "AT" takes the old "AT" out and adds
                // it at the end; the list stays unique and ordered by most recent use.
                int foundIndex = Messages.IndexOf(Msg);
                if (foundIndex >= 0)
                {
                    Messages.RemoveAt(foundIndex);
                }
                Messages.Add(Msg);
            }
            catch (Exception ex)
            {
                Diag.Message(ex, this.GetType(), "AddMsgToMessages();");
            }

        }



        /// <summary>
        /// Opens the edit form on a copy of the clicked message. It does nothing if the project has
        /// no messages, if the form is already open, or if the parameter is not exactly
        /// StoredMessage, because a subclass fails the GetType test.
        /// </summary>
        private async void ModMessageForm(object parameter)
        {
            if(Project == null || Project.Messages == null || Project.Messages.Count == 0)
            {
                return;
            }
            if (IsModMessageOpened)
            {
                return;
            }

            if(parameter.GetType() != typeof(StoredMessage))
            {
                return;
            }

            // IndexOf uses the message's equality, so the edit form targets the first matching
            // entry; -1 means the message is not in this project and the form stays closed.
            ModMessageIndex = Project.Messages.IndexOf(((StoredMessage)parameter));
            IsMessagesMovable = false;
            if (ModMessageIndex == -1)
            {
                return;
            }
            // Each field is copied one by one so the edit form never holds the listed object, and
            // the list keeps its old values if the form is cancelled.
            ModMessage = new StoredMessage()
            {
                DefaultParameters = ((StoredMessage)parameter).DefaultParameters,

                Description = ((StoredMessage)parameter).Description,

                Enabled = ((StoredMessage)parameter).Enabled,

                Icon = ((StoredMessage)parameter).Icon,

                IsContainsParameters = ((StoredMessage)parameter).IsContainsParameters,

                Msg = ((StoredMessage)parameter).Msg,

                Name = ((StoredMessage)parameter).Name,

                LastParameter = ((StoredMessage)parameter).LastParameter,

                ParameterDescription = ((StoredMessage)parameter).ParameterDescription,

                ParameterSeparator = ((StoredMessage)parameter).ParameterSeparator

            };

            // The short delay comes after ModMessage is set and before the form opens, so the new
            // ModMessage is in place when the form is shown.
            await Task.Delay(10);
            IsModMessageOpened = true;
        }

        /// <summary>
        /// Closes the form and drops the edit target; it only acts while the form is open, so
        /// calling it twice is harmless.
        /// </summary>
        public void CancelFromModMessage()
        {
            if (!IsModMessageOpened)
            {
                return;
            }

            IsModMessageOpened = false;
            ModMessageIndex = -1;
            ModMessage = null;
            GC.Collect();
        }

        /// <summary>
        /// Saves the edited copy. The form must be open, the index must still be inside the list,
        /// and Msg and Name must be non-empty; otherwise nothing changes. The index is checked
        /// again because the list may have shrunk since the form opened.
        /// </summary>
        private void ModificateMessage()
        {
            if(IsModMessageOpened == false)
            {
                return;
            }
            if(ModMessageIndex == -1 || ModMessageIndex >=Project.Messages.Count)
            {
                return;
            }
            if(ModMessage == null)
            {
                return;
            }
            if(string.IsNullOrEmpty(ModMessage.Msg))
            {
                _view.ShowDiag("Please fill Message textbox!", "Missing data");
                return;
            }
            if (string.IsNullOrEmpty(ModMessage.Name))
            {
                _view.ShowDiag("Please fill Name textbox!", "Missing data");
                return;
            }

            // Writes field by field into the existing object instead of replacing it, so the same
            // instance stays in the collection and bindings to it keep working.
            Project.Messages[ModMessageIndex].DefaultParameters = ModMessage.DefaultParameters;

            Project.Messages[ModMessageIndex].Description = ModMessage.Description;

            Project.Messages[ModMessageIndex].Enabled = ModMessage.Enabled;

            Project.Messages[ModMessageIndex].Icon = ModMessage.Icon;

            Project.Messages[ModMessageIndex].IsContainsParameters = ModMessage.IsContainsParameters;

            Project.Messages[ModMessageIndex].Msg = ModMessage.Msg;

            Project.Messages[ModMessageIndex].Name = ModMessage.Name;
            Project.Messages[ModMessageIndex].ParameterDescription = ModMessage.ParameterDescription;
            Project.Messages[ModMessageIndex].ParameterSeparator = ModMessage.ParameterSeparator;

            ShowSysMsg(string.Format("\"{0}\" modificated", ModMessage.Name));
            _view.ShowOk();
            // Called last because it nulls ModMessage, and the status line above still reads its
            // Name.
            CancelFromModMessage();
        }


        /// <summary>
        /// Sends a stored message. It only reports failure when the port is closed, and it skips
        /// null, non-StoredMessage or empty-text parameters quietly.
        /// </summary>
        private async void SendStoredMessage(object parameter)
        {
            if(!IsConnected)
            {
                _view.ShowFail();
                return;
            }
            if(parameter == null)
            {
                return;
            }

            if(parameter.GetType() != typeof(StoredMessage))
            {
                return;
            }

            StoredMessage storedMsg = parameter as StoredMessage;
            if (string.IsNullOrEmpty(storedMsg.Msg))
            {
                return;
            }

            string msg = storedMsg.Msg;
            if(storedMsg.IsContainsParameters)
            {
                // For messages that take parameters the user is asked each time, with
                // DefaultParameters already in the box. An empty or cancelled answer stops the
                // send. Example: Msg "SET", input "5" and a separator of "," give "SET,5".
                string inputParams = await _view.ShowInputDialog(storedMsg.ParameterDescription, "Parameters", storedMsg.DefaultParameters);
                if(!string.IsNullOrEmpty(inputParams))
                {
                    msg +=storedMsg.GetSeparator();
                    msg += inputParams;
                }
                else
                {
                    return;
                }
            }

            if(string.IsNullOrEmpty(msg))
            {
                return;
            }

            await serial.println(msg);
            // The full line, parameters included, goes into history, so it can be recalled and
            // sent again from the input box.
            AddMsgToMessages(msg);
        }

        /// <summary>
        /// Moves a message one slot toward the top and wraps: the first item goes to the end. With
        /// 4 items, index 0 moves to 3 and index 2 moves to 1.
        /// </summary>
        private void MoveUpMessage(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            if (parameter.GetType() != typeof(StoredMessage))
            {
                return;
            }

            StoredMessage currentMsg = parameter as StoredMessage;
            int currentIndex = Project.Messages.IndexOf(currentMsg);
            
            if (currentIndex == 0)
            {
                Project.Messages.Move(currentIndex, Project.Messages.Count - 1);
                return;
            }

            Project.Messages.Move(currentIndex, currentIndex - 1);


        }


        /// <summary>
        /// Moves a message one slot down and wraps: the last item goes to the front. With 4 items,
        /// index 3 moves to 0 and index 1 moves to 2.
        /// </summary>
        private void MoveDownMessage(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            if (parameter.GetType() != typeof(StoredMessage))
            {
                return;
            }

            StoredMessage currentMsg = parameter as StoredMessage;
            int currentIndex = Project.Messages.IndexOf(currentMsg);


            if (currentIndex == Project.Messages.Count-1)
            {
                Project.Messages.Move(currentIndex, 0);
                return;
            }

            Project.Messages.Move(currentIndex, currentIndex + 1);

        }

        /// <summary>
        /// Opens the project's linked .ino file with its associated program. If none is linked, it
        /// offers to pick one, stores it as a Uri and then asks whether to open it. The new link
        /// only lasts in the file if the project is saved afterwards.
        /// </summary>
        private async void OpenIno()
        {
            if (Project.InoPath == null)
            {
                bool addIno = await _view.ShowQuestDiag("Warning", "Arduino project file wasn't add to this project! Would you like to add path?", "Ok", "Cancel");
                if (!addIno)
                {
                    return;
                }
                IsMessagesMovable = false;
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = "Arduino (*.ino)|*.ino";
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (openFileDialog.ShowDialog() == true)
                {
                    Project.InoPath = new Uri(openFileDialog.FileName);
                    bool Open = await _view.ShowQuestDiag("Question", "Would you like to open?", "Yes", "No");
                    if (!Open)
                    {
                        return;
                    }
                    System.Diagnostics.Process.Start(openFileDialog.FileName);
                    return;
                }
                else
                {
                    return;
                }

            }

            // LocalPath turns the stored file Uri back into a normal path for File.Exists and
            // Process.Start.
            if (!File.Exists(Project.InoPath.LocalPath))
            {
                _view.ShowDiag("File doesn't exist!", "Error");
                return;
            }

            System.Diagnostics.Process.Start(Project.InoPath.LocalPath);
        }


        /// <summary>
        /// Adds the form's message to the project after checking that Msg and Name are filled,
        /// creating the project or its list if either is missing.
        /// </summary>
        private void AddNewMessage()
        {
            if(NewMessage == null)
            {
                return;
            }

            if(string.IsNullOrEmpty(_newMessage.Msg))
            {
                _view.ShowDiag("Please fill Message textbox!", "Missing data");
                return;
            }

            if (string.IsNullOrEmpty(_newMessage.Name))
            {
                _view.ShowDiag("Please fill Name textbox!", "Missing data");
                return;
            }

            if (Project == null)
            {
                Project = new StoredProjects();
            }
            if (Project.Messages == null)
            {
                Project.Messages = new ObservableCollection<StoredMessage>();
            }

            // The form's own object goes into the list, so NewMessage is replaced at once;
            // otherwise later typing in the form would change the stored entry.
            Project.Messages.Add(NewMessage);
            NewMessage = new StoredMessage();
            IsNewMessageOpened = false;
            ShowSysMsg("Message created!");
            _view.ShowOk();
        }

        /// <summary>
        /// Removes SelectedMessage after a yes/no prompt. A missing selection shows a warning, and
        /// a null or empty list returns without a prompt.
        /// </summary>
        private async void RemoveSelectedMessage()
        {
            if(Project == null)
            {
                return;
            }
            if(SelectedMessage == null)
            {
                _view.ShowDiag("Please select removable item!", "Warning");
                return;
            }
            if(Project.Messages == null || Project.Messages.Count == 0)
            {
                return;
            }
            

            bool res = await _view.ShowQuestDiag("Warning", "Are you sure in remove selected item?", "Yes", "Cancel");

            if (res)
            {
                Project.Messages.Remove(SelectedMessage);
                ShowSysMsg("Message removed!");
                _view.ShowOk();
            }



        }

        /// <summary>
        /// Toggles the new-message form. Each call also fills the form with the current input text
        /// and the "Command" icon, so opening it suggests the text just typed.
        /// </summary>
        public void NewMessageForm()
        {
            IsMessagesMovable = false;
            if (NewMessage == null)
            {
                NewMessage = new StoredMessage();
            }

            // Find returns null when no icon has that name, which leaves the form without an icon.
            NewMessage.Icon = Icons.icons.Find(r => r.Name == "Command");

            NewMessage.Msg = Msg;
            IsNewMessageOpened = !IsNewMessageOpened;
        }

        /// <summary>
        /// Offers to save only when the current project has a file path; an unsaved project is
        /// replaced with no prompt.
        /// </summary>
        private async void NewProject()
        {
            IsMessagesMovable = false;
            if (!string.IsNullOrEmpty(projectPath))
            {
                
                bool save = await _view.ShowQuestDiag("Warning", "Would you like to save this project before create a new one?", "Yes", "No");

                if (save)
                {
                    await saveProjectFile();
                }
            }
            // Clearing the saved path stops OpenStartupProject from reopening the old file on the
            // next start.
            Settings.SetSetting(Settings.SettingType.LastProjectPath, string.Empty);
            projectPath = string.Empty;
            Project = new StoredProjects();
            Project.ComPort = SelectedPort;
            Project.Messages = new ObservableCollection<StoredMessage>();
            ShowSysMsg("New Project");
        }


        /// <summary>
        /// Runs the file dialog and load. openProjectFile has already filled history, port, baud
        /// rate and DTR, so the repeat here mainly moves parameter-free messages to the end of
        /// history, since AddMsgToMessages removes duplicates.
        /// </summary>
        private async void OpenProject()
        {

            IsProgress = true;
            bool res = await openProjectFile();

            if (res && Project != null)
            {
                IsMessagesMovable = false;
                if (Project.Messages != null && Project.Messages.Count != 0)
                {


                    foreach (var msg in Project.Messages)
                    {
                        if (!msg.IsContainsParameters)
                        {
                            AddMsgToMessages(msg.Msg);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(Project.ComPort))
                {
                    trySetPort(Project.ComPort);
                }

                // Project.Baudrate is an index into Baudrates; the range check skips indexes that
                // the list does not have.
                if (Project.Baudrate >= 0 && Project.Baudrate < Baudrates.Count)
                {
                    SelectedBaudrateIndex = Project.Baudrate;
                }

                IsDtrEnabled = Project.DtrEnable;
                _view.ShowOk();
            }
            else
            {
                _view.ShowFail();
            }
            IsProgress = false;
        }

        /// <summary>
        /// Writes the current connection settings into the project and saves it. A null project is
        /// only replaced with an empty one and nothing is written; a project without a name is
        /// refused.
        /// </summary>
        private async void SaveProject()
        {
            if (Project == null)
            {
                Project = new StoredProjects();
                return;
            }

            if(string.IsNullOrEmpty(Project.Name))
            {
                _view.ShowDiag("Please fill out project name before save!", "Warning");
                return;
            }

            Project.ComPort = SelectedPort;
            // Stores the list index, not the rate, so a file only restores the same rate while
            // Baudrates keeps this order.
            Project.Baudrate = SelectedBaudrateIndex;
            Project.DtrEnable = IsDtrEnabled;
            IsProgress = true;
            await saveProjectFile();
            IsProgress = false;
            _view.ShowOk();
        }

        
        /// <summary>
        /// Loads a project file on a worker thread and applies its port, baud rate and DTR
        /// settings. Returns false and resets to an empty project and path on any exception,
        /// including a missing file or bad JSON.
        /// </summary>
        private Task<bool> openProjectFile(string _fileName)
        {
            return Task.Run(() =>
            {
                try
                {
                    using (StreamReader sr = File.OpenText(_fileName))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        // Deserialize returns null for a file whose JSON is just null, which skips
                        // the block below while the method still reports success.
                        Project = (StoredProjects)serializer.Deserialize(sr, typeof(StoredProjects));
                    }
                    projectPath = _fileName;

                    if (Project != null)
                    {

                        if (Project.Messages != null && Project.Messages.Count != 0)
                        {
                            foreach (var msg in Project.Messages)
                            {
                                // History is a UI-bound ObservableCollection, so additions are
                                // sent to the UI thread; every message text is added, including
                                // ones that take parameters.
                                _view.Dispatcher.Invoke(() => AddMsgToMessages(msg.Msg));
                            }
                        }
                        if (!string.IsNullOrEmpty(Project.ComPort))
                        {
                            trySetPort(Project.ComPort);
                        }

                        if (Project.Baudrate >= 0 && Project.Baudrate < Baudrates.Count)
                        {
                            SelectedBaudrateIndex = Project.Baudrate;
                        }

                        IsDtrEnabled = Project.DtrEnable;
                    }
                    ShowSysMsg("Project Opened!");
                    return true;
                }
                catch(Exception ex)
                {
                    Diag.Message(ex, this.GetType(), "openProjectFile(string _fileName);");
                    _view.ShowDiag("Couldn't open project file!", "Error");
                    ShowSysMsg("Couldn't open project!");
                    projectPath = string.Empty;
                    Project = new StoredProjects();
                    return false;
                }
            });
        }

        /// <summary>
        /// Shows the open dialog and stores the chosen file as the startup project if it loads. A
        /// failed load clears that setting, and a cancelled dialog returns false without touching
        /// it.
        /// </summary>
        public async Task<bool> openProjectFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "Serinda Project File (*.srd)|*.srd";
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (openFileDialog.ShowDialog() == true)
            {
                bool res = await openProjectFile(openFileDialog.FileName);
                if (res)
                {
                    Settings.SetSetting(Settings.SettingType.LastProjectPath, openFileDialog.FileName);
                    return true;
                }
                else
                {
                    Settings.SetSetting(Settings.SettingType.LastProjectPath, string.Empty);
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the project as JSON on a worker thread. With no known path it first shows a save
        /// dialog on the UI thread, and cancelling it returns false. Returns true only after the
        /// file is written and its path saved as the startup project.
        /// </summary>
        public Task<bool> saveProjectFile()
        {
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(projectPath))
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.DefaultExt = ".srd";
                    // Suggests the project name as the file name; SaveProject has already required
                    // that name to be non-empty.
                    sfd.FileName = Project.Name + ".srd";

                    sfd.Filter = "Serinda Project File (*.srd)|*.srd";
                    sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                    bool? result = _view.Dispatcher.Invoke(() => sfd.ShowDialog());
                    if (result == true)
                    {
                        projectPath = sfd.FileName;
                    }
                    else
                    {
                        return false;
                    }
                }

                if (!string.IsNullOrEmpty(projectPath))
                {
                    try
                    {
                        // CreateText replaces any existing file at the path, so every save writes
                        // the whole project again.
                        using (StreamWriter sw = File.CreateText(projectPath))
                        {
                            JsonSerializer serializer = new JsonSerializer();
                            //serialize object directly into file stream
                            serializer.Serialize(sw, Project);
                        }

                        Settings.SetSetting(Settings.SettingType.LastProjectPath, projectPath);
                        ShowSysMsg("Project Saved!");
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Diag.Message(ex, this.GetType(), "SaveProject();");
                        _view.ShowDiag("Couldn't save project!", "Error");
                        ShowSysMsg("Couldn't save project!");
                    }

                }

                return false;
            });
        }

        /// <summary>
        /// Reloads the project used last, if Settings has one. A failed load clears the setting so
        /// the next start does not try the same path again. It sets IsProgress but does not clear
        /// it; SplashOnStart does that after its delay.
        /// </summary>
        public async void OpenStartupProject()
        {

            string lastProjectPath = Settings.ReadSetting(Settings.SettingType.LastProjectPath);
            if(string.IsNullOrEmpty(lastProjectPath))
            {
                return;
            }

            IsProgress = true;
            try
            {
               bool res = await openProjectFile(lastProjectPath);
                if (!res)
                {
                    Settings.SetSetting(Settings.SettingType.LastProjectPath, string.Empty);
                }
            }
            catch(Exception ex)
            {
                Diag.Message(ex, this.GetType(), "OpenStartupProject();");
            }
        }

        
        private void ShowSysMsg(string msg)
        {
            // Prefixes every status line with the current time from Assistants.TimeConvert.
            SysMsg = Assistants.TimeConvert(DateTime.Now) + " - " + msg;
        }

        public void ClearOutput()
        {
            SerialMonitor = string.Empty;
        }


        public void SliderControl()
        {
            IsSliderOpened = !IsSliderOpened;
            IsMessagesMovable = false;
        }

        public void SetMovable()
        {
            IsMessagesMovable = !IsMessagesMovable;
        }

        /// <summary>
        /// Sends the input line when connected. The history label "&gt;&gt;ctrlz", in any letter
        /// case, is swapped for the real Ctrl+Z character before sending, which pairs with
        /// AddMsgToMessages turning it back into the label.
        /// </summary>
        public async void SendMsg()
        {
            if(!IsConnected)
            {
                return;
            }
            if(string.IsNullOrEmpty(Msg))
            {
                return;
            }
            if(Msg.ToLower().Equals(">>ctrlz"))
            {
                Msg = ctrlz.ToString();
            }
            await serial.println(Msg);
            AddMsgToMessages(Msg);
            Msg = string.Empty;
        }

        /// <summary>
        /// Puts Ctrl+Z into the input box and reuses SendMsg; if the port is closed, SendMsg
        /// returns early and the character stays in the box.
        /// </summary>
        private void SendCtrlZ()
        {
            Msg = ctrlz.ToString();
            SendMsg();
        }

        /// <summary>
        /// Only acts on an open connection: it closes the port, waits two seconds and connects
        /// again with the current port, rate and DTR settings.
        /// </summary>
        private async void Reconnect()
        {
            if(!IsConnected)
            {
                  return;
            }
            Disconnect();
            IsProgress = true;
            await Task.Delay(2000);
            Connect();            
        }

        /// <summary>
        /// Needs a chosen port and a baud index of zero or more. Connect controls are turned off
        /// while begin runs and turned back on only if it fails.
        /// </summary>
        private async void Connect()
        {
            if(string.IsNullOrEmpty(SelectedPort))
            {
                _view.ShowDiag("Please choose a COM port before you try connect to device!", "Missing COM port");
                return;
            }
            if(SelectedBaudrateIndex < 0)
            {
                _view.ShowDiag("Please choose a Baudrate before you try connect to device!", "Missing Baudrate");

                return;
            }

            IsConnectControlsEnabled = false;
            IsProgress = true;
            // Passes the rate value, not the index checked above, along with the DTR setting;
            // begin returns false on failure.
            bool res = await serial.begin(SelectedBaudrate, SelectedPort, IsDtrEnabled);
            if (!res)
            {
                IsProgress = false;
                IsConnectControlsEnabled = true;
                _view.ShowDiag("Couldn't connect to device! Please check connection!", "Fail");
                return;
            }

            IsConnected = true;
            IsDisconnectControlsEnabled = true;
            IsProgress = false;
            ShowSysMsg("Connected to Port");

        }

        /// <summary>
        /// Does nothing when not connected; otherwise it flips the UI state and calls serial.end
        /// before enabling the connect controls again.
        /// </summary>
        private void Disconnect()
        {
            if(!IsConnected)
            {
                return;
            }
            IsDisconnectControlsEnabled = false;
            IsConnected = false;
            IsProgress = true;
            serial.end();
            IsConnectControlsEnabled = true;
            IsProgress = false;
            ShowSysMsg("Disconnected");
        }

        /// <summary>
        /// DataReceived is raised by SerialPort off the UI thread, and each event starts one
        /// Listener pass.
        /// </summary>
        private async void RecievedMessageHandler(object sender, SerialDataReceivedEventArgs e)
        {
            if (!readToken.IsCancellationRequested)
            {
                await Listener();
            }
        }

        /// <summary>
        /// Reads whatever is buffered when it runs. The lock keeps overlapping passes in order, and
        /// an exception is logged rather than thrown back to the event handler.
        /// </summary>
        public Task Listener()
        {
            return Task.Run(() =>
            {
                try
                {
                    lock (listenerLock)
                    {
                        // A pass that finds no bytes does nothing, so events whose data an earlier
                        // pass already read cost nothing.
                        if (serial.availabe() > 0)
                        {
                            // Waits about a millisecond before reading, so bytes that arrive just
                            // after the event are picked up in the same read.
                            Task.Delay(1).Wait();
                            SerialMonitor += serial.read();
                            LastRecievedTime = "Last recieved at " + Assistants.TimeConvert(DateTime.Now);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Diag.Message(ex, this.GetType(), "Listener();");
                }
            }, readToken);
        }

        /// <summary>
        /// Selects the port only if it is in Ports; otherwise the current selection stays.
        /// </summary>
        private void trySetPort(string port)
        {
            if (!string.IsNullOrEmpty(port) && Ports.IndexOf(port) >= 0)
            {
                SelectedPortIndex = Ports.IndexOf(port);
            }
        }
        /// <summary>
        /// Asks the Serial wrapper for port names and rebuilds Ports only when it returns some, so
        /// an empty scan keeps the old list. It then reselects the port saved in Settings.
        /// </summary>
        private async void RefreshPorts()
        {
            IsProgress = true;
            string[] ports = await serial.getPorts();
            if (ports != null && ports.Count() != 0)
            {
                Ports = new ObservableCollection<string>();
                foreach (string port in ports)
                {
                    Ports.Add(port);
                }
                trySetPort(Settings.ReadSetting(Settings.SettingType.ComPort));
            }
            // Before the splash finishes, the busy state is left on and SplashOnStart clears it.
            if (isSplashed)
            {
                IsProgress = false;
            }
            
        }

        /// <summary>
        /// Keeps the startup busy state for five seconds, then marks the splash as done so later
        /// refreshes can clear IsProgress themselves.
        /// </summary>
        private async void SplashOnStart()
        {
            await Task.Delay(5000);
            IsProgress = false;
            isSplashed = true;
        }

        /// <summary>
        /// One-time setup called from the constructor: it creates serial and hooks DataReceived to
        /// RecievedMessageHandler, builds the fixed baud list, then restores saved settings and
        /// starts the first port scan.
        /// </summary>
        private void Loader()
        {
            IsProgress = true;
            serial = new Serial();
            serial.com.DataReceived += new SerialDataReceivedEventHandler(RecievedMessageHandler);

            // The order of this list sets the meaning of every saved baud index; for example index
            // 4 is 9600, and adding a rate in the middle would change what stored indexes mean.
            Baudrates = new ObservableCollection<int>();
            Baudrates.Add(300);
            Baudrates.Add(1200);
            Baudrates.Add(2400);
            Baudrates.Add(4800);
            Baudrates.Add(9600);
            Baudrates.Add(19200);
            Baudrates.Add(38400);
            Baudrates.Add(57600);
            Baudrates.Add(74880);
            Baudrates.Add(115200);
            Baudrates.Add(230400);
            Baudrates.Add(250000);
            Baudrates.Add(500000);
            Baudrates.Add(1000000);
            string baudrateI = Settings.ReadSetting(Settings.SettingType.Baudrate);
            if (string.IsNullOrEmpty(baudrateI))
            {
                // With no saved value, index 0 (300) is selected; the setter saves that choice
                // straight away.
                SelectedBaudrateIndex = 0;
            }
            else
            {
                // The saved text is parsed without a range check here, and the index setter saves
                // it back unchanged.
                SelectedBaudrateIndex = int.Parse(baudrateI);
            }

            string autoscroll = Settings.ReadSetting(Settings.SettingType.AutoScroll);
            if (!string.IsNullOrEmpty(autoscroll))
            {
                AutoScrollEnabled = bool.Parse(autoscroll);
            }

            string sendenter = Settings.ReadSetting(Settings.SettingType.SendViaEnter);
            if (!string.IsNullOrEmpty(sendenter))
            {
                SendViaEnterEnabled = bool.Parse(sendenter);
            }

            string dtr = Settings.ReadSetting(Settings.SettingType.DtrEnabled);
            if(!string.IsNullOrEmpty(dtr))
            {
                IsDtrEnabled = bool.Parse(dtr);
            }

            string ctr = Settings.ReadSetting(Settings.SettingType.CtrEnabled);
            if (!string.IsNullOrEmpty(ctr))
            {
                IsCtrEnabled = bool.Parse(ctr);
            }


            // RefreshPorts is async void, so the first port scan is still running when the
            // constructor goes on to wire commands.
            RefreshPorts();
        }


    }
}
