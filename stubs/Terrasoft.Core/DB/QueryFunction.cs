// Stand-in for the host platform's Terrasoft.Core assembly, which no registry serves.
using System.Text;

namespace Terrasoft.Core.DB
{
	public abstract class QueryFunction
	{
		public abstract void BuildSqlText(StringBuilder sb, DBEngine dbEngine);

		public abstract object Clone();

		protected abstract void AddQueryColumnExpressions(QueryColumnExpressionCollection collection);

		/// <summary>
		/// The host gathers the expressions a function uses through this call.
		/// </summary>
		public QueryColumnExpressionCollection GetQueryColumnExpressions()
		{
			var collection = new QueryColumnExpressionCollection();
			AddQueryColumnExpressions(collection);
			return collection;
		}
	}
}
