using System;

namespace BestHTTP.Futures
{
    /// <summary>
    /// An enum representing the state of the Future.
    /// </summary>
    public enum FutureState
    {
        /// <summary>
        /// Pending and Processing mean no result yet; Success and Error are final.
        /// </summary>
        Pending,
        Processing,
        Success,
        Error
    }

    /// <summary>
    /// A function callback that will receive a future as its only argument.
    /// </summary>
    public delegate void FutureCallback<T>(IFuture<T> future);

    /// <summary>
    /// An error callback of futures, that will receive an exception as its only argument.
    /// </summary>
    public delegate void FutureErrorCallback(Exception error);

    /// <summary>
    /// A value callback of a future.
    /// </summary>
    public delegate void FutureValueCallback<T>(T value);

    /// <summary>
    /// Future interface denotes the possibility of the value/error not being available yet,
    /// while returning that future as a placeholder which will have some data later.
    /// </summary>
    public interface IFuture<T>
    {
        /// <summary>
        /// The current state of the future.
        /// </summary>
        FutureState state { get; }
        
        /// <summary>
        /// The value in the future. null if not yet assigned.
        /// </summary>
        T value { get; }
        
        /// <summary>
        /// The exception in case of an error. null if there is no error.
        /// </summary>
        Exception error { get; }

        /// <summary>
        /// Called when the future gets assigned a value or an error.
        /// </summary>
        IFuture<T> OnItem( FutureValueCallback<T> callback );

        /// <summary>
        /// Called only when the future gets a valid value.
        /// </summary>
        IFuture<T> OnSuccess( FutureValueCallback<T> callback );

        /// <summary>
        /// Called on an error.
        /// </summary>
        IFuture<T> OnError( FutureErrorCallback callback );

        /// <summary>
        /// Called on an error and on success too.
        /// </summary>
        IFuture<T> OnComplete( FutureCallback<T> callback );
    }
}
