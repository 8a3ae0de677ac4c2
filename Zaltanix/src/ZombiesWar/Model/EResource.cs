/*
 * Player currencies; ResourceLabelWidget loads each icon by its lower-cased name.
 */
namespace Zaltanix.ZombiesWar.Model
{
    public enum EResource
    {
        Gold,
        Gems
    }
}
