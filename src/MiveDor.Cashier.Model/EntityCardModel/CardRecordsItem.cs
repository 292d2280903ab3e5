/*
 * Plain card record made only of public get/set properties with no logic; MemberCardMakeModel
 * carries a list of these in its records property.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
namespace MiveDor.Cashier.Model.EntityCardModel
{
    public class CardRecordsItem
    {
        public decimal amount { get; set; }

        public string cardMedia { get; set; }

        public string cardMediaName { get; set; }

        /// <summary>
        /// createDate, expiryDate and modifyDate are kept as raw strings; nothing here parses them
        /// or checks that expiryDate comes after createDate.
        /// </summary>
        public string createDate { get; set; }

        public string createUser { get; set; }

        public long createUserId { get; set; }

        public string deleteFlag { get; set; }

        public string expiryDate { get; set; }

         public long id { get; set; }

        public int makingQuantity { get; set; }

        public string memo { get; set; }

        public string modifyDate { get; set; }

        public string modifyUser { get; set; }

        public long modifyUserId { get; set; }

        public decimal point { get; set; }

        public int sendQuantity { get; set; }

        public long tenantId { get; set; }

        public string memberLevelManage { get; set; }

        public long memberLevelId { get; set; }
    }
}
