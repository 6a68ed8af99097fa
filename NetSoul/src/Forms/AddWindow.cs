/*
 * Declares a delegate type taking a user, a message text and an encryption flag.
 */
using Selrotia.NetSoul.Core;

namespace NetSoul.Forms
{
    delegate void AddWindow(User Usr, string Message, bool Encrypted);
}
