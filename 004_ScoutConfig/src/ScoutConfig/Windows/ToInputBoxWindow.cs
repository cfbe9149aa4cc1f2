/*
 * Edits two strings in a dialog: the assigned list fills both text boxes on load and receives
 * their contents on OK, so the caller reads the results from that same list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ScoutConfig.Common.Windows
{
    /// <summary>
    /// Interaction logic for ToInputBoxWindow.xaml
    /// </summary>
    public partial class ToInputBoxWindow : Window
    {
        /// <summary>
        /// Must hold at least two entries before the window loads; index 0 and 1 map to the two
        /// text boxes.
        /// </summary>
        public List<String> Text;

        public ToInputBoxWindow()
        {
            InitializeComponent();
        }

        //Cancel  
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        //OK  
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Overwrites entries of the list object itself, so whoever assigned Text sees the
            // edits.
            Text[0] = txtText1.Text;
            Text[1] = txtText2.Text;

            // On a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtText1.Text = Text[0];
            txtText2.Text = Text[1];
        }

        private void txtText1_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
