/*
 * Holds one node of a category tree: an optional id, a name and a list of child nodes of the same
 * type, so a whole tree nests in one object. Each setter stores the new value and calls the
 * inherited OnPropertyChanged with the matching PropertyNames constant only when the value differs
 * from the stored one.
 */
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Dtos.Product
{
    public class CategoryNodeInfoDto : ProductBase
    {
        private long? _nodeId;
        private string _nodeName;
        private List<CategoryNodeInfoDto> _childNodes;

        public long? NodeId
        {
            get
            {
                return this._nodeId;
            }
            set
            {
                // Nullable Equals treats two nulls as equal, so setting null over null raises
                // nothing, while null to 5 or 5 to null does.
                if (!this._nodeId.Equals(value))
                {
                    this._nodeId = value;
                    this.OnPropertyChanged(PropertyNames.NodeId);
                }
            }
        }

        public string NodeName
        {
            get
            {
                return this._nodeName;
            }
            set
            {
                if (!string.Equals(this._nodeName, value, StringComparison.Ordinal))
                {
                    this._nodeName = value;
                    this.OnPropertyChanged(PropertyNames.NodeName);
                }
            }
        }

        public List<CategoryNodeInfoDto> ChildNodes
        {
            get
            {
                return this._childNodes;
            }
            set
            {
                // List does not override Equals, so this is a reference check: assigning the same
                // list again, or changing items inside it, raises no notification.
                if (object.Equals(this._childNodes, value))
                    return;
                this._childNodes = value;
                this.OnPropertyChanged(PropertyNames.ChildNodes);
            }
        }

        /// <summary>
        /// 属性名，属性变更通知使用
        /// </summary>
        private static class PropertyNames
        {
            public const string ChildNodes = "ChildNodes";
            public const string NodeId = "NodeId";
            public const string NodeName = "NodeName";
        }
    }
}
