// Stand-in for the game's random map generator: the base class that the generator gives a map script.
// It renders and simulates nothing. It keeps what the script asks for (the map, the players' places,
// areas, units, armies, groupings and triggers) so that a host can print it and tests can read it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public abstract class RandomMap
{
    // The map that Area and ObjectDef belong to: the one most recently created on this thread.
    [ThreadStatic] internal static RandomMap Current;

    // Set by the host before Main: the game's settings, each player's team (player 0 is gaia) and the seed.
    public Dictionary<string, string> Variables = new Dictionary<string, string>();
    public List<int> PlayerTeams = new List<int> { 0 };
    public int Seed { set { random = new Random(value); } }

    // Kept from the script's calls.
    public int MapSizeX, MapSizeZ;
    public List<string> Log = new List<string>();
    public Dictionary<int, (float X, float Z)> PlayerLocations = new Dictionary<int, (float X, float Z)>();
    public List<Area> Areas = new List<Area>();
    public List<ObjectDef> ObjectDefs = new List<ObjectDef>();
    public List<Unit> Units = new List<Unit>();
    public List<Army> Armies = new List<Army>();
    public List<Grouping> Groupings = new List<Grouping>();
    public List<Trigger> Triggers = new List<Trigger>();

    Random random = new Random(0);
    int placementTeam;
    float sectionStart, sectionEnd = 1.0f;
    Trigger trigger;

    protected RandomMap()
    {
        Current = this;
    }

    public abstract void Main();

    internal static string Call(string name, params object[] args) =>
        name + "(" + string.Join(", ", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")";

    internal float RandFloat(float min, float max) => min + (float)random.NextDouble() * (max - min);

    // A point at a random angle, between min and max meters from (x, z), kept on the map.
    internal (float X, float Z) Scatter(float x, float z, float min, float max)
    {
        double distance = RandFloat(min, max), angle = RandFloat(0.0f, (float)(2 * Math.PI));
        return ((float)Math.Clamp(x + distance * Math.Cos(angle), 0, MapSizeX), (float)Math.Clamp(z + distance * Math.Sin(angle), 0, MapSizeZ));
    }

    public T VariableGet<T>(string name, T defaultValue) =>
        Variables.TryGetValue(name, out string value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;

    public void Info(string text) => Log.Add(Call(nameof(Info), text));

    public void SetStatusText(string text, float progress) => Log.Add(Call(nameof(SetStatusText), text, progress));

    public void SetMapSize(int x, int z)
    {
        MapSizeX = x;
        MapSizeZ = z;
        Log.Add(Call(nameof(SetMapSize), x, z));
    }

    public void SetMapElevationParameters(ElevationType type, float variance, int octaves, float persistence, float height) =>
        Log.Add(Call(nameof(SetMapElevationParameters), type, variance, octaves, persistence, height));

    public void InitializeAsLandWithMix(string mix, int baseHeight, int heightVariance) =>
        Log.Add(Call(nameof(InitializeAsLandWithMix), mix, baseHeight, heightVariance));

    public void SetMapType(string type) => Log.Add(Call(nameof(SetMapType), type));

    public void SetPlacementTeam(int team) => placementTeam = team;

    public void SetPlacementSection(float start, float end)
    {
        sectionStart = start;
        sectionEnd = end;
    }

    // Spreads the placement team's players evenly over the section of the circle, as map fractions.
    public void PlacePlayersCircular(float minRadius, float maxRadius, float angleVariance)
    {
        List<int> players = Enumerable.Range(1, cNumberPlayers - 1).Where(p => PlayerTeams[p] == placementTeam).ToList();
        for (int k = 0; k < players.Count; k++)
        {
            double angle = 2 * Math.PI * (sectionStart + (sectionEnd - sectionStart) * (k + 0.5) / players.Count);
            float radius = RandFloat(minRadius, maxRadius);
            PlayerLocations[players[k]] = ((float)(0.5 + radius * Math.Cos(angle)), (float)(0.5 + radius * Math.Sin(angle)));
        }
    }

    public void CreatePlayerAreas(Class cls, int tiles, bool warnFailure)
    {
        foreach (KeyValuePair<int, (float X, float Z)> player in PlayerLocations)
        {
            Area area = new Area("Player" + player.Key);
            area.SetSize(AreaTilesToFraction(tiles), AreaTilesToFraction(tiles));
            area.SetLocation(player.Value.X, player.Value.Z);
            area.AddToClass(cls);
            area.Build();
        }
    }

    // One tile is one square meter.
    public float AreaTilesToFraction(int tiles) => (float)tiles / (MapSizeX * MapSizeZ);
    public float XMetersToFraction(float meters) => meters / MapSizeX;
    public float ZMetersToFraction(float meters) => meters / MapSizeZ;
    public float XFractionToMeters(float fraction) => fraction * MapSizeX;
    public float ZFractionToMeters(float fraction) => fraction * MapSizeZ;

    public int RandInt(int min, int max) => random.Next(min, max + 1);

    public int cNumberPlayers => PlayerTeams.Count;

    public int GetPlayerTeam(int player) => PlayerTeams[player];

    public int CreateArmy(int player, string name)
    {
        Armies.Add(new Army { ID = Armies.Count, Player = player, Name = name });
        return Armies.Count - 1;
    }

    public void AddUnitsToArmy(int player, int armyID, int objectDefID) =>
        Armies[armyID].Units.AddRange(ObjectDefs[objectDefID].Units.Where(u => u.Player == player));

    public void GetUnitPosition(int unitID, out float x, out float z)
    {
        x = Units[unitID].X;
        z = Units[unitID].Z;
    }

    // The center of the built area of that name, in meters.
    public void GetAreaPosition(string name, out float x, out float z)
    {
        Area area = Areas.Find(a => a.Name == name);
        x = XFractionToMeters(area.X);
        z = ZFractionToMeters(area.Z);
    }

    public string GetTriggerLocationString(float x, float z) => string.Format(CultureInfo.InvariantCulture, "{0},{1}", x, z);

    // Places the game's grouping of that name at (x, z) in map fractions, turned by rotation degrees.
    public void PlaceGroupingAtLoc(int player, string groupingName, string name, float x, float z, Class cls, float rotation) =>
        Groupings.Add(new Grouping { Name = name, GroupingName = groupingName, Player = player, X = XFractionToMeters(x), Z = ZFractionToMeters(z), ClassName = cls.Name, Rotation = rotation });

    public int CreateTrigger(string name, bool active = true, bool runImmediately = false, bool loop = false)
    {
        trigger = new Trigger { ID = Triggers.Count, Name = name, Active = active, RunImmediately = runImmediately, Loop = loop };
        Triggers.Add(trigger);
        return trigger.ID;
    }

    public void SwitchToTrigger(int triggerID) => trigger = Triggers[triggerID];
    public void SetTriggerActive(bool active) => trigger.Active = active;
    public void SetTriggerLoop(bool loop) => trigger.Loop = loop;
    public void SetTriggerPriority(int priority) => trigger.Priority = priority;

    public void TriggerCondition_Timer(float seconds) => trigger.Conditions.Add(Call("Timer", seconds));
    public void TriggerCondition_ArmyDistanceToPoint(int player, int armyID, string location, string op, float distance) =>
        trigger.Conditions.Add(Call("ArmyDistanceToPoint", player, armyID, location, op, distance));
    public void TriggerCondition_PlayerUnitCount(int player, string unitType, string op, int count) =>
        trigger.Conditions.Add(Call("PlayerUnitCount", player, unitType, op, count));
    public void TriggerCondition_QuestVarCheck(string name, string op, int value) => trigger.Conditions.Add(Call("QuestVarCheck", name, op, value));
    public void TriggerCondition_PlayerPopulation(int player, string op, int count) => trigger.Conditions.Add(Call("PlayerPopulation", player, op, count));
    public void TriggerCondition_TechStatusEquals(int player, int techID, int status) => trigger.Conditions.Add(Call("TechStatusEquals", player, techID, status));

    public void TriggerEffect_ArmyMove(int player, int armyID, string location, string attackMove, int arriveTriggerID = -1) =>
        trigger.Effects.Add(Call("ArmyMove", player, armyID, location, attackMove, arriveTriggerID));
    public void TriggerEffect_ArmyDeploy(int player, int armyID, string unitType, string location, int count, string removeArmy) =>
        trigger.Effects.Add(Call("ArmyDeploy", player, armyID, unitType, location, count, removeArmy));
    public void TriggerEffect_FireEvent(int triggerID) => trigger.Effects.Add(Call("FireEvent", triggerID));
    public void TriggerEffect_QuestVarSet(string name, int value) => trigger.Effects.Add(Call("QuestVarSet", name, value));
    public void TriggerEffect_SetTechStatus(int player, int techID, int status) => trigger.Effects.Add(Call("SetTechStatus", player, techID, status));
    public void TriggerEffect_ModifyUnitType(int player, string unitType, string field, float value) =>
        trigger.Effects.Add(Call("ModifyUnitType", player, unitType, field, value));
    public void TriggerEffect_GrantResources(int player, float food, float wood, float gold, float stone) =>
        trigger.Effects.Add(Call("GrantResources", player, food, wood, gold, stone));
    public void TriggerEffect_ForbidUnitTypesBySuffix(int player, string suffix) => trigger.Effects.Add(Call("ForbidUnitTypesBySuffix", player, suffix));
}

public class Unit
{
    public int ID, Player;
    public string Type;
    public float X, Z;
}

public class Army
{
    public int ID, Player;
    public string Name;
    public List<Unit> Units = new List<Unit>();
}

public class Grouping
{
    public string Name, GroupingName, ClassName;
    public int Player;
    public float X, Z, Rotation;
}

public class Trigger
{
    public int ID, Priority;
    public string Name;
    public bool Active, RunImmediately, Loop;
    public List<string> Conditions = new List<string>();
    public List<string> Effects = new List<string>();
}
