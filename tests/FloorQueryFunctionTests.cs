/*
 * Tests FloorQueryFunction through the text it appends to a StringBuilder. The expression is given
 * either directly or through a converter. The tests also check that Clone copies the expression
 * and that the host's gathering call returns it.
 */
using System;
using System.Text;
using Talneren.Creatio.DB;
using Terrasoft.Core.DB;
using Xunit;

namespace Talneren.Tests
{
	public class FloorQueryFunctionTests
	{
		private class Column : IQueryColumnExpressionConvertible
		{
			public QueryColumnExpression GetQueryColumnExpression()
			{
				return new QueryColumnExpression("[Amount]");
			}
		}

		/// <summary>
		/// before seeds the builder so a test can see that the function appends rather than
		/// overwrites.
		/// </summary>
		private static string Sql(QueryFunction function, string before = "")
		{
			var sb = new StringBuilder(before);
			function.BuildSqlText(sb, new DBEngine());
			return sb.ToString();
		}

		[Fact]
		public void BuildSqlTextAppendsFloorAfterWhatTheBuilderHeld()
		{
			var function = new FloorQueryFunction(new QueryColumnExpression("[Amount]"));

			Assert.Equal("SELECT FLOOR([Amount])", Sql(function, "SELECT "));
		}

		[Fact]
		public void UpperInsideTheExpressionStays()
		{
			// Text inside the expression that contains UPPER must come out unchanged, with only
			// the outer call being FLOOR.
			var function = new FloorQueryFunction(new QueryColumnExpression("UPPER_NAME"));

			Assert.Equal("FLOOR(UPPER_NAME)", Sql(function));
		}

		[Fact]
		public void CloneCopiesTheExpression()
		{
			var function = new FloorQueryFunction(new QueryColumnExpression("[Amount]"));

			var clone = (FloorQueryFunction)function.Clone();

			Assert.NotSame(function.Expression, clone.Expression);
			Assert.Equal("FLOOR([Amount])", Sql(clone));
		}

		[Fact]
		public void ConvertibleGivesTheExpressionAndNullThrows()
		{
			Assert.Equal("FLOOR([Amount])", Sql(new FloorQueryFunction(new Column())));
			// The cast picks the converter overload, since a bare null would match both
			// constructors.
			Assert.Throws<ArgumentNullException>(() => new FloorQueryFunction((IQueryColumnExpressionConvertible)null));
		}

		[Fact]
		public void HostGathersTheExpression()
		{
			var function = new FloorQueryFunction(new QueryColumnExpression("[Amount]"));

			// Assert.Same checks that the gathered expression is the function's own instance, not
			// a copy.
			Assert.Same(function.Expression, Assert.Single(function.GetQueryColumnExpressions()));
		}
	}
}
