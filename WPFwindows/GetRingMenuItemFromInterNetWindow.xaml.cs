using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using WPFwindows._192_168_170_129;
namespace WPFwindows
{
    /// <summary>
    /// Interaction logic for GetRingMenuItemFromInterNetWindow.xaml
    /// </summary>
    public partial class GetRingMenuItemFromInterNetWindow : Window
    {
        private string currentGettingLabel = "";

        public GetRingMenuItemFromInterNetWindow(string label)
        {
            InitializeComponent();
            currentGettingLabel = label;
            // Subscribing to Loaded defers the service call until the window has been laid out, so
            // it is visible before the request starts.
            this.Loaded += new RoutedEventHandler(GetRingMenuItemFromInterNetWindow_Loaded);
        }

        private void GetRingMenuItemFromInterNetWindow_Loaded(object sender, RoutedEventArgs e)
        {
           
            Service1Client client = new Service1Client();
            // GetData runs synchronously on the UI thread, so the window stays unresponsive until
            // the reply arrives or the call fails. A failed call is shown, and its channel aborted.
            try
            {
                string reply = client.GetData(200);
                client.Close();
                MessageBox.Show(reply);
            }
            catch (CommunicationException ex)
            {
                client.Abort();
                MessageBox.Show(ex.Message);
            }
            catch (TimeoutException ex)
            {
                client.Abort();
                MessageBox.Show(ex.Message);
            }

        }
    }
}
