/*
 * Shows or hides an edit form and keeps its icon picker in step with the bound Message. Setting
 * IsOpened fires StateChanged, which calls ChangeState. Opening makes the form visible and
 * preselects the list icon whose Name matches the message's icon, and closing collapses it.
 * Picking an icon writes it straight into Message.Icon, and an empty message is created first if
 * none is bound.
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
    /// Logique d'interaction pour ModMessageFormControl.xaml
    /// </summary>
    public partial class ModMessageFormControl : UserControl
    {
        /// <summary>
        /// Starts false like the collapsed markup, so the form appears only once true is set.
        /// </summary>
        public static readonly DependencyProperty _state = DependencyProperty.Register("IsOpened", typeof(bool), typeof(ModMessageFormControl), new PropertyMetadata(false, new PropertyChangedCallback(StateChanged)));
        public static readonly DependencyProperty _selectedIcon = DependencyProperty.Register("SelectedIcon", typeof(IconModel), typeof(ModMessageFormControl), new PropertyMetadata(new IconModel()));
        /// <summary>
        /// Every instance defaults to the shared Icons.icons list, which feeds the combo box items.
        /// </summary>
        public static readonly DependencyProperty _icons = DependencyProperty.Register("IconCollection", typeof(List<IconModel>), typeof(ModMessageFormControl), new PropertyMetadata(Icons.icons));
        public static readonly DependencyProperty _msg = DependencyProperty.Register("Message", typeof(StoredMessage), typeof(ModMessageFormControl), new PropertyMetadata(null));

        public ModMessageFormControl()
        {
            InitializeComponent();
        }

        


        /// <summary>
        /// A direct call changes only the visual state and leaves IsOpened as it was.
        /// </summary>
        public void ChangeState(bool newState)
        {
            if (newState)
            {
                VisualStateManager.GoToState(this, OpenedState.Name, true);

                if (Message != null && Message.Icon != null)
                {
                    // Matching is by Name, so the list's own entry is selected even when the
                    // message holds a different object; no match sets the selection to null. The
                    // change raises SelectionChanged, which writes that list entry back into
                    // Message.Icon.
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
        private static void StateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            if (sender.GetType() == typeof(ModMessageFormControl))
            {
                var modmessageform = sender as ModMessageFormControl;
                modmessageform.ChangeState((bool)e.NewValue);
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
        /// The null check on the selection comes after the message check. A cleared combo box
        /// therefore never blanks Message.Icon, but a missing Message is still replaced.
        /// </summary>
        private void iconSelectorCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(Message == null) { Message = new StoredMessage(); }
            if (iconSelectorCombobox.SelectedItem == null){return;}

            Message.Icon = iconSelectorCombobox.SelectedItem as IconModel;
        }
    }
}
