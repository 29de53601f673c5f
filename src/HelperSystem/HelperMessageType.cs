namespace HelperSystem
{
    /// <summary>
    /// Hint messages. The numbers are saved (helper progress, keyed by value) and some are read as
    /// numbers: 1, 2, 3 and 37 are the tutorial phases (HelperAnalyticListener), 23-26 the low
    /// and 54-57 the critical stat hints (HelperUIStatsObserver). Keep every value; add new ones
    /// at unused numbers.
    /// </summary>
    public enum HelperMessageType
    {
        None = 0,
        TutorialPhase1 = 1,
        TutorialPhase2 = 2,
        TutorialPhase3 = 3,
        RunButton = 4,
        CrouchButton = 5,
        OpenInventory = 6,
        OpenStore = 7,
        BedPicked = 8,
        WallPicked = 9,
        RoofPicked = 10,
        PlayerLevelUp = 11,
        RupertLookAtStats = 12,
        ThirstCreateBucket = 13,
        ThirstPickWater = 14,
        InventoryOpenConstructions = 15,
        InventoryOpenEat = 16,
        InventoryOpenWeapons = 17,
        WorkbenchEatPlaced = 18,
        WorkbenchSmithyPlaced = 19,
        WorkbenchStonePlaced = 20,
        WorkbenchWoodPlaced = 21,
        DetectResource = 22,
        StatsLowHealth = 23,
        StatsLowFood = 24,
        StatsLowWater = 25,
        StatsLowMadness = 26,
        DetectAnimal = 27,
        EquipBow = 28,
        EquipFishingRod = 29,
        FishingTap = 30,
        FishingSwipe = 31,
        PetHealthLess50 = 32,
        PetHealthLess0 = 33,
        PetFirstTame = 34,
        PetLost = 35,
        PetHungerLess100 = 36,
        TutorialPhase4 = 37,
        PetHungerLess50 = 38,
        SelectBrokenTameRod = 39,
        PetHungerLess70part0 = 40,
        PetHungerLess70part1 = 41,
        PetHungerLess70part2 = 42,
        CraftItemSelected = 43,
        HasItemToEquip = 44,
        Autosave = 45,
        AxeBreak0 = 46,
        AxeBreak1 = 47,
        AxeBreak2 = 48,
        AxeBreak3 = 49,
        PlayerUnderwater = 50,
        StatsCriticalFood = 54,
        StatsCriticalHealth = 55,
        StatsCriticalWater = 56,
        StatsCriticalMadness = 57
    }
}
