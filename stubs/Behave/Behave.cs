// Stand-in for the Behave behaviour-tree runtime: only the two interfaces the game's scripts name.
namespace Behave.Runtime
{
	public interface IAgent { }
}

namespace Behave.Assets
{
	public interface IBehaveAsset { }
}
