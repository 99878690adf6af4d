/*
 * User control holding a property grid and OK and Cancel buttons.
 */
using System.Windows.Forms;

namespace WinFormsApp1
{
    public partial class props : UserControl
    {
        public props()
        {
            InitializeComponent();
        }
    }
}
