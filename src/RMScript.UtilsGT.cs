using System.Collections.Generic;

public partial class RMScript : RandomMap
{
    readonly string[] _gtNuggetGuards = new string[] { "Nugget_Npc_GuardWolf", "Nugget_Npc_BanditArcher", "Nugget_Npc_BadariSlinger" };
    List<string> _gtPlacedGuardianTypes = new List<string>();
    int _gtTier;

    /// <summary>
    /// Works out the nugget tier from the player level the game hands the script, and sets the quest
    /// variable _gtPlayerTier to it when the game starts.
    /// </summary>
    void UtilsGT_PreInit()
    {
        int playerLevel = System.Math.Min(VariableGet("PlayerLevel", _gtStartingPlayerLevel), _gtMaxPlayerLevel);
        _gtTier = System.Math.Max((playerLevel - _gtStartingPlayerLevel) / _gtLevelsPerTier, 0);

        CreateTrigger("UtilsGT_SET_PLAYER_TIER");
        TriggerEffect_QuestVarSet(_gtPlayerTier, _gtTier);
    }

    /// <summary>
    /// Gives the nugget guardians placed so far the HP, melee DPS and ranged DPS of the tier.
    /// </summary>
    void UtilsGT_Init()
    {
        foreach (string unitType in _gtPlacedGuardianTypes)
        {
            CreateTrigger("UtilsGT_TRACKING_" + _gtCurrentTrackingIndex++);
            TriggerEffect_ModifyUnitType(0, unitType, "HitPoints", _gtNuggetHp[_gtTier]);
            TriggerEffect_ModifyUnitType(0, unitType, "MeleeDPS", _gtNuggetMeleeDps[_gtTier]);
            TriggerEffect_ModifyUnitType(0, unitType, "RangedDPS", _gtNuggetRangedDps[_gtTier]);
        }
    }

    /// <summary>
    /// One nugget for gaia at the map fractions (x, z): its boss (the legendary one in legendary
    /// mode) and three guards of a type drawn at random.
    /// </summary>
    void GenerateNuggetAtLoc(Class cls, float x, float z)
    {
        string boss = VariableGet("IsLEGENDARY", false) ? "Nugget_Npc_RaiderChief" : "Nugget_Npc_Hippikon";
        string guard = _gtNuggetGuards[RandInt(0, _gtNuggetGuards.Length - 1)];

        ObjectDef nuggetObj = new ObjectDef("UtilsGT_NUGGET_" + m_CurrentObjectIndex);
        nuggetObj.AddItem(boss, 1, 0.0f);
        nuggetObj.AddItem(guard, 3, 4.0f);
        nuggetObj.AddToClass(cls);
        nuggetObj.PlaceAtLoc(0, x, z, 1);
        m_CurrentObjectIndex++;

        foreach (string unitType in new string[] { boss, guard })
        {
            if (_gtPlacedGuardianTypes.Contains(unitType) == false)
            {
                _gtPlacedGuardianTypes.Add(unitType);
            }
        }
    }
}
