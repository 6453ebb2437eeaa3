/*
 * Stand-in for MahApps.Metro's MetroWindow, which the package registry here does not serve: a
 * plain WPF Window that the dialogs in MahApps.Metro.Controls.Dialogs attach to.
 */
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
