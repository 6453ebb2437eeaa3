using System.Windows;

namespace Velvorio
{
    public partial class App : Application
    {
    }
}
