/*
 * Holds the terrain picker's lookup data and copies one entry of it into the script's own fields.
 * The constructor registers the "Greek Inland" terrain in terrainList and its region's animals in
 * animalList. GetTerrain reads the terrain by name and then uses that terrain's region as the key
 * into animalList, so every registered terrain needs an animal entry for its region.
 * GenericHuntingArea owns an area that is built first, and then one gaia herd is placed inside it.
 */
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
    public enum TerrainPickerRegionType
    {
        Greek
    }

    public class TerrainData
    {
        public string baseMix;
        public string waterType;
        public string forestType;
        public TerrainPickerRegionType region;
    }

    public class AnimalCollective
    {
        public string huntableType;
        public string predatorType;
        public string dangerousType;
        public int suggestedPredatorNum;
        public int suggestedDangerousTypeNum;
    }

    /// <summary>
    /// A herd of one huntable type in an area of its own. Callers add constraints to MainArea
    /// before Place().
    /// </summary>
    public class GenericHuntingArea
    {
        public Area MainArea;
        string huntableType;
        int groupSize;

        public GenericHuntingArea(TerrainPickerRegionType region, string huntableType, int groupSize)
        {
            // The name comes only from the region, for example "Greek hunting area". Every hunting
            // area of one region therefore shares a name, and so does its herd def, "Greek hunting
            // area herd".
            MainArea = new Area(region + " hunting area");
            this.huntableType = huntableType;
            this.groupSize = groupSize;
        }

        public void Place()
        {
            // The area is built before the herd is defined, so any constraints on MainArea must
            // already be added when Place is called.
            MainArea.Build();

            ObjectDef herdObj = new ObjectDef(MainArea.Name + " herd");
            herdObj.AddItem(huntableType, groupSize, 4.0f);
            // Player 0 owns the herd. There is one placement, with groupSize animals clustered
            // within 4 m of one spot in the area.
            herdObj.PlaceInArea(0, MainArea, 1);
        }
    }

    string baseMix;
    string waterType;
    string forestType;
    string huntableType;
    string predatorType;
    string dangerousType;
    int suggestedPredatorNum;
    int suggestedDangerousTypeNum;
    TerrainPickerRegionType region;

    /// <summary>
    /// The terrain picker's data for this map: the "Greek Inland" terrain and its region's animals.
    /// </summary>
    public RMScript()
    {
        // The region set here is the key that GetTerrain later uses for animalList, so it must
        // match the key added on the next line.
        terrainList.Add("Greek Inland", new TerrainData { baseMix = "GreekInland", waterType = "Lake", forestType = "Olive", region = TerrainPickerRegionType.Greek });
        animalList.Add(TerrainPickerRegionType.Greek, new AnimalCollective { huntableType = "Deer", predatorType = "Bear", dangerousType = "Boar", suggestedPredatorNum = 2, suggestedDangerousTypeNum = 3 });
    }

    void GetTerrain(string terrainName)
    {
        // The terrain fields come first because the region read here chooses the animal entry.
        // "Greek Inland" gives region Greek, which gives Deer, Bear and Boar with 2 predators and
        // 3 dangerous animals suggested.
        TerrainData terrain = terrainList[terrainName];
        baseMix = terrain.baseMix;
        waterType = terrain.waterType;
        forestType = terrain.forestType;
        region = terrain.region;

        AnimalCollective animals = animalList[region];
        huntableType = animals.huntableType;
        predatorType = animals.predatorType;
        dangerousType = animals.dangerousType;
        suggestedPredatorNum = animals.suggestedPredatorNum;
        suggestedDangerousTypeNum = animals.suggestedDangerousTypeNum;
    }
}
