/*
 * xUnit tests that run the whole script with chosen settings and then check what the map recorded:
 * sizes, areas, units, armies, groupings and triggers. Generate never sets a seed, so every run
 * draws from Random(0), and values such as herd sizes and unit counts come out the same each time.
 * Call and CampIndex reach non-public members by name through reflection, so renaming those
 * members only fails when the tests run. Without mapSize, the camp tests expect a 296 m map: area
 * center 0.5 maps to 148 m.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

public class RMScriptTests
{
    // Does the game's part: the settings, players 1..3 on teams 0, 1, 1 (player 0 is gaia), then Main().
    static RMScript Generate(params string[] settings)
    {
        RMScript map = new RMScript();
        map.PlayerTeams.AddRange(new[] { 0, 1, 1 });
        // Unlike the host, Split has no limit here, so a value containing a second '=' would be
        // cut at that point.
        foreach (string[] setting in settings.Select(s => s.Split('=')))
        {
            map.Variables[setting[0]] = setting[1];
        }
        map.Main();
        return map;
    }

    /// <summary>
    /// GetMethod looks the name up among non-public instance methods. An overloaded name would be
    /// ambiguous, and arguments must be passed in declaration order with their exact types, such as
    /// 30.0f for floats.
    /// </summary>
    static object Call(RMScript map, string method, params object[] args) =>
        typeof(RMScript).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(map, args);

    static int CampIndex(RMScript map) =>
        (int)typeof(RMScript).GetField("m_CurrentCampIndex", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(map);

    /// <summary>
    /// Single also checks that the name is unique: zero or several matching triggers fail the test.
    /// </summary>
    static Trigger TriggerNamed(RMScript map, string name) => map.Triggers.Single(t => t.Name == name);

    /// <summary>
    /// Several defs may share a name, such as "predator", and their units are joined in def order.
    /// </summary>
    static List<Unit> UnitsOf(RMScript map, string defName) => map.ObjectDefs.Where(d => d.Name == defName).SelectMany(d => d.Units).ToList();

    /// <summary>
    /// Size names are given in mixed case, so matching must ignore case. The meters and the
    /// quantity multiplier go together: small is 236 m and ×1, huge is 296 m and ×2, large is 368 m
    /// and ×4.
    /// </summary>
    [Theory]
    [InlineData("SMALL", 236, 1)]
    [InlineData("large", 368, 4)]
    [InlineData("Huge", 296, 2)]
    public void MapForEachSize(string mapSize, int meters, int quantity)
    {
        RMScript map = Generate("mapSize=" + mapSize);

        Assert.Equal((meters, meters), (map.MapSizeX, map.MapSizeZ));
        Assert.Contains("InitializeAsLandWithMix(GreekInland, 5, 0)", map.Log);
        // The five quest areas sit at the same fractions on every map size, in creation order A to
        // E.
        var rooms = map.Areas.Where(a => a.Name.StartsWith("Quest_Area_")).Select(a => (a.Name, a.X, a.Z));
        Assert.Equal(new[] { ("Quest_Area_A", 0.75f, 0.75f), ("Quest_Area_B", 0.25f, 0.75f), ("Quest_Area_C", 0.5f, 0.5f), ("Quest_Area_D", 0.75f, 0.25f), ("Quest_Area_E", 0.755f, 0.852f) }, rooms);
        Assert.Equal(6 * quantity, map.Areas.Count(a => a.Classes.Contains("lake") && a.Settings.Contains("SetWaterType(Lake)")));
        Assert.Equal(30 * quantity, map.Areas.Count(a => a.Classes.Contains("forest") && a.Settings.Contains("SetForestType(Olive)")));
        // Gold scales with quantity plus six fixed mines. Large, for example, gives 5 × 4 + 6 =
        // 26.
        Assert.Equal(5 * quantity + 6, map.Units.Count(u => u.Type == "MineGold"));
        Assert.Equal(5 * quantity, map.Units.Count(u => u.Type == "MineStone"));
        List<int> herds = map.ObjectDefs.Where(d => d.Name.EndsWith("hunting area herd")).Select(d => d.Units.Count(u => u.Type == "Deer")).ToList();
        // The herd count is 8q − 1, for example 7 herds on small. Every herd holds the same number
        // of deer, between 6 and 8.
        Assert.Equal(8 * quantity - 1, herds.Count);
        Assert.InRange(herds[0], 6, 8);
        Assert.All(herds, h => Assert.Equal(herds[0], h));
        // Bears divided by the first item's group size gives the number of predator groups, 2q.
        // Single requires exactly one def named "predator".
        Assert.Equal(2 * quantity, UnitsOf(map, "predator").Count(u => u.Type == "Bear") / map.ObjectDefs.Single(d => d.Name == "predator").Items[0].Count);
        // There are three boars in each of 3q − 1 groups: 6 on small and 33 on large.
        Assert.Equal(3 * (3 * quantity - 1), UnitsOf(map, "dangerous").Count(u => u.Type == "Boar"));
        Assert.Equal(4 * 3 * quantity, UnitsOf(map, "BerryBush").Count);
        Assert.Equal(6 * quantity, UnitsOf(map, "shoreFish").Count);
        // Two nugget defs are expected on every size except large (quantity 4), which has none.
        Assert.Equal(quantity == 4 ? 0 : 2, map.ObjectDefs.Count(d => d.Name.StartsWith("UtilsGT_NUGGET_")));
        Assert.Contains("ModifyUnitType(0, Nugget_Npc_Hippikon, HitPoints, 2500)", map.Triggers.SelectMany(t => t.Effects));
        Assert.DoesNotContain(map.Armies, a => a.Name == "GENERALS_ATTACK");
    }

    /// <summary>
    /// Each def's first unit is the boss. Its def has no max distance set and the boss item has a
    /// cluster distance of 0, so both Scatter draws have distance 0 and the boss stands exactly on
    /// the given spot.
    /// </summary>
    [Fact]
    public void NuggetsOutsideLegendaryModeStandAtTheirPlaces()
    {
        RMScript map = Generate("mapSize=Small");

        var nuggets = map.ObjectDefs.Where(d => d.Name.StartsWith("UtilsGT_NUGGET_")).ToList();
        // Nugget names start at index 1, following the object counter used in their names.
        Assert.Equal(new[] { "UtilsGT_NUGGET_1", "UtilsGT_NUGGET_2" }, nuggets.Select(d => d.Name));
        Assert.Equal((150f, 220f), (nuggets[0].Units[0].X, nuggets[0].Units[0].Z));
        Assert.Equal((220f, 180f), (nuggets[1].Units[0].X, nuggets[1].Units[0].Z));
        // GenerateNuggetAtLoc places every nugget for player 0, so bosses and guards all belong to
        // gaia.
        Assert.All(nuggets.SelectMany(d => d.Units), u => Assert.Equal(0, u.Player));
        Assert.All(nuggets, d => Assert.Equal(new[] { "questTargets" }, d.Classes));
    }

    [Fact]
    public void RepeatModePlacesGuardiansAndBoostsEachTeamOnePlayer()
    {
        RMScript map = Generate("IsREPEAT=true");

        // Player 4 is outside the three players Generate sets up, yet these units are recorded
        // with that owner.
        Assert.Equal(9, map.Units.Count(u => u.Type == "Gr_Sie_Catapult" && u.Player == 4));
        Assert.Equal(12, map.Units.Count(u => u.Type == "Gr_Arc_Gastrophes" && u.Player == 4));
        List<string> effects = map.Triggers.SelectMany(t => t.Effects).ToList();
        // Players 2 and 3 are on team 1 and both get the boost. Player 1, on team 0, gets no wall
        // trigger, which the last assert checks.
        foreach (int player in new[] { 2, 3 })
        {
            Assert.Contains($"ModifyUnitType({player}, CyprusGeneral, MeleeDamage, 3)", effects);
            // Assert.Single checks that the forbid effect appears exactly once for each player,
            // not merely that it is present.
            Assert.Single(effects, $"ForbidUnitTypesBySuffix({player}, civ_caravan)");
            Trigger walls = TriggerNamed(map, "ENABLE_WALL_TECH_P" + player);
            // The wall trigger holds exactly this one condition and one effect for its own player.
            Assert.Equal(new[] { $"TechStatusEquals({player}, 0, 2)" }, walls.Conditions);
            Assert.Equal(new[] { $"SetTechStatus({player}, 146, 2)" }, walls.Effects);
        }
        Assert.DoesNotContain(map.Triggers, t => t.Name == "ENABLE_WALL_TECH_P1");
    }

    [Fact]
    public void RepeatModeInLegendaryModePlacesNoGuardians()
    {
        RMScript map = Generate("IsREPEAT=true", "IsLEGENDARY=true");

        // Legendary mode suppresses the player-4 guardians even in repeat mode, while the wall
        // triggers remain.
        Assert.DoesNotContain(map.Units, u => u.Player == 4);
        Assert.Contains(map.Triggers, t => t.Name == "ENABLE_WALL_TECH_P2");
    }

    [Fact]
    public void LegendaryModeSetsUpTheGeneralsAttack()
    {
        RMScript map = Generate("IsLEGENDARY=true", "GeneralsPlayerID=2");

        Army army = map.Armies.Single(a => a.Name == "GENERALS_ATTACK");
        Assert.Equal(2, army.Player);
        Assert.Equal(new[] { "CyprusGeneral", "CyprusGeneralEscort", "CyprusGeneralEscort", "CyprusGeneralEscort" }, army.Units.Select(u => u.Type));
        Area player1 = map.Areas.Single(a => a.Name == "Player1"), roomE = map.Areas.Single(a => a.Name == "Quest_Area_E");
        // Locations are built the same way the script builds them: area centers in meters,
        // formatted as "x,z" with invariant culture.
        string toPlayer1 = map.GetTriggerLocationString(map.XFractionToMeters(player1.X), map.ZFractionToMeters(player1.Z));
        string toRoomE = map.GetTriggerLocationString(map.XFractionToMeters(roomE.X), map.ZFractionToMeters(roomE.Z));
        Trigger move2 = TriggerNamed(map, "GENERALS_ATTACK_MOVE02"), move1 = TriggerNamed(map, "GENERALS_ATTACK_MOVE01");
        Trigger loop = TriggerNamed(map, "GENERALS_ATTACK_LOOP"), start = TriggerNamed(map, "GENERALS_ATTACK_START");
        // The second leg heads to area E with -1, meaning no trigger follows on arrival.
        Assert.Equal(new[] { $"ArmyMove(2, {army.ID}, {toRoomE}, true, -1)" }, move2.Effects);
        // The first leg heads to player 1's area and passes move2's ID as the trigger to fire on
        // arrival, which chains the two moves.
        Assert.Equal(new[] { $"ArmyMove(2, {army.ID}, {toPlayer1}, true, {move2.ID})" }, move1.Effects);
        // The loop trigger is created inactive and looping. It re-fires move1 every 73 s once
        // something fires it.
        Assert.Equal((false, true, "Timer(73)", $"FireEvent({move1.ID})"), (loop.Active, loop.Loop, loop.Conditions.Single(), loop.Effects.Single()));
        Assert.Equal(new[] { "Timer(1320)" }, start.Conditions);
        // After 1320 s, start fires the loop, sends the army out at once through move1 and sets
        // the quest variable that the drain triggers check.
        Assert.Equal(new[] { $"FireEvent({loop.ID})", $"FireEvent({move1.ID})", "QuestVarSet(GENERALS_ATTACK_STARTED, 1)" }, start.Effects);
        foreach (int player in new[] { 2, 3 })
        {
            Trigger drain = map.Triggers.Single(t => t.Effects.Contains($"GrantResources({player}, -100, -100, -100, -100)"));
            Assert.True(drain.Loop);
            // The drain repeats every 10 s, but only after the attack has started and only while
            // player 2 has no CyprusGeneral.
            Assert.Equal(new[] { "Timer(10)", "PlayerUnitCount(2, CyprusGeneral, <, 1)", "QuestVarCheck(GENERALS_ATTACK_STARTED, >, 0)" }, drain.Conditions);
        }
        var nuggets = map.ObjectDefs.Where(d => d.Name.StartsWith("UtilsGT_NUGGET_")).ToList();
        // Legendary nuggets stand at other spots than normal ones. Their meters are converted back
        // to fractions for comparison.
        Assert.Equal(new[] { (0.35f, 0.75f), (0.75f, 0.35f) }, nuggets.Select(d => (map.XMetersToFraction(d.Units[0].X), map.ZMetersToFraction(d.Units[0].Z))));
        Assert.All(nuggets, d => Assert.Equal("Nugget_Npc_RaiderChief", d.Items[0].Type));
        // This is the legendary boss's own hit-point effect, separate from the tier stats that
        // UtilsGT_Init applies.
        Assert.Contains("ModifyUnitType(0, Nugget_Npc_RaiderChief, HitPoints, 1200)", map.Triggers.SelectMany(t => t.Effects));
    }

    [Fact]
    public void LegendaryModeWithoutGeneralsPlayerIDSetsUpNoAttack()
    {
        RMScript map = Generate("IsLEGENDARY=true");

        Assert.Empty(map.Armies);
        Assert.DoesNotContain(map.Triggers, t => t.Name.StartsWith("GENERALS_ATTACK") || t.Effects.Any(e => e.StartsWith("GrantResources")));
        // The general's object def still exists even though no attack army is built.
        Assert.Contains(map.ObjectDefs, d => d.Name == "CyprusGeneral01");
    }

    [Theory]
    [InlineData("PlayerLevel=5", 0)]
    [InlineData("PlayerLevel=32", 2)]
    [InlineData("PlayerLevel=55", 4)]
    public void NuggetTierFollowsPlayerLevel(string level, int tier)
    {
        // UtilsGT_PreInit caps the level, takes (level − start) / levelsPerTier and clamps the
        // result at 0, so these levels give tiers 0, 2 and 4.
        RMScript map = Generate(level);

        // Expected stats by tier. Each array is indexed by the tier from the inline data.
        float[] hp = { 150f, 180f, 225f, 450f, 700f }, melee = { 0.18f, 0.18f, 0.27f, 0.55f, 0.7f }, ranged = { 0.15f, 0.15f, 0.27f, 0.55f, 0.7f };
        Assert.Equal(new[] { $"QuestVarSet(GT_PlayerTier, {tier})" }, TriggerNamed(map, "UtilsGT_SET_PLAYER_TIER").Effects);
        List<Trigger> tracking = map.Triggers.Where(t => t.Name.StartsWith("UtilsGT_TRACKING_")).ToList();
        // The first tracking trigger is numbered 1001, the starting value of the tracking counter.
        Assert.Equal("UtilsGT_TRACKING_1001", tracking[0].Name);
        // Distinct keeps first appearance in def order: boss then guard, nugget by nugget. This is
        // the same order in which GenerateNuggetAtLoc fills _gtPlacedGuardianTypes and skips
        // repeats, so the sequences line up.
        IEnumerable<string> guardians = map.ObjectDefs.Where(d => d.Name.StartsWith("UtilsGT_NUGGET_")).SelectMany(d => d.Units).Select(u => u.Type).Distinct();
        // Each guardian type gets HP, melee DPS and ranged DPS in that order, one tracking trigger
        // per type.
        Assert.Equal(guardians.SelectMany(type => new[] {
            $"ModifyUnitType(0, {type}, HitPoints, {hp[tier]})", $"ModifyUnitType(0, {type}, MeleeDPS, {melee[tier]})", $"ModifyUnitType(0, {type}, RangedDPS, {ranged[tier]})" }),
            tracking.SelectMany(t => t.Effects));
    }

    [Fact]
    public void CampInAreaPlacesFactoryArmyGroupingAndTriggers()
    {
        RMScript map = Generate();
        Area area = map.Areas.Single(a => a.Name == "Quest_Area_C");

        // The call returns the spawn trigger's ID. The camp counter starts at 1001, so every name
        // carries "UtilsCA_CAMPA_1001_".
        int spawnID = (int)Call(map, "Core_MakeCampInArea", 2, "Barracks", "Hoplite", 30.0f, 20.0f, "100,100", true, new Class("spawner"), area, 0.0f, 0.0f, "Camp", 3.0f, 4.0f, false, "CAMP_DONE", 5, -1);

        Unit factory = UnitsOf(map, "UtilsCA_CAMPA_1001_FACTORY").Single();
        Assert.Equal(("Barracks", 2), (factory.Type, factory.Player));
        // The factory must lie within the area's radius of its center (0.5 of 296 m, which is 148
        // m), with 0.01 m of slack for rounding.
        Assert.InRange(System.Math.Sqrt(System.Math.Pow(factory.X - 148, 2) + System.Math.Pow(factory.Z - 148, 2)), 0, area.RadiusMeters + 0.01);
        string at = map.GetTriggerLocationString(factory.X, factory.Z);
        Army deploy = map.Armies.Single(a => a.Name == "UtilsCA_CAMPA_1001_ARMY_DEPLOY"), spawnArmy = map.Armies.Single(a => a.Name == "UtilsCA_CAMPA_1001_ARMY_SPAWN");
        Assert.Equal(new[] { factory }, spawnArmy.Units);
        Grouping grouping = map.Groupings.Single();
        Assert.Equal(("Camp", 2, "player Grouping", 0.0f), (grouping.GroupingName, grouping.Player, grouping.ClassName, grouping.Rotation));
        // The grouping sits at the factory's position shifted by the 3 m and 4 m offsets passed
        // in.
        Assert.Equal(factory.X + 3.0f, grouping.X, 0.01f);
        Assert.Equal(factory.Z + 4.0f, grouping.Z, 0.01f);
        Trigger loop = TriggerNamed(map, "UtilsCA_CAMPA_1001_TRIGGER_LOOP"), move = TriggerNamed(map, "UtilsCA_CAMPA_1001_TRIGGER_MOVE");
        Trigger spawn = TriggerNamed(map, "UtilsCA_CAMPA_1001_TRIGGER_SPAWN"), start = TriggerNamed(map, "UtilsCA_CAMPA_1001_TRIGGER_START");
        Assert.Equal((false, true, "Timer(19)"), (loop.Active, loop.Loop, loop.Conditions.Single()));
        // The location string is passed through verbatim. Once the deploy army arrives, move
        // chains to the loop trigger.
        Assert.Equal(new[] { $"ArmyMove(2, {deploy.ID}, 100,100, true, {loop.ID})" }, move.Effects);
        Assert.Equal(spawn.ID, spawnID);
        Assert.Equal((false, true), (spawn.Active, spawn.Loop));
        // The spawn conditions are compared in full and in order, including the two checks added
        // by the camp code itself.
        Assert.Equal(new[] { "Timer(20)", $"ArmyDistanceToPoint(2, {spawnArmy.ID}, {at}, <, 10)", "PlayerUnitCount(2, Hoplite, <, 5)", "QuestVarCheck(CAMP_DONE, ==, 0)", "PlayerPopulation(2, <, 180)", "QuestVarCheck(ATTACK_COMPLETE, ==, 0)" }, spawn.Conditions);
        Assert.Equal(new[] { $"ArmyDeploy(2, {deploy.ID}, Hoplite, {at}, 1, true)", $"FireEvent({move.ID})" }, spawn.Effects);
        // The start trigger is active, fires once after 30 s and only activates the spawn trigger.
        Assert.Equal((true, "Timer(30)", $"FireEvent({spawn.ID})"), (start.Active, start.Conditions.Single(), start.Effects.Single()));
        // One camp advances the counter from 1001 to 1002.
        Assert.Equal(1002, CampIndex(map));
    }

    [Theory]
    [InlineData(false, "Barracks")]
    [InlineData(true, "")]
    public void CampInAreaWithoutAreaOrFactoryCreatesNothing(bool withArea, string factoryUnit)
    {
        RMScript map = Generate();
        Area area = withArea ? map.Areas[0] : null;
        // Counts are taken after Main, so any record the failed call added would show up as a
        // difference.
        var before = (map.Triggers.Count, map.Armies.Count, map.ObjectDefs.Count);

        object result = Call(map, "Core_MakeCampInArea", 2, factoryUnit, "Hoplite", 0.0f, 20.0f, "100,100", true, new Class("spawner"), area, 0.0f, 0.0f, "Camp", 0.0f, 0.0f, false, "", 0, -1);

        // A missing area, or an empty factory unit, makes the call return -1 without recording
        // anything or advancing the counter.
        Assert.Equal(-1, result);
        Assert.Equal(before, (map.Triggers.Count, map.Armies.Count, map.ObjectDefs.Count));
        Assert.Empty(map.Groupings);
        Assert.Equal(1001, CampIndex(map));
    }

    [Fact]
    public void CampAtLocDeploysAtTheLocationOrAtItsFactory()
    {
        RMScript map = Generate();

        // With no factory, the spawn trigger is active from the start, there is no start trigger,
        // and units deploy at the location itself: (0.5, 0.25) of 296 m gives "148,74".
        int noFactory = (int)Call(map, "Core_MakeCampAtLoc", 2, "", "Hoplite", 0.0f, 20.0f, "", false, new Class("spawner"), 0.5f, 0.25f, "", 0.0f, 0.0f, false, "", 0, null, 0.0f, 0.0f, 19.0f, -1);

        // The returned ID indexes Triggers directly, because trigger IDs equal their list
        // positions.
        Trigger spawn = map.Triggers[noFactory];
        Assert.Equal(("UtilsCA_CAMPL_1001_TRIGGER_SPAWN", true), (spawn.Name, spawn.Active));
        Assert.Equal(new[] { "Timer(20)", "PlayerPopulation(2, <, 180)", "QuestVarCheck(ATTACK_COMPLETE, ==, 0)" }, spawn.Conditions);
        Army deploy = map.Armies.Single(a => a.Name == "UtilsCA_CAMPL_1001_ARMY_DEPLOY");
        Assert.Equal(new[] { $"ArmyDeploy(2, {deploy.ID}, Hoplite, 148,74, 1, true)" }, spawn.Effects);
        Assert.DoesNotContain(map.Triggers, t => t.Name == "UtilsCA_CAMPL_1001_TRIGGER_START");

        Call(map, "Core_MakeCampAtLoc", 2, "Barracks", "Hoplite", 0.0f, 20.0f, "", false, new Class("spawner"), 0.5f, 0.25f, "", 0.0f, 0.0f, false, "", 0, null, 10.0f, 20.0f, 19.0f, -1);

        Unit factory = UnitsOf(map, "UtilsCA_CAMPL_1002_FACTORY").Single();
        // With a factory, it is scattered 10 to 20 m from the location, with 0.01 m of slack at
        // each end.
        Assert.InRange(System.Math.Sqrt(System.Math.Pow(factory.X - 148, 2) + System.Math.Pow(factory.Z - 74, 2)), 9.99, 20.01);
        // The spawn army's distance check uses the factory's own position, not the requested
        // location.
        Assert.Contains($"ArmyDistanceToPoint(2, {map.Armies.Single(a => a.Name == "UtilsCA_CAMPL_1002_ARMY_SPAWN").ID}, {map.GetTriggerLocationString(factory.X, factory.Z)}, <, 10)",
            TriggerNamed(map, "UtilsCA_CAMPL_1002_TRIGGER_SPAWN").Conditions);
    }
}
