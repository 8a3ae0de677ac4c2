namespace Zaltanix.ZombiesWar.Utils.Behaviours.Color
{
    /// <summary>
    /// A part of a character painted in its faction's colour.
    /// </summary>
    public interface IColorable
    {
        void Paint(UnityEngine.Color color);
    }
}
