/*
 * Tags a property with an AttrType fixed at construction; AllowMultiple lets several tags be
 * stacked on one property.
 */
using static MiveDor.Cashier.Common.Enums.AttrEnums;
using System;

namespace MiveDor.Cashier.Infrastructure.Attr
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class RequestCustomAttribute : Attribute
    {
        public AttrType AttrType { get; }

        public RequestCustomAttribute(AttrType attrType)
        {
            this.AttrType = attrType;
        }
    }
}
