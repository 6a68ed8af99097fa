using System;

namespace NetSoul.Forms
{
    internal delegate void DlgOpenChatWindow(string Message);
	internal delegate void NoParamHandler();
	internal delegate void OneParamHandler(object state);
	internal delegate void DelegateRefreshList(object sender, EventArgs args);
	internal delegate void DelegateConnect();
	internal delegate void DelegateExitForInstall();
	internal delegate void ConnectionOK();
	internal delegate void DelegatePictureOK();
	internal delegate void ShowTaskBarNotificationHandler(string title, string message, EventHandler contentClick);
}
