using System;

namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// Attribute to define extended metadata for an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field,
                 AllowMultiple = false, // multiple instances are not allowed for a single enum field
                 Inherited = true)] // this attribute is inheritable
    public class EnumMetaAttribute : Attribute
    {
        /// <summary>
        /// Name corresponding to the enum member ie: Product Files, Support Cases, etc.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Value corresponding to the enum member ie: 1, 2, 99, etc.
        /// </summary>
        public int Value { get; set; }
        /// <summary>
        /// Order of current element  ie: 1, 2, 99, etc.
        /// </summary>
        public int Order { get; set; }
        /// <summary>
        /// Description corresponding to the Description of the item
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Description corresponding to the Code of the item
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Description corresponding to the Tag of the item
        /// </summary>
        public string Tag { get; set; }
    }

}
