// Stand-in for the host platform's Terrasoft.Core assembly, which no registry serves.
namespace Terrasoft.Core.DB
{
	public static class Func
	{
		public static UpperQueryFunction Upper(QueryColumnExpression expression)
		{
			return new UpperQueryFunction(expression);
		}
	}

	/// <summary>
	/// UPPER over one expression; DBEngine renders it.
	/// </summary>
	public class UpperQueryFunction
	{
		public UpperQueryFunction(QueryColumnExpression expression)
		{
			Expression = expression;
		}

		public QueryColumnExpression Expression { get; }
	}
}
