namespace ZombiesWar.Systems.Tutorial
{
    /// <summary>The tutorials, in the order a new player meets them.</summary>
    public enum ETutorial
    {
        OpenFirstChest,
        SecondGameplay,
        OpenSecondChest,
        ThirdGameplay,
        ActivateQuests
    }
}
