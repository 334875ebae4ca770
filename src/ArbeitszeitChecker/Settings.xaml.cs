/*
 * Edits the shared file path: the window shows the path held by the settingsData singleton and
 * lets the user pick a file with a dialog. It writes the text box back to the singleton only on
 * OK, while Cancel closes without saving.
 */
using Microsoft.Win32;
using System;
using System.Windows;

namespace ArbeitszeitChecker
{
    /// <summary>
    /// Interaktionslogik für settings.xaml
    /// </summary>
    public partial class Settings : Window
    {
        public Settings()
        {
            InitializeComponent();
            mPathTextBox.Text = settingsData.getInstance().mFilepath;
        }

        private void mPathButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // ShowDialog returns a nullable bool, so the box changes only when the user confirmed
            // a file.
            if (dialog.ShowDialog() == true)
                mPathTextBox.Text = dialog.FileName;
        }

        private void mOk_Click(object sender, RoutedEventArgs e)
        {
            settingsData.getInstance().mFilepath = mPathTextBox.Text;
            Close();
        }
        private void mCancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
    class settingsData {
        private static settingsData m_instance;
        private settingsData() {}
        /// <summary>
        /// Builds the single instance lazily on the first call, when the mFilepath default is read.
        /// </summary>
        public static settingsData getInstance()
        {
            if (m_instance == null)
            {
                m_instance = new settingsData();
            }
            return m_instance;
        }
        public String mFilepath { get; set; } = timeStampManager.m_filename;
    }
}
