/*
 * Holds read-only integer settings read from JSON: squad counts and sizes, the bot streak setting,
 * and the net_ values that MatchmakingController uses to build its Elo search window.
 */
using zaltanix.corebase;
using Newtonsoft.Json;
namespace Zaltanix.ZombieWar.Game.Model
{
	public class ZombieWarConfigModel : ConfigurationStaticModel
	{
		[JsonProperty] public readonly int squad_presets;
		[JsonProperty] public readonly int squad_size;

		[JsonProperty] public readonly int net_start_elo_range;
		[JsonProperty] public readonly int net_elo_grow;
		[JsonProperty] public readonly int net_elo_iterations;
		[JsonProperty] public readonly int net_streak_value;

		[JsonProperty] public readonly int streak_force_bot;
	}
}
