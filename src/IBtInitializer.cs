/*
 * Base class and static registry for battle initializers. A static InitType chooses which subclass
 * Ptr creates. The instance is cached until Unload, which also resets the type to Normal and
 * clears both camp flags. The static Is* helpers let other code branch on the current type.
 * DataInit builds config and LoadInit sets up touch and hub input, while LoadInitCom and
 * SetFlowEnable serve subclasses during scene loading. Static path helpers locate the persistent
 * data folder and the dump and report files.
 */
using System;
using UnityEngine;
using Elements.Battle;

public class IBtInitializer
{
    private static bool _exRoleTextureCamp = false;
    private static bool _exRoleAICamp = false;
    public static bool exRoleTextureCamp { get { return _exRoleTextureCamp; } set { _exRoleTextureCamp = value; } }
    public static bool exRoleAICamp { get { return _exRoleAICamp; } set { _exRoleAICamp = value; } }

    private static InitType mType;
    protected IDataImporter dataImporter;

    public virtual void DataInit()
    {
        BattleConf.InitCreateConf();
        CaculatorConf.InitCreateConf();
    }

    public virtual void SetTemData1(object temData) {/*临时数据传值接口*/}
    public virtual void SetTemData2(object temData) {/*临时数据传值接口*/}

    public virtual void LoadInit(bool autoPlay)
    {
        IBSTouch.InitCreate();
        HubUtilAdapter.AdapterInitBattle();
        TouchManager.Instance.mFilter = () => { return false; };
    }

    protected void LoadInitCom()
    {
        // 在战役中统一合并模型RendererBatcher
        CombineTerrain[] cts = GameObject.FindObjectsOfType<CombineTerrain>();
        foreach (CombineTerrain ct in cts)
        {
            ct.Combine();
        }

        // init : 必须在战场操作前初始化
        GameObject.FindObjectOfType<BattleEnvironmentControl>().SetUp();
    }

    protected void SetFlowEnable(bool enable)
    {
        // Requires the main camera to carry a PlaneFowEffect component.
        Camera.main.gameObject.GetComponent<PlaneHexMap.PlaneFowEffect>().enabled = enable;
    }

    public IDataImporter GetDataImporter()
    {
        return dataImporter;
    }

    /// <summary>
    /// Must be set before the first Ptr call; once an instance is cached, a new type has no effect
    /// until Unload clears it.
    /// </summary>
    public static void SetInitializerType(InitType type)
    {
        mType = type;
    }

    public static InitType Type()
    {
        return mType;
    }

    public static bool IsInvesigation()
    {
        return Type() == InitType.Investigation;
    }

    public static bool IsVisited()
    {
        return Type() == InitType.Visited;
    }

    public static bool IsAmbormal()
    {
        return Type() == InitType.Abnormal || Type() == InitType.AbMock;
    }

    public static bool IsMock()
    {
        return Type() == InitType.AbMock;
    }

    public static bool IsNormal()
    {
        return Type() == InitType.Normal;
    }

    public static bool IsReport()
    {
        return Type() == InitType.Report;
    }

    //=======================================================
    private static IBtInitializer instance = null;
    public static void Unload()
    {
        IBtInitializer.mType = InitType.Normal;
        IBtInitializer.exRoleAICamp = false;
        IBtInitializer.exRoleTextureCamp = false;
        instance = null;
    }

    public static IBtInitializer Ptr()
    {
        if (instance != null)
            return instance;

        // An InitType not listed here leaves instance null, so Ptr returns null and tries again on
        // the next call.
        switch(mType)
        {
            case InitType.Normal:
                instance = new NormalInitializer();
                break;
            case InitType.Abnormal:
                instance = new AbInitializer();
                break;
            case InitType.Report:
                instance = new RptInitializer();
                break;
            case InitType.Investigation:
                instance = new InvesInitializer();
                break;
            case InitType.Visited:
                instance = new VisitedInitializer();
                break;
            case InitType.AbMock:
                instance = new AbMockInitializer();
                break;
            default:
                break;
        }

        return instance;
    }

    public static string GetDataDir()
    {
        // Creates the Data folder on first use so later file calls can find it.
        string path = PathConst.OSPersistDataPath() + "Data/";
        if (!FileHelper.isDirectoryExists(path))
            FileHelper.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// Appends the dump file name to the data folder and has FileHelper create the file before
    /// returning the path; the finish handlers call it with false and then remove that file.
    /// </summary>
    public static string GetDumpPath(bool bclear)
    {
        string logPath = IBtInitializer.GetDataDir();
        logPath += "battle_dump.log";

        FileHelper.CreateFile(logPath, bclear);
        return logPath;
    }

    public static string GetReportPath(bool bclear)
    {
        string logPath = IBtInitializer.GetDataDir();
        logPath += "test.json";

        return logPath;
    }
}
