/*
 * Starts the WPF application on an STA thread and opens MainWindow.xaml as its first window.
 */
using System;
using System.Windows;

namespace ServerWebRTC
{
    public class App : Application
    {
        public void InitializeComponent()
        {
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
        }

        [System.STAThreadAttribute()]
        public static void Main()
        {
            ServerWebRTC.App app = new ServerWebRTC.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
