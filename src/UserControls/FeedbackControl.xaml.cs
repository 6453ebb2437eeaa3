/*
 * Shows brief success or failure feedback over its content by switching visual states. ShowOk or
 * ShowFail fades in the green or red layer with its image, waits 1.5 seconds, then moves to
 * Default, which fades all four layers back out, so one reset serves both outcomes. Both methods
 * return to the caller at the await, and the fade-out runs later on the calling context.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Velvorio.UserControls
{
    /// <summary>
    /// Logique d'interaction pour FeedbackControl.xaml
    /// </summary>
    public partial class FeedbackControl : UserControl
    {
        private CancellationToken taskToken;

        public FeedbackControl()
        {
            InitializeComponent();
        }

        public async void ShowOk()
        {
            VisualStateManager.GoToState(this, OkAnimation.Name, true);
            // With the 0.2 s fades, each feedback stays visible for about 1.7 s.
            await Task.Delay(1500);
            VisualStateManager.GoToState(this, "Default", true);
        }

        public async void ShowFail()
        {
            VisualStateManager.GoToState(this, FailAnimation.Name, true);
            await Task.Delay(1500);
            VisualStateManager.GoToState(this, "Default", true);
        }

        private Task ShowOkAsync()
        {
            return Task.Run(() =>
            {
                VisualStateManager.GoToState(this, OkAnimation.Name, true);
                Task.Delay(1500);
                VisualStateManager.GoToState(this, "Default", true);
            }, taskToken);
        }
        
    }
}
