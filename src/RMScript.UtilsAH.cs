public partial class RMScript : RandomMap
{
    //The trigger location string of the center of the built area of that name.
    string UtilsAH_ConvertAreaToTriggerString(string areaName)
    {
        GetAreaPosition(areaName, out float locX, out float locZ);
        return GetTriggerLocationString(locX, locZ);
    }

    //Places the game's grouping of that name for the player at (x, z) in meters.
    void UtilsAH_AddGrouping(int playerID, string groupingName, float x, float z, string namePrefix, int campIndex, bool bRotate)
    {
        float rotation = 0.0f;
        if (bRotate == true)
        {
            rotation = RandInt(0, 359);
        }

        PlaceGroupingAtLoc(playerID, groupingName, (namePrefix + campIndex + "_GROUPING_" + m_CurrentGroupIndex), XMetersToFraction(x), ZMetersToFraction(z), playerGroupingClass, rotation);
        m_CurrentGroupIndex++;
    }
}
