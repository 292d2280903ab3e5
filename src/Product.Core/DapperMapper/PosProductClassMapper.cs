/*
 * Registers the DapperExtensions class maps that tie each product entity to its SQL table, so the
 * library's generic insert, update, get and delete calls know the table name and key column. Most
 * maps name the table, declare Id as a database-generated identity key, then call AutoMap to map
 * the remaining properties by name. The inventory map keys on ProductSpecId as an assigned key
 * instead, and the dictionary map keys on a lowercase id property. In every constructor the
 * explicit key Map runs before AutoMap, so the key setting is in place when the remaining
 * properties are mapped.
 */
using DapperExtensions.Mapper;
using Product.Model;
using Product.Model.Product;

namespace Product.Core.DapperMapper
{
    public class PosProductClassMapper : ClassMapper<PosProduct>
    {
        public PosProductClassMapper()
        {
            Table("pos_product");
            // Identity means the database generates the key, so DapperExtensions leaves it out of
            // the INSERT and reads the new value back. Callers therefore insert with Id unset.
            Map(o => o.Id).Key(KeyType.Identity);
            // AutoMap maps every remaining public property to a column of the same name; the Id
            // mapped above keeps its identity key setting.
            AutoMap();
        }
    }
    public class PosProductBrandClassMapper : ClassMapper<PosProductBrand>
    {
        public PosProductBrandClassMapper()
        {
            Table("pos_product_brand");
            Map(o => o.Id).Key(KeyType.Identity);
            AutoMap();

        }
    }
    public class PosProductCategoryClassMapper : ClassMapper<PosProductCategory>
    {
        public PosProductCategoryClassMapper()
        {
            Table("pos_product_category");
            Map(o => o.Id).Key(KeyType.Identity);
            AutoMap();

        }
    }
    public class PosProductCodeClassMapper : ClassMapper<PosProductCode>
    {
        public PosProductCodeClassMapper()
        {
            Table("pos_product_code");
            Map(o => o.Id).Key(KeyType.Identity);

            AutoMap();

        }
    }
    public class PosProductContactClassMapper : ClassMapper<PosProductContact>
    {
        public PosProductContactClassMapper()
        {
            Table("pos_product_contact");
            Map(o => o.Id).Key(KeyType.Identity);
            AutoMap();

        }
    }
    public class PosProductExtraClassMapper : ClassMapper<PosProductExtra>
    {
        public PosProductExtraClassMapper()
        {
            Table("pos_product_extra");
            Map(o => o.Id).Key(KeyType.Identity);
            AutoMap();

        }
    }
    public class PosProductImageClassMapper : ClassMapper<PosProductImage>
    {
        public PosProductImageClassMapper()
        {
            Table("pos_product_image");
            Map(o => o.Id).Key(KeyType.Identity);
            AutoMap();

        }
    }
    public class PosProductSpecClassMapper : ClassMapper<PosProductSpec>
    {
        public PosProductSpecClassMapper()
        {
            Table("pos_product_spec");
            Map(o => o.Id).Key(KeyType.Identity);
            AutoMap();

        }
    }
    public class PosProductStoreRelationClassMapper : ClassMapper<PosProductStoreRelation>
    {
        public PosProductStoreRelationClassMapper()
        {
            Table("pos_product_store_relation");
            Map(o => o.Id).Key(KeyType.Identity);
            AutoMap();

        }
    }
    public class PosProductUnitClassMapper : ClassMapper<PosProductUnit>
    {
        public PosProductUnitClassMapper()
        {
            Table("pos_product_unit");
            Map(o => o.Id).Key(KeyType.Identity);
            AutoMap();

        }
    }
    public class PosProductInScaleClassMapper : ClassMapper<PosProductInScale>
    {
        public PosProductInScaleClassMapper()
        {
            Table("pos_product_inscale");
            Map(o => o.Id).Key(KeyType.Identity);
            AutoMap();

        }
    }

    public class PosProductCategoryRelationClassMapper : ClassMapper<PosProductCategoryRelation>
    {
        public PosProductCategoryRelationClassMapper()
        {
            // This table name lacks the pos_ prefix that the other product tables here use, and
            // the string must match the database table exactly.
            Table("product_category_relation");
            Map(o => o.Id).Key(KeyType.Identity);
            AutoMap();

        }
    }


    public class PosProductInventoryClassMapper : ClassMapper<PosProductInventory>
    {
        public PosProductInventoryClassMapper()
        {
            Table("pos_product_inventory");
            // Inventory rows are keyed by ProductSpecId, one row per spec, and the key is declared
            // assigned, so inserts supply the spec id.
            Map(o => o.ProductSpecId).Key(KeyType.Assigned);
            AutoMap();

        }
    }

    /// <summary>
    /// The product module's key/value settings (DictionaryService), in pos_product_dic, the table
    /// ProductAIService's SQL reads and writes.
    /// </summary>
    public class PosProductDicClassMapper : ClassMapper<pos_product_dic>
    {
        public PosProductDicClassMapper()
        {
            Table("pos_product_dic");
            // The key here is the lowercase id member of pos_product_dic, so the expression uses
            // that exact name.
            Map(o => o.id).Key(KeyType.Identity);
            AutoMap();
        }
    }
}
