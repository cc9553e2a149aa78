/*
 * Builds an in-memory description of every level from Resources text assets named
 * common/levels/level_N, parsed with SimpleJSON. LoadLevels reads files in index order and turns
 * each into a LevelDesc tree: steps (StepDesc), then spawn entries (SpawnDesc), then side schemes
 * (SchemeDesc). The results go into static fields that GetLevelDesc and GetLevelsCount later read.
 * LoadLevels must run before any level other than 0 is requested. File 0 becomes the separate test
 * level, and files 1 and up are appended in order.
 */
using System;
using System.Collections.Generic;
using dorridor;
using PSUI;
using SimpleJSON;
using UnityEngine;
using Random = UnityEngine.Random;

// Парсинг конфигурация игры
public class LevelsConfig
{
    private string FILE_PATH = "config";

    /// <summary>
    /// Starts as an empty LevelDesc and is replaced only when level_0 parses; GetLevelDesc returns
    /// it for level number 0.
    /// </summary>
    private static LevelDesc _testLevel = new LevelDesc();
    /// <summary>
    /// Holds levels 1..N in file order, so level number n sits at index n-1.
    /// </summary>
    private static List<LevelDesc> _levels = new List<LevelDesc>();

    /// <summary>
    /// Number 0 gives the test level; 1 through Count index the list, e.g. with 3 loaded, 3 reads
    /// index 2 and 4 throws. A negative number passes the Count check, and the List indexer then
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public static LevelDesc GetLevelDesc(int levelNumber)
    {
        if (levelNumber == 0)
        {
            return _testLevel;
        }

        if (levelNumber <= _levels.Count)
        {
            return _levels[levelNumber-1];
        }

        throw new Exception(string.Format("The level {0} was not loaded!", levelNumber));
    }

    /// <summary>
    /// Counts only numbered levels; the test level is not included.
    /// </summary>
    public static int GetLevelsCount()
    {
        return _levels.Count;
    }

    public static void LoadLevels()
    {
        // Files must be numbered without gaps: the first missing index ends loading, so level_0,
        // level_1 and level_3 load only 0 and 1.
        for (int i = 0; i < 999; i++)
        {
            // LevelNumber is the file index, so the test level gets 0 and the rest match their
            // GetLevelDesc number.
            LevelDesc level = new LevelDesc();
            level.LevelNumber = i;

            LevelConfigDebug.Log("start parse level " + i);
            try
            {
                var levelFile = Resources.Load<TextAsset>("common/levels/level_" + i);
                // Resources.Load returns null when no asset exists at the path, which is the
                // normal end of the sequence.
                if (levelFile == null)
                {
                    Debug.Log("Loaded " + _levels.Count + " levels");
                    break;
                }

                // Keys read without a null check are required. Optional keys are tested against
                // null first, leaving constructor defaults in place when absent.
                JSONNode node = JSON.Parse(levelFile.text);
                level.Time = node["time"].AsFloat;
                JSONArray sequence = node["sequence"].AsArray;
                // Without step_time the LevelDesc constructor value of 1 stays.
                if (node["step_time"] != null)
                {
                    level.StepTime = node["step_time"].AsFloat;
                }

                LevelConfigDebug.Log("sequence count " + sequence.Count);
                for (int s = 0; s < sequence.Count; s++)
                {
                    JSONNode stepNode = sequence[s];

                    StepDesc stepDesc = new StepDesc();
                    // The step is added before its fields are filled. Any exception below abandons
                    // the whole level, so a partial step never reaches the stored lists.
                    level.Steps.Add(stepDesc);

                    stepDesc.ScoreCount = stepNode["score_count"].AsInt;
                    
                    // Count stays 0 when the key is absent.
                    if (stepNode["count"] != null)
                    {
                        stepDesc.Count = stepNode["count"].AsInt;    
                    }               

                    if (stepNode["collect_wait"] != null)
                    {
                        stepDesc.IsCollectWait = stepNode["collect_wait"].AsBool;
                    }

                    if (stepNode["die_after_collect"] != null)
                    {
                        stepDesc.DieAfterCollect = stepNode["die_after_collect"].AsBool;
                    }

                    if (stepNode["step_wait"] != null)
                    {
                        stepDesc.StepWait = stepNode["step_wait"].AsInt;
                    }

                    if (stepNode["cristal_blocked"] != null)
                    {
                        stepDesc.CristalSpawnBlocked = stepNode["cristal_blocked"].AsBool;
                    }

                    // cristal_pos is written as "x:y"; e.g. "2:-1" gives Index2D(2, -1) and turns
                    // off random placement.
                    if (stepNode["cristal_pos"] != null)
                    {
                        stepDesc.CristalPosRand = false;
                        string specPart = (string)stepNode["cristal_pos"];
                        string[] coords = specPart.Split(':');
                        // A wrong part count only warns. With a single part, coords[1] throws and
                        // the outer catch stops loading; with three parts, e.g. "3:1:0", only 3
                        // and 1 are used.
                        if (coords.Length != 2)
                        {
                            Debug.LogWarning("cristal_pos has a wrong value");
                        }
                        stepDesc.CristalPos = new Index2D(int.Parse(coords[0]), int.Parse(coords[1]));
                    }
                    else
                    {
                        // With no fixed position given, the step is marked for random crystal
                        // placement.
                        stepDesc.CristalPosRand = true;
                    }

                    if (stepNode["tutorial"] != null)
                    {
                        // The tutorial name is converted to a PSScreenType value; an absent key
                        // means None.
                        stepDesc.Tutorial = EnumUtility.ParseEnum<PSScreenType>((string)stepNode["tutorial"]);
                    }
                    else
                    {
                        stepDesc.Tutorial = PSScreenType.None;
                    }                    

                    LevelConfigDebug.Log("count " + stepDesc.ScoreCount);
                    JSONArray enemys = stepNode["enemys"].AsArray;
                    LevelConfigDebug.Log("enemys count " + enemys.Count);
                    // Each entry in the enemys array becomes one SpawnDesc on the step, in array
                    // order.
                    foreach (JSONNode enemy in enemys)
                    {
                        SpawnDesc spawnDesc = new SpawnDesc();
                    
                        stepDesc.EnemyList.Add(spawnDesc);

                        spawnDesc.Type = EnumUtility.ParseEnum<ElementType>((string)enemy["type"]);
                        spawnDesc.SpawnChance = enemy["chance"].AsInt;
                        if (enemy["loop_steps"] != null)
                        {
                            spawnDesc.LoopSteps = enemy["loop_steps"].AsInt;
                        }
                        if (enemy["once"] != null)
                        {
                            spawnDesc.Once = enemy["once"].AsBool;
                        }
                        if (enemy["reset_chance"] != null)
                        {
                            spawnDesc.IsResetChance = enemy["reset_chance"].AsBool;
                        }
                        if (enemy["once_block_respawn"] != null)
                        {
                            spawnDesc.IsBlockOnceRespawn = enemy["once_block_respawn"].AsBool;
                        }
                        if (enemy["wait_loop"] != null)
                        {
                            spawnDesc.IsWaitLoop = enemy["wait_loop"].AsBool;
                        }
                        // Schemes are added in a fixed order: up, bottom, left, right, then
                        // random1 to random4, each as a Random-type entry. That gives at most
                        // eight per spawn; keys past random4 are ignored.
                        JSONNode scheme = enemy["scheme"];
                        if (scheme["up"] != null)
                        {
                            spawnDesc.Schemes.Add(new SchemeDesc(SchemeType.Up, (string)scheme["up"]));
                        }

                        if (scheme["bottom"] != null)
                        {
                            spawnDesc.Schemes.Add(new SchemeDesc(SchemeType.Bottom, (string)scheme["bottom"]));
                        }

                        if (scheme["left"] != null)
                        {
                            spawnDesc.Schemes.Add(new SchemeDesc(SchemeType.Left, (string)scheme["left"]));
                        }

                        if (scheme["right"] != null)
                        {
                            spawnDesc.Schemes.Add(new SchemeDesc(SchemeType.Right, (string)scheme["right"]));
                        }

                        if (scheme["random1"] != null)
                            spawnDesc.Schemes.Add(new SchemeDesc(SchemeType.Random, (string)scheme["random1"]));
                        if (scheme["random2"] != null)
                            spawnDesc.Schemes.Add(new SchemeDesc(SchemeType.Random, (string)scheme["random2"]));
                        if (scheme["random3"] != null)
                            spawnDesc.Schemes.Add(new SchemeDesc(SchemeType.Random, (string)scheme["random3"]));
                        if (scheme["random4"] != null)
                            spawnDesc.Schemes.Add(new SchemeDesc(SchemeType.Random, (string)scheme["random4"]));
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("cannot load level! Error:" + e);
                break;
            }

            // Index 0 is kept apart as the test level so numbered levels start at list index 0.
            if (i == 0)
            {
                _testLevel = level;
            }
            else
            {
                _levels.Add(level);
            }
        }
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound. For count 2, max is -2 + 3 = 1, so results
    /// are -2, -1 or 0, keeping count cells from -2 onward inside the -2..2 span.
    /// </summary>
    private static int GetRandomStartPosition(int count)
    {
        int min = -2; // top start
        int max = (-2) + (5 - count); // bottom end
        return Random.Range(min, max);
    }
}

/// <summary>
/// One level: its steps in file order, its number, Time, and StepTime defaulting to 1.
/// </summary>
public class LevelDesc
{
    public LevelDesc()
    {
        Steps = new List<StepDesc>();
        StepTime = 1f;
    }

    public List<StepDesc> Steps { get; set; }

    public int LevelNumber { get; set; }

    public float Time { get; set; }

    public float StepTime { get; set; }
}

public class StepDesc
{
    public StepDesc()
    {
        EnemyList = new List<SpawnDesc>();
    }

    public int ScoreCount { get; set; }

    public int Count { get; set; }

    public bool IsCollectWait { get; set; }

    public bool DieAfterCollect { get; set; }

    public int StepWait { get; set; }

    public bool CristalSpawnBlocked { get; set; }

    public bool CristalPosRand { get; set; }

    public Index2D CristalPos { get; set; }

    public PSScreenType Tutorial { get; set; }

    public List<SpawnDesc> EnemyList { get; set; }

    /// <summary>
    /// Linear scan of the spawn entries; an empty list returns false.
    /// </summary>
    public bool IsExistType(ElementType type)
    {
        foreach (SpawnDesc spawnDesc in EnemyList)
        {
            if (spawnDesc.Type == type)
            {
                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// One spawnable element of a step. The parser fills its type, chance, flags and schemes; the
/// constructor supplies type E1, chance 100, show time 0.5 and scale 1.
/// </summary>
public class SpawnDesc
{
    public const float DEF_Y = 0.5f;

    /// <summary>
    /// Starts at -1 until something assigns WaitBeforeSpawn.
    /// </summary>
    private int _waitBeforeSpawn = -1;

    public SpawnDesc()
    {
        Type = ElementType.E1;
        SpawnChance = 100;
        ShowTime = 0.5f;
        Scale = 1f;        
        LoopSteps = 0;
        Schemes = new List<SchemeDesc>();
    }

    public ElementType Type { get; set; }

    public int SpawnChance { get; set; }

    public List<SchemeDesc> Schemes { get; set; }

    public float ShowTime { get; set; }

    public float Scale { get; set; }

    public bool Once { get; set; }

    public int LoopSteps { get; set; }

    public bool IsResetChance { get; set; }

    public bool IsBlockOnceRespawn { get; set; }

    public bool IsWaitLoop { get; set; }

    public bool IsForceCrashBlocked { get; set; }

    public bool IsForceShow { get; set; }

    public bool IsStatic { get; set;}

    public bool IsSpawned { get; set;}

    public bool IsFirstSpawnded { get; set; }

    public int WaitBeforeSpawn
    {
        get { return _waitBeforeSpawn; }
        set { _waitBeforeSpawn = value; }
    }

    /// <summary>
    /// Maps a grid index and a side to a point just beyond the board edge at ±3 on the side's axis,
    /// at height DEF_Y. For example, pos 1 on Left gives (-3, 0.5, 1); Top uses x = pos and z = 3.
    /// An unlisted side gives Vector3.zero.
    /// </summary>
    public static Vector3 GetPosOut(int pos, Side2D side)
    {
        switch (side)
        {
            case Side2D.Top:
                return new Vector3(pos, DEF_Y, 3);
            case Side2D.Bottom:
                return new Vector3(pos, DEF_Y, -3);
            case Side2D.Left:
                return new Vector3(-3, DEF_Y, pos);
            case Side2D.Right:
                return new Vector3(3, DEF_Y, pos);
            default:
                return Vector3.zero;
        }
    }
}

public class PlayerSpawnDesc
{
    public PlayerSpawnDesc()
    {
        // The setter is private and set only here, so Position is always Index2D.Zero.
        Position = Index2D.Zero;
    }

    public Index2D Position { get; private set; }
}

/// <summary>
/// Parses strings like "ab/cde:x2:r". The first ':' part is split on '/' into rows; later parts set
/// flags: x&lt;int&gt; and y&lt;int&gt; give Position, and r sets IsRandomPosition. That example
/// yields rows ["ab","cde"], Position (2,0), IsExistX and IsRandomPosition true, IsExistY false.
/// </summary>
public class SchemeDesc
{
    public SchemeDesc(SchemeType type, string scheme)
    {
        Type = type;
        string[] parts = scheme.Split(':');
        int x=0;
        int y=0;
        // The first part is tested too, so a row string beginning with x, y or r is read as a tag.
        // A repeated x or y tag overwrites the earlier value.
        foreach (string split in parts)
        {
            if (split.StartsWith("x"))
            {
                IsExistX = true;
                x = int.Parse(split.Substring(1));
            }
            if (split.StartsWith("y"))
            {
                IsExistY = true;
                y = int.Parse(split.Substring(1));
            }
            if (split.StartsWith("r"))
            {
                IsRandomPosition = true;
            }
        }
        Position = new Index2D(x, y);
        Schemes = parts[0].Split('/');
    }

    /// <summary>
    /// Returns the longest row length, e.g. 3 for ["ab","cde"]. Split always yields at least one
    /// element, so an empty scheme string gives 0.
    /// </summary>
    public int GetMaxLenght()
    {
        int length = 0;
        foreach (string scheme in Schemes)
        {
            if (scheme.Length > length)
            {
                length = scheme.Length;
            }
        }

        return length;
    }

    public SchemeType Type { get; private set; }

    public string[] Schemes { get; private set; }

    public bool IsExistX { get; private set; }

    public bool IsExistY { get; private set; }

    public Index2D Position { get; private set; }

    public bool IsRandomPosition { get; private set; }
}
