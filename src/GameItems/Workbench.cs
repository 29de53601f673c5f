/*
 * Workbench kinds numbered 0 to 6, separate from the AllItems codes of the same names.
 */
namespace GameItems {
    public enum Workbench {
        Null = 0,
        WorkTable = 1,
        CookingFire = 2,
        StoneCutter = 3,
        Smithy = 4,
        OmniPurpose = 5,
        WeaverTable = 6
    }
}
