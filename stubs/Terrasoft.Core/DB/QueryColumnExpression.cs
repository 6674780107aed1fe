// Stand-in for the host platform's Terrasoft.Core assembly, which no registry serves.
using System.Collections.Generic;

namespace Terrasoft.Core.DB
{
	public class QueryColumnExpression
	{
		public QueryColumnExpression(string sqlText)
		{
			SqlText = sqlText;
		}

		public QueryColumnExpression(QueryColumnExpression source)
		{
			SqlText = source.SqlText;
		}

		public string SqlText { get; }
	}

	public interface IQueryColumnExpressionConvertible
	{
		QueryColumnExpression GetQueryColumnExpression();
	}

	public class QueryColumnExpressionCollection : List<QueryColumnExpression>
	{
	}
}
