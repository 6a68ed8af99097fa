using System;
using Selrotia.NetSoul.Core;
using System.Windows.Forms;
using NetSoul;

namespace Selrotia.NetSoul
{
    /// <summary>
    /// File transfert plugin
    /// </summary>
    public class FileTransfertPlugin : IPlugin, IDisposable
    {
        /// <summary>
        /// the netsoul client
        /// </summary>
        private INetsoulCore _nsClient;

        /// <summary>
        /// the file transfert form
        /// </summary>
        private FileTransferForm _transfertForm;

        /// <summary>
        /// Constructor
        /// </summary>
        public FileTransfertPlugin()
        {
        }

        #region IPlugin Members

        /// <summary>
        /// Description of the plugin
        /// </summary>
        public string Description
        {
            get { return "File Transfert Plugin"; }
        }

        /// <summary>
        /// Name of the plugin
        /// </summary>
        public string Name
        {
            get { return "FileTransfert"; }
        }

        /// <summary>
        /// Parent of the plugin
        /// </summary>
        public Control Parent
        {
            get { return null; }
            set { }
		}
		#region IPlugin Members

		public Control Control
		{
			get { return null; }
		}

		#endregion

		/// <summary>
		/// Initialize the plugin
		/// </summary>
		/// <param name="nsApp">the netsoul ref</param>
		public void Init(INetsoulApplication nsApp)
        {
            _nsClient = nsApp.Core;
            _transfertForm = new FileTransferForm(nsApp.Core);
		}

		public bool FillMainMenu(IMenuItem item)
		{
			return false;
		}

		/// <summary>
		/// Show the plugin configurator
		/// </summary>
		/// <param name="parms">params sent</param>
		public void ShowConfig(object[] parms)
        {
            if (parms.Length > 0)
            {
                FileSendDialog dialog;

                dialog = new FileSendDialog(_nsClient, (Selrotia.NetSoul.Core.IUser)parms[0]);
                dialog.Show();
                return;
            }
            _transfertForm.Show();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose the plugin
        /// </summary>
        public void Dispose()
        {
            _transfertForm.Close();
        }

        #endregion
    }
}
