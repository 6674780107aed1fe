/*
 * Checks that GetClasses creates one instance of each concrete IShape class, Circle and Square,
 * and skips the abstract ShapeBase. Names are sorted so the order returned does not matter.
 */
using System.Linq;
using Talneren.Tools.Service;
using Xunit;

namespace Talneren.Tests
{
	public interface IShape
	{
	}

	public class Circle : IShape
	{
	}

	public abstract class ShapeBase : IShape
	{
	}

	public class Square : ShapeBase
	{
	}

	public class SearcherServiceTests
	{
		[Fact]
		public void GetClassesCreatesEachConcreteImplementationOnce()
		{
			var shapes = new SearcherService().GetClasses<IShape>();

			Assert.Equal(new[] { "Circle", "Square" }, shapes.Select(s => s.GetType().Name).OrderBy(n => n));
		}
	}
}
