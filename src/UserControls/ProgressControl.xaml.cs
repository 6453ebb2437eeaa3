/*
 * Turns a bool into a spinning busy indicator. Setting IsProgress to true enters
 * IndeterminateState, whose storyboard repeats forever, turning the inner ball clockwise and the
 * outer ball counter-clockwise once per second. False moves to the empty Normal state, which stops
 * that storyboard.
 */
using System.Windows;
using System.Windows.Controls;

namespace Velvorio.UserControls
{
    /// <summary>
    /// Logique d'interaction pour ProgressControl.xaml
    /// </summary>
    public partial class ProgressControl : UserControl
    {
        /// <summary>
        /// Defaults to false, so the indicator stays still until true is set.
        /// </summary>
        public static readonly DependencyProperty _state = DependencyProperty.Register("IsProgress", typeof(bool), typeof(ProgressControl), new PropertyMetadata(false, new PropertyChangedCallback(StateChanged)));
        

        public ProgressControl()
        {
            InitializeComponent();
        }


        
        public void ChangeState(bool newState)
        {
            if (newState)
            {
                VisualStateManager.GoToState(this, IndeterminateState.Name, true);
            }
            else
            {
                VisualStateManager.GoToState(this, Normal.Name, true);
            }
        }


        public bool IsProgress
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
        /// Runs on each IsProgress change and forwards the new value to ChangeState for that
        /// instance only.
        /// </summary>
        private static void StateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            if (sender.GetType() == typeof(ProgressControl))
            {
                var progresssender = sender as ProgressControl;
                progresssender.ChangeState((bool)e.NewValue);
            }
        }

        
    }
}
