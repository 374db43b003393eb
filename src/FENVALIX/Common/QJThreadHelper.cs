/*
 * Runs work on BackgroundWorker threads and turns each completion into onDone and onError
 * callbacks. The caller's DoWork handler is expected to put a Response into the result. Succeed
 * hands its object to onDone. Error or Canceled passes the object as an exception to onError and
 * then calls onDone with null. Started workers stay in a static list until they complete or are
 * cancelled individually, which lets CancelAllWorkerTasks reach the tracked ones.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace FENVALIX.Common
{
    public static class QJThreadHelper
    {
        public struct Response
        {
            public ResultCode code;
            public object obj;
            public Response(ResultCode code, object obj = null)
            {
                this.code = code;
                this.obj = obj;
            }
        }

        public enum ResultCode
        {
            Succeed = 0,
            Error = -1,
            Canceled = -2,
        }

        private static List<BackgroundWorker> activeWorkers = new List<BackgroundWorker>();

        public static BackgroundWorker StartTask(DoWorkEventHandler doWorkEvent, object arguments, System.Action<object> onDone,
            System.Action<System.Exception> onError = null, System.Action<int> onProgress = null)
        {
            BackgroundWorker worker = new BackgroundWorker();
            activeWorkers.Add(worker);
            worker.WorkerSupportsCancellation = true;
            if (onProgress != null)
            {
                worker.WorkerReportsProgress = true;
                // Progress reporting is enabled only when a handler exists. Calling ReportProgress
                // on a worker without it throws InvalidOperationException.
                worker.ProgressChanged += (object sender, ProgressChangedEventArgs e) =>
                {
                    onProgress(e.ProgressPercentage);
                };
            }
            worker.DoWork += doWorkEvent;
            worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
            {
                // Errors and cancellation are checked before Result is read, because Result throws
                // for a cancelled or failed run. On cancellation, Error is null, so onError
                // receives null.
                if (e.Error != null || e.Cancelled)
                {
                    if (onError != null)
                    {
                        onError(e.Error);
                    }
                    if (onDone != null)
                    {
                        onDone(null);
                    }
                }
                else if (e.Result != null)
                {
                    // This branch is reached only for a non-null Result with no error or
                    // cancellation, so a null Result calls neither callback. Any result that is
                    // not a Response makes this cast throw.
                    Response r = (Response)e.Result;
                    switch (r.code)
                    {
                        case ResultCode.Error:
                        case ResultCode.Canceled:
                            if (onError != null)
                            {
                                // obj must be an Exception or null here.
                                onError((System.Exception)(r.obj));
                            }
                            if (onDone != null)
                            {
                                onDone(null);
                            }
                            break;
                        case ResultCode.Succeed:
                            if (onDone != null)
                            {
                                onDone(r.obj);
                            }
                            break;
                    }
                }
                activeWorkers.Remove(sender as BackgroundWorker);
            };
            worker.RunWorkerAsync(arguments);
            return worker;
        }

        public static void CancelWorkerTask(BackgroundWorker worker)
        {
            // CancelAsync only sets CancellationPending, while the worker leaves the list at once,
            // so CancelAllWorkerTasks no longer reaches it.
            worker.CancelAsync();
            activeWorkers.Remove(worker);
        }

        public static void CancelAllWorkerTasks()
        {
            // Workers are not removed here; each one leaves the list when its completion handler
            // runs.
            for(int i = 0; i < activeWorkers.Count; i++)
            {
                activeWorkers[i].CancelAsync();
            }
        }
    }
}
