/*
 * A panel whose IsOpened dependency property drives two visual states. Each change to the property
 * calls ChangeState, which moves the control to OpenedState or ClosedState with transitions. The
 * panel also keeps the selected entry of lastMessageList scrolled into view.
 */
using System;

using System.Windows;
using System.Windows.Controls;

namespace Velvorio.UserControls
{
    /// <summary>
    /// Interaction logic for RightSideControl.xaml
    /// </summary>
    public partial class RightSideControl : UserControl
    {

        /// <summary>
        /// Registered under the name IsOpened with default true. WPF does not invoke the callback
        /// for the default value, so this path only changes the visual state once IsOpened is set
        /// to a different value.
        /// </summary>
        public static readonly DependencyProperty _state = DependencyProperty.Register("IsOpened", typeof(bool), typeof(RightSideControl), new PropertyMetadata(true, new PropertyChangedCallback(StateChanged)));

        public RightSideControl()
        {
            InitializeComponent();
        }
        public void ChangeState(Boolean newState)
        {
            if (newState)
                VisualStateManager.GoToState(this, OpenedState.Name, true);
            else
                VisualStateManager.GoToState(this, ClosedState.Name, true);
        }

        public bool IsOpened
        {
            get { return (bool)GetValue(_state); }
            set { SetValue(_state, value); }
        }

        private static void StateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
                return;

            // The exact-type test means an instance of a subclass is ignored here.
            if (sender.GetType() == typeof(RightSideControl))
            {
                (sender as RightSideControl).ChangeState((bool)e.NewValue);
            }
        }

        private void lastMessageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means nothing is selected, for example after the list is cleared, so there is no
            // item to scroll to.
            if (lastMessageList.SelectedIndex == -1)
                return;

            lastMessageList.ScrollIntoView(lastMessageList.SelectedItem);
        }
    }
}
