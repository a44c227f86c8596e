// Stand-in for an EF6 provider for PostgreSQL: writes PostgreSQL for the command trees that the
// data layer's queries and saves produce, and nothing more. Each relational node is its own SELECT
// over a subquery aliased by its binding's variable name; every constant travels as a parameter.
using System;
using System.Data;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using Npgsql;

namespace NpgsqlProvider
{
    class SqlGenerator : DbExpressionVisitor<string>
    {
        readonly NpgsqlCommand command;

        public SqlGenerator(NpgsqlCommand command) { this.command = command; }

        public static DbType DbTypeOf(TypeUsage type) =>
            (DbType)Enum.Parse(typeof(DbType), ((PrimitiveType)type.EdmType).PrimitiveTypeKind.ToString());

        public string Generate(DbCommandTree tree)
        {
            // Only queries, updates and deletes are written; an insert tree falls to the default
            // and throws, whereas a full PostgreSQL provider writes INSERT statements.
            switch (tree)
            {
                case DbQueryCommandTree query:
                    return query.Query.Accept(this);
                case DbUpdateCommandTree update:
                    var sets = update.SetClauses.Cast<DbSetClause>().Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name) + " = " + c.Value.Accept(this));
                    return "UPDATE " + From(update.Target) + " SET " + string.Join(", ", sets) + " WHERE " + update.Predicate.Accept(this);
                case DbDeleteCommandTree delete:
                    return "DELETE FROM " + From(delete.Target) + " WHERE " + delete.Predicate.Accept(this);
                default:
                    throw new NotSupportedException(tree.CommandTreeKind.ToString());
            }
        }

        static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        string From(DbExpression input, string alias) =>
            (input is DbScanExpression scan ? Quote(scan.Target.Table) : "(" + input.Accept(this) + ")") + " AS " + Quote(alias);

        string From(DbExpressionBinding input) => From(input.Expression, input.VariableName);

        string Binary(DbBinaryExpression e, string op) => "(" + e.Left.Accept(this) + op + e.Right.Accept(this) + ")";

        public override string Visit(DbFilterExpression e) => "SELECT * FROM " + From(e.Input) + " WHERE " + e.Predicate.Accept(this);

        public override string Visit(DbProjectExpression e)
        {
            var row = e.Projection as DbNewInstanceExpression ?? throw new NotSupportedException(e.Projection.ExpressionKind.ToString());
            var columns = ((RowType)row.ResultType.EdmType).Properties.Select((p, i) => row.Arguments[i].Accept(this) + " AS " + Quote(p.Name));
            return "SELECT " + string.Join(", ", columns) + " FROM " + From(e.Input);
        }

        public override string Visit(DbSortExpression e) =>
            "SELECT * FROM " + From(e.Input) + " ORDER BY " + string.Join(", ", e.SortOrder.Select(k => k.Expression.Accept(this) + (k.Ascending ? "" : " DESC")));

        public override string Visit(DbLimitExpression e) => "SELECT * FROM " + From(e.Argument, "Limit") + " LIMIT " + e.Limit.Accept(this);

        public override string Visit(DbGroupByExpression e)
        {
            // Grouping without keys and with MAX as the only aggregate is all this stub writes;
            // other keys or aggregate functions throw, unlike a full provider.
            if (e.Keys.Count > 0) throw new NotSupportedException("GROUP BY keys");
            var names = ((RowType)((CollectionType)e.ResultType.EdmType).TypeUsage.EdmType).Properties;
            var aggregates = e.Aggregates.Cast<DbFunctionAggregate>().Select((a, i) =>
                (a.Function.Name == "Max" ? "MAX(" : throw new NotSupportedException(a.Function.Name)) + a.Arguments[0].Accept(this) + ") AS " + Quote(names[i].Name));
            return "SELECT " + string.Join(", ", aggregates) + " FROM " + From(e.Input.Expression, e.Input.GroupVariableName);
        }

        public override string Visit(DbPropertyExpression e) => e.Instance.Accept(this) + "." + Quote(e.Property.Name);

        public override string Visit(DbVariableReferenceExpression e) => Quote(e.VariableName);

        public override string Visit(DbComparisonExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Equals: return Binary(e, " = ");
                case DbExpressionKind.NotEquals: return Binary(e, " <> ");
                case DbExpressionKind.LessThan: return Binary(e, " < ");
                case DbExpressionKind.GreaterThan: return Binary(e, " > ");
                case DbExpressionKind.LessThanOrEquals: return Binary(e, " <= ");
                default: return Binary(e, " >= ");
            }
        }

        public override string Visit(DbAndExpression e) => Binary(e, " AND ");

        public override string Visit(DbOrExpression e) => Binary(e, " OR ");

        public override string Visit(DbNotExpression e) => "(NOT " + e.Argument.Accept(this) + ")";

        public override string Visit(DbIsNullExpression e) => "(" + e.Argument.Accept(this) + " IS NULL)";

        public override string Visit(DbNullExpression e) => "NULL";

        public override string Visit(DbConstantExpression e)
        {
            var parameter = command.Parameters.Add(new NpgsqlParameter("c" + command.Parameters.Count, DbTypeOf(e.ResultType)) { Value = e.Value });
            return "@" + parameter.ParameterName;
        }

        public override string Visit(DbParameterReferenceExpression e) => "@" + e.ParameterName;

        static string No(DbExpression e) => throw new NotSupportedException(e.ExpressionKind.ToString());

        /// <summary>
        /// Every node kind not overridden above throws, so joins, functions, casts, LIKE, CASE,
        /// DISTINCT, arithmetic and skips are unsupported here, where a full provider writes SQL
        /// for them.
        /// </summary>
        public override string Visit(DbExpression e) => No(e);
        public override string Visit(DbScanExpression e) => No(e); // From writes a scan as its table.
        public override string Visit(DbApplyExpression e) => No(e);
        public override string Visit(DbArithmeticExpression e) => No(e);
        public override string Visit(DbCaseExpression e) => No(e);
        public override string Visit(DbCastExpression e) => No(e);
        public override string Visit(DbCrossJoinExpression e) => No(e);
        public override string Visit(DbDerefExpression e) => No(e);
        public override string Visit(DbDistinctExpression e) => No(e);
        public override string Visit(DbElementExpression e) => No(e);
        public override string Visit(DbEntityRefExpression e) => No(e);
        public override string Visit(DbExceptExpression e) => No(e);
        public override string Visit(DbFunctionExpression e) => No(e);
        public override string Visit(DbIntersectExpression e) => No(e);
        public override string Visit(DbIsEmptyExpression e) => No(e);
        public override string Visit(DbIsOfExpression e) => No(e);
        public override string Visit(DbJoinExpression e) => No(e);
        public override string Visit(DbLikeExpression e) => No(e);
        public override string Visit(DbNewInstanceExpression e) => No(e);
        public override string Visit(DbOfTypeExpression e) => No(e);
        public override string Visit(DbQuantifierExpression e) => No(e);
        public override string Visit(DbRefExpression e) => No(e);
        public override string Visit(DbRefKeyExpression e) => No(e);
        public override string Visit(DbRelationshipNavigationExpression e) => No(e);
        public override string Visit(DbSkipExpression e) => No(e);
        public override string Visit(DbTreatExpression e) => No(e);
        public override string Visit(DbUnionAllExpression e) => No(e);
    }
}
