/*
 * Numeric codes for items and for related building, damage and equipment categories. AllItems
 * mixes negative codes for placement points, zero and positive codes for items, and numbered _N
 * members that hold a code without a name. Every member is given an explicit value, so reordering
 * lines changes nothing. Changing a number changes what a stored or cast int maps to. The smaller
 * enums also give explicit values, so ints cast to them map directly.
 */
namespace GameItems
{
    public enum AllItems
    {
        // Pretty stupid that we need points... but whatever, anything works
        FoundationPoint = -1,
        /// <summary>
        /// Negative codes mark placement points; -3 is skipped, so DoorSpot is -4 rather than
        /// following FoundationWall in sequence.
        /// </summary>
        FoundationWall = -2,
        DoorSpot = -4,
        StepsSpot = -5,
        StairSpot = -6,
        StallPoint = -7,
        PaddockPoint = -8,
        FloorPoint = -9,
        /// <summary>
        /// Plant takes 0, the default of an AllItems field, so an unset item reads as Plant.
        /// </summary>
        Plant = 0,
        MakeshiftStoneAxe = 1, //вниз !if you wanna make axe for tree use editor!
        MakeshiftWoodenBow = 2,
        MakeshiftStonePickaxe = 3, //up!
        MakeshiftStoneSpear = 4,
        Torch = 5,
        /// <summary>
        /// _N members give every code from 0 through Last a declared member, so Enum.IsDefined
        /// holds across that range and ToString gives _6 rather than the bare number.
        /// </summary>
        _6 = 6,
        Meat = 7,
        RoastedMeat = 8,
        Banana = 9,
        _10 = 10,
        Fish = 11,
        _12 = 12,
        /// <summary>
        /// _OLD members still hold codes 13, 29 and 62, so those numbers keep mapping to a declared
        /// member.
        /// </summary>
        WhiteFlower_OLD = 13,
        _14 = 14,
        Rope = 15,
        Hook = 16,
        _17 = 17,
        Leather = 18,
        Feather = 19,
        _20 = 20,
        Stone = 21,
        MakeshiftWoodenArrows = 22,
        _23 = 23,
        BadWater = 24,
        FreshWater = 25,
        Salt = 26,
        Claw = 27,
        Bucket = 28,
        SmallSteps_OLD = 29, //old pos
        _30 = 30,
        _31 = 31,
        //new savenums start here
        _32 = 32,
        _33 = 33,
        Bed = 34,
        Coconut = 35,
        Mushroom = 36,
        WoodenFoundation = 37,
        WoodenFloor = 38,
        WoodenWindow = 39,
        WoodenWall = 40,
        WoodenDoorway = 41,
        WoodenMonopitchRoof = 42,
        _43 = 43,
        _44 = 44,
        _45 = 45,
        _46 = 46,
        _47 = 47,
        _48 = 48,
        _49 = 49,
        Sugar = 50,
        _51 = 51,
        _52 = 52,
        LeatherPants = 53,
        _54 = 54,
        Cloth = 55,
        _56 = 56,
        _57 = 57,
        _58 = 58,
        LeatherSuit = 59,
        WoodenDoor = 60,
        WoodenStairs = 61,
        StairFloor_OLD = 62,
        _63 = 63,
        FriedFish = 64,
        DriedFish = 65,
        _66 = 66,
        _67 = 67,
        _68 = 68,
        _69 = 69,
        MakeshiftWoodenMace = 70,
        MakeshiftBoneMace = 71,
        MakeshiftStoneMachete = 72,
        MakeshiftMallet = 73,
        MakeshiftStoneKnife = 74,
        WoodenDoublepitchRoof = 75,
        _76 = 76,
        Cane = 77,
        CaneDoorway = 78,
        RagDoor = 79,
        Leaves = 80,
        BungalowRoof = 81,
        CaneWindow = 82,
        RobinsonTent = 83,
        CaneFloor = 84,
        CaneWall = 85,
        CaneFishingRod = 86,
        Bone = 87,

        StoneBlock = 88, //stone
        _89 = 89, //stone
        StoneDoorway = 90, //stone
        StoneStairs = 91, //stone
        StoneWindow = 92,
        StoneFloor = 93,
        StoneWall = 94,
        StoneFoundation = 95,

        /// <summary>
        /// Workbench items have their own numbering in the Workbench enum, for example WorkTable is
        /// 96 here but 1 there.
        /// </summary>
        WorkTable = 96,
        CookingFire = 97,
        StoneCutter = 98,
        Smithy = 99,
        //craftable stuff
        MakeshiftBoneKnife = 100,
        MakeshiftBoneAxe = 101,
        MakeshiftBonePickaxe = 102,
        MakeshiftBoneMachete = 103,
        _104 = 104,
        _105 = 105,
        MakeshiftBoneSpear = 106,
        MakeshiftBoneBow = 107,
        MakeshiftBoneArrows = 108,
        Fur = 109,
        Fiber = 110,
        Clay = 111,
        Hide = 112,
        Sand = 113,
        _114 = 114,
        _115 = 115,
        Glass = 116,
        _117 = 117,
        _118 = 118,
        EmbroidedCloth = 119,
        /// <summary>
        /// OmniPurpose is 120 here but 5 in the Workbench enum, so a cast between the two enums
        /// does not match names.
        /// </summary>
        OmniPurpose = 120,
        //so craftable stuff
        Lard = 121,
        TiledMonopitchRoof = 122,
        TiledDoublepitchRoof = 123,
        _124 = 124,
        RupertCoconut = 125,
        //clothes clothes
        LeatherHat = 126,
        LeatherBracers = 127,
        LeatherBoots = 128,
        CaneHat = 129,
        CaneBracers = 130,
        CaneBoots = 131,
        CaneSuit = 132,
        CanePants = 133,
        BoneHelmet = 134,
        BoneBracers = 135,
        BoneBoots = 136,
        BoneSuit = 137,
        BonePants = 138,
        RagHood = 139,
        RagBracers = 140,
        RagBoots = 141,
        RagSuit = 142,
        RagPants = 143,
        IronHelmet = 144,
        IronBracers = 145,
        IronBoots = 146,
        IronSuit = 147,
        IronPants = 148,
        EmbroideredHat = 149,
        EmbroideredBracers = 150,
        EmbroideredBoots = 151,
        EmbroideredSuit = 152,
        EmbroideredPants = 153,
        AutoFeed = 154,
        Relagzin = 155,
        Belt = 156,
        Fittings = 157,
        Iron = 158,
        Liana = 159,
        Ore = 160,
        SlicedWood = 161,
        StrongThread = 162,
        TreatedStone = 163,
        TreatedWood = 164,
        Wood = 165,
        MakeshiftIronArrows = 166,
        MakeshiftIronAxe = 167,
        MakeshiftIronPickaxe = 168,
        MakeshiftIronMace = 169,
        MakeshiftIronKnife = 170,
        MakeshiftIronMachete = 171,
        MakeshiftIronSpear = 172,
        MakeshiftIronBow = 173,
        Jerky = 174,
        Sweets = 175,
        MeatStew = 176,
        MushBrothSurprise = 177,
        FishSoup = 178,
        Kokobrendi = 179,
        SmuzzyBananza = 180,
        /// <summary>
        /// The higher tiers start at 181, while the first-tier names WorkTable, CookingFire,
        /// StoneCutter and Smithy keep codes 96 to 99.
        /// </summary>
        WeaverTable1 = 181,
        CookingFire2 = 182,
        WeaverTable2 = 183,
        WorkTable2 = 184,
        Smithy2 = 185,
        StoneCutter2 = 186,
        CookingFire3 = 187,
        WeaverTable3 = 188,
        WorkTable3 = 189,
        Smithy3 = 190,
        StoneCutter3 = 191,
        BungalowRoof2 = 192,
        LeaveBed = 193,
        ForsedDoor = 194,
        FortressRoof = 195,
        LuxBed = 196,
        FloorTorch1 = 197,
        PetFeed = 198,
        Medicine1 = 199,
        CaneChest = 200,
        BoneChest = 201,
        IronChest = 202,
        PremiumChest = 203,
        /// <summary>
        /// Last is 204, one above PremiumChest at 203, so a count from 0 while below Last covers
        /// every item code.
        /// </summary>
        Last = 204,
        // any new item place it here
    }
    /// <summary>
    /// Trigger is -1, outside the 0 to 7 run of the other values, so code indexing an array by
    /// these values must handle Trigger on its own.
    /// </summary>
    public enum BuildingTypes
    {
        Trigger = -1,
        Foundation = 0,
        Floor = 1,
        Wall = 2,
        Stair = 3,
        Lagger = 4,
        Roof = 5,
        Water = 6,
        Furniture = 7
    }
    /// <summary>
    /// Shares point names with AllItems but numbers from 1 with no gap. FoundationPoint is 1 here
    /// and -1 there, and DoorSpot is 3 here and -4 there, so a plain cast between them gives the
    /// wrong member. RoofPoint exists only here, and StallPoint and PaddockPoint exist only in
    /// AllItems.
    /// </summary>
    public enum CombinedPoints
    {
        FoundationPoint = 1,
        FoundationWall = 2,
        DoorSpot = 3,
        StepsSpot = 4,
        StairSpot = 5,
        FloorPoint = 6,
        RoofPoint = 7,
    }
    /// <summary>
    /// Values jump from 4 to 7 for Nest, so 5 and 6 cast to DamageType match no member.
    /// </summary>
    public enum DamageType
    {
        Null = 0,
        Animal = 1,
        Tree = 2,
        Rock = 3,
        Construction = 4,
        Nest = 7
    }
    /// <summary>
    /// Right is 0, so a default EquipHand reads as Right.
    /// </summary>
    public enum EquipHand
    {
        Right = 0,
        Left = 1
    }
    /// <summary>
    /// Weapon is 0, so a default EquipReference reads as Weapon.
    /// </summary>
    public enum EquipReference
    {
        Weapon = 0,
        Head = 1,
        Hands = 2,
        Shoes = 3,
        Chest = 4,
        Legs = 5,
        Supply = 6
    }
}
