/*
 * An empty class that declares no fields, properties or methods.
 */
namespace zaltanix.inapp {
    public class InAppStaticModel {
    }
}
