// Stand-in for DapperExtensions (Predicates, IPredicate, Operator, GroupOperator): conditions on
// mapped properties that become the WHERE clause of the generated SQL, their values parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Dapper;
using DapperExtensions.Mapper;
using DapperExtensions.Sql;

namespace DapperExtensions
{
    /// <summary>
    /// Only Eq is defined in this stub; DapperExtensions also has Gt, Ge, Lt, Le and Like.
    /// </summary>
    public enum Operator
    {
        /// <summary>Equal to; equal to null is IS NULL.</summary>
        Eq
    }

    public enum GroupOperator
    {
        /// <summary>
        /// Only And is defined here; DapperExtensions also has Or.
        /// </summary>
        And
    }

    /// <summary>
    /// A condition that writes itself as SQL, adding its values to the parameters.
    /// </summary>
    public interface IPredicate
    {
        string GetSql(ISqlDialect dialect, DynamicParameters parameters);
    }

    public static class Predicates
    {
        /// <summary>
        /// A condition on one property of T, e.g. Field&lt;PosOrderItem&gt;(o =&gt; o.OrderID, Operator.Eq, id).
        /// </summary>
        public static IPredicate Field<T>(Expression<Func<T, object>> expression, Operator op, object value) where T : class
        {
            // This stub has no not argument; DapperExtensions' Field takes an optional bool that
            // negates the condition.
            return new FieldPredicate(typeof(T), ReflectionHelper.GetProperty(expression).Name, op, value);
        }

        /// <summary>
        /// The conditions joined by the operator.
        /// </summary>
        public static IPredicate Group(GroupOperator op, params IPredicate[] predicate)
        {
            return new PredicateGroup(op, predicate);
        }
    }

    internal class FieldPredicate : IPredicate
    {
        private readonly Type _entityType;
        private readonly string _propertyName;
        private readonly Operator _operator;
        private readonly object _value;

        public FieldPredicate(Type entityType, string propertyName, Operator op, object value)
        {
            _entityType = entityType;
            _propertyName = propertyName;
            _operator = op;
            _value = value;
        }

        public string GetSql(ISqlDialect dialect, DynamicParameters parameters)
        {
            var map = DapperExtensions.GetMap(_entityType);
            var property = map.Properties.FirstOrDefault(p => !p.Ignored && string.Equals(p.Name, _propertyName, StringComparison.OrdinalIgnoreCase));
            if (property == null)
            {
                throw new ArgumentException(_entityType.Name + "." + _propertyName + " is no column of " + map.TableName);
            }
            var column = dialect.QuoteName(property.ColumnName);
            switch (_operator)
            {
                case Operator.Eq:
                    if (_value == null)
                    {
                        return "(" + column + " IS NULL)";
                    }
                    var parameterName = "@p" + parameters.ParameterNames.Count();
                    parameters.Add(parameterName, _value);
                    return "(" + column + " = " + parameterName + ")";
                default:
                    throw new NotSupportedException(_operator.ToString());
            }
        }
    }

    internal class PredicateGroup : IPredicate
    {
        private readonly GroupOperator _operator;
        private readonly IList<IPredicate> _predicates;

        public PredicateGroup(GroupOperator op, IList<IPredicate> predicates)
        {
            _operator = op;
            _predicates = predicates;
        }

        public string GetSql(ISqlDialect dialect, DynamicParameters parameters)
        {
            switch (_operator)
            {
                case GroupOperator.And:
                    return "(" + string.Join(" AND ", _predicates.Select(p => p.GetSql(dialect, parameters))) + ")";
                default:
                    throw new NotSupportedException(_operator.ToString());
            }
        }
    }
}
