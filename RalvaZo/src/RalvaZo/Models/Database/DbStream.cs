/*
 * Performs one locked request/reply exchange with the database over a wrapped stream. A command is
 * written either as a raw upload frame or through the shared reply buffer. The reply is then read
 * into that same buffer in chunks until the buffer reports it is complete. Failures that count as
 * network-level, judged by socket error codes or by the stream type, close the stream and raise
 * Closed. Errors while writing or reading are always rethrown wrapped as message-code exceptions.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Net.Proxy;
using System;
using System.IO;
using System.Net.Sockets;

namespace RalvaZo.Models.Database
{
    /// <summary>
    /// 資料庫串流，具簡單基本對資料庫通訊的功能
    /// </summary>
    public class DbStream
    {
        /// <summary>
        /// 連線關閉
        /// </summary>
        public event Action Closed;

        /// <summary>
        /// 資料庫系統的字元編碼
        /// </summary>
        public System.Text.Encoding DbEncoding
        {
            // The encoding is stored on the reply buffer's command builder, not in this class.
            get { return rBuffer.rCmdBuilder.DbEncoding; }
            set { rBuffer.rCmdBuilder.DbEncoding = value; }
        }

        //讀取串流
        private readonly Stream rStream;
        internal Stream BaseStream => rStream;

        //緩衝區
        private readonly DbReplyBuffer rBuffer = new DbReplyBuffer();

        //長度為 0 的緩衝區
        private readonly Byte[] EmptyBuffer = new Byte[0];

        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="stream">串流</param>
        public DbStream(Stream stream)
        {
            rStream = stream;
        }

        /// <summary>
        /// 檢測串流是否可讀
        /// </summary>
        /// <returns>是否可讀</returns>
        public bool CheckReadable()
        {
            try
            {
                // A zero-length read moves no data and acts only as a probe. Any exception it
                // throws is classified below.
                rStream.Read(EmptyBuffer, 0, 0);

                return true;
            }
            catch (Exception ex)
            {
                // Only network-level failures close the stream and report it unreadable. Any other
                // exception still counts as readable.
                if (HasNetworkProblem(ex))
                {
                    Close();

                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 讀寫資料庫
        /// </summary>
        /// <param name="op">資料庫操作指令</param>
        /// <param name="cmd">資料庫系統指令</param>
        /// <returns>
        /// 讀取的資料
        /// </returns>
        /// <exception cref="System.IO.IOException">讀寫串流出錯時</exception>
        public string WriteAndRead(DBEnums.NordazaDbCsIaOp op, string cmd)
        {
            // Locking the shared buffer serializes whole write-then-read exchanges, so replies for
            // concurrent callers cannot mix.
            lock (rBuffer)
            {
                if (DBEnums.NordazaDbCsIaOp.SocketUpload == op)
                {
                    if (String.IsNullOrEmpty(cmd)) { new Exception("Empty command isn't allowed!"); }

                    // Upload frames bypass the command builder. The command is encoded one byte
                    // per character and prefixed with the three header bytes 1, 0 and 'U', so a
                    // 5-character command becomes an 8-byte frame.
                    var cmdBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(cmd);
                    var buffer = new Byte[cmdBytes.Length + 3];

                    buffer[0] = 1;
                    buffer[1] = 0;
                    buffer[2] = Convert.ToByte('U');

                    cmdBytes.CopyTo(buffer, 3);

                    rStream.Write(buffer, 0, buffer.Length);
                }
                else
                {
                    // After StartWrite, the Buffer, Offset and Size properties describe exactly
                    // the request bytes to send.
                    rBuffer.StartWrite(op, cmd);

                    try { rStream.Write(rBuffer.Buffer, rBuffer.Offset, rBuffer.Size); }
                    catch (Exception ex)
                    {
                        if (HasNetworkProblem(ex))
                        {
                            Close();
                        }

                        // The stream is closed only for network problems, but the failure is
                        // always rethrown wrapped.
                        throw MsgCode.CannotSendData.TryGetException(ex);
                    }
                }

                var r = 0;
                // The reply is read into the same buffer, which must be prepared for this op
                // first. CanContinueRead decides when the reply is complete.
                rBuffer.StartRead(op);
                while (rBuffer.CanContinueRead())
                {
                    rBuffer.ReserveAvailable(4096);

                    // Each read appends at SizeOffset, after the data received so far, and is
                    // limited to Available.
                    try { r = rStream.Read(rBuffer.Buffer, rBuffer.SizeOffset, rBuffer.Available); }
                    catch (Exception ex)
                    {
                        if (HasNetworkProblem(ex))
                        {
                            Close();
                        }

                        throw MsgCode.CannotReadData.TryGetException(ex);
                    }

                    // A read of zero bytes means the peer closed the connection. The stream is
                    // closed and the call fails instead of looping.
                    if (r < 1)
                    {
                        Close();

                        throw new EndOfStreamException("Stream is closed");
                    }

                    // Growing Size makes the new bytes visible to CanContinueRead and to the next
                    // SizeOffset.
                    rBuffer.Size += r;
                }

                return rBuffer.ClearReply();
            }
        }

        /// <summary>
        /// 關閉連線
        /// </summary>
        public void Close()
        {
            // Closed is raised only if rStream.Close returns without throwing, since both run in
            // one delegate. Every failure path calls this method, so Closed can fire more than
            // once.
            Ex.Try(() => { rStream.Close(); Closed?.Invoke(); });
        }

        /// <summary>
        /// 檢查例外是否為網路錯誤
        /// </summary>
        /// <param name="ex">例外</param>
        /// <param name="handleTimeout">逾時時是否再檢測一次串流</param>
        /// <returns>
        /// 是否為網路層級的例外錯誤
        /// </returns>
        private bool HasNetworkProblem(Exception ex, Boolean handleTimeout = true)
        {
            if (ex is SocketException)
            {
                var cex = (SocketException)ex;
                // A timeout alone does not prove the link is gone, so the stream is probed once
                // more. An exception from the probe is classified with handleTimeout set to false,
                // so probing cannot recurse. If the probe succeeds, the original error code
                // decides, and TimedOut is not in that list.
                if (handleTimeout && (SocketError.TimedOut == cex.SocketErrorCode))
                {
                    try { rStream.Read(EmptyBuffer, 0, 0); }
                    catch (Exception ex2)
                    {
                        return HasNetworkProblem(ex2, false);
                    }
                }

                // cex is typed SocketException, so this call resolves to the error-code overload,
                // not to this method.
                return this.HasNetworkProblem(cex);
            }

            // On an OpenSslClientStream, any non-socket exception counts as a network problem.
            if (rStream is OpenSslClientStream)
            {
                return true;
            }

            // Otherwise the inner-exception chain is walked. For example, an IOException wrapping
            // a SocketException with ConnectionReset yields true, and a chain that ends without a
            // socket error yields false.
            return ex?.InnerException == null ? false : this.HasNetworkProblem(ex.InnerException);
        }

        /// <summary>
        /// 檢查 Socket 例外是否為網路錯誤
        /// </summary>
        /// <param name="ex">例外</param>
        /// <returns>
        /// 是否表為網路錯誤
        /// </returns>
        private bool HasNetworkProblem(SocketException ex)
        {
            var se = ex.SocketErrorCode;

            // Only these codes mean the connection is lost. Every other code, including TimedOut,
            // returns false.
            switch (se)
            {
                case SocketError.AddressNotAvailable:
                case SocketError.NetworkDown:
                case SocketError.NetworkUnreachable:
                case SocketError.NetworkReset:
                case SocketError.ConnectionAborted:
                case SocketError.ConnectionReset:
                case SocketError.NotConnected:
                case SocketError.Shutdown:
                case SocketError.ConnectionRefused:
                case SocketError.HostDown:
                case SocketError.HostUnreachable:
                case SocketError.Disconnecting:
                case SocketError.HostNotFound:
                    return true;
                default:
                    return false;
            }
        }
    }
}
