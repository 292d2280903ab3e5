/*
 * Recursive tree node with an id, name and code plus nested child nodes. Children starts as null,
 * not as an empty list.
 */
using System.Collections.Generic;

namespace Product.Model.Stock
{
    public class NodeTree
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public List<NodeTree> Children { get; set; }
    }
}
