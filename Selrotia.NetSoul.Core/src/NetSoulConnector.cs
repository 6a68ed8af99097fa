/*
 * Runs a line-based TCP client session that sends commands one at a time and collects their
 * replies, and passes unsolicited user_cmd lines to subscribers. Callers queue commands through
 * BeginExecuteCommand or ExecuteCommand. A worker thread takes them in order, writes each one and,
 * unless it is listed as one-way, pulls reply lines until one containing "rep " ends the reply,
 * then completes the item. A separate reader thread does every socket read after the greeting.
 * While the worker awaits a reply, numeric or rep lines go to a read queue, user_cmd lines are
 * raised through Message, and other lines are logged and dropped. Each queue is guarded by its
 * SyncRoot lock and paired with a manual-reset event, which Dispose and OnConnectionLost also set
 * to wake blocked threads.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

using System.Collections;
using System.Text.RegularExpressions;
using System.Globalization;
using log4net;

namespace Selrotia.NetSoul.Core
{
    public class NetSoulConnector : IDisposable
    {
        #region Log
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        public delegate void MessageHandler(string message);
        public event MessageHandler Message;
        public event EventHandler ConnectionLost;

        private TcpClient _client;
        private StreamReader _reader;
        private StreamWriter _writer;
        /// <summary>
        /// Set once setup succeeds and cleared only by OnConnectionLost; Dispose leaves it
        /// unchanged.
        /// </summary>
        private bool _connected = false;

        /// <summary>
        /// Set by Dispose; the reader loop, the worker loop and GetLine all stop when they see it.
        /// </summary>
        private bool _disposed = false;

        private Thread _workerThread;
        /// <summary>
        /// WorkerItems waiting to be sent, filled by caller threads and drained by WorkerThread;
        /// _newQueueItem wakes the worker.
        /// </summary>
        private Queue _messageQueue = new Queue(10);
        private ManualResetEvent _newQueueItem = new ManualResetEvent(false);
        private Thread _readerThread;
        /// <summary>
        /// Reply lines handed from ReaderThread to the worker through GetLine; _newReadItem wakes
        /// the waiting GetLine.
        /// </summary>
        private Queue _readQueue = new Queue(10);
        private ManualResetEvent _newReadItem = new ManualResetEvent(false);

        /// <summary>
        /// Written by the worker and read by the reader thread. It is true from just before a
        /// command is written until its reply or failure is handled, and it decides whether reply
        /// lines are queued.
        /// </summary>
        private volatile bool _inMessageProcessing = false;

        private string _serverHello;

        /// <summary>
        /// Filled by InitOneWayCommands in the constructor before either thread starts, so both
        /// threads only ever read it.
        /// </summary>
        private ArrayList _oneWayCommands = new ArrayList();

        public NetSoulConnector(string server, int port)
            : this(server, port, ConnectMethod.Direct, null, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Connects, then blocks until the server sends its first line. If connecting or that read
        /// throws, the exception reaches the caller and no threads have been started.
        /// </summary>
        public NetSoulConnector(string server, int port, ConnectMethod connectMethod, IPEndPoint proxy, string username, string password)
        {
            InitOneWayCommands();

            switch (connectMethod)
            {
                case ConnectMethod.Direct:
                    _client = new TcpClient(server, port);
                    break;

                case ConnectMethod.Socks5:
                    // Only the first resolved address is used for the SOCKS5 target.
                    IPHostEntry iph = Dns.Resolve(server);
                    _client = Socks5.CreateConnection(proxy, new IPEndPoint(iph.AddressList[0], port),
                        username, password);
                    break;
            }

            // Disables Nagle buffering so short command lines go out at once instead of waiting to
            // be combined.
            _client.NoDelay = true;
            _reader = new StreamReader(_client.GetStream());
            _writer = new StreamWriter(_client.GetStream());
            // Each WriteLine must reach the socket immediately, because the worker then blocks
            // waiting for the reply.
            _writer.AutoFlush = true;
            _connected = true;

            // Read synchronously before the reader thread exists, so the greeting never passes
            // through the routing in ReaderThread.
            _serverHello = _reader.ReadLine();
            _workerThread = new Thread(new ThreadStart(WorkerThread));
            _workerThread.Start();
            _readerThread = new Thread(new ThreadStart(ReaderThread));
            _readerThread.Start();
        }

        public string ServerHello
        {
            get { return _serverHello; }
        }

        public bool IsConnected
        {
            get { return _connected; }
        }



        /// <summary>
        /// Returns immediately and throws once the connection has been lost. The returned
        /// WorkerItem is the IAsyncResult, and its wait handle is signalled by Completed in
        /// WorkerThread.
        /// </summary>
        public IAsyncResult BeginExecuteCommand(string command, AsyncCallback callback, object state)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("NetsoulConnector: Not connected.");
            }

            WorkerItem item = new WorkerItem(command, callback, state);
            lock (_messageQueue.SyncRoot)
            {
                _messageQueue.Enqueue(item);
            }
            _newQueueItem.Set(); // mark as new item
            return item;
        }

        public CommandResponse EndExecuteCommand(IAsyncResult result)
        {
            // Waits with no timeout until the worker completes this item. The argument must be the
            // object BeginExecuteCommand returned; anything else casts to null.
            result.AsyncWaitHandle.WaitOne();
            return (result as WorkerItem).ResponseObject;
        }

        /// <summary>
        /// Blocks the calling thread until the worker has written the command and, unless it is
        /// one-way, read its full reply.
        /// </summary>
        public CommandResponse ExecuteCommand(string command)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("NetsoulConnector: Not connected.");
            }

            IAsyncResult result = BeginExecuteCommand(command, null, null);
            return EndExecuteCommand(result);
        }

        #region IDisposable and cleanup
        ~NetSoulConnector()
        {
            Dispose(false);
        }

        /// <summary>
        /// Order matters: the flag is set first, so both thread loops see it when the events below
        /// wake them.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_log.IsDebugEnabled)
                _log.Debug("NetSoulConnector.Dispose");

            // A second Dispose call does nothing.
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if( _client != null )
                _client.Close();

            if (_reader != null) //Hack, we dont want to change code structure
            {
                // Both background threads may be blocked on these events; setting them lets them
                // wake, see _disposed and leave.
                _newReadItem.Set();
                _newQueueItem.Set();
                _reader.Close();
                _writer.Close();
            }

            // The finalizer passes false.
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// Locked because caller threads enqueue while the worker checks.
        /// </summary>
        private bool EmptyCommandQueue
        {
            get
            {
                lock (_messageQueue.SyncRoot)
                {
                    return (_messageQueue.Count == 0);
                }
            }
        }

        private bool EmptyReadQueue
        {
            get
            {
                lock (_readQueue.SyncRoot)
                {
                    return (_readQueue.Count == 0);
                }
            }
        }

        private void ReaderThread()
        {
            string line = string.Empty;
            Regex userCommandPattern = new Regex(@"^user_cmd.*", RegexOptions.IgnoreCase);
            // Lines starting with digits or "rep" (case-insensitive) count as reply lines to the
            // command in progress.
            Regex cmdPattern = new Regex(@"^\d+.*|^rep.*", RegexOptions.IgnoreCase);
            while (!_disposed)
            {
                // blocking read
                try
                {
                    line = _reader.ReadLine();
                }
                catch (Exception ex)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug(ex.ToString());
                    
                    // OnConnectionLost also clears _connected and wakes GetLine, so a worker
                    // waiting for a reply stops instead of hanging.
                    OnConnectionLost();
                    break;

                }
                // ReadLine returns null at end of stream, meaning the server closed the
                // connection.
                if (line == null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("Received empty message, bailing out...");

                    OnConnectionLost();
                    return;
                }

                // This handels waiting cmdresponse
                if( _inMessageProcessing && cmdPattern.Match(line).Success )
                {
                    // Reply lines are queued only while the worker awaits a reply. The same line
                    // arriving at another time is not queued and, as it does not start with
                    // user_cmd, is logged as unknown.
                    lock (_readQueue.SyncRoot)
                    {
                        // Setting the event before enqueueing is harmless: GetLine dequeues under
                        // this same lock, so it blocks until the line is in the queue.
                        _newReadItem.Set();
                        if (_log.IsDebugEnabled)
                            _log.Debug("InRaw(1): " + line);

                        _readQueue.Enqueue(line);
                    }
                }
                // This handels user_cmd
                else if( userCommandPattern.Match(line).Success)
                {
                    // beware rep message
                    if (line.IndexOf("rep") != 0)
                    {
                        if (_log.IsDebugEnabled)
                            _log.Debug("InRaw(2): " + line);

                        // Handed off asynchronously so a slow subscriber cannot stall socket
                        // reading.
                        OnMessage(line);
                    }
                    else
                    {
                        if( _log.IsWarnEnabled)
                            _log.Warn( "InRaw (Not handled): " + line);
                    }
                }
                else
                {
                    // Unrecognised lines are logged and discarded.
                    if( _log.IsWarnEnabled)
                        _log.Warn("InRaw (unknown format): " + line);
                }
            }
        }

        /// <summary>
        /// Blocks until the reader thread queues a reply line. Returns an empty string once
        /// disposed or once the connection is lost.
        /// </summary>
        private string GetLine()
        {
            while (!_disposed && _connected)
            {
                // Wait if empty
                if (EmptyReadQueue)
                {
                    // Resetting after the wait, not before, loses nothing: a line queued between
                    // WaitOne and Reset stays queued, and on the next pass the emptiness check
                    // skips the wait.
                    _newReadItem.WaitOne();
                }
                if (_disposed || !_connected)
                {
                    return string.Empty;
                }

                _newReadItem.Reset();

                lock (_readQueue.SyncRoot)
                {
                    // If woken with nothing queued, the loop warns, checks the state again and
                    // waits.
                    if (_readQueue.Count != 0)
                        return _readQueue.Dequeue() as string;
                    else
                        if (_log.IsWarnEnabled) _log.Warn("In: readQueue is empty !");
                }
            }

            return string.Empty;
        }



        private void WorkerThread()
        {
            try
            {
                #region MainLoop
                while (!_disposed)
                {
                    // Wait if empty
                    if (EmptyCommandQueue)
                    {
                        _newQueueItem.WaitOne();
                    }
                    if (_disposed)
                    {
                        return;
                    }

                    // Same reasoning as in GetLine: an item queued before this reset is still
                    // picked up on the next pass, because the queue is checked before waiting.
                    _newQueueItem.Reset();

                    WorkerItem item;
                    lock (_messageQueue.SyncRoot)
                    {
                        // A wake-up with nothing queued simply goes back to waiting.
                        if (_messageQueue.Count == 0)
                            continue;

                        item = _messageQueue.Dequeue() as WorkerItem;
                    }

                    try
                    {
                        // Raised before the write, so the reader thread already routes a fast
                        // reply to the read queue.
                        _inMessageProcessing = true;
                        try
                        {
                            // blocking send
                            _writer.WriteLine(item.Command);
                            if (_log.IsDebugEnabled) _log.Debug("OutMessage: " + item.Command);
                        }
                        catch (Exception ex)
                        {
                            if (_log.IsDebugEnabled) _log.Debug(ex.ToString());
                            OnConnectionLost();
                            throw;
                        }

                        if (!IsOneWay(item.Command))
                        {
                            StringBuilder data = new StringBuilder();
                            string line = string.Empty;
                            bool done = false;
                            do
                            {
                                // GetLine returns an empty string after Dispose or connection
                                // loss. That string holds no "rep ", so it is appended, the loop
                                // condition then ends the loop, and ResponseCode is left empty.
                                line = GetLine();
                                // Any line containing "rep " ends the reply. Example: "12 foo"
                                // then "rep 002 end" give ResponseBody "12 foo\n" and ResponseCode
                                // "rep 002 end".
                                if (line.IndexOf("rep ") != -1)
                                {
                                    done = true;
                                }
                                else
                                {
                                    //stock message (not end)
                                    data.Append(line).Append("\n");
                                }
                            } while (!done && !_disposed && _connected);

                            item.ResponseBody = data.ToString();
                            item.ResponseCode = line;

                            if (_log.IsDebugEnabled)
                                _log.Debug(string.Format(CultureInfo.InvariantCulture,
                                          "InMessage: {0}, [{1}]", item.ResponseCode, item.ResponseBody));
                        }
                        else
                        {
                            // Null body and code mark a one-way command, for which no reply was
                            // read.
                            item.ResponseBody = null;
                            item.ResponseCode = null;
                        }

                        _inMessageProcessing = false;
                    }
                    catch (Exception e)
                    {
                        // Any failure while handling this item, including a failed write or a
                        // split error in IsOneWay, is stored on the item, and the item is still
                        // completed below.
                        item.Exception = e;
                        _inMessageProcessing = false;
                    }

                    item.Completed(); // signal the waiting user thread that the response has been recieved
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Reaching here ends the worker thread, after which queued commands are no longer
                // sent.
                if (_log.IsDebugEnabled) _log.Debug(ex.ToString());
            }
        }



        /// <summary>
        /// Matching is exact and case-sensitive, because ArrayList.Contains compares with string
        /// equality.
        /// </summary>
        private void InitOneWayCommands()
        {
            _oneWayCommands.Add("state");
            _oneWayCommands.Add("ping");
            _oneWayCommands.Add("msg_user");
            _oneWayCommands.Add("watch_log_user");
        }

        private bool IsOneWay(string command)
        {
            // Example: "user_cmd msg_user x" checks "msg_user" and is one-way; "list_users x"
            // checks "list_users" and is not.
            string[] commandParts = command.Split(' ');
            if (commandParts[0] == "user_cmd")
            {
                return _oneWayCommands.Contains(commandParts[1]);
            }
            else
            {
                return _oneWayCommands.Contains(commandParts[0]);
            }
        }

        private void OnAsyncMessage(string message)
        {
            if (Message != null)
            {
                Message(message);
            }
        }

        private void OnMessage(string message)
        {
            MessageHandler handler = new MessageHandler(OnAsyncMessage);
            // BeginInvoke runs OnAsyncMessage on a thread-pool thread, so handlers for successive
            // lines may run concurrently and out of arrival order.
            handler.BeginInvoke(message, null, null);
        }

        private void OnConnectionLost()
        {
            // Can run on the reader thread or the worker thread. Handlers must not assume which.
            // A worker waiting for a reply is woken first, since a handler may wait for it.
            _connected = false;
            _newReadItem.Set();
            if (ConnectionLost != null)
            {
                ConnectionLost(this, new EventArgs());
            }
        }
    }
}
