/// <summary>
/// Character look selectors: sixteen eye types numbered 0 to 15, LOD choices with Auto at -1, and
/// three skins.
/// </summary>
public enum eyesselect {
    Type0,
    Type1,
    Type2,
    Type3,
    Type4,
    Type5,
    Type6,
    Type7,
    Type8,
    Type9,
    Type10,
    Type11,
    Type12,
    Type13,
    Type14,
    Type15
}

public enum lodselect {
    Auto = -1,
    /// <summary>
    /// Lod_0 follows Auto = -1, so it takes 0 and Lod_2 is 2.
    /// </summary>
    Lod_0,
    Lod_1,
    Lod_2,
}

public enum skinselect {
    SkinA,
    SkinB,
    SkinC,
}
