/*
 * Preferences page code-behind whose constructor only loads the XAML-defined content.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace CariVu.View
{
    public partial class PreferencesPage 
    {
        public PreferencesPage()    
        {
            InitializeComponent();
        }
    }
}
