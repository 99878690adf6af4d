/*
 * Dialog that shows a MySettings in a property grid, which edits that same object in place.
 * getSetting returns it. OK and Cancel set DialogResult and close, and the caller reads the result
 * after ShowDialog returns.
 */
using System.Windows.Forms;

namespace WinFormsApp1
{
    public partial class properties : Form
    {
        public MySettings settings { get; set; }
        public properties()
        {


            InitializeComponent();


        }
        public void setSetting(MySettings s)

        {
            settings = s;

            propertyGrid1.SelectedObject = settings;
        }

        public MySettings getSetting()
        {
            return settings;
        }
       
        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
         
    }
}
