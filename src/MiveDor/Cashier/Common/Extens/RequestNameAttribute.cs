using System;

namespace MiveDor.Cashier.Common.Extens
{
    /// <summary>
    /// RequestName is used to set the request name of the request in the http head of the request
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class RequestNameAttribute : Attribute
    {
        private string _requestName;

        /// <summary>
        /// Derived classes can override this. The base returns the value set in the constructor.
        /// </summary>
        public virtual string RequestName => RequestNameValue;

        protected string RequestNameValue
        {
            get => _requestName;
            set => _requestName = value;
        }

        /// <summary>
        /// Shared instance whose request name is an empty string.
        /// </summary>
        public static readonly RequestNameAttribute Default = new RequestNameAttribute();

        public RequestNameAttribute() : this(string.Empty)
        {
        }

        public RequestNameAttribute(string requestName)
        {
            _requestName = requestName;
        }
    }
}
