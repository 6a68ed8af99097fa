/*
 * Declares the four local state values and a delegate type that takes a title, a mail address and
 * an icon number.
 */
using System.Drawing;
using System.Windows.Forms;

using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.UI;

using log4net;

namespace NetSoul.Forms
{
    internal enum NSLocalState
    {
        Active,
        Locked,
        Away,
        Automatic
    }

	internal delegate void ShowBalloon(string Title, string MailAddress, int Icon);
}
