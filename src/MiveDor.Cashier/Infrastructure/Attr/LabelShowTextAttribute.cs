/*
 * Attribute that carries display text for an enum or one of its fields, kept in a backing field
 * behind Text.
 */
using System;

namespace MiveDor.Cashier.Infrastructure.Attr
{
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, Inherited = true)]
    public class LabelShowTextAttribute : Attribute
    {
        private string text;
        public string Text { get => text; set => text = value; }
    }
}
