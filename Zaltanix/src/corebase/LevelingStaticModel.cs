/*
 * Leveling template type for the static model; declares no members of its own.
 */
namespace zaltanix.corebase {
    public class LevelingStaticModel {
    }
}
