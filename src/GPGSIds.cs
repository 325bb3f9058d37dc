/// <summary>
/// Holds one leaderboard key and 33 achievement keys as named string constants in a static class
/// that cannot be instantiated. Callers reference these names instead of repeating string literals.
/// Because they are const, the compiler copies each value into every caller at build time, so a
/// changed value reaches other assemblies only after they are recompiled.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// This is the only leaderboard member; every other member name begins with achievement_.
    /// </summary>
    public const string leaderboard_highscores = "LEADERBOARD_HIGHSCORES_ID";
    /// <summary>
    /// Each value is its member name upper-cased with "_ID" appended, so two different names always
    /// give two different values. A new achievement member added in the same form will not collide
    /// with an existing one.
    /// </summary>
    public const string achievement_i_can_win = "ACHIEVEMENT_I_CAN_WIN_ID";
    public const string achievement_death_valley = "ACHIEVEMENT_DEATH_VALLEY_ID";
    public const string achievement_tummy_beginner = "ACHIEVEMENT_TUMMY_BEGINNER_ID";
    public const string achievement_tummy_master = "ACHIEVEMENT_TUMMY_MASTER_ID";
    public const string achievement_tummy_god = "ACHIEVEMENT_TUMMY_GOD_ID";
    public const string achievement_to_the_stars = "ACHIEVEMENT_TO_THE_STARS_ID";
    public const string achievement_world_one_ownage = "ACHIEVEMENT_WORLD_ONE_OWNAGE_ID";
    public const string achievement_collector_silver = "ACHIEVEMENT_COLLECTOR_SILVER_ID";
    public const string achievement_hardcore = "ACHIEVEMENT_HARDCORE_ID";
    public const string achievement_world_is_yours = "ACHIEVEMENT_WORLD_IS_YOURS_ID";
    public const string achievement_bring_it_on = "ACHIEVEMENT_BRING_IT_ON_ID";
    public const string achievement_jump_mastery = "ACHIEVEMENT_JUMP_MASTERY_ID";
    public const string achievement_you_are_the_one = "ACHIEVEMENT_YOU_ARE_THE_ONE_ID";
    public const string achievement_collector_gold = "ACHIEVEMENT_COLLECTOR_GOLD_ID";
    public const string achievement_hurt_me_plenty = "ACHIEVEMENT_HURT_ME_PLENTY_ID";
    public const string achievement_tummy_cute = "ACHIEVEMENT_TUMMY_CUTE_ID";
    public const string achievement_addict = "ACHIEVEMENT_ADDICT_ID";
    public const string achievement_collector_bronze = "ACHIEVEMENT_COLLECTOR_BRONZE_ID";
    public const string achievement_collector_diamond = "ACHIEVEMENT_COLLECTOR_DIAMOND_ID";
    public const string achievement_trick_or_treat = "ACHIEVEMENT_TRICK_OR_TREAT_ID";
    public const string achievement_tummy_pro = "ACHIEVEMENT_TUMMY_PRO_ID";
    public const string achievement_world_two_ownage = "ACHIEVEMENT_WORLD_TWO_OWNAGE_ID";
    public const string achievement_superman = "ACHIEVEMENT_SUPERMAN_ID";
    public const string achievement_froggy = "ACHIEVEMENT_FROGGY_ID";
    public const string achievement_collector = "ACHIEVEMENT_COLLECTOR_ID";
    public const string achievement_energized = "ACHIEVEMENT_ENERGIZED_ID";
    public const string achievement_full_closet = "ACHIEVEMENT_FULL_CLOSET_ID";
    public const string achievement_jumper = "ACHIEVEMENT_JUMPER_ID";
    public const string achievement_you_win = "ACHIEVEMENT_YOU_WIN_ID";
    public const string achievement_dressup = "ACHIEVEMENT_DRESSUP_ID";
    public const string achievement_flawless = "ACHIEVEMENT_FLAWLESS_ID";
    public const string achievement_wealthy = "ACHIEVEMENT_WEALTHY_ID";
    public const string achievement_collector_platinum = "ACHIEVEMENT_COLLECTOR_PLATINUM_ID";
}
