/*
 * Code-behind for an empty template control; its constructor only loads the markup, which holds a
 * single empty grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace Velvorio.UserControls
{
    /// <summary>
    /// Logique d'interaction pour IconItemTemplate.xaml
    /// </summary>
    public partial class IconItemTemplate : UserControl
    {
        public IconItemTemplate()
        {
            InitializeComponent();
        }

        
    }
}
