using System.Windows;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Empty window. The constructor only loads its markup.
        /// </summary>
        public Window1()
        {
            InitializeComponent();
            
        }
    }
}
