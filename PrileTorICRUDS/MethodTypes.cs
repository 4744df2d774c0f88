using System;

namespace PrileTor.ICRUDS
{
    /// <summary>
    /// The operation a message or event belongs to.
    /// </summary>
    public enum MethodType
    {
        Create,
        CreateCompleted,
        Read,
        ReadCompleted,
        Update,
        UpdateCompleted,
        Delete,
        DeleteCompleted,
        List,
        ListCompleted,
        Method,
        MethodCompleted,
        MethodObject,
        MethodObjectCompleted,
        MethodContent,
        MethodContentCompleted,
        MethodContentList,
        MethodContentListCompleted,
        MethodSearch,
        MethodSearchCompleted,
        MethodSearchList,
        MethodSearchListCompleted,
        MethodSearchObject,
        MethodSearchObjectCompleted
    }

    /// <summary>
    /// Names the repository method a named operation runs.
    /// </summary>
    public class MethodInput
    {
        /// <summary>
        /// Name of the public repository method.
        /// </summary>
        public string Target { get; set; }
    }

    /// <summary>
    /// A progress message of a client call.
    /// </summary>
    public class ActionMessage
    {
        /// <summary>
        /// The message text.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The operation the message belongs to.
        /// </summary>
        public MethodType MethodType { get; set; }
    }

    /// <summary>
    /// Describes the result of a client call.
    /// </summary>
    public class MethodEventArgs : EventArgs
    {
        /// <summary>
        /// The operation that completed.
        /// </summary>
        public MethodType MethodType { get; set; }

        /// <summary>
        /// The named method of the operation, if any.
        /// </summary>
        public MethodInput MethodInput { get; set; }

        /// <summary>
        /// True when the call failed.
        /// </summary>
        public bool Exception { get; set; }

        /// <summary>
        /// The failure's message.
        /// </summary>
        public string ExceptionMessage { get; set; }
    }

    /// <summary>
    /// State handed from an asynchronous start to its callback.
    /// </summary>
    public class MethodStateObject
    {
        /// <summary>
        /// The delegate that runs the call.
        /// </summary>
        public object DelegateObject { get; set; }

        /// <summary>
        /// The named method of the call.
        /// </summary>
        public MethodInput MethodInput { get; set; }
    }
}
