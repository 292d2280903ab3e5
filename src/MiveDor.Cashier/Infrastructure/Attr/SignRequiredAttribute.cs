/*
 * Marker attribute for properties that holds no data of its own.
 */
using System;

namespace MiveDor.Cashier.Infrastructure.Attr
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SignRequiredAttribute : Attribute
    {
    }
}
