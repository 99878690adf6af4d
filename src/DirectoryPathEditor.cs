/*
 * Lets a property grid edit a string as a folder path. The grid shows a button that opens a folder
 * browser at the current value, and the chosen folder becomes the new value. Cancel returns the
 * old value unchanged.
 */
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System;

public class DirectoryPathEditor : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
        {
            folderBrowserDialog.Description = "Select a directory";
            folderBrowserDialog.ShowNewFolderButton = true;
            folderBrowserDialog.SelectedPath = (string)value;

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                return folderBrowserDialog.SelectedPath;
            }
        }

        return value;
    }
}
