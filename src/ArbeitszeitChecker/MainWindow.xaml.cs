/*
 * Main window with one toggle button that records check-ins and check-outs in the shared
 * timeStampManager and saves after each click. Its menu entries open the summary and settings
 * windows.
 */
using System;
using System.Windows;

namespace ArbeitszeitChecker
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // the label of the button shows the next possible action
            if (timeStampManager.getInstance().isCheckInOrOut())
                checkInOutButton.Content = "check in";
            else
                checkInOutButton.Content = "check out";
        }

        /// <summary>
        /// A check-in appends a new open stamp. A check-out sets the end time on the last stamp
        /// object itself, which is the entry held in the manager's list. In both cases the whole
        /// file is rewritten right after the click.
        /// </summary>
        private void checkInOutButton_Click(object sender, RoutedEventArgs e)
        {
            DateTime now = DateTime.Now;
            if (timeStampManager.getInstance().isCheckInOrOut())
            {
                timeStamp stamp = new timeStamp(now);
                timeStampManager.getInstance().addTimeStamp(stamp);
                checkInOutButton.Content = "check out";
            }
            else
            {
                timeStamp stamp = timeStampManager.getInstance().getLastElement();
                stamp.m_timeOut = now;
                checkInOutButton.Content = "check in";
            }
            timeStampManager.getInstance().save();
        }

        private void OverviewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Summary summary = new Summary();
            summary.Show();
        }

        private void SettingsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Settings settings = new Settings();
            try
            {
                settings.ShowDialog();
            }
            catch (InvalidOperationException ex)
            {
                MessageBox.Show("Error: " + ex.Message);
            }
        }
    }
}
