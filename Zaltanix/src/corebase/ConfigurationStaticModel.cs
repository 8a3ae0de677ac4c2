/*
 * Type for the static data's configuration section; declares no members of its own.
 */
namespace zaltanix.corebase {
    public class ConfigurationStaticModel {
    }
}
