/*
 * Allows one running instance through a named, system-wide mutex acquired at startup, then loads
 * the interface language; the mutex is released on exit.
 */
using System;
using System.Windows;
using System.Threading;
using Microsoft.Win32;
using Convert = System.Convert;

namespace WiFiOTA
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        #region Single Unique Instance

        private Mutex _instanceMutex = null;

        private void OnStartup(object sender, StartupEventArgs e)
        {
            bool createdNew;
            _instanceMutex = new Mutex(true, @"Global\WiFi-OTA", out createdNew);
            if (!createdNew)
            {
                // A second instance does not own the mutex, so clearing the field stops
                // Application_Exit from calling ReleaseMutex, which would throw.
                _instanceMutex = null;
                Current.Shutdown();
                return;
            }

            LoadLanguage();

        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (_instanceMutex != null)
                _instanceMutex.ReleaseMutex();
        }


        #endregion Single Unique Instance

    }
}
