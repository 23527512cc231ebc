public partial class RMScript : RandomMap
{
    //Each helper creates one trigger of its own that makes its change for the player when it fires.

    void UtilsCT_ModifyUnitHealth(int playerID, string unitType, float hitPoints, float nTimer)
    {
        // The post-increment names this trigger with the current index and then advances it, so
        // each helper call gets a distinct name. Effects attach to the trigger just created, so
        // CreateTrigger must run first.
        CreateTrigger("UtilsCT_TRIGGER_" + m_CurrentCTTriggerIndex++);
        TriggerCondition_Timer(nTimer);
        TriggerEffect_ModifyUnitType(playerID, unitType, "HitPoints", hitPoints);
    }

    void UtilsCT_ModifyUnitMeleeDPS(int playerID, string unitType, float meleeDPS, float meleeDamage, float meleeSpeed, float meleeSpread)
    {
        // No timer condition is added, unlike the health and resource helpers, so this trigger
        // carries no condition at all.
        CreateTrigger("UtilsCT_TRIGGER_" + m_CurrentCTTriggerIndex++);
        TriggerEffect_ModifyUnitType(playerID, unitType, "MeleeDPS", meleeDPS);
        TriggerEffect_ModifyUnitType(playerID, unitType, "MeleeDamage", meleeDamage);
        TriggerEffect_ModifyUnitType(playerID, unitType, "MeleeSpeed", meleeSpeed);
        TriggerEffect_ModifyUnitType(playerID, unitType, "MeleeSpread", meleeSpread);
    }

    //Negative amounts drain. Returns the trigger ID.
    int UtilsCT_GrantResources(int playerID, float food, float wood, float gold, float stone, float nTimer)
    {
        // The ID is returned so that callers can reach this trigger later, for example with
        // SwitchToTrigger or FireEvent.
        int triggerID = CreateTrigger("UtilsCT_TRIGGER_" + m_CurrentCTTriggerIndex++);
        TriggerCondition_Timer(nTimer);
        TriggerEffect_GrantResources(playerID, food, wood, gold, stone);
        return triggerID;
    }

    void UtilsCH_ForbidUnitTypeBySuffix(int playerID, string suffix)
    {
        // This helper has its own counter and "UtilsCH_" prefix, separate from the CT index, and
        // it adds no condition.
        CreateTrigger("UtilsCH_TRIGGER_" + m_CurrentCHTriggerIndex++);
        TriggerEffect_ForbidUnitTypesBySuffix(playerID, suffix);
    }
}
