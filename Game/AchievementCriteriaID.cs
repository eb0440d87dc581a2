using UnityEngine;

/// <summary>
/// Only the first three values are explicit; the rest count on from GameLevel=2, so GameLevel0 is
/// 3. Inserting or reordering members shifts every later value.
/// </summary>
public enum AchievementCriteriaID
{
    // various types of achievements that are partially user controlled
    NumGamesPlayed = 0,
    XPLevel=1,
    GameLevel=2,

    // level played by the user
    GameLevel0,
    GameLevel1,
    GameLevel2,
    GameLevel3,
    GameLevel4,
    GameLevel5,
    GameLevel6,
    GameLevel7,
    GameLevel8,
    GameLevel9,

    // specific game modes played by the user
    GameMode0,
    GameMode1,
    GameMode2,
    GameMode3,
    GameMode4,
    GameMode5,
    GameMode6,
    GameMode7,
    GameMode8,
    GameMode9,

    // specific skill levels played by the user
    SkillLevel0,
    SkillLevel1,
    SkillLevel2,
    SkillLevel3,
    SkillLevel4,

    // unlocked levels
    UnLock0,
    UnLock1,
    UnLock2,
    UnLock3,
    UnLock4,
    UnLock5,
    UnLock6,
    UnLock7,
    UnLock8,
    UnLock9,

    // win count
    NumWins,   
    NumLosses,
    NumDraws,
    SkillLevel,

    // per game achievements
    Score,
}
