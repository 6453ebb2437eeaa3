/*
 * A bindable project record that groups a collection of StoredMessage entries with connection
 * values (port name, baud rate, DtrEnable flag) and a Uri to a file. Each setter stores the value
 * and then raises a change notification under the property name.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;

namespace Velvorio.Models
{
    public class StoredProjects : ObservableObject
    {
        /// <summary>
        /// Starts as an empty collection rather than null, so callers can add messages straight
        /// away. Assigning Messages replaces the whole collection and notifies, while adds and
        /// removes are reported by the collection itself.
        /// </summary>
        private ObservableCollection<StoredMessage> _messages = new ObservableCollection<StoredMessage>();
       
        private double software_version = 1.0;
        /// <summary>
        /// Name and Description start as empty strings, while ComPort and InoPath start null and
        /// Baudrate starts at 0 until set.
        /// </summary>
        private string _name = "";
        private string _description = "";
        private string _comPort;
        private int _baudrate;
        private Uri _inoPath;
        private bool _dtrEnable;

        public StoredProjects()
        {
            software_version = 1.0;
        }


        public ObservableCollection<StoredMessage> Messages
        {
            get { return _messages; }
            set { _messages = value; RaisePropertyChanged("Messages"); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged("Name"); }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; RaisePropertyChanged("Description"); }
        }

        
        public string ComPort
        {
            get { return _comPort; }
            set { _comPort = value; RaisePropertyChanged("ComPort"); }
        }

        public int Baudrate
        {
            get { return _baudrate; }
            set { _baudrate = value; RaisePropertyChanged("Baudrate"); }
        }

        public Uri InoPath
        {
            get { return _inoPath; }
            set { _inoPath = value; RaisePropertyChanged("InoPath"); }
        }
        public bool DtrEnable
        {
            get { return _dtrEnable; }
            set { _dtrEnable = value; RaisePropertyChanged("DtrEnable"); }
        }
    }
}
