/*
 * Resource prize; Type is always RESOURCES, ResourceId names the resource given.
 */
using zaltanix.coreserver.calls.gachas;

namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
	public class ResourceGachaPrizeModel : GachaPrizeModel
	{
		public override GachaType Type => GachaType.RESOURCES;
		public string ResourceId;
	}
}
