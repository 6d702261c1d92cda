/*
 * A path text box whose browse action opens a folder dialog. The dialog starts at the current text
 * and is titled with Header when Header is a string. Only a confirmed choice overwrites Text.
 */
using System.Windows;

using Microsoft.Win32;

namespace MELDERIA.Toolkit.WPF.Controls
{
    public class FolderPathTextBox : PathTextBox
    {
        static FolderPathTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FolderPathTextBox), new FrameworkPropertyMetadata(typeof(FolderPathTextBox)));
        }

        protected override void Browse()
        {
            OpenFolderDialog openFolderDialog = new OpenFolderDialog()
            {
                InitialDirectory = Text,
                Title = Header as string,
            };

            // ShowDialog returns false or null when the user cancels, and then Text is kept.
            if (openFolderDialog.ShowDialog() == true)
            {
                Text = openFolderDialog.FolderName;
            }
        }
    }
}
