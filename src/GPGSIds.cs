/// <summary>
/// Named string constants for five achievements and one event, each holding an uppercase ID string
/// that calls can use in place of literals.
/// </summary>
public static class GPGSIds {

    public const string achievement_raftsman = "ACHIEVEMENT_RAFTSMAN_ID";

    public const string achievement_first_animal_tamed = "ACHIEVEMENT_FIRST_ANIMAL_TAMED_ID";

    public const string achievement_fresh_water_gained = "ACHIEVEMENT_FRESH_WATER_GAINED_ID";

    public const string achievement_constructor = "ACHIEVEMENT_CONSTRUCTOR_ID";

    public const string event_event_1 = "EVENT_1_ID";

    public const string achievement_hunt_or_be_hunted = "ACHIEVEMENT_HUNT_OR_BE_HUNTED_ID";
}
