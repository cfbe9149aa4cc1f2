namespace ScoutConfig.Transport.Core
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Win32.SafeHandles;

    /// <summary>
    /// A class to communicate with the HID device.
    /// </summary>
    public class HidAdapter : ISerialPort, IDisposable
    {
        public const uint ReadFlag = 2147483648; // GENERIC_READ flag
        public const uint WriteFlag = 0x40000000U; // GENERIC_WRITE flag
        public const uint OpenExistingFlag = 0x03U; // Open handle for existing resource
        public const int DefaultChunkSize = 1024; // Default read chunk size
        public const int InfiniteTimeout = -1; // Default Timeout.Infinite

        /// <summary>
        /// The device file identifier.
        /// </summary>
        private string deviceFileIdentifier;

        /// <summary>
        /// Indicates how many bytes were requested from the HID device.
        /// </summary>
        private readonly int chunkSize;

        /// <summary>
        /// Buffer that stores readen HID device data.
        /// </summary>
        private ConcurrentQueue<byte> buf;

        /// <summary>
        /// Indicates an event that causes when data is readen.
        /// </summary>
        public event Action<HidAdapterEventArgs> DataReceived;

        /// <summary>
        /// The cancellation token source for task cancellation.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// The native handle.
        /// </summary>
        private IntPtr hdl;

        /// <summary>
        /// Handle to a safe file.
        /// </summary>
        private SafeFileHandle safeHandle;

        /// <summary>
        /// The fs stream.
        /// </summary>
        private FileStream fsStream;

        /// <summary>
        /// Indicates whether the HID device is closed.
        /// </summary>
        private bool isClosed = true;
    
        /// <summary>
        /// Initializes a new instance of the <see cref="HidAdapter"/> class.
        /// </summary>
        /// <param name="device">Device identifier, for example, COM4 or CreateFile()'s LPFILENAME.</param>
        /// <param name="chunkSize">Chunk size for reading (parameter "count" in ReadFile()).</param>
        public HidAdapter(string device = "COM4", int chunkSize = DefaultChunkSize)
        {
            // Incoming bytes go through this queue: the polling task enqueues them and the event
            // task dequeues them, so the two tasks never touch the same list.
            this.buf = new ConcurrentQueue<byte>();
            this.chunkSize = chunkSize;
            this.deviceFileIdentifier = device;
        }

        /// <summary>
        /// Workaround on the FxCop warning: CA1004.
        /// </summary>
        /// <param name="data">Event arguments.</param>
        protected virtual void OnDataReceived(HidAdapterEventArgs data)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null reference.
            var rec = this.DataReceived;
            if (rec != null)
            {
                rec(data);
            }
        }

        /// <summary>
        /// Opens a connection to the HID device.
        /// </summary>
        public void Open()
        {
            // Get a native handle
            this.hdl = HidAdapter.CreateFile(this.deviceFileIdentifier, ReadFlag | WriteFlag, 0, IntPtr.Zero, OpenExistingFlag, 0, IntPtr.Zero);
            // CreateFile returns INVALID_HANDLE_VALUE (-1) on failure, and the last Win32 error is
            // turned into an exception here.
            if (this.hdl.ToInt32() == -1)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }

            // Create a safe file handle using it
            this.safeHandle = new SafeFileHandle(this.hdl, true);

            // Open stream in read/write mode
            this.fsStream = new FileStream(this.safeHandle, FileAccess.ReadWrite);

            // The flag is cleared only once the device is open, so IsOpen stays false if opening
            // throws.
            this.isClosed = false;

            // Initialize task cancellation
            this.cancellationTokenSource = new CancellationTokenSource();

            // Create appropriate tasks
            var task1 = new Task(() => this.ReadThreadPolling(this.cancellationTokenSource), this.cancellationTokenSource.Token);
            // Both tasks share one token source, so a single Cancel stops the reader and the
            // dispatcher together.
            task1.Start();

            var task2 = new Task(() => this.ReadThreadEvents(this.cancellationTokenSource), this.cancellationTokenSource.Token);
            task2.Start();
        }

        /// <summary>
        /// Checks the buffer for firing events and clears the buffer.
        /// </summary>
        /// <param name="ctSrc">Cancellation Token Source.</param>
        private void ReadThreadEvents(CancellationTokenSource ctSrc)
        {
            while (!ctSrc.Token.IsCancellationRequested)
            {
                try
                {
                    // At most chunkSize bytes are taken per pass. For example, with chunkSize 1024
                    // and 3000 bytes queued, the bytes arrive as events of 1024, 1024 and 952
                    // about 30 ms apart.
                    var retBytes = new List<byte>(this.chunkSize);

                    // Read from a incoming bytes queue
                    byte b;
                    // The condition order matters: the bound is checked before TryDequeue, so no
                    // byte is dequeued and then dropped once the list is full.
                    for (int i = 0; i < this.chunkSize && this.buf.TryDequeue(out b); i++)
                    {
                        retBytes.Add(b);
                    }

                    if (retBytes.Count > 0)
                    {
                        // Length always equals Buffer.Length here.
                        var args = new HidAdapterEventArgs { Buffer = retBytes.ToArray(), Length = retBytes.Count };

                        // OnDataReceived throws Exception, should not be stopped
                        try
                        {
                            // A handler that throws is caught here so that it cannot end the
                            // dispatch loop.
                            this.OnDataReceived(args);
                        }
                        catch
                        {
                            // Do nothing with user's task.
                        }
                    }

                    // Must not overflood, so wait a little before the next check
                    HidAdapter.MyTask(30).Wait(ctSrc.Token);
                }
                catch (ArgumentNullException)
                {
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        /// <summary>
        /// Polls the FileStream for data and moves it into the buffer.
        /// </summary>
        /// <param name="ctSrc">Cancellation Token Source.</param>
        private void ReadThreadPolling(CancellationTokenSource ctSrc)
        {
            // Each pass starts a one-byte read unless one is pending and waits at most 20 ms for it.
            // A read that is still pending is waited on again by the next pass.
            Task read = null;
            while (!ctSrc.Token.IsCancellationRequested)
            {
                try
                {
                    // Do delayed polling
                    if (read == null || read.IsCompleted)
                    {
                        read = this.TaskReadOneByteAsync(ctSrc);
                    }

                    // Prevents overflood
                    Task.WaitAny(new Task[] { read, HidAdapter.MyTask(20) }, ctSrc.Token);
                }
                catch (ArgumentNullException)
                {
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        /// <summary>
        /// Represents a simple delay task.
        /// </summary>
        /// <param name="millisecondsDelay">The millisecond delay.</param>
        /// <returns>A Task instance.</returns>
        private static Task MyTask(int millisecondsDelay)
        {
            var tcs = new TaskCompletionSource<object>();
            // The timer is one-shot: period -1 means it fires once after the delay and then
            // completes the task.
            Timer timer = null;
            timer = new Timer(o =>
            {
                tcs.SetResult(null);
                timer.Dispose();
            });
            timer.Change(millisecondsDelay, HidAdapter.InfiniteTimeout);
            return tcs.Task;
        }

        /// <summary>
        /// Reads one byte asynchronously from HID device.
        /// </summary>
        /// <param name="ctSrc">Cancellation Token Source.</param>
        /// <returns>A Task instance.</returns>
        private Task TaskReadOneByteAsync(CancellationTokenSource ctSrc)
        {
            Task<int> ta;
            // Only localBuffer[0] is ever filled, because BeginRead is called with a count of 1
            // whatever the buffer size.
            var localBuffer = new byte[this.chunkSize];

            // If Begin or End function crashes, Task cannot do any catch inside
            // because this part of Task is executing in other thread
            ta = Task<int>.Factory.FromAsync((buf, offs, count, cb, @object) => this.fsStream.BeginRead(buf, 0, 1, cb, @object), this.fsStream.EndRead, localBuffer, 0, 1, null);

            // Read results are handled in the continuation, because the Begin and End calls run on
            // another thread. An I/O error closes the connection; any other fault, including
            // cancellation, is swallowed.
            return ta.ContinueWith(t =>
                {
                    // Any Exceptions are handled by AgregateException
                    try
                    {
                        int idx = ta.Result;
                        // A zero-byte read pauses for 1 ms instead of spinning in a tight loop.
                        if (idx > 0)
                        {

                            for (int i = 0; i < idx; i++)
                            {
                                byte b = localBuffer[i];
                                this.buf.Enqueue(b);
                            }

                        }
                        else
                        {
                            // Yield execution    
                            HidAdapter.MyTask(1).Wait(ctSrc.Token);
                        }
                    }
                    catch (AggregateException ex)
                    {
                        // A broken device connection ends the session, so IsOpen reports false.
                        if (ex.InnerException is IOException && !ctSrc.IsCancellationRequested)
                        {
                            this.Close();
                        }
                    }
                    catch
                    {
                        // Do nothing
                    }
                }
            , ctSrc.Token);
        }

        /// <summary>
        /// Gets a value indicating whether the HID device is open.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                // This is false before the first Open, because isClosed starts true.
                return !this.isClosed;
            }
        }
        
        /// <summary>
        /// Writes the specified data to the HID device.
        /// </summary>
        /// <param name="buffer">Data to be written.</param>
        /// <param name="offset">Offset in buffer.</param>
        /// <param name="count">How many bytes should be written.</param>
        public void Write(byte[] buffer, int offset, int count)
        {
            // The range is checked before any I/O. A null buffer throws here, outside the try
            // block.
            if (buffer.Length < (offset + count))
            {
                throw new ArgumentException(ConfigurationManager.LoadConfig(784));
            }

            // A closed device (never opened, closed, or dropped by the reader) refuses the write
            // with an IOException, as the port's callers expect of a port that is already closed.
            if (this.isClosed)
            {
                throw new IOException();
            }

            try
            {
                if (this.fsStream != null)
                {
                    // Write waits at most 200 ms for the write to complete: a write still pending
                    // then throws a TimeoutException, and one that failed throws its IOException.
                    var tsk = Task.Factory.FromAsync((buf, offs, c, cb, @object) => this.fsStream.BeginWrite(buf, offs, c, cb, @object), this.fsStream.EndWrite, buffer, offset, count, null);

                    // For monitoring task cancellation.
                    if (Task.WaitAny(new Task[] { tsk, HidAdapter.MyTask(200) }, this.cancellationTokenSource.Token) != 0)
                    {
                        throw new TimeoutException();
                    }

                    tsk.GetAwaiter().GetResult();
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (NotSupportedException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Closes the connection. Workaround on the FxCop warning: CA1063.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }
        
        /// <summary>
        /// Closes a connection to the HID device.
        /// </summary>
        public void Close()
        {
            // A second Close or Dispose returns immediately.
            if (this.isClosed)
            {
                return;
            }

            this.ReleaseUnmanagedResources();
            this.isClosed = true;

            if (this.fsStream != null)
            {
                this.fsStream.Close();
                this.fsStream.Dispose();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            try
            {
                // Cancelling first stops both background loops before the handle and stream are
                // released.
                this.CancelTask();
            }
            catch (OperationCanceledException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (AggregateException)
            {
            }

            // This delay task is not awaited, so it does not pause the call.
            HidAdapter.MyTask(300);

            try
            {
                if (this.safeHandle != null)
                {
                    // Closing the SafeFileHandle releases the CreateFile handle, because it owns
                    // that handle.
                    this.safeHandle.Close();
                    this.safeHandle.Dispose();
                    this.safeHandle = null;
                }

                if (this.fsStream != null)
                {
                    this.fsStream.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cancels the task.
        /// </summary>
        private void CancelTask()
        {
            var tmp = this.cancellationTokenSource;
            // The local copy and the IsCancellationRequested check keep repeated calls from
            // cancelling twice.
            if (tmp != null && !tmp.IsCancellationRequested)
            {
                tmp.Cancel();
            }
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateFile(string filename, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr tmlt);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hdl);
    }
}
