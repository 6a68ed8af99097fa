/*
 * Starts the desktop client. A second copy is refused unless the registry allows more than one
 * instance; otherwise the main form's message loop runs. Exceptions raised on the UI thread during
 * that loop go to OnThreadException, which logs them at debug level and shows them in a dialog.
 * Anything that escapes Main's try block is shown, then logged at error level along with every
 * inner exception.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;

using log4net;
using log4net.Core;
using log4net.Config;
using log4net.Repository;

using Microsoft.Win32;
using NetSoul.Forms;

namespace NetSoul
{
    public class EntryPoint
    {
        static readonly ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); 

        static Mutex _instanceMutex;

		[STAThread]
		private static void Main()
		{
            try
            {
                if (HasMultipleInstances())
                {
                    MessageBox.Show(
                        ".netSoul is already running.", 
                        "dotnetSoul", 
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The handler must be attached before Application.Run so that exceptions in the
                // message loop reach it rather than ending the loop.
                Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);

                // Relative file paths then resolve against the executable's folder, whatever
                // folder the program was launched from.
                Environment.CurrentDirectory = Application.StartupPath; 

                Application.EnableVisualStyles();
                Application.DoEvents();

                Application.Run(new MainForm());
            }
            catch (Exception ex)
            {
                // The outer exception is shown first; the log then walks the InnerException chain
                // from outermost to innermost.
                using (ExceptionForm Dlg = new ExceptionForm(ex))
                    Dlg.ShowDialog();

                {
                    log.Error("General Exception Caught !");
                    while (ex != null)
                    {
                        log.Error(ex.ToString());
                        ex = ex.InnerException;
                    }
                }
            }   
		}

        static bool HasMultipleInstances()
        {
            RegistryKey Key = Registry.CurrentUser.OpenSubKey(@"Software\dotnetSoul", true);
            // Without the key, as on a first run, the setting has its default: not allowed.
            bool AllowMultipleInstances = false;
            if (Key != null)
            {
                // The value must read exactly "True" or "False" in any letter case, or bool.Parse
                // throws and Main's catch reports the error.
                AllowMultipleInstances = bool.Parse((string)Key.GetValue("AllowMultipleInstances", "False"));
                Key.Close();
            }

            bool createdNew;
            // The mutex is kept in a static field, so it stays alive and held for the life of the
            // process. createdNew is false when another process already owns the name.
            _instanceMutex = new Mutex(true, ".netsoul-{f17169a3-2c84-4935-a09f-3a0eb144e449}", out createdNew);

            return (!createdNew && !AllowMultipleInstances);
        }

        static void OnThreadException(object Sender, ThreadExceptionEventArgs args)
        {
            Exception ex = args.Exception;

            // Exceptions whose stack trace contains this frame are dropped without logging or a
            // dialog.
            if (ex.StackTrace.IndexOf("TD.SandBar.FlatComboBox.a") != -1)
                return;

            while (ex != null)
            {
                if (log.IsDebugEnabled)
                    log.Debug(string.Format("Exception : {0}\r\n{1}", ex.Message, ex.StackTrace));

                ex = ex.InnerException;
            }

            using (ExceptionForm Dlg = new ExceptionForm(args.Exception))
                Dlg.ShowDialog();
        }
	}
}
