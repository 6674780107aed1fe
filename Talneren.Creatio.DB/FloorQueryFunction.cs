/*
 * Query function that wraps one column expression and renders as FLOOR through the DBEngine
 * extension. Cloning deep-copies the expression, and that expression is the only one reported to
 * the query's collection.
 */
using System;
using System.Text;
using Terrasoft.Core.DB;

namespace Talneren.Creatio.DB
{
    public class FloorQueryFunction : QueryFunction
    {
        public QueryColumnExpression Expression { get; set; }

        public FloorQueryFunction(QueryColumnExpression expression)
        {
            Expression = expression;
        }
        public FloorQueryFunction(IQueryColumnExpressionConvertible expression)
        {
            // Null is rejected up front instead of failing on the GetQueryColumnExpression call.
            if (expression == null)
                throw new ArgumentNullException("expression");
            Expression = expression.GetQueryColumnExpression();
        }

        public FloorQueryFunction(FloorQueryFunction source)
        {
            // A source without an expression yields a copy whose Expression stays null.
            if (source.Expression != null)
                Expression = new QueryColumnExpression(source.Expression);
        }

        public override void BuildSqlText(StringBuilder sb, DBEngine dbEngine)
        {
            DBEngineExtensions.BuildQueryFunctionSqlText(dbEngine, sb, this);
        }

        public override object Clone()
        {
            return new FloorQueryFunction(this);
        }

        protected override void AddQueryColumnExpressions(QueryColumnExpressionCollection collection)
        {
            collection.Add(Expression);
        }
    }
}
