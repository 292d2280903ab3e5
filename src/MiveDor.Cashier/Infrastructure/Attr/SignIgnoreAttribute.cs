/*
 * Empty marker attribute for properties; only its presence carries meaning.
 */
using System;

namespace MiveDor.Cashier.Infrastructure.Attr
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SignIgnoreAttribute : Attribute
    {
    }
}
