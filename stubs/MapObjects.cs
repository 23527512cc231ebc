// Stand-in for the game's random map generator: the classes, areas, object definitions and constraints
// that a map script builds. Areas and objects are only given places; constraints are kept, not enforced.
using System;
using System.Collections.Generic;

public enum ElevationType
{
    ELEVATION_FLAT
}

public class Class
{
    public static readonly Class All = new Class("all");
    public string Name;

    public Class(string name)
    {
        Name = name;
    }
}

public class Area
{
    readonly RandomMap map = RandomMap.Current;
    public string Name;
    // Size as a fraction of the map's area, location as map fractions; both set by Build.
    public float Size, X, Z;
    public List<string> Classes = new List<string>();
    public List<string> Settings = new List<string>();
    public List<Constraint> Constraints = new List<Constraint>();
    float minSize, maxSize;
    bool located;

    public Area(string name)
    {
        Name = name;
    }

    public float RadiusMeters => (float)Math.Sqrt(Size * map.MapSizeX * map.MapSizeZ / Math.PI);

    public void SetSize(float min, float max)
    {
        minSize = min;
        maxSize = max;
    }

    public void SetLocation(float x, float z)
    {
        X = x;
        Z = z;
        located = true;
    }

    public void AddToClass(Class cls) => Classes.Add(cls.Name);
    public void AddConstraint(Constraint constraint) => Constraints.Add(constraint);
    public void SetQuest(bool quest) => Settings.Add(RandomMap.Call(nameof(SetQuest), quest));
    public void SetCoherence(float coherence) => Settings.Add(RandomMap.Call(nameof(SetCoherence), coherence));
    public void SetWaterType(string type) => Settings.Add(RandomMap.Call(nameof(SetWaterType), type));
    public void SetBaseHeight(float height) => Settings.Add(RandomMap.Call(nameof(SetBaseHeight), height));
    public void SetSmoothDistance(int distance) => Settings.Add(RandomMap.Call(nameof(SetSmoothDistance), distance));
    public void SetWarnFailure(bool warn) => Settings.Add(RandomMap.Call(nameof(SetWarnFailure), warn));
    public void SetForestType(string type) => Settings.Add(RandomMap.Call(nameof(SetForestType), type));
    public void SetForestDensity(float density) => Settings.Add(RandomMap.Call(nameof(SetForestDensity), density));
    public void SetForestClumpiness(float clumpiness) => Settings.Add(RandomMap.Call(nameof(SetForestClumpiness), clumpiness));
    public void SetForestUnderbrush(float underbrush) => Settings.Add(RandomMap.Call(nameof(SetForestUnderbrush), underbrush));

    // Always succeeds: draws the size, and a location when none was set.
    public bool Build()
    {
        Size = map.RandFloat(minSize, maxSize);
        if (located == false)
        {
            X = map.RandFloat(0.0f, 1.0f);
            Z = map.RandFloat(0.0f, 1.0f);
        }
        map.Areas.Add(this);
        return true;
    }
}

public class ObjectDef
{
    readonly RandomMap map = RandomMap.Current;
    public int mID;
    public string Name;
    public List<(string Type, int Count, float ClusterDistance)> Items = new List<(string Type, int Count, float ClusterDistance)>();
    public List<string> Classes = new List<string>();
    public List<Constraint> Constraints = new List<Constraint>();
    public List<Unit> Units = new List<Unit>();
    float minDistance, maxDistance;

    public ObjectDef(string name)
    {
        Name = name;
        mID = map.ObjectDefs.Count;
        map.ObjectDefs.Add(this);
    }

    public void AddItem(string unitType, int count, float clusterDistance) => Items.Add((unitType, count, clusterDistance));
    public void AddToClass(Class cls) => Classes.Add(cls.Name);
    public void AddConstraint(Constraint constraint) => Constraints.Add(constraint);
    public void SetMinDistance(float meters) => minDistance = meters;
    public void SetMaxDistance(float meters) => maxDistance = meters;

    // Each time, one spot between the min and max distance from (x, z) in map fractions.
    public void PlaceAtLoc(int player, float x, float z, int times) =>
        Place(player, map.XFractionToMeters(x), map.ZFractionToMeters(z), minDistance, maxDistance, times);

    public void PlaceInArea(int player, Area area, int times) =>
        Place(player, map.XFractionToMeters(area.X), map.ZFractionToMeters(area.Z), 0.0f, area.RadiusMeters, times);

    void Place(int player, float x, float z, float min, float max, int times)
    {
        for (int i = 0; i < times; i++)
        {
            (float spotX, float spotZ) = map.Scatter(x, z, min, max);
            foreach ((string type, int count, float clusterDistance) in Items)
            {
                for (int n = 0; n < count; n++)
                {
                    (float unitX, float unitZ) = map.Scatter(spotX, spotZ, 0.0f, clusterDistance);
                    Unit unit = new Unit { ID = map.Units.Count, Player = player, Type = type, X = unitX, Z = unitZ };
                    map.Units.Add(unit);
                    Units.Add(unit);
                }
            }
        }
    }

    public int GetUnitPlacedOfPlayer(int player) => Units.Find(u => u.Player == player).ID;
}

public class Constraint
{
    public string Name;
    public float BufferDistance;

    public Constraint(string name)
    {
        Name = name;
    }

    public void SetBufferDistance(float distance) => BufferDistance = distance;
}

public class ClassDistanceConstraint : Constraint
{
    public ClassDistanceConstraint(string name, Class cls, float distance) : base(name) { }
}

public class TypeDistanceConstraint : Constraint
{
    public TypeDistanceConstraint(string name, string unitType, float distance) : base(name) { }
}

public class TerrainDistanceConstraint : Constraint
{
    public TerrainDistanceConstraint(string name, string terrain, bool onTerrain, float distance) : base(name) { }
}

public class TerrainMaxDistanceConstraint : Constraint
{
    public TerrainMaxDistanceConstraint(string name, string terrain, bool onTerrain, float distance) : base(name) { }
}

public class EdgeDistanceConstraint : Constraint
{
    public EdgeDistanceConstraint(string name, Area area, float distance) : base(name) { }
}
