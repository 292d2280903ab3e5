/*
 * Reads member levels through a generic DAL over PosMemberLevel.
 */
using Dapper;
using Product.Core;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Model.Peripheral.Printing;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Common.Db;
using MiveDor.Cashier.Service.Product;
using System.Linq;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Member
{
    public class MemberService
    {
        private readonly EntityBaseDAL<PosMemberLevel> _memberLevelDAL = new EntityBaseDAL<PosMemberLevel>();

        public List<PosMemberLevel> GetAllMemberLevels()
        {
            // Loads every level, then drops rows with DeleteFlag set, in memory rather than in
            // SQL.
            return _memberLevelDAL.GetAll().Where(o => !o.DeleteFlag).ToList();
        }
    }
}
