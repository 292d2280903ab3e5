/*
 * An exception that carries only a message, for a not-found result.
 */
using System;

namespace MiveDor.Cashier.Common.Http.Excep
{
    /// <summary>
    /// error404
    /// </summary>
    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message)
        { }
    }
}
