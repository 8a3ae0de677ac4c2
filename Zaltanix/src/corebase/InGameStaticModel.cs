/*
 * Type for the static data's in_game section; declares no members of its own.
 */
namespace zaltanix.corebase {
    public class InGameStaticModel {
    }
}
