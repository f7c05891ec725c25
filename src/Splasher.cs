/*
 * Shows the splash form on its own background thread with its own message loop, so it stays
 * responsive while the caller keeps working. ShowForm starts the thread once and waits for the
 * form's window to exist. Status forwards text to the form. Close shuts the form through Invoke
 * and clears both fields, so ShowForm can start a new splash afterwards.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Threading;
using DraveLin.Properties;

namespace DraveLin
{
    public static class Splasher
    {
        /// <summary>
        /// ShowThread replaces this instance with the form that actually runs, which is why
        /// ShowForm waits for a created handle.
        /// </summary>
        private static SplashForm _splashForm = new SplashForm();
        private static Thread _splashThread = null;

        public static string Status
        {
            get 
            {
                if (_splashForm == null)
                    throw new InvalidOperationException("Splash Form not on screen");
                else
                    return _splashForm.StatusInfo;
            }
            set
            {
                if (_splashForm != null)
                    _splashForm.StatusInfo = value;
            }
        }

        public static void ShowForm()
        {
            if (_splashThread != null)
                return;

            _splashThread = new Thread(new ThreadStart(ShowThread));
            _splashThread.IsBackground = true;
            // Windows Forms needs an STA thread; as a background thread it cannot keep the process
            // alive.
            _splashThread.SetApartmentState(ApartmentState.STA);
            _splashThread.Start();
            // Waits until the splash thread has created the window of its form, so Status and
            // Close reach the form on screen rather than the one made before it.
            while (_splashForm == null || !_splashForm.IsHandleCreated)
                Thread.Sleep(10);
        }

        private static void ShowThread()
        {
            _splashForm = new SplashForm();
            // The message loop runs until the form closes, so the form's handle belongs to this
            // thread and other threads must go through Invoke.
            Application.Run(_splashForm);
        }

        public static void Close()
        {
            if (_splashThread == null)
                return;

            if (_splashForm == null)
                return;

            // Exceptions from Invoke, as when the form is already closed, are ignored so that the
            // fields below are still reset.
            try { _splashForm.Invoke(new MethodInvoker(_splashForm.Close)); }
            catch (Exception)  { }

            _splashThread = null;
            _splashForm = null;
        }
    }
}
