// Stand-in for the host platform's Terrasoft.Core assembly, which no registry serves: the type
// only, handed by the host to what it runs.
namespace Terrasoft.Core
{
	public class UserConnection
	{
	}
}
