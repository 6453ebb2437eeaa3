/*
 * A button-like control with the same IsOpened-to-visual-state wiring as RightSideControl, plus a
 * bindable Command that runs when the mouse is pressed on it. The command is executed with a null
 * parameter, and only when CanExecute(null) returns true.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvorio.UserControls
{
    /// <summary>
    /// Interaction logic for SliderControlButton.xaml
    /// </summary>
    public partial class SliderControlButton : UserControl
    {

        /// <summary>
        /// Default true; the change callback is not raised for the default, so OpenedState or
        /// ClosedState is entered through this path only after IsOpened changes.
        /// </summary>
        public static readonly DependencyProperty _state = DependencyProperty.Register("IsOpened", typeof(bool), typeof(SliderControlButton), new PropertyMetadata(true, new PropertyChangedCallback(StateChanged)));

        public SliderControlButton()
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

            // The exact-type check means subclass instances do not get ChangeState called.
            if (sender.GetType() == typeof(SliderControlButton))
            {
                (sender as SliderControlButton).ChangeState((bool)e.NewValue);
            }
        }



        public ICommand Command
        {
            get { return (ICommand)GetValue(_command); }
            set { SetValue(_command, value); }
        }

        /// <summary>
        /// No default value is given, so Command is null until bound or set, and the mouse handler
        /// then does nothing.
        /// </summary>
        public static readonly DependencyProperty _command = DependencyProperty.Register("Command", typeof(ICommand), typeof(SliderControlButton), new PropertyMetadata());

        /// <summary>
        /// Runs on mouse press rather than release, and passes null to both CanExecute and Execute,
        /// so a command that needs a parameter receives none.
        /// </summary>
        private void button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Command == null)
                return;

            if (Command.CanExecute(null))
            {
                Command.Execute(null);
            }
        }
    }
}
