/*
 * Main generates one random map: it sizes the square map from the mapSize variable, places players
 * and five quest areas, and adds guardians or nuggets depending on the IsREPEAT and IsLEGENDARY
 * variables. It then fills the rest with lakes, forests, mines and animals whose counts scale with
 * quantityVariance. Objects put into questTargetClass are what the quest target constraints keep
 * the filler away from, so they are placed first. The two Core_MakeCamp methods each build a
 * spawner camp from armies and a chain of triggers, naming everything from the shared
 * m_CurrentCampIndex. Trigger conditions and effects take no trigger id and attach to the trigger
 * most recently created or switched to, so call order decides which trigger owns them.
 */
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
    public Dictionary<string, TerrainData> terrainList = new Dictionary<string, TerrainData>();
    public Dictionary<TerrainPickerRegionType, AnimalCollective> animalList = new Dictionary<TerrainPickerRegionType, AnimalCollective>();

    Class playerGroupingClass = new Class("player Grouping");
    string m_PopupTextResourceBonus = "{61954}";
    /// <summary>
    /// Like the camp, group and tracking counters below, this starts at 1001, so generated names
    /// get four-digit suffixes from the first use.
    /// </summary>
    int m_CurrentCTTriggerIndex = 1001;
    int m_CurrentCHTriggerIndex = 1001;
    /// <summary>
    /// Tech status codes; AddSpecialEnemyBoosts uses the active value both as the condition it
    /// checks and as the status it sets.
    /// </summary>
    int m_TechStatusActive = 2;
    int m_TechStatusObtainable = 1;
    /// <summary>
    /// The start table has eight entries, and each age table below has eight rows of three columns,
    /// so a row index into one table lines up with the same index in the others.
    /// </summary>
    int[] m_TechData_Start = new int[] { 74, 113, 780, 833, 1916, 1420, 1576, 2364 };
    int[,] m_TechData_Age = new int[,] { { 0, 1, 2 }, { 110, 111, 112 }, { 773, 774, 775 }, { 830, 831, 832 }, { 1917, 1918, 1919 }, { 1483, 1418, 1419 }, { 1573, 1574, 1575 }, { 2365, 2366, 2367 } };
    int[,] m_TechData_ChampionAge = new int[,] { { 0, 1498, 1179 }, { 110, 111, 112 }, { 1777, 1499, 1181 }, { 1757, 1500, 1180 }, { 1917, 1992, 1993 }, { 1483, 1501, 1505 }, { 1744, 1646, 1648 }, { 2365, 2467, 2468 } };
    int[,] m_TechData_DummyAge = new int[,] { { -1, -1, -1 }, { 442, 443, 444 }, { -1, -1, -1 }, { -1, -1, -1 }, { -1, -1, -1 }, { 1484, -1, -1 }, { -1, -1, -1 }, { -1, -1, -1 } };
    int _gtCurrentTrackingIndex = 1001;
    readonly int _gtLevelsPerTier = 5;
    readonly int _gtMaxPlayerLevel = 40;
    /// <summary>
    /// The three nugget stat arrays each hold five values and are meant to be read with the same
    /// index.
    /// </summary>
    readonly float[] _gtNuggetHp = new float[] { 150f, 180f, 225f, 450f, 700f };
    readonly float[] _gtNuggetMeleeDps = new float[] { 0.18f, 0.18f, 0.27f, 0.55f, 0.7f };
    readonly float[] _gtNuggetRangedDps = new float[] { 0.15f, 0.15f, 0.27f, 0.55f, 0.7f };
    readonly string _gtPlayerTier = "GT_PlayerTier";
    readonly int _gtStartingPlayerLevel = 20;
    /// <summary>
    /// Shared by both camp builders, so camps made by either method never reuse a number; it only
    /// advances when a camp is fully built, and an early -1 return leaves it unchanged.
    /// </summary>
    int m_CurrentCampIndex = 1001;
    int m_CurrentGroupIndex = 1001;
    int m_CurrentForceCompleteIndex = 1;
    int m_CurrentObjectIndex = 1;
    int m_CurrentAreaIndex = 1;
    /// <summary>
    /// Every spawn trigger built by the camp methods stops deploying once the owning player's
    /// population reaches this value.
    /// </summary>
    int m_MaxPopAllowed = 180;


    /// <summary>
    /// Places one factory unit for playerID inside spawnArea, then builds a looping spawn trigger
    /// that deploys strDeployUnit at the factory's actual position into the deploy army, optionally
    /// sending each new unit to strTargetLoc. The return value is the spawn trigger id, or -1 when
    /// nothing was built.
    /// </summary>
    int Core_MakeCampInArea(
        int playerID,
        string strFactoryUnit,
        string strDeployUnit,
        float nStartDelay,
        float nSpawnInterval,
        string strTargetLoc,
        bool bForceArmy,
        Class cSpawnerClass,
        Area spawnArea,
        float nEdgeDist,
        float nClassDist,
        string strCampGrouping,
        float offsetX,
        float offsetZ,
        bool bRotate,
        string strReqQuestVar,
        int MaintainCount,
        int nPredefinedArmyID)
    {
        // Without an area or a factory unit there is no position to spawn from, so nothing is
        // created and the camp index is not consumed; callers must treat -1 as "no camp".
        if ((spawnArea == null) || (string.IsNullOrEmpty(strFactoryUnit) == true))
        {
            return -1;
        }

        //First we find the spawning location.
        float locX = 0.0f;
        float locZ = 0.0f;

        // Together with m_CurrentCampIndex this prefix makes every name unique per camp; the first
        // camp uses 1001, giving names such as UtilsCA_CAMPA_1001_FACTORY and
        // UtilsCA_CAMPA_1001_TRIGGER_SPAWN.
        string CAMP_INDEX = "UtilsCA_CAMPA_";
        // Passed through as a string to TriggerEffect_ArmyDeploy rather than as a bool.
        string bRemoveArmy = "true";

        string triggerStringLocation = null;
        int idTrigger_MovementLoop = -1;
        int idTrigger_Movement = -1;
        int idTrigger_Spawn = -1;
        int iSpawnArmyID = -1;
        // A caller-supplied army lets several camps feed one deploy army; -1 means this camp
        // creates its own.
        int iDepartArmyID = nPredefinedArmyID;

        if (iDepartArmyID == -1)
        {
            //Create an army to deploy to current camp.
            iDepartArmyID = CreateArmy(playerID, (CAMP_INDEX + m_CurrentCampIndex + "_ARMY_DEPLOY"));
        }

        //Create our check point object.
        ObjectDef checkPointObj = new ObjectDef((CAMP_INDEX + m_CurrentCampIndex + "_FACTORY"));
        checkPointObj.AddItem(strFactoryUnit, 1, 0.0f);
        // The class distance constraint below measures against this same class, so camps sharing
        // cSpawnerClass are spread at least nClassDist apart.
        checkPointObj.AddToClass(cSpawnerClass);

        // Zero or negative distances skip the constraint entirely instead of adding a
        // zero-distance rule.
        if (nEdgeDist > 0)
        {
            Constraint edgeConstraint = new EdgeDistanceConstraint((CAMP_INDEX + m_CurrentCampIndex + "_EDGE"), spawnArea, nEdgeDist);
            checkPointObj.AddConstraint(edgeConstraint);
        }
        if (nClassDist > 0)
        {
            Constraint classConstraint = new ClassDistanceConstraint((CAMP_INDEX + m_CurrentCampIndex + "_CLASS"), cSpawnerClass, nClassDist);
            checkPointObj.AddConstraint(classConstraint);
        }

        // One factory is placed for playerID; its placed position, not the area's centre, becomes
        // the spawn point.
        checkPointObj.PlaceInArea(playerID, spawnArea, 1);

        // The trigger location is built from the unit's real coordinates in meters, so it stays
        // correct whatever the constraints did to the placement.
        GetUnitPosition(checkPointObj.GetUnitPlacedOfPlayer(playerID), out locX, out locZ);
        triggerStringLocation = GetTriggerLocationString(locX, locZ);

        // create the army that will respawn and add units   
        iSpawnArmyID = CreateArmy(playerID, (CAMP_INDEX + m_CurrentCampIndex + "_ARMY_SPAWN"));
        // The spawn army holds only the factory object and is used solely by the distance
        // condition on the spawn trigger.
        AddUnitsToArmy(playerID, iSpawnArmyID, checkPointObj.mID);

        // The grouping is laid out at the factory position plus the offsets and gets the camp
        // prefix and index, so its names follow the same scheme.
        if (string.IsNullOrEmpty(strCampGrouping) == false)
        {
            //We are adding a grouping to the camp.
            UtilsAH_AddGrouping(playerID, strCampGrouping, (locX + offsetX), (locZ + offsetZ), CAMP_INDEX, m_CurrentCampIndex, bRotate);
        }

        //If we have a target set up movement trigger.
        if (string.IsNullOrEmpty(strTargetLoc) == false)
        {
            // The loop trigger re-sends the deploy army to the target every 19 seconds; it is
            // created inactive, and the move below starts it once the army arrives.
            if (bForceArmy == true)
            {
                //field guides usually dont need to move.
                idTrigger_MovementLoop = CreateTrigger((CAMP_INDEX + m_CurrentCampIndex + "_TRIGGER_LOOP"), false, false, true);
                // Fixed at 19 seconds here; the at-location variant takes this delay from
                // nLoopDelay instead.
                TriggerCondition_Timer(19.0f);
                TriggerEffect_ArmyMove(playerID, iDepartArmyID, strTargetLoc, "true");
            }

            //This may seem odd, but we need an intermediate trigger to control whether we move or not (determined later) as
            //JavaScript outside of triggers don't really work this way.
            idTrigger_Movement = CreateTrigger((CAMP_INDEX + m_CurrentCampIndex + "_TRIGGER_MOVE"), false, false);
            // The last argument is the trigger to chain after the move; when bForceArmy is false
            // it stays -1.
            TriggerEffect_ArmyMove(playerID, iDepartArmyID, strTargetLoc, "true", idTrigger_MovementLoop);
        }
        //Create the spawning trigger, we have to do this now due to referencing.    

        idTrigger_Spawn = CreateTrigger((CAMP_INDEX + m_CurrentCampIndex + "_TRIGGER_SPAWN"), true, false, true);
        // All conditions and the deploy effect that follow attach to this trigger, so nothing may
        // create another trigger before they are added.
        TriggerCondition_Timer(nSpawnInterval);
        // The spawn army exists in this variant whenever CreateArmy returned a non-negative id;
        // the at-location variant reaches this check without one when it has no factory.
        if (iSpawnArmyID > -1)
        {
            //Require the army to have left the camp before spawning more units.
            TriggerCondition_ArmyDistanceToPoint(playerID, iSpawnArmyID, triggerStringLocation, "<", 10.0f);
        }
        // Zero or less means no cap; with MaintainCount 5, spawning pauses while the player has
        // five or more strDeployUnit.
        if (MaintainCount > 0)
        {
            //Require the player unit count to be below a certain level before spawning.
            TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
        }
        // Setting the named quest variable to anything other than 0 halts this camp's spawning.
        if (string.IsNullOrEmpty(strReqQuestVar) == false)
        {
            TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
        }
        TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);
        // ATTACK_COMPLETE is one global gate; once it is non-zero, every camp built by either
        // method stops spawning.
        TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);

        // Each firing deploys one unit at the factory position into the deploy army.
        TriggerEffect_ArmyDeploy(playerID, iDepartArmyID, strDeployUnit, triggerStringLocation, 1, bRemoveArmy);
        // Firing the movement trigger after each deploy sends the newest unit toward the target
        // along with the army.
        if (idTrigger_Movement > -1)
        {
            TriggerEffect_FireEvent(idTrigger_Movement);
        }

        // With a delay the spawn trigger, still the current one, is switched off, and a one-shot
        // start trigger fires it after nStartDelay seconds; with no delay it starts active right
        // away.
        if (nStartDelay > 0)
        {
            SetTriggerActive(false);

            CreateTrigger((CAMP_INDEX + m_CurrentCampIndex + "_TRIGGER_START"), true, false);
            TriggerCondition_Timer(nStartDelay);

            TriggerEffect_FireEvent(idTrigger_Spawn);
        }



        // Incremented only after every name for this camp has been built, so all of them share one
        // index.
        m_CurrentCampIndex++;

        // Returned so callers can reference or fire the spawn trigger later.
        return idTrigger_Spawn;
    }

    /// <summary>
    /// Same camp as the area variant, but placed near the map fraction locX, locZ with optional
    /// min/max distance and extra constraints. It also works with no factory unit, in which case
    /// units deploy directly at that point, and it takes its movement loop delay from nLoopDelay.
    /// </summary>
    int Core_MakeCampAtLoc(
        int playerID,
        string strFactoryUnit,
        string strDeployUnit,
        float nStartDelay,
        float nSpawnInterval,
        string strTargetLoc,
        bool bForceArmy,
        Class cSpawnerClass,
        float locX,
        float locZ,
        string strCampGrouping,
        float offsetX,
        float offsetZ,
        bool bRotate,
        string strReqQuestVar,
        int MaintainCount,
        List<Constraint> factoryConstraints,
        float minFactoryDistance,
        float maxFactoryDistance,
        float nLoopDelay,
        int nPredefinedArmyID)
    {
        //First we find the spawning location.
        float spawnLocX = 0.0f;
        float spawnLocZ = 0.0f;

        // A different prefix from the area variant, although the shared counter alone already
        // keeps the two from colliding.
        string CAMP_INDEX = "UtilsCA_CAMPL_";
        string bRemoveArmy = "true";

        string triggerStringLocation = null;
        int idTrigger_MovementLoop = -1;
        int idTrigger_Movement = -1;
        int idTrigger_Spawn = -1;
        int iSpawnArmyID = -1;
        int iDepartArmyID = nPredefinedArmyID;

        if (iDepartArmyID == -1)
        {
            //Create an army to deploy to current camp.
            iDepartArmyID = CreateArmy(playerID, (CAMP_INDEX + m_CurrentCampIndex + "_ARMY_DEPLOY"));
        }

        // Without a factory unit no factory or spawn army is made, and the camp spawns at the
        // given point instead.
        if (string.IsNullOrEmpty(strFactoryUnit) == false)
        {
            //Create our check point object.
            ObjectDef checkPointObj = new ObjectDef((CAMP_INDEX + m_CurrentCampIndex + "_FACTORY"));
            checkPointObj.AddItem(strFactoryUnit, 1, 0.0f);
            // The placement is bounded to this distance band around locX, locZ.
            checkPointObj.SetMinDistance(minFactoryDistance);
            checkPointObj.SetMaxDistance(maxFactoryDistance);
            checkPointObj.AddToClass(cSpawnerClass);

            // A null list is allowed and simply adds no extra constraints.
            if (factoryConstraints != null)
            {
                foreach (Constraint c in factoryConstraints)
                {
                    checkPointObj.AddConstraint(c);
                }
            }

            // locX and locZ are map fractions here, as the conversion in the else branch shows.
            checkPointObj.PlaceAtLoc(playerID, locX, locZ, 1);

            GetUnitPosition(checkPointObj.GetUnitPlacedOfPlayer(playerID), out spawnLocX, out spawnLocZ);
            triggerStringLocation = GetTriggerLocationString(spawnLocX, spawnLocZ);

            // create the army that will respawn and add units     
            iSpawnArmyID = CreateArmy(playerID, (CAMP_INDEX + m_CurrentCampIndex + "_ARMY_SPAWN"));
            AddUnitsToArmy(playerID, iSpawnArmyID, checkPointObj.mID);
        }
        else
        {
            // Converting to meters keeps triggerStringLocation in the same units as the factory
            // branch, which reads a unit position.
            spawnLocX = XFractionToMeters(locX);
            spawnLocZ = ZFractionToMeters(locZ);
            triggerStringLocation = GetTriggerLocationString(spawnLocX, spawnLocZ);
        }

        if (string.IsNullOrEmpty(strCampGrouping) == false)
        {
            //We are adding a grouping to the camp.
            UtilsAH_AddGrouping(playerID, strCampGrouping, (spawnLocX + offsetX), (spawnLocZ + offsetZ), CAMP_INDEX, m_CurrentCampIndex, bRotate);
        }

        //If we have a target set up movement trigger.
        if (string.IsNullOrEmpty(strTargetLoc) == false)
        {
            if (bForceArmy == true)
            {
                //field guides usually dont need to move.
                idTrigger_MovementLoop = CreateTrigger((CAMP_INDEX + m_CurrentCampIndex + "_TRIGGER_LOOP"), false, false, true);
                // Unlike the area variant, the re-send interval comes from the caller.
                TriggerCondition_Timer(nLoopDelay);
                TriggerEffect_ArmyMove(playerID, iDepartArmyID, strTargetLoc, "true");
            }

            //This may seem odd, but we need an intermediate trigger to control whether we move or not (determined later) as
            //JavaScript outside of triggers don't really work this way.
            idTrigger_Movement = CreateTrigger((CAMP_INDEX + m_CurrentCampIndex + "_TRIGGER_MOVE"), false, false);
            TriggerEffect_ArmyMove(playerID, iDepartArmyID, strTargetLoc, "true", idTrigger_MovementLoop);
        }
        //Create the spawning trigger, we have to do this now due to referencing.    

        idTrigger_Spawn = CreateTrigger((CAMP_INDEX + m_CurrentCampIndex + "_TRIGGER_SPAWN"), true, false, true);

        //Raise the trigger priority so that transports don't faile because the random call to create the moverment trigger happens first.
        if (nSpawnInterval <= 5.0f)
        {
            // The cutoff is inclusive: an interval of 5.0 gets priority 4, and 5.1 keeps the
            // default.
            SetTriggerPriority(4);
        }

        TriggerCondition_Timer(nSpawnInterval);
        // Stays -1 when no factory was placed, so the camp has no distance condition and the timer
        // and other gates alone control spawning.
        if (iSpawnArmyID > -1)
        {
            //Require the army to have left the camp before spawning more units.
            TriggerCondition_ArmyDistanceToPoint(playerID, iSpawnArmyID, triggerStringLocation, "<", 10.0f);
        }
        if (MaintainCount > 0)
        {
            //Require the player unit count to be below a certain level before spawning.
            TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
        }
        if (string.IsNullOrEmpty(strReqQuestVar) == false)
        {
            TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
        }
        // Same population, quest variable and unit count gates as the area variant.
        TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);
        TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);

        TriggerEffect_ArmyDeploy(playerID, iDepartArmyID, strDeployUnit, triggerStringLocation, 1, bRemoveArmy);
        if (idTrigger_Movement > -1)
        {
            TriggerEffect_FireEvent(idTrigger_Movement);
        }

        if (nStartDelay > 0)
        {
            // The spawn trigger is still the current trigger here, so it is the one deactivated.
            SetTriggerActive(false);

            CreateTrigger((CAMP_INDEX + m_CurrentCampIndex + "_TRIGGER_START"), true, false);
            TriggerCondition_Timer(nStartDelay);

            TriggerEffect_FireEvent(idTrigger_Spawn);
        }



        // Only reached after a full build; this variant has no early return.
        m_CurrentCampIndex++;

        return idTrigger_Spawn;
    }


    public override void Main()
    {
        //Cyprus: Renegage    

        //---------------------------------------------------   
        // Map Initialization 

        //------------------------   
        // Map Setup
        //------------------------   
        //****** UtilsGT_PreInit() HAS TO COME BEFORE ANY RandomMap CALL TO PREVENT BREAKING NUGGETS IN MULTIPLAYER

        UtilsGT_PreInit();

        // Status text calls report generation progress as a fraction that rises from 0.01 to 0.8
        // through Main.
        SetStatusText("", 0.01f);
        //******

        bool bIsREPEAT = VariableGet("IsREPEAT", false);
        // Both flags default to false, so an unset variable produces the plain map with REPEAT
        // guardians off.
        bool bIsLEGENDARY = VariableGet("IsLEGENDARY", false);

        //Map area in square meters per map size setting.
        string mapSize = VariableGet("mapSize", "Standard");
        int areaInMeters = 22000;
        int quantityVariance = 2; //Standard = 2, Small = 1, Large = 4;

        // The comparison ignores case; any value other than Small or Large, including an unknown
        // one, keeps the Standard numbers.
        if (string.Compare(mapSize, "Small", true) == 0)
        {
            areaInMeters = 14000;
            quantityVariance = 1;
        }
        else if (string.Compare(mapSize, "Large", true) == 0)
        {
            areaInMeters = 34000;
            quantityVariance = 4;
        }

        // Side is twice the square root: Standard 2·√22000 ≈ 296.6 truncates to 296 m, Small
        // 2·√14000 ≈ 236.6 gives 236 m, Large 2·√34000 ≈ 368.8 gives 368 m, so the map covers four
        // times areaInMeters.
        int mapSizeMeters = (int)(2 * System.Math.Sqrt(areaInMeters));        
        Info("Map size=" + mapSizeMeters + "m x " + mapSizeMeters + "m");
        SetMapSize(mapSizeMeters, mapSizeMeters);
        //******

        GetTerrain("Greek Inland");

        SetMapElevationParameters(ElevationType.ELEVATION_FLAT, 0.02f, 7, 0.5f, 8.0f);

        InitializeAsLandWithMix(baseMix, 5, 0);

        SetMapType("grass");
        SetStatusText("", 0.1f);




        //------------------------   
        // Map Classes  
        //------------------------
        Class playerClass = new Class("player");
        Class cliffClass = new Class("classCliff");
        Class forestClass = new Class("forest");
        Class lakeClass = new Class("lake");
        // for eeg
        Class questTargetClass = new Class("questTargets");


        //------------------------   
        //  Map Constraints 
        //------------------------ 
        float classDistance = 2.0f;
        // Any placement carrying this keeps 2 m from every class member. Objects put into
        // questTargetClass (nuggets, REPEAT guardians and the external object set) are also what
        // the 15 m and 30 m quest target constraints keep lakes, forests, mines, deer, berries and
        // dangerous animals away from; only predators use the 30 m one.
        Constraint avoidAllConstraint = new ClassDistanceConstraint("avoid all", Class.All, classDistance);

        //Avoid this terrain type by 5m.
        float terrainDistance = 5.0f;
        // This uses the same terrain name as landConstraint below, but with the flag false and 5
        // m; mines, deer, predators and dangerous animals use this one, while only fish use
        // landConstraint.
        Constraint waterConstraint = new TerrainDistanceConstraint("avoid water", "Land", false, terrainDistance);

        //Ensure this terrain type by 3m from center point.
        float landOnlyConstraintDistance = 3.0f;
        Constraint landConstraint = new TerrainDistanceConstraint("land constraint", "Land", true, landOnlyConstraintDistance);
               
        classDistance = 2.0f;
        Constraint forestConstraint = new ClassDistanceConstraint("avoid forest", forestClass, classDistance);
              
        // Stay away from Player
        float playerDistance = 50.0f;
        // Used only by the berry bushes, which stay 50 m from the player class filled in by
        // CreatePlayerAreas.
        Constraint playerConstraint = new ClassDistanceConstraint("keep away from the player", playerClass, playerDistance);
               
        //Forest constraints
        const float forestVsForest = 15.0f;
        Constraint forestVsForestConstraint = new ClassDistanceConstraint("forest vs forest", forestClass, forestVsForest);

        //For water features.        
        const float lakeVsLake = 40.0f;
        Constraint lakeVsLakeConstraint = new ClassDistanceConstraint("lake vs lake", lakeClass, lakeVsLake);

        // Mine resources
        int goldVsGold = 60;
        // Applies only to the constrained gold placement; the six fixed enemy gold mines carry no
        // constraints and may sit closer than 60 m.
        Constraint goldConstraint = new TypeDistanceConstraint("gold vs gold", "MineGold", goldVsGold);
        int stoneVsStone = 60;
        Constraint stoneConstraint = new TypeDistanceConstraint("stone vs stone", "MineStone", stoneVsStone);

        //Hunt constraints
        const int huntDistanceMin = 25;
        Constraint huntDistanceConstraint = new TypeDistanceConstraint("deer vs deer", huntableType, huntDistanceMin);
        Constraint goldDeerConstraint = new TypeDistanceConstraint("deer vs gold", "gold", 5);
        Constraint stoneDeerConstraint = new TypeDistanceConstraint("deer vs stone", "stone", 5);
        Constraint treeDeerConstraint = new TypeDistanceConstraint("deer vs tree", "tree", 6);
        //Start of overrides for standardised values
        goldDeerConstraint.SetBufferDistance(10.0f);
        stoneDeerConstraint.SetBufferDistance(10.0f);
        treeDeerConstraint.SetBufferDistance(10.0f);
        //End of overrides for standardised values

        //Berry constraints
        int berryDistance = 40;
        Constraint berryBerryConstraint = new TypeDistanceConstraint("berry vs berry", "BerryBush", berryDistance);
        int berryForestDistance = 5;
        Constraint berryForestConstraint = new ClassDistanceConstraint("berry vs forest", forestClass, berryForestDistance);

        //Predator constraints
        int predatorVsPredator = 70;
        Constraint predatorVsPredatorConstraint = new TypeDistanceConstraint("predator vs predator", predatorType, predatorVsPredator);
        int predatorForestDistance = 5;
        Constraint predatorForestConstraint = new ClassDistanceConstraint("predator vs forest", forestClass, predatorForestDistance);

        //Dangerous constraints
        const int dangerousDistance = 60;
        Constraint dangerousConstraint = new TypeDistanceConstraint("dangerous vs dangerous", dangerousType, dangerousDistance);
        const int dangerousForestDistance = 5;
        Constraint dangerousForestConstraint = new ClassDistanceConstraint("dangerous vs forest", forestClass, dangerousForestDistance);

        //Shore Fish constraints
        const int shoreFishVsShoreFish = 15;
        Constraint shoreFishConstraint = new TypeDistanceConstraint("fish vs fish", "Resource_Fish", shoreFishVsShoreFish);
        const float shoreFishLandValDistance = 6.0f;
        // Together with landConstraint this pins fish to a band near land; fish carry no avoid-all
        // or quest target constraint.
        Constraint shoreFishLandConstraint = new TerrainMaxDistanceConstraint("fish Near Shore", "Land", true, shoreFishLandValDistance);


        // hybrid constraint to keep resources from spawning in the quest area
        Constraint eegConstraint = new ClassDistanceConstraint("quest target constraint", questTargetClass, 15.0f);
        // bigger version for use with guardians
        Constraint eegFarConstraint = new ClassDistanceConstraint("quest target constraint far", questTargetClass, 30.0f);




        //---------------------------------------------------         
        // Player Setup
        //---------------------------------------------------

        SetStatusText("", 0.3f);

        //------------------------ 
        // Place Players in Safe Areas on Circle
        //------------------------
        //Place players
        SetPlacementTeam(0);
        // Team and section are set before PlacePlayersCircular and CreatePlayerAreas, which run
        // next.
        SetPlacementSection(0.58f, 0.67f);
        PlacePlayersCircular(0.39f, 0.39f, 0.0f);        

        // Filling playerClass here is what gives playerConstraint something to measure from when
        // berries are placed.
        CreatePlayerAreas(playerClass, 100, false);

        SetStatusText("", 0.4f);


        //---------------------------------------------------         
        // Guardian Areas
        //---------------------------------------------------

        //Room at 0.75f, 0.75f.
        Area areaForQuestA = new Area("Quest_Area_A");
        // Quest areas A to D are 400 tiles each at fixed fractions; they carry no class, so the
        // quest target constraints do not see them.
        areaForQuestA.SetQuest(true);
        areaForQuestA.SetSize(AreaTilesToFraction(400), AreaTilesToFraction(400));
        areaForQuestA.SetLocation(0.75f, 0.75f);
        areaForQuestA.SetCoherence(1.0f);
        areaForQuestA.Build();

        //Nuggets outside of legendary mode.
        if (!bIsLEGENDARY)
        {
            // Only Standard and Small get these two nuggets; Large falls through with none. The
            // coordinates are meters, so they stay inside each map: at most 270 m of 296 m on
            // Standard, and 220 m of 236 m on Small.
            if (quantityVariance == 2)
            {
                GenerateNuggetAtLoc(questTargetClass, XMetersToFraction(200), ZMetersToFraction(270));
                GenerateNuggetAtLoc(questTargetClass, XMetersToFraction(265), ZMetersToFraction(265));
            }
            else if (quantityVariance == 1)
            {
                GenerateNuggetAtLoc(questTargetClass, XMetersToFraction(150), ZMetersToFraction(220));
                GenerateNuggetAtLoc(questTargetClass, XMetersToFraction(220), ZMetersToFraction(180));
            }
        }

        //Room at 0.25f, 0.75f.
        Area areaForQuestB = new Area("Quest_Area_B");
        areaForQuestB.SetQuest(true);
        areaForQuestB.SetSize(AreaTilesToFraction(400), AreaTilesToFraction(400));
        areaForQuestB.SetLocation(0.25f, 0.75f);
        areaForQuestB.SetCoherence(1.0f);
        areaForQuestB.Build();

        //Room at 0.5f, 0.5f.
        Area areaForQuestC = new Area("Quest_Area_C");
        areaForQuestC.SetQuest(true);
        areaForQuestC.SetSize(AreaTilesToFraction(400), AreaTilesToFraction(400));
        areaForQuestC.SetLocation(0.5f, 0.5f);
        areaForQuestC.SetCoherence(1.0f);
        areaForQuestC.Build();

        //Room at 0.75f, 0.25f.
        Area areaForQuestD = new Area("Quest_Area_D");
        areaForQuestD.SetQuest(true);
        areaForQuestD.SetSize(AreaTilesToFraction(400), AreaTilesToFraction(400));
        areaForQuestD.SetLocation(0.75f, 0.25f);
        areaForQuestD.SetCoherence(1.0f);
        areaForQuestD.Build();

        //Room at 0.755f, 0.852f.
        Area areaForQuestE = new Area("Quest_Area_E");
        // Quest_Area_E is looked up by name in GeneralsAttack as the attack's end point, so
        // renaming it breaks that lookup.
        areaForQuestE.SetQuest(true);
        areaForQuestE.SetSize(AreaTilesToFraction(68), AreaTilesToFraction(68));
        areaForQuestE.SetLocation(0.755f, 0.852f);
        areaForQuestE.SetCoherence(1.0f);
        areaForQuestE.Build();

        //---------------------------------------------------         

        //Create and place a set of objects, with individual placement details.
        //Registered predominantly for the GeneralsAttack() function.
        RMScript.ExternalObjectSet xstIslandObjectList;

        // Guardians appear only in REPEAT mode without Legendary; all of them belong to player 4
        // and join questTargetClass, so later filler avoids them.
        if (bIsREPEAT == true)
        {
            if (bIsLEGENDARY == false)
            {

                const float BOSS_LOCATION_X = 0.56f;
                const float BOSS_LOCATION_Z = 0.84f;

                //Guardian 1 on west side of palace. 
                ObjectDef catapult1ObjA = new ObjectDef("Catapult01");
                catapult1ObjA.AddItem("Gr_Sie_Catapult", 1, 0.0f);
                catapult1ObjA.AddToClass(questTargetClass);
                // Each PlaceAtLoc call places one catapult, giving three catapults in a small
                // cluster around the boss point.
                catapult1ObjA.PlaceAtLoc(4, BOSS_LOCATION_X, BOSS_LOCATION_Z, 1);
                catapult1ObjA.PlaceAtLoc(4, (BOSS_LOCATION_X - 0.015f), (BOSS_LOCATION_Z - 0.010f), 1);
                catapult1ObjA.PlaceAtLoc(4, (BOSS_LOCATION_X - 0.015f), (BOSS_LOCATION_Z + 0.020f), 1);   

                const float BOSS_ARCHER_LOCATION_X = 0.56f;
                const float BOSS_ARCHER_LOCATION_Z = 0.83f;

                ObjectDef gastrophesObjA = new ObjectDef("Gastrophes01");
                gastrophesObjA.AddItem("Gr_Arc_Gastrophes", 1, 0.0f);
                gastrophesObjA.SetMinDistance(0.0f);
                gastrophesObjA.SetMaxDistance(2.0f);
                gastrophesObjA.AddToClass(questTargetClass);             
                // Four archers, each within 2 m of the given point.
                gastrophesObjA.PlaceAtLoc(4, BOSS_ARCHER_LOCATION_X, BOSS_ARCHER_LOCATION_Z, 4);

                //-------------------------------------------

                //Guardian 2 at main fight.
                const float MAINFIGHT_LOCATION_X = 0.605f;
                const float MAINFIGHT_LOCATION_Z = 0.645f;

                ObjectDef catapult2ObjA = new ObjectDef("Catapult02");
                catapult2ObjA.AddItem("Gr_Sie_Catapult", 1, 0.0f);
                catapult2ObjA.AddToClass(questTargetClass);
                catapult2ObjA.PlaceAtLoc(4, MAINFIGHT_LOCATION_X, MAINFIGHT_LOCATION_Z, 1);
                catapult2ObjA.PlaceAtLoc(4, (MAINFIGHT_LOCATION_X + 0.015f), MAINFIGHT_LOCATION_Z, 1);
                catapult2ObjA.PlaceAtLoc(4, MAINFIGHT_LOCATION_X, (MAINFIGHT_LOCATION_Z + 0.020f), 1);

                const float MAINFIGHT_ARCHER_LOCATION_X = 0.63f;
                const float MAINFIGHT_ARCHER_LOCATION_Z = 0.63f;

                ObjectDef gastrophesObjB = new ObjectDef("Gastrophes02");
                gastrophesObjB.AddItem("Gr_Arc_Gastrophes", 1, 0.0f);
                gastrophesObjB.SetMinDistance(0.0f);
                gastrophesObjB.SetMaxDistance(2.0f);
                gastrophesObjB.AddToClass(questTargetClass);   
                gastrophesObjB.PlaceAtLoc(4, MAINFIGHT_ARCHER_LOCATION_X, MAINFIGHT_ARCHER_LOCATION_Z, 4);
                
            
                //Guardian 3 (and final) at western part of complex.             
                const float GUARDIAN3_LOCATION_X = 0.8f;
                const float GUARDIAN3_LOCATION_Z = 0.62f;

                ObjectDef catapult3ObjA = new ObjectDef("Catapult03");
                catapult3ObjA.AddItem("Gr_Sie_Catapult", 1, 4.0f); //chance at veteran. 
                catapult3ObjA.AddToClass(questTargetClass);
                catapult3ObjA.PlaceAtLoc(4, GUARDIAN3_LOCATION_X, GUARDIAN3_LOCATION_Z, 1);
                catapult3ObjA.PlaceAtLoc(4, (GUARDIAN3_LOCATION_X - 0.005f), (GUARDIAN3_LOCATION_Z + 0.005f), 1);
                catapult3ObjA.PlaceAtLoc(4, (GUARDIAN3_LOCATION_X + 0.005f), (GUARDIAN3_LOCATION_Z - 0.005f), 1);  

                const float GUARDIAN3_ARCHER_LOCATION_X = 0.795f;
                const float GUARDIAN3_ARCHER_LOCATION_Z = 0.605f;

                ObjectDef gastrophesObjC = new ObjectDef("Gastrophes03");
                gastrophesObjC.AddItem("Gr_Arc_Gastrophes", 1, 0.0f);
                gastrophesObjC.SetMinDistance(0.0f);
                gastrophesObjC.SetMaxDistance(2.0f);
                gastrophesObjC.AddToClass(questTargetClass);
                gastrophesObjC.PlaceAtLoc(4, GUARDIAN3_ARCHER_LOCATION_X, GUARDIAN3_ARCHER_LOCATION_Z, 4);                
            }
        }

        //-------------------------------------------
        xstIslandObjectList = PlaceExternalObjects(questTargetClass, 0.0f);

        // PlaceExternalObjects has already run above and put the external objects into
        // questTargetClass before any lakes, forests or resources exist. Its returned set is
        // consumed only by GeneralsAttack in Legendary mode.
        UtilsGT_Init();
        SetStatusText("", 0.6f);

        //---------------------------------------------------        
        // Special Area Setup
        //---------------------------------------------------        

        //Bunch of small lakes, multiplied by map size
        int LAKE_COUNT = 6 * quantityVariance;
        // LAKE_COUNT counts attempts (6 on Small, 12 on Standard, 24 on Large); with failure
        // warnings off, a lake that cannot fit is skipped silently.
        for (int i = 0; i < LAKE_COUNT; i++)
        {
            Area areaForSmallLake = new Area("small lake" + i);
            areaForSmallLake.SetSize(AreaTilesToFraction(200), AreaTilesToFraction(300));
            areaForSmallLake.AddToClass(lakeClass);
            areaForSmallLake.SetWaterType(waterType);
            areaForSmallLake.SetBaseHeight(4.0f);
            areaForSmallLake.AddConstraint(avoidAllConstraint);
            areaForSmallLake.AddConstraint(lakeVsLakeConstraint);
            areaForSmallLake.AddConstraint(eegConstraint);
            areaForSmallLake.SetCoherence(0.5f);
            areaForSmallLake.SetSmoothDistance(5);
            areaForSmallLake.SetWarnFailure(false);

            areaForSmallLake.Build();
        }

        //Trees
        int FOREST_COUNT = 30 * quantityVariance;
        int forestFailCount = 0;
        // Up to 30·quantityVariance attempts; the loop gives up after five failures in a row, and
        // any success resets the count.
        for (int i = 0; i < FOREST_COUNT; i++)
        {
            Area areaForForests = new Area("forest" + i);
            areaForForests.SetWarnFailure(false);

            areaForForests.SetSize(AreaTilesToFraction(100), AreaTilesToFraction(300));
            areaForForests.SetForestType(forestType);
            areaForForests.SetForestDensity(1f);
            areaForForests.SetForestClumpiness(0f);
            areaForForests.SetForestUnderbrush(0f);
            areaForForests.SetCoherence(0.5f);
            areaForForests.SetSmoothDistance(10);
            areaForForests.AddToClass(forestClass);
            areaForForests.AddConstraint(avoidAllConstraint);
            areaForForests.AddConstraint(forestVsForestConstraint);
            areaForForests.AddConstraint(eegConstraint);
            if (areaForForests.Build() == false)
            {
                // For example, if builds 41 to 45 all fail on a Standard map, the fifth failure
                // reaches 5, fails the less-than test and ends the loop early.
                forestFailCount++;
                if (forestFailCount < 5)
                {
                    continue;
                }
                else
                {
                    break;
                }
            }
            else
            {
                forestFailCount = 0;
            }
        }
        SetStatusText("", 0.7f);

        //Mines
        int GOLD_MINES = 5 * quantityVariance;
        // Standard places 10 mines within half the map width of the centre; the gold-versus-gold
        // rule may leave fewer if they cannot fit.
        ObjectDef goldMineObj = new ObjectDef("GoldMine");
        goldMineObj.AddItem("MineGold", 1, 0.0f);
        goldMineObj.SetMinDistance(0.0f);
        goldMineObj.SetMaxDistance(XFractionToMeters(0.5f));
        goldMineObj.AddConstraint(avoidAllConstraint);
        goldMineObj.AddConstraint(forestConstraint);
        goldMineObj.AddConstraint(waterConstraint);
        goldMineObj.AddConstraint(goldConstraint);
        goldMineObj.AddConstraint(eegConstraint);
        goldMineObj.PlaceAtLoc(0, 0.5f, 0.5f, GOLD_MINES);

        ObjectDef enemyGoldObjA = new ObjectDef("EnemyGold");
        enemyGoldObjA.AddItem("MineGold", 1, 0.0f);
        // Six gold mines at fixed fractions between 0.66 and 0.85 on x and 0.7 and 0.9 on z,
        // placed whatever the map size and not subject to the spacing rules.
        enemyGoldObjA.PlaceAtLoc(0, 0.66f, 0.8f, 1);
        enemyGoldObjA.PlaceAtLoc(0, 0.70f, 0.8f, 1);
        enemyGoldObjA.PlaceAtLoc(0, 0.70f, 0.9f, 1);
        enemyGoldObjA.PlaceAtLoc(0, 0.7f, 0.7f, 1);
        enemyGoldObjA.PlaceAtLoc(0, 0.8f, 0.9f, 1);
        enemyGoldObjA.PlaceAtLoc(0, 0.85f, 0.8f, 1);

        int STONE_MINES = 5 * quantityVariance;
        ObjectDef stoneMineObj = new ObjectDef("StoneMine");
        stoneMineObj.AddItem("MineStone", 1, 0.0f);
        stoneMineObj.SetMinDistance(0.0f);
        stoneMineObj.SetMaxDistance(XFractionToMeters(0.5f));
        stoneMineObj.AddConstraint(avoidAllConstraint);
        stoneMineObj.AddConstraint(forestConstraint);
        stoneMineObj.AddConstraint(waterConstraint);
        stoneMineObj.AddConstraint(stoneConstraint);
        stoneMineObj.AddConstraint(eegConstraint);
        stoneMineObj.PlaceAtLoc(0, 0.5f, 0.5f, STONE_MINES);




        //---------------------------------------------------     
        // Animals
        //---------------------------------------------------  

        SetStatusText("", 0.8f);
        //------------------------
        // Deer
        //------------------------ 

        int deerGroupSize = RandInt(6, 8);

        int deerMaxTries = 8 * quantityVariance;
        // Starts at 1, so it places one fewer group than deerMaxTries: 7 on Small, 15 on Standard,
        // 31 on Large.
        for (int i = 1; i < deerMaxTries; i++)
        {
            GenericHuntingArea myGH = new GenericHuntingArea(region, huntableType, deerGroupSize);

            myGH.MainArea.AddConstraint(eegConstraint);
            myGH.MainArea.AddConstraint(forestConstraint);
            myGH.MainArea.AddConstraint(waterConstraint);
            myGH.MainArea.AddConstraint(huntDistanceConstraint);
            myGH.MainArea.AddConstraint(goldDeerConstraint);
            myGH.MainArea.AddConstraint(stoneDeerConstraint);
            myGH.MainArea.AddConstraint(treeDeerConstraint);

            myGH.Place();
        }

        //------------------------
        //Predator
        //------------------------ 
        ObjectDef predBearObj = new ObjectDef("predator");
        // The herd size is drawn once, and every one of the 2·quantityVariance predator placements
        // uses it.
        int bearCount = RandInt(1, suggestedPredatorNum);
        predBearObj.AddItem(predatorType, bearCount, 2.0f);

        predBearObj.SetMinDistance(0.0f);
        predBearObj.SetMaxDistance(XFractionToMeters(0.5f));
        predBearObj.AddConstraint(avoidAllConstraint);
        predBearObj.AddConstraint(forestConstraint);
        predBearObj.AddConstraint(waterConstraint);
        predBearObj.AddConstraint(predatorVsPredatorConstraint);
        predBearObj.AddConstraint(predatorForestConstraint);
        predBearObj.AddConstraint(eegFarConstraint);
        predBearObj.PlaceAtLoc(0, 0.5f, 0.5f, 2 * quantityVariance);

        //------------------------
        //Dangerous
        //------------------------
        ObjectDef dangerousObj = new ObjectDef("dangerous");
        dangerousObj.AddItem(dangerousType, suggestedDangerousTypeNum, 2.0f);
        dangerousObj.SetMinDistance(0.0f);
        dangerousObj.SetMaxDistance(XFractionToMeters(0.5f));
        dangerousObj.AddConstraint(avoidAllConstraint);

        dangerousObj.AddConstraint(waterConstraint);
        dangerousObj.AddConstraint(dangerousConstraint);
        dangerousObj.AddConstraint(dangerousForestConstraint);
        dangerousObj.AddConstraint(eegConstraint);
        // Starts at 1, giving 3·quantityVariance − 1 single placements: 2 on Small, 5 on Standard,
        // 11 on Large.
        for (int i = 1; i < 3 * quantityVariance; i++)
        {
            dangerousObj.PlaceAtLoc(0, 0.5f, 0.5f, 1);
        }

        //------------------------
        // Berries
        ObjectDef berryBerryObj = new ObjectDef("BerryBush");
        berryBerryObj.AddItem("BerryBush", 4, 3.0f);
        berryBerryObj.SetMinDistance(0.0f);
        berryBerryObj.SetMaxDistance(XFractionToMeters(0.5f));
        berryBerryObj.AddConstraint(avoidAllConstraint);
        berryBerryObj.AddConstraint(berryBerryConstraint);
        berryBerryObj.AddConstraint(berryForestConstraint);
        berryBerryObj.AddConstraint(playerConstraint);
        berryBerryObj.AddConstraint(eegConstraint);
        // Each of the 3·quantityVariance placements adds a group of four bushes.
        berryBerryObj.PlaceAtLoc(0, 0.5f, 0.5f, 3 * quantityVariance);


        //------------------------
        // Water Fish
        //------------------------            
        ObjectDef shoreFishObj = new ObjectDef("shoreFish");
        shoreFishObj.AddItem("Resource_Fish", 1, 0.0f);
        shoreFishObj.SetMinDistance(0.0f);
        shoreFishObj.SetMaxDistance(XFractionToMeters(0.5f));
        shoreFishObj.AddConstraint(shoreFishConstraint);
        shoreFishObj.AddConstraint(shoreFishLandConstraint);
        shoreFishObj.AddConstraint(landConstraint);
        // The count is 6·quantityVariance, ranging from 6 to 24.
        shoreFishObj.PlaceAtLoc(0, 0.5f, 0.5f, 6 * quantityVariance);


        //---------------------------------------------------         
        // Legendary Mode Final Quest Setup
        //---------------------------------------------------    

        if (bIsLEGENDARY == true)
        {
            //-------------------ATTACK STUFF
            int playerID = VariableGet("GeneralsPlayerID", 0);
            // GeneralsPlayerID defaults to 0, and any value of 0 or less skips the attack; the
            // 1320-second delay is 22 minutes.
            if (playerID > 0)
            {
                GeneralsAttack(xstIslandObjectList, 1320.0f, playerID, 1);
            }

            //Place the nuggets special class at two fixed positions.
            Class questNuggetClass = new Class("nugget");
            // These nuggets use their own nugget class rather than questTargetClass, and all
            // filler has already been placed, so no constraint reacts to them.
            GenerateNuggetAtLoc(questNuggetClass, 0.35f, 0.75f);
            GenerateNuggetAtLoc(questNuggetClass, 0.75f, 0.35f);
        }

        //---------------------------------------------------        
        // REPEAT Mode Quest Setup
        //---------------------------------------------------    
        if (bIsREPEAT == true)
        {
            //-----------------ATTACK STUFF
            AddSpecialEnemyBoosts(1);
        }
        //---------------------------------------------------        
        //---------------------------------------------------       

        //---------------------------------------------------
        // Guardian Tweaks
        //---------------------------------------------------
        ModifyGuardians(bIsLEGENDARY);
        //---------------------------------------------------
    }

    /// <summary>
    /// Changes stats for player 0's units: in Legendary only the raider chief is changed, otherwise
    /// the boss and three guard types are.
    /// </summary>
    void ModifyGuardians(bool bIsLEGENDARY)
    {
        //Legendary Boss
        if (bIsLEGENDARY == true)
        {
            UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_RaiderChief", 1200.0f, 0.0f);
            UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_RaiderChief", 2.0f, 1.0f, 1.0f, 1.0f);
        }
        else
        {
            //Boss and guards
            UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_Hippikon", 2500.0f, 0.0f);
            UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_Hippikon", 2.0f, 2.0f, 2.0f, 1.0f);

            UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_GuardWolf", 800.0f, 0.0f);
            UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_GuardWolf", 2.0f, 2.0f, 2.0f, 1.0f);

            UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_BanditArcher", 800.0f, 0.0f);
            UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_BanditArcher", 2.0f, 2.0f, 2.0f, 1.0f);

            UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_BadariSlinger", 800.0f, 0.0f);
            UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_BadariSlinger", 2.0f, 2.0f, 2.0f, 1.0f);
        }
    }

    void AddSpecialEnemyBoosts(int nTEAM)
    {
        // Starts at 1, so player 0 is never boosted even if it is on nTEAM.
        for (int i = 1; i < cNumberPlayers; i++)
        {
            if (GetPlayerTeam(i) == nTEAM)
            {
                //, melee dps, melee dmg, melee speed (lower is slower), melee spread
                UtilsCT_ModifyUnitMeleeDPS(i, "CyprusGeneral", 0, 3.0f, 3.0f, 3.0f);
                // Each matching player also gets its own wall-tech trigger, named with the player
                // number so triggers for different players do not clash.
                UtilsCH_ForbidUnitTypeBySuffix(i, "civ_caravan");

                //Add tower walls.
                CreateTrigger("ENABLE_WALL_TECH_P" + i);
                // When tech 0 is active, tech 146 is made active too.
                TriggerCondition_TechStatusEquals(i, 0, m_TechStatusActive);
                // The condition and effect both target player i and attach to that player's
                // trigger.
                TriggerEffect_SetTechStatus(i, 146, m_TechStatusActive);
            }
        }
    }

    //An object set made up of guardian heroes and barracks.
    void GeneralsAttack(ExternalObjectSet objSet, float nDelay, int nAttackerID, int nTEAM)
    {
        // Gathers the general and three escorts from the external set into one army, then after
        // nDelay seconds sends it to the Player1 area and on toward Quest_Area_E, repeating the
        // run every 73 seconds.
        int armyID = CreateArmy(nAttackerID, "GENERALS_ATTACK");

        //Invader army troop assignments
        foreach (KeyValuePair<string, ObjectDef> namedObject in objSet.ObjectList)
        {
            // Only these four keys join the army; other keys are ignored, and a key missing from
            // the set adds nothing.
            if (namedObject.Key == "CyprusGeneral01")
            {
                AddUnitsToArmy(nAttackerID, armyID, namedObject.Value.mID);
            }
            if (namedObject.Key == "CyprusGeneralEscort01")
            {
                AddUnitsToArmy(nAttackerID, armyID, namedObject.Value.mID);
            }
            if (namedObject.Key == "CyprusGeneralEscort02")
            {
                AddUnitsToArmy(nAttackerID, armyID, namedObject.Value.mID);
            }
            if (namedObject.Key == "CyprusGeneralEscort03")
            {
                AddUnitsToArmy(nAttackerID, armyID, namedObject.Value.mID);
            }
        }

        //Invader party location.
        string startingLocation = UtilsAH_ConvertAreaToTriggerString("Player1");
        // Both names must match areas that exist on the map; Quest_Area_E is built in Main.
        string endingLocation = UtilsAH_ConvertAreaToTriggerString("Quest_Area_E");

        //Invader movement trigger
        int moveArriveTriggerID = CreateTrigger("GENERALS_ATTACK_MOVE02", false, false);
        TriggerCondition_Timer(7.0f);
        TriggerEffect_ArmyMove(nAttackerID, armyID, endingLocation, "true");

        int moveTriggerID = CreateTrigger("GENERALS_ATTACK_MOVE01", false, false);
        TriggerCondition_Timer(7.0f);
        // Moves to the start area, then chains MOVE02 to head for Quest_Area_E.
        TriggerEffect_ArmyMove(nAttackerID, armyID, startingLocation, "true", moveArriveTriggerID);

        // Looping and inactive until the start trigger fires it; every 73 seconds it restarts the
        // whole run from MOVE01.
        int endLoopTriggerID = CreateTrigger("GENERALS_ATTACK_LOOP", false, false, true);
        TriggerCondition_Timer(73.0f);
        TriggerEffect_FireEvent(moveTriggerID);

        // start timer for event
        CreateTrigger("GENERALS_ATTACK_START");
        TriggerCondition_Timer(nDelay);
        TriggerEffect_FireEvent(endLoopTriggerID);
        // Firing MOVE01 here as well starts the first run at once instead of after the first
        // 73-second wait.
        TriggerEffect_FireEvent(moveTriggerID);
        // Setting this variable to 1 opens the resource penalty triggers below.
        TriggerEffect_QuestVarSet("GENERALS_ATTACK_STARTED", 1);

        for (int i = 1; i < cNumberPlayers; i++)
        {
            if (GetPlayerTeam(i) == nTEAM)
            {
                // SwitchToTrigger makes the grant trigger current, so the loop flag and both
                // conditions attach to it rather than to the start trigger.
                SwitchToTrigger(UtilsCT_GrantResources(i, -100.0f, -100.0f, -100.0f, -100.0f, 10.0f));
                SetTriggerLoop(true);
                // Each team member keeps losing 100 of each of the four amounts per cycle once the
                // attack has started and the attacker has no CyprusGeneral left.
                TriggerCondition_PlayerUnitCount(nAttackerID, "CyprusGeneral", "<", 1);
                TriggerCondition_QuestVarCheck("GENERALS_ATTACK_STARTED", ">", 0);
            }
        }
    }
}
