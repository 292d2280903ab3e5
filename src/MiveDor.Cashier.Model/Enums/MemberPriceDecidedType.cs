namespace MiveDor.Cashier.Model.Enums
{
        /// <summary>   
        /// 会员价格确定类型
        /// </summary>
        public enum MemberPriceDecidedType
        {
            /// <summary>
            /// None is -1, so 0 means Member rather than the normal price.
            /// </summary>
            None = -1, //正常价
            Member = 0, //会员价
            PlusMember = 1, //PLUS会员价
            PlusSpecialPrice = 2, //PLUS会员特价

            // Other names the service code (022) uses for the members above.
            MemberLevel = Member,
            PlusMember30Day = PlusSpecialPrice,
            FixedCycle = PlusSpecialPrice,

        }
}
