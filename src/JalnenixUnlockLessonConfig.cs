/*
 * Maps a level to the list of units it unlocks; getInfoUnlockUnitConfig returns the first entry
 * whose level matches, or null when no entry does.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class JalnenixUnlockLessonConfig
{
    public List<InfoUnlockUnitConfig> infoUnlockLessonConfigs;

    public InfoUnlockUnitConfig getInfoUnlockUnitConfig(int _level)
    {
        return infoUnlockLessonConfigs.Find(x => x.level == _level);
    }

    

}


[Serializable]
public class InfoUnlockUnitConfig
{
    public int level;
    public List<int> unitUnlocks = new List<int>();
}
