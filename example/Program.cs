// The start: does the game's part. Takes the game's settings as name=value arguments (teams=0,1,1 gives
// players 1..n their teams, seed=N the random seed, anything else is a variable the script reads),
// creates RMScript, runs Main() and prints what the stand-in kept.
using System;
using System.Linq;

RMScript map = new RMScript();
// PlayerTeams already holds gaia's 0, so these defaults make it {0, 0, 1, 1}: player 1 on team 0,
// and players 2 and 3 on team 1.
map.PlayerTeams.AddRange(new[] { 0, 1, 1 });
// Splitting into at most two parts keeps any later '=' inside the value. An argument with no '='
// yields one part, and reading setting[1] then throws IndexOutOfRangeException.
foreach (string[] setting in args.Select(a => a.Split('=', 2)))
{
    if (setting[0] == "teams")
    {
        // Everything except gaia's slot is dropped, so the given list replaces the defaults. For
        // example, teams=0,1 leaves {0, 0, 1}, which is two players.
        map.PlayerTeams.RemoveRange(1, map.PlayerTeams.Count - 1);
        map.PlayerTeams.AddRange(setting[1].Split(',').Select(int.Parse));
    }
    else if (setting[0] == "seed")
    {
        // Setting Seed replaces the random generator. Main runs only after this loop, so every
        // draw uses the new seed.
        map.Seed = int.Parse(setting[1]);
    }
    else
    {
        // The value is kept as text. VariableGet converts it to whatever type the script asks for.
        map.Variables[setting[0]] = setting[1];
    }
}

map.Main();

string At(float x, float z) => $"({x:0.#} m, {z:0.#} m)";

Console.WriteLine($"Map {map.MapSizeX} m x {map.MapSizeZ} m");
map.Log.ForEach(call => Console.WriteLine("  " + call));
// The loop starts at 1 to skip gaia, because cNumberPlayers counts gaia's slot too.
for (int player = 1; player < map.cNumberPlayers; player++)
{
    // Locations are map fractions and are turned into meters here. A player whose team was never
    // the placement team has no entry.
    string place = map.PlayerLocations.TryGetValue(player, out var loc) ? At(map.XFractionToMeters(loc.X), map.ZFractionToMeters(loc.Z)) : "not placed";
    Console.WriteLine($"Player {player}, team {map.GetPlayerTeam(player)}: {place}");
}
Console.WriteLine($"Areas: {map.Areas.Count}");
foreach (Area area in map.Areas)
{
    // Area centers are stored as fractions and need converting, whereas the units and groupings
    // printed below already hold meters.
    Console.WriteLine($"  {area.Name} at {At(map.XFractionToMeters(area.X), map.ZFractionToMeters(area.Z))}, radius {area.RadiusMeters:0.#} m [{string.Join(", ", area.Classes)}] {string.Join(" ", area.Settings)}");
}
Console.WriteLine($"Object defs: {map.ObjectDefs.Count}");
foreach (ObjectDef def in map.ObjectDefs)
{
    string owners = string.Join(",", def.Units.Select(u => u.Player).Distinct());
    string items = string.Join(", ", def.Items.Select(i => $"{i.Type} x{i.Count}"));
    Console.WriteLine($"  #{def.mID} {def.Name}: owner {owners}; {items}; {def.Units.Count} units at {string.Join(" ", def.Units.Select(u => At(u.X, u.Z)))}");
}
Console.WriteLine($"Groupings: {map.Groupings.Count}");
map.Groupings.ForEach(g => Console.WriteLine($"  {g.Name}: {g.GroupingName} for player {g.Player} at {At(g.X, g.Z)}, turned {g.Rotation}"));
Console.WriteLine($"Armies: {map.Armies.Count}");
map.Armies.ForEach(a => Console.WriteLine($"  #{a.ID} {a.Name} (player {a.Player}): {string.Join(", ", a.Units.Select(u => u.Type))}"));
Console.WriteLine($"Triggers: {map.Triggers.Count}");
foreach (Trigger trigger in map.Triggers)
{
    Console.WriteLine($"  #{trigger.ID} {trigger.Name} active={trigger.Active} runImmediately={trigger.RunImmediately} loop={trigger.Loop} priority={trigger.Priority}");
    trigger.Conditions.ForEach(c => Console.WriteLine("    if " + c));
    trigger.Effects.ForEach(e => Console.WriteLine("    do " + e));
}
