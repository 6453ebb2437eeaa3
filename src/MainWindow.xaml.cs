using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Velvorio.ViewModels;

namespace Velvorio
{
    /// <summary>
    /// The view of MainViewModel. Its dialogs and feedback may be asked for from worker threads,
    /// so each one does its work on the window's Dispatcher.
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainViewModel(this);
        }

        private void msgTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var vm = (MainViewModel)DataContext;
            if (e.Key == Key.Enter && vm.SendViaEnterEnabled)
            {
                vm.SendMsgCommand.Execute(null);
            }
            else if (e.Key == Key.Up)
            {
                vm.PreviousMessage();
            }
            else if (e.Key == Key.Down)
            {
                vm.NextMessage();
            }
            else
            {
                return;
            }
            msgTextBox.CaretIndex = msgTextBox.Text.Length;
            e.Handled = true;
        }

        private void monitorTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (DataContext is MainViewModel vm && vm.AutoScrollEnabled)
            {
                monitorTextBox.ScrollToEnd();
            }
        }

        public void ShowDiag(string message, string title)
        {
            Dispatcher.Invoke(() => this.ShowMessageAsync(title, message));
        }

        public async Task<bool> ShowQuestDiag(string title, string message, string affirmative, string negative)
        {
            var settings = new MetroDialogSettings { AffirmativeButtonText = affirmative, NegativeButtonText = negative };
            MessageDialogResult result = await Dispatcher.Invoke(() => this.ShowMessageAsync(title, message, MessageDialogStyle.AffirmativeAndNegative, settings));
            return result == MessageDialogResult.Affirmative;
        }

        public Task<string> ShowInputDialog(string message, string title, string defaultText)
        {
            return Dispatcher.Invoke(() => this.ShowInputAsync(title, message, new MetroDialogSettings { DefaultText = defaultText }));
        }

        public void ShowOk()
        {
            Dispatcher.Invoke(feedback.ShowOk);
        }

        public void ShowFail()
        {
            Dispatcher.Invoke(feedback.ShowFail);
        }
    }
}
