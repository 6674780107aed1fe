// Stand-in for the host platform's Terrasoft.Core assembly, which no registry serves: it renders
// an expression as the SQL text it was made from, with no quoting of its own.
using System.Text;

namespace Terrasoft.Core.DB
{
	public class DBEngine
	{
		public void BuildQueryFunctionSqlText(StringBuilder sb, UpperQueryFunction upperQueryFunction)
		{
			sb.Append("UPPER(").Append(upperQueryFunction.Expression.SqlText).Append(")");
		}
	}
}
