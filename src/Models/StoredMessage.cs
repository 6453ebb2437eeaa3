/*
 * A bindable record for one stored message: each property setter assigns its backing field and
 * then raises a change notification under the property's own name, so bound views update.
 * GetSeparator turns the separator text a user can type into the actual character string to use.
 */
using GalaSoft.MvvmLight;
using System;

namespace Velvorio.Models
{
    public class StoredMessage: ObservableObject
    {
        private string _msg;
        private string _description;
        private string _name;
        /// <summary>
        /// New messages start enabled and with a colon as separator; every other field starts null
        /// or false.
        /// </summary>
        private bool _enabled = true;
        private bool _isContainsParameters;
        private string _defaulParameters;
        private string _parameterDescription;
        private string _parameterSeparator = ":";
        private string _lastParameter;
        private IconModel _icon;

        /// <summary>
        /// Notification is raised on every assignment, even when the new value equals the old one.
        /// </summary>
        public string Msg
        {
            get { return _msg; }
            set { _msg = value; RaisePropertyChanged("Msg"); }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; RaisePropertyChanged("Description"); }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged("Name"); }
        }
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; RaisePropertyChanged("Enabled"); }
        }
        public bool IsContainsParameters
        {
            get { return _isContainsParameters; }
            set { _isContainsParameters = value; RaisePropertyChanged("IsContainsParameters"); }
        }
        public string DefaultParameters
        {
            get { return _defaulParameters; }
            set { _defaulParameters = value; RaisePropertyChanged("DefaultParameters"); }
        }
        public string ParameterDescription
        {
            get { return _parameterDescription; }
            set { _parameterDescription = value; RaisePropertyChanged("ParameterDescription"); }
        }
        public string ParameterSeparator
        {
            get { return _parameterSeparator; }
            set { _parameterSeparator = value; RaisePropertyChanged("ParameterSeparator"); }
        }
        /// <summary>
        /// Falls back to a colon for null or empty text, and turns the two-character escapes
        /// backslash-n, backslash-t and backslash-r into newline, tab and carriage return. For
        /// example, a stored backslash followed by t yields a single tab. Only an exact match
        /// converts, so any other text, including a longer string that contains such an escape, is
        /// returned unchanged.
        /// </summary>
        public String GetSeparator()
        {
            if (string.IsNullOrEmpty(ParameterSeparator)) return ":";
            else if (ParameterSeparator == "\\n") return "\n";
            else if (ParameterSeparator == "\\t") return "\t";
            else if (ParameterSeparator == "\\r") return "\r";
            return ParameterSeparator;
        }

        /// <summary>
        /// Unlike the other properties, its setter raises no change notification, so bound views
        /// are not told when it changes.
        /// </summary>
        public string LastParameter
        {
            get { return _lastParameter; }
            set { _lastParameter = value; }
        }

        public IconModel Icon
        {
            get { return _icon; }
            set { _icon = value; RaisePropertyChanged("Icon"); }
        }
    }
}
