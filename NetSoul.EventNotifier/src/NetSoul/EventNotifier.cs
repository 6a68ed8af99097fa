/*
 * Defines the event kinds and the callback signature used to display a notice.
 */
using System;
using System.Windows.Forms;

namespace NetSoul
{
    public enum EventType
    {
        Mail,
        OnlineMessage,
    }
    internal delegate void ShowEvent(String Title, String Message, String Subject, EventType Type);
}
