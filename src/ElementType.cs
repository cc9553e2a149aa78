/// <summary>
/// Kind of a game element. The name is the class (EnumTypeExt: "E*" enemy, "BR*" booster, other
/// "B*" except BL boss), the Resources prefab name and the level-file "type" value.
/// </summary>
public enum ElementType
{
    NONE,
    PLR,
    SPH,
    E1,
    E2,
    E3,
    E4,
    E5,
    E6,
    E7,
    E8,
    E9,
    E10,
    B1,
    B2,
    B3,
    B4,
    B5,
    B6,
    B7,
    B8,
    B9,
    B10,
    BL,
    BR1
}
