// Stand-in for the pendant runtime's DRAVEVIO.Robotics.Tps.Services. TpsForm names the namespace
// (using) but calls nothing in it, so it holds only this placeholder, which makes it exist.
namespace DRAVEVIO.Robotics.Tps.Services
{
	internal sealed class NamespacePlaceholder
	{
	}
}
