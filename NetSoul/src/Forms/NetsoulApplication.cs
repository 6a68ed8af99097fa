/*
 * Adapts a MainForm to INetsoulApplication, handing out the form's NsClient as the core and the
 * form itself as the user interface.
 */
using System.Windows.Forms;
using Selrotia;
using Selrotia.NetSoul.UI;
using System.Web;
using Selrotia.NetSoul.Core;

namespace NetSoul.Forms
{
    internal class NetsoulApplication : INetsoulApplication
    {
        private MainForm _form;
        public NetsoulApplication(MainForm form)
        {
            this._form = form;
        }
        public INetsoulCore Core
        {
            // Read from the form on every access, so a replaced NsClient shows up here.
            get { return this._form.NsClient; }
        }

        public IUserInterface UserInterface
        {
            get { return this._form; }
        }
    }
}
