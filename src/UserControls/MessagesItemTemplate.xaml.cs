/*
 * Renders one stored message as a list row and turns mouse input into commands that the host
 * supplies through dependency properties. Hovering raises the send button to full opacity and
 * leaving dims it to half. Clicking send, up or down hands the row's Message to the matching
 * command when that command is set and allows it. IsMovable drives the visibility of the move
 * buttons, and while it is true the edit entry in the context menu does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvorio.Models;

namespace Velvorio.UserControls
{
    /// <summary>
    /// Logique d'interaction pour MessagesItemTemplate.xaml
    /// </summary>
    public partial class MessagesItemTemplate : UserControl
    {
        /// <summary>
        /// Registered as Message, the item handed to every command; its change callback only
        /// returns.
        /// </summary>
        public static readonly DependencyProperty _msg = DependencyProperty.Register("Message", typeof(StoredMessage), typeof(MessagesItemTemplate), new PropertyMetadata(new StoredMessage(), new PropertyChangedCallback(MessageChanged)));
        /// <summary>
        /// Defaults to false, so the move buttons start collapsed as in the markup until a true
        /// value reaches IsMovableChanged.
        /// </summary>
        public static readonly DependencyProperty _isMovable = DependencyProperty.Register("IsMovable", typeof(bool), typeof(MessagesItemTemplate), new PropertyMetadata(false, new PropertyChangedCallback(IsMovableChanged)));
        /// <summary>
        /// The four command properties have no default, so each stays null until bound, and its
        /// handler then returns early.
        /// </summary>
        public static readonly DependencyProperty _modCommand = DependencyProperty.Register("ModCommand",     typeof(ICommand),  typeof(MessagesItemTemplate), new PropertyMetadata());
        public static readonly DependencyProperty _sendCommand = DependencyProperty.Register("SendCommand",    typeof(ICommand), typeof(MessagesItemTemplate), new PropertyMetadata());
        public static readonly DependencyProperty _moveUpCommand = DependencyProperty.Register("MoveUpCommand",   typeof(ICommand), typeof(MessagesItemTemplate), new PropertyMetadata());
        public static readonly DependencyProperty _moveDownCommand = DependencyProperty.Register("MoveDownCommand", typeof(ICommand), typeof(MessagesItemTemplate), new PropertyMetadata());

        public MessagesItemTemplate()
        {
            InitializeComponent();
            // Hover states are wired here rather than in markup; the object-typed parameters
            // accept MouseEventArgs through delegate contravariance.
            this.MouseEnter += mouseOver;
            this.MouseLeave += mouseLeave;
        }

        private void mouseOver(object sender, object e)
        {
            VisualStateManager.GoToState(this, MouseOverState.Name, true);
        }

        private void mouseLeave(object sender, object e)
        {
            VisualStateManager.GoToState(this, MouseLeaveState.Name, true);
        }


        /// <summary>
        /// Handles the Modifier item in the context menu. A movable row returns without editing;
        /// otherwise ModCommand is checked with the control itself as the parameter but executed
        /// with Message.
        /// </summary>
        private void mouseDown(object sender, object e)
        {
            if (IsMovable == true)
            {
                return;
            }

            if (ModCommand == null)
            {
                return;
            }
            if (ModCommand.CanExecute(this))
            {
                ModCommand.Execute(Message);
            }
        }

        /// <summary>
        /// Both MoveStates use a zero key time, so the move buttons appear or collapse at once with
        /// no fade.
        /// </summary>
        private void setMovable(bool value)
        {
            if (value)
            {
                VisualStateManager.GoToState(this, ShowMoveState.Name, true);
            }
            else
            {
                VisualStateManager.GoToState(this, HideMoveState.Name, true);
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

       
        private static void MessageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
            {
                return;
            }
        }


        public bool IsMovable
        {
            get { return (bool)GetValue(_isMovable); }
            set { SetValue(_isMovable, value); }
        }

        /// <summary>
        /// Static callback shared by every instance, which casts the sender back to update that
        /// row. The exact type check means an instance of a subclass is not updated.
        /// </summary>
        private static void IsMovableChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue ) { return; }

            if(sender.GetType() == typeof(MessagesItemTemplate))
            {
                (sender as MessagesItemTemplate).setMovable((bool)e.NewValue);
            }
        }

        public ICommand ModCommand
        {
            get { return (ICommand)GetValue(_modCommand); }
            set { SetValue(_modCommand, value); }
        }       

        public ICommand SendCommand
        {
            get { return (ICommand)GetValue(_sendCommand); }
            set { SetValue(_sendCommand, value); }
        }

        public ICommand MoveUpCommand
        {
            get { return (ICommand)GetValue(_moveUpCommand); }
            set { SetValue(_moveUpCommand, value); }
        }       

        public ICommand MoveDownCommand
        {
            get { return (ICommand)GetValue(_moveDownCommand); }
            set { SetValue(_moveDownCommand, value); }
        }

        
        /// <summary>
        /// The 0.8 pressed opacity is applied only after the command runs, and it holds until the
        /// next enter or leave event replaces it.
        /// </summary>
        private void SendButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SendCommand == null)
            {
                return;
            }
            if (SendCommand.CanExecute(this))
            {
                SendCommand.Execute(Message);
                VisualStateManager.GoToState(this, MouseDownState.Name, true);
            }
        }

        /// <summary>
        /// The row passes only its Message and keeps no index, so the command's supplier must find
        /// and move the item.
        /// </summary>
        private void UpButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MoveUpCommand == null)
            {
                return;
            }
            if (MoveUpCommand.CanExecute(this))
            {
                MoveUpCommand.Execute(Message);
            }


        }

        /// <summary>
        /// Same pattern as UpButton_MouseDown, using MoveDownCommand.
        /// </summary>
        private void DownButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MoveDownCommand == null)
            {
                return;
            }
            if (MoveDownCommand.CanExecute(this))
            {
                MoveDownCommand.Execute(Message);
            }
        }
    }
}
