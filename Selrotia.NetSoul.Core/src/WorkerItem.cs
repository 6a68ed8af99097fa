using System;
using System.Threading;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// This class stores list of actions to be performed and list of CallBacks (if any)
	/// </summary>
	internal class WorkerItem : IAsyncResult
	{
		/// <summary>
		/// Holds the user-defined state
		/// </summary>
		private object				_asyncState;
		/// <summary>
		/// Holds the Event to be fired once the connection (open,close) process is complete
		/// </summary>
		private ManualResetEvent	_doneEvent = new ManualResetEvent(false);
		/// <summary>
		/// Flag to indicate if the operation has been completed
		/// </summary>
		private bool				_isCompleted;
		/// <summary>
		/// CallBack Function to call
		/// </summary>
		private AsyncCallback			_callback;
		/// <summary>
		/// The Exception thrown if any during the async operation.
		/// </summary>
		private Exception			_exception;

		/// <summary>
		/// The body of the reponse string.
		/// Eg. In the string "1.1 000 Successful",
		/// _responseBody member will have "000 Successful" 
		/// </summary>
		private string              _responseBody = string.Empty;
		/// <summary>
		/// The "stripped off" response code.
		/// Eg. In the string "1.1 001 Successful",
		/// _responseCode member will have the "001"
		/// </summary>
		private string              _responseCode = string.Empty;
		/// <summary>
		/// Holds the command string.
		/// </summary>
		private string              _command;

		/// <summary>
		/// Callback and state may be null. Body and code start empty rather than null.
		/// </summary>
		public WorkerItem(string command, AsyncCallback callback, object state)
		{
			_command = command;
			_callback	= callback;
			_asyncState = state;
		}		

		public string Command
		{
			get { return _command; }
		}

		public string ResponseBody
		{
			get {return _responseBody;}
			set {_responseBody = value;}
		}

		public string ResponseCode
		{
			get {return _responseCode;}
			set {_responseCode = value;}
		}

		/// <summary>
		/// Exception if any, thrown during the operation.
		/// </summary>
		public Exception Exception
		{
			get {return _exception;}
			set {_exception = value;}
		}

		//This method is called to mark the operation "Completed".
		public void Completed()
		{
			_isCompleted = true;
			_doneEvent.Set();

			// Fire the CallBack
			if(_callback != null)
			{
				// This runs on the thread that calls Completed. Exceptions from the callback reach
				// that caller.
				_callback(this);
			}
		}

		public CommandResponse ResponseObject
		{
			// A new snapshot is built on each read. The code string is passed as the code message,
			// so ResponseCode reads its second space-separated word.
			get { return new CommandResponse(_responseBody, _responseCode, this._exception);}
		}

			#region IAsyncResult Interface Implementation
		public object AsyncState
		{
			get {return _asyncState;}
		}
		
		public bool CompletedSynchronously
		{
			// Always false, because completion is only ever signalled through Completed.
			get {return false;}
		}

		public System.Threading.WaitHandle AsyncWaitHandle
		{
			// The manual-reset event stays signalled once set. Waits that begin after completion
			// therefore return immediately.
			get {return  _doneEvent;}
		}

		public bool IsCompleted
		{
			get {return _isCompleted;}
		}

		#endregion
	}
}
