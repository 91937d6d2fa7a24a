/*
 * Adapts an ICbDb connection to NordazaMumpsUsage by queuing connect, disconnect, change and query
 * requests on a private ThreadHandler worker thread. Each completion reaches its optional callback
 * as a Result holding Result.Success, a reply string or the exception. AExecute sends base-class
 * commands through QueryDb, and Dispose disconnects before stopping the worker.
 */
using System;
using RalvaZo.Models.Data;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Status;
using RalvaZo.Models.Threading;

namespace RalvaZo.Models.DbUsage
{
    public class NordazaCbDbUsage : NordazaMumpsUsage, IDisposable
    {
        private readonly ICbDb rDb;

        public EventValue<bool> IsDbConnected
        {
            get { return this.rDb.Connected; }
        }

        private readonly ThreadHandler rThreadHandler = new ThreadHandler();

        public NordazaCbDbUsage(ICbDb db)
        {
            NordazaChecker.CheckNonnull(db, "ICbDb");
            this.rDb = db;
        }

        /// <summary>
        /// cbFail sees only exceptions thrown while handing the task to the worker, such as the
        /// InvalidOperationException from a stopped handler. A queued task runs later inside the
        /// handler's own Ex.Try, but when Run is called from the worker thread the task runs at
        /// once and its exceptions land here.
        /// </summary>
        private void Try(Action<Result> cbFail, Action task)
        {
            Ex.Try(() =>
            {
                rThreadHandler.Run(task);
            }, (Exception ex) =>
            {
                cbFail?.Invoke(new Result(ex));
            });
        }

        public void ConnectDb(Action<Result> cb, string host, int port, string uci, string vg, string code, int partSize)
        {
            this.Try(cb, () =>
            {
                this.rDb.Connect(() => cb?.Invoke(Result.Success), (ex) => cb?.Invoke(new Result(ex)), host, port, uci, vg, code, partSize);
            });
        }

        public void DisconnectDb(Action<Result> cb = null)
        {
            this.Try(cb, () =>
            {
                this.rDb.Disconnect(() => cb?.Invoke(Result.Success), (ex) => cb?.Invoke(new Result(ex)));
            });
        }

        public void ChangeDb(Action<Result> cb, string uci, string vg)
        {
            this.Try(cb, () =>
            {
                this.rDb.Change(() => cb?.Invoke(Result.Success), (ex) => cb?.Invoke(new Result(ex)), uci, vg);
            });
        }

        public void QueryDb(Action<Result> cb, string cmd)
        {
            this.Try(cb, () =>
            {
                this.rDb.Query((string reply) => cb?.Invoke(new Result(reply)), (ex) => cb?.Invoke(new Result(ex)), cmd);
            });
        }

        public override int CmdMaxLen { get { return this.rDb.CmdMaxLen; } }

        protected override void AExecute(Action<Result> cb, string cmd)
        {
            this.QueryDb(cb, cmd);
        }

        public void Dispose()
        {
            // The disconnect is called directly, with no callbacks and inside Ex.Try, so a failure
            // there still lets the worker thread be disposed.
            Ex.Try(() => rDb.Disconnect(null, null));
            this.rThreadHandler.Dispose();
        }

        public override string QueryDb(string cmd)
        {
            throw new NotImplementedException();
        }
    }
}
