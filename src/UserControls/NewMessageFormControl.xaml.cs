/*
 * Drives a creation form that slides between visible and collapsed and lets the user choose an
 * icon for the message being built. A change to IsOpened reaches ChangeState through StateChanged.
 * Opening shows the panel and, if the bound message already has an icon, selects the icon
 * collection entry with the same Name. Selections in the combo box are stored directly on
 * Message.Icon, so the bound message object is updated in place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Velvorio.Models;

namespace Velvorio.UserControls
{
    /// <summary>
    /// Logique d'interaction pour NewMessageFormControl.xaml
    /// </summary>
    public partial class NewMessageFormControl : UserControl
    {
        /// <summary>
        /// False by default, matching the collapsed border1, so nothing shows until IsOpened
        /// becomes true.
        /// </summary>
        public static readonly DependencyProperty _state = DependencyProperty.Register("IsOpened", typeof(bool), typeof(NewMessageFormControl), new PropertyMetadata(false, new PropertyChangedCallback(StateChanged)));
        public static readonly DependencyProperty _selectedIcon = DependencyProperty.Register("SelectedIcon", typeof(IconModel), typeof(NewMessageFormControl), new PropertyMetadata(new IconModel()));
        /// <summary>
        /// The shared Icons.icons list is the default item source for every instance.
        /// </summary>
        public static readonly DependencyProperty _icons = DependencyProperty.Register("IconCollection", typeof(List<IconModel>), typeof(NewMessageFormControl), new PropertyMetadata(Icons.icons));
        public static readonly DependencyProperty _msg = DependencyProperty.Register("Message", typeof(StoredMessage), typeof(NewMessageFormControl), new PropertyMetadata(null));

        public NewMessageFormControl()
        {
            InitializeComponent();
        }


        
        /// <summary>
        /// Called from StateChanged; calling it directly alters only the visual state, not
        /// IsOpened.
        /// </summary>
        public void ChangeState(bool newState)
        {
            if (newState)
            {
                VisualStateManager.GoToState(this, OpenedState.Name, true);

                if(Message != null && Message.Icon != null)
                {
                    // For example, a message whose icon Name equals an entry's Name selects that
                    // entry even when the objects differ; with no match, SelectedItem becomes
                    // null. Setting the selection raises SelectionChanged, which copies the entry
                    // into Message.Icon.
                    iconSelectorCombobox.SelectedItem = IconCollection.Where(r => r.Name == Message.Icon.Name).FirstOrDefault();
                }
            }
            else
            {
                VisualStateManager.GoToState(this, ClosedState.Name, true);
            }
        }


        public bool IsOpened
        {
            get
            {
                return (bool)GetValue(_state);
            }
            set
            {
                SetValue(_state, value);
            }
        }
        /// <summary>
        /// Static and shared by all instances; only an exact NewMessageFormControl sender is
        /// forwarded to ChangeState.
        /// </summary>
        private static void StateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            if (sender.GetType() == typeof(NewMessageFormControl))
            {
                var newmessageform = sender as NewMessageFormControl;
                newmessageform.ChangeState((bool)e.NewValue);
            }
        }

        public IconModel SelectedIcon
        {
            get
            {
                return (IconModel)GetValue(_selectedIcon);
            }
            set
            {
                SetValue(_selectedIcon, value);
            }
        }

        public List<IconModel> IconCollection
        {
            get
            {
                return (List<IconModel>)GetValue(_icons);
            }
            set
            {
                SetValue(_icons, value);
            }
        }

        public StoredMessage Message
        {
            get
            {
                return (StoredMessage)GetValue(_msg);
            }
            set
            {
                SetValue(_msg, value);
            }
        }

        
        /// <summary>
        /// A Message is created before the selection is checked, so a null selection still leaves a
        /// new empty message bound, while the existing icon is kept.
        /// </summary>
        private void iconSelectorCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(Message == null) { Message = new StoredMessage(); }
            if (iconSelectorCombobox.SelectedItem == null){return;}

            Message.Icon = iconSelectorCombobox.SelectedItem as IconModel;
        }
    }
}
