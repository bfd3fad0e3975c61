/*
 * Stand-in for the Ookii.Dialogs.Wpf package (not served here), written from the project's calls:
 * the folder picker hands on to WPF's own OpenFolderDialog.
 */
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        /// <summary>The folder chosen by the last ShowDialog that returned true.</summary>
        public string SelectedPath { get; private set; }

        public bool? ShowDialog()
        {
            var dialog = new OpenFolderDialog();
            var result = dialog.ShowDialog();
            if (result == true)
            {
                SelectedPath = dialog.FolderName;
            }
            return result;
        }
    }
}
