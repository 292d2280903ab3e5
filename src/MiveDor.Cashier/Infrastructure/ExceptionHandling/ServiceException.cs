/*
 * Business exception used across the application, carrying an ErrorCode, plus validation and
 * network subtypes. Constructors given only a message default the code to SystemError.
 * Constructors given only a code use the code's description as the message.
 */
using System;
using Newtonsoft.Json;
using Prism.Events;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Infrastructure.ExceptionHandling
{
    [Serializable]
    public class ServiceException : Exception
    {
        /// <summary>错误码</summary>
        /// <value>
        /// The error code.
        /// </value>
        public ErrorCode ErrorCode { get; set; }

        public ServiceException()
            : this(null, null)
        {
        }

        public ServiceException(string message)
            : this(message, null)
        {
        }

        public ServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
            // Every constructor without an explicit code ends up here, so ErrorCode is SystemError
            // for each of them, including ValidationException's.
            ErrorCode = ErrorCode.SystemError;
        }

        public ServiceException(ErrorCode errorCode)
            : this(errorCode, (Exception)null)
        {
        }

        public ServiceException(ErrorCode errorCode, string message)
            : this(errorCode, message, null)
        {
        }

        /// <summary>
        /// The message comes from the code's description through GetDescription.
        /// </summary>
        public ServiceException(ErrorCode errorCode, Exception innerException)
            : base(errorCode.GetDescription(), innerException)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Sets an explicit message and code together, skipping the description.
        /// </summary>
        public ServiceException(ErrorCode errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
    }

    [Serializable]
    public class ValidationException : ServiceException
    {
        public ValidationException()
        {
        }

        public ValidationException(string message)
            : base(message)
        {
        }

        public ValidationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    [Serializable]
    public class NetworkException : ServiceException {
        /// <summary>
        /// The message is the NetworkError description, and ErrorCode is NetworkError.
        /// </summary>
        public NetworkException() : base(ErrorCode.NetworkError)
        {
        }
    }
}
