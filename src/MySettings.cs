/*
 * Holds the values that the Settings dialog edits in its property grid. The attributes pick a
 * three-rating drop-down for maturityRating and the folder-browser editor for path. Form1 copies
 * the fields to and from user settings.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace WinFormsApp1
{
    public class MySettings
    {
        public string handle { get; set; }
        public string authkey { get; set; }

        private string _directoryPath;

        [TypeConverter(typeof(LimitedIntConverter))]
        public int maturityRating { get; set; }
        public bool privateUploadFlag { get; set; }

        [DisplayName("Directory Path")]
        [Description("Select a directory path.")]
        [Editor(typeof(DirectoryPathEditor), typeof(UITypeEditor))]
        
        public string path
        {
            get { return _directoryPath; }
            set { _directoryPath = value; }
        }

    }
}
