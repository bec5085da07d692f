/// <summary>
/// Groups event and achievement identifiers as string constants, so callers refer to each one by
/// name instead of repeating the literal. Because they are const, each value is compiled into the
/// code that uses it, so changing a value means rebuilding those callers too.
/// </summary>
public static class GPGSIds
{
    public const string event_earn_5000_coins = "YOUR_EVENT_ID_EARN_5000_COINS"; 
    public const string event_cure_3_patients = "YOUR_EVENT_ID_CURE_3_PATIENTS"; 
    public const string achievement_experienced_doctor = "YOUR_ACHIEVEMENT_ID_EXPERIENCED_DOCTOR"; 
    public const string achievement_novice_doctor = "YOUR_ACHIEVEMENT_ID_NOVICE_DOCTOR"; 
    public const string achievement_boner = "YOUR_ACHIEVEMENT_ID_BONER"; 
    public const string achievement_chiropractor = "YOUR_ACHIEVEMENT_ID_CHIROPRACTOR"; 
    public const string achievement_traumatologist = "YOUR_ACHIEVEMENT_ID_TRAUMATOLOGIST"; 
    public const string event_cut_100_trees_in_the_sawmill = "YOUR_EVENT_ID_CUT_100_TREES_IN_THE_SAWMILL"; 
    public const string achievement_professional_doctor = "YOUR_ACHIEVEMENT_ID_PROFESSIONAL_DOCTOR"; 
}
