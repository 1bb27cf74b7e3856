/*
 * Code-behind for a tooth button that only loads its XAML content.
 */
using System.Windows.Controls;

namespace CariVu.View
{
    public partial class ToothButtonView
    {
       
        public ToothButtonView()
        {
            InitializeComponent();
        }
    }
}
