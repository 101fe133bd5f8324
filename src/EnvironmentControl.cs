/*
 * Loads a robot training scene. loadRobotObj looks up a scene name in the robot JSON config, loads
 * the configured vehicle, then the environment, then merges both sets of BianHao LineSet
 * components into RobotTrainerControl.mBianHao. Each asset is first requested through
 * ABResourceControl. If no GameObject comes back, the loadWWW coroutine reads a local .unity3d
 * bundle instead. Results are reported to the platform through UnityCallPlatform, and the UI mask
 * is raised and lowered around loading. Loaded names are cached so that a repeated request just
 * runs its callback, and releaseRes tears everything down.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

using System.Collections;
using DataInfo;
using System.Collections.Generic;

using System.Linq;

public class EnvironmentControl : MHGameObject
{
    /// <summary>
    /// Tells loadWWW where to attach the instantiated prefab. The value other attaches nothing but
    /// still runs the callback.
    /// </summary>
    enum prefabType
    {
        vehicle ,
        envrionment,
        other,
    }

    static EnvironmentControl mInstance = null;
    static object mLock = new object();

    GameObject mArea = null;
    GameObject mVehicle = null;
    string mEnvironmentName = null;
    string mVehicleName = null;
    RobotNode mRobotConfig = null;
    /// <summary>
    /// Maps the name of each Ground-layer environment child whose name contains '-' to a LineSet
    /// added to that child. It is cleared when the environment name changes.
    /// </summary>
    public Dictionary<string, LineSet> mEnvironmentBianHao = new Dictionary<string, LineSet>();
    /// <summary>
    /// Set by loadRobotObj. Until then, fixedUpdate reports Unity initialisation to the platform on
    /// every physics step while playing.
    /// </summary>
    bool mIsInit = false;

    /// <summary>
    /// Set to true after each successful environment load and to false when the local bundle is
    /// missing or yields no prefab. It is only read by the final log in loadWWW.
    /// </summary>
    bool mFirstLoadFail = true;
    prefabType mPrefabType = prefabType.other;

    void Awake()
    {
        mInstance = this;
        this.getGameObject.name = "Environment";
    }
    
    public static EnvironmentControl getInstance
    { 
        get
        {
            if(mInstance == null)
            {
                lock(mLock)
                {
                    mInstance = MHWidget.addChild<EnvironmentControl>(RobotTrainerControl.getInstance.getGameObject);
                }
            }

            return mInstance;
        }
    }

    public void start()
    {
    }

    public void fixedUpdate()
    {
        if(!mIsInit && Application.isPlaying)
        {
            MHDebug.LogError("unity init");
            UnityCallPlatform.getInstance().setInitUnityCompleted();
        }
    }

    public void update()
    {
    }

    public void loadRobotObj(string _robotInfo)
    {
        mIsInit = true;

        if (string.IsNullOrEmpty(_robotInfo))
        {
            MHDebug.LogError("场景名字格式不对：" + _robotInfo);
            UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();
            return;
        }

        // The lower-cased name serves as both the config key and the bundle name.
        string _environmentName = _robotInfo.ToLower();

        // When no config has been loaded, this falls back to the bundled Json/json_robot resource
        // and caches it in DataControl for later calls.
        if (DataControl.getInstance.mJSON_ROBOT == null)
        {
            MHDebug.LogError("没有网络，读取本地配置文件！！！");
            DataControl.getInstance.mJSON_ROBOT = (MHTool.jsonDecode(MHResourceCache.getInstance.readToString("Json/json_robot", false, MHResourceCache.RESOURCE_TYPE.RESOURCE))) as Hashtable;
        }

        if (!(DataControl.getInstance.mJSON_ROBOT.ContainsKey(_environmentName)))
        {
            MHDebug.LogError("配置文件不存在这个场景：" + _environmentName);
            UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();
            return;
        }

        //设置场景
        mRobotConfig = new RobotNode(DataControl.getInstance.mJSON_ROBOT[_environmentName] as Hashtable);
        string _vehicleName = mRobotConfig.mVehicleName.ToLower();

        // An empty vehicle entry is reported as a first-load failure, and nothing is loaded.
        if (string.IsNullOrEmpty(_vehicleName))
        {
            MHDebug.LogError("配置文件不存在这个车辆：" + _vehicleName);
            UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();
            return;
        }

        // The steps run strictly in sequence. The environment loads only from the vehicle's
        // callback, and the merge runs only after both, because it reads the mMainCar set during
        // vehicle loading.
        loadVehicle(_vehicleName,()=>{

            loadEnvironment(_environmentName,()=>{

                RobotTrainerControl.getInstance.mBianHao.Clear();

                MHDebug.LogError("场景编号数量：" + mEnvironmentBianHao.Count + "车辆标识编号数量：" + VehicleContol.getInstance.mMainCar.mVehicleBianHao.Count);

                // Union drops exact key/value duplicates, and GroupBy keeps the first value per
                // key, so the environment's LineSet wins on a name clash. Example: env {A-1:x}
                // with vehicle {A-1:y, B-2:z} gives {A-1:x, B-2:z}.
                RobotTrainerControl.getInstance.mBianHao = mEnvironmentBianHao.Union(VehicleContol.getInstance.mMainCar.mVehicleBianHao).GroupBy(kv=>kv.Key).ToDictionary(g=>g.Key,g=>g.First().Value);
            });
        });
    }

    public void loadEnvironment(string _environmentName, Action _action)
    {
        MHDebug.LogError("加载场景："+_environmentName);

        // When the same name is already loaded, this reports completion and runs the callback
        // without reloading.
        if (this.mEnvironmentName == _environmentName && mArea != null)
        {
            UnityCallPlatform.getInstance().unityLoadEnvironmentCompleted();
            MHDebug.LogError("重复加载场景：" + _environmentName);
            if (_action != null)
            {
                _action();
            }
            return;
        }

        // Only a name change destroys the old area and clears its entries. The same name with
        // mArea null reloads into the kept dictionary, where getBianHaoInfo skips keys already
        // present.
        if (this.mEnvironmentName != _environmentName)
        {
            if (mArea != null)
            {
                DestroyImmediate(mArea);
                mArea = null;
            }

            mEnvironmentBianHao.Clear();
        }

        ABResourceControl.getInstance.loadSingleAssetBundleResByName(_environmentName,
         () =>
         {
         },
         (GameObject _gameObject) =>
         {
             if (_gameObject)
             {
                 mArea = MHWidget.addChildWithPrefab(this.getGameObject, MHWidget.Instantiate(_gameObject), true, false);

                 MHDebug.LogError("OSS*Environment");
                 MainUI.getInstance.setMask(false);
                 getTerrainMesh(mArea);
                 getBianHaoInfo(mArea);
                 UnityCallPlatform.getInstance().unityLoadEnvironmentCompleted();
                 // The name is recorded only after setup succeeds, so a failed load keeps the old
                 // name and a retry is not treated as a repeat.
                 mEnvironmentName = _environmentName;
                 mFirstLoadFail = true;
                 if (_action != null)
                 {
                     _action();
                 }
             }
             else
             {
                 StartCoroutine(loadWWW(_environmentName, prefabType.envrionment, _action));
                 MHDebug.LogError("LOCAL*Environment");
             }
         }
        );
    }

    public void loadVehicle(string _vehicleName, Action _action)
    {
        MHDebug.LogError("加载车辆："+_vehicleName);
        // Unlike loadEnvironment, the repeat check needs an existing instance. With no vehicle,
        // loading always happens.
        if (mVehicle != null)
        {
            if (mVehicleName != _vehicleName)
            {
                if (mVehicle != null)
                {
                    DestroyImmediate(mVehicle);
                    mVehicle = null;
                }
                VehicleContol.getInstance.mMainCar.mVehicleBianHao.Clear();
            }
            else
            {
                MHDebug.LogError("重复加载车辆：" + _vehicleName);
                if (_action != null)
                {
                    _action();
                }
                return;
            }
        }
        ABResourceControl.getInstance.loadSingleAssetBundleResByName(_vehicleName, () => {
            // The mask raised here is lowered by the environment's success path, so it covers the
            // whole vehicle-then-environment sequence.
            MainUI.getInstance.setMask(true);      
        },
        (GameObject _gameObject) => {
            if (_gameObject)
            {
                mVehicle = MHWidget.addChildWithPrefab(VehicleContol.getInstance.getGameObject, MHWidget.Instantiate(_gameObject), true, false);
                MHDebug.LogError("OSS*VEHICLE");
                mVehicleName = _vehicleName;
                // mMainCar must be set and started here, because the merge in loadRobotObj reads
                // its mVehicleBianHao.
                VehicleContol.getInstance.mMainCar = mVehicle.GetComponent<MainVehicle>();
                VehicleContol.getInstance.mMainCar.start();
                if (_action != null)
                {
                    _action();
                }
            }
            else
            {
                StartCoroutine(loadWWW(_vehicleName, prefabType.vehicle, _action));
                MHDebug.LogError("LOCAL*VEHICLE");
            }
        }

        );
    }

    public void releaseRes()
    {
        DestroyImmediate(mVehicle);
        DestroyImmediate(mArea);
        mEnvironmentBianHao.Clear();

        mArea = null;
        mVehicle = null;
        mVehicleName = null;
        mEnvironmentName = null;

        // Unloads every AssetBundle together with its loaded objects and stops coroutines, so any
        // in-flight loadWWW never completes.
        AssetBundle.UnloadAllAssetBundles(true);
        Resources.UnloadUnusedAssets();
        this.StopAllCoroutines();
        Caching.ClearCache();
        System.GC.Collect();
    }

    IEnumerator loadWWW(string _abName, prefabType _prefabType,Action _action)
    {

        // The local fallback expects a file at mNATIVE_PATH plus the name plus .unity3d, holding
        // an asset with the bundle's name.
        string path = MHConstant.mNATIVE_PATH + _abName + ".unity3d";
        GameObject prefab = null;
        // A missing file reports failure and keeps the mask up. The callback never runs, so a
        // failed vehicle load also stops the environment load.
        if (!File.Exists(path))
        {
            mFirstLoadFail = false;
            UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();
            MainUI.getInstance.setMask(true);
            MHDebug.LogError("LOCAL_FILE文件不存在！！！");
            yield break;
        }
        AssetBundle ab;
        using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(path))
        {
            yield return request.SendWebRequest();
            // Only network or HTTP errors abort here; any other error text falls through to
            // GetContent.
            if (!string.IsNullOrEmpty(request.error))
            {
                if (request.isNetworkError || request.isHttpError)
                {
                    MHDebug.LogError("LOCAL_WEB文件不存在！！！");
                    MainUI.getInstance.setMask(true);
                    yield break;
                }
            }
            ab = DownloadHandlerAssetBundle.GetContent(request);
        }

        prefab = ab.LoadAssetAsync(_abName).asset as GameObject;
        // Unload(false) frees the bundle but keeps the prefab that was already loaded.
        ab.Unload(false);
        if (prefab != null)
        {
            // DLFixShader is added to the prefab before instantiation, so each instance carries
            // it.
            if (null == prefab.GetComponent<DLFixShader>())
            {
                prefab.AddComponent<DLFixShader>();
            }

            switch(_prefabType)
            {
                case prefabType.vehicle:
                    mVehicle = MHWidget.addChildWithPrefab(VehicleContol.getInstance.getGameObject, MHWidget.Instantiate(prefab), true, false);
                    mVehicleName = _abName;
                    VehicleContol.getInstance.mMainCar = mVehicle.GetComponent<MainVehicle>();
                    VehicleContol.getInstance.mMainCar.start();
                    break;
                case prefabType.envrionment:
                    mArea = MHWidget.addChildWithPrefab(this.getGameObject, Instantiate(prefab), true, false);
                    MainUI.getInstance.setMask(false);
                    getTerrainMesh(mArea);
                    getBianHaoInfo(mArea);
                    UnityCallPlatform.getInstance().unityLoadEnvironmentCompleted();
                    mEnvironmentName = _abName;
                    mFirstLoadFail = true;
                    break;
                default:
                    break;
            }

            if (_action != null)
            {
                _action();
            }
        }
        else
        {
            mFirstLoadFail = false;
            MHDebug.LogError("LOCAL加载场景实例化失败！！！");
            UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();
            yield break;

        }
        // The result text follows mFirstLoadFail, which the vehicle case leaves as earlier loads
        // set it.
        Debug.LogErrorFormat("LOCAL加载{0}{1}", _abName == null ? "未知" : _abName, (mFirstLoadFail ? "成功" : "失败"));
    }

    public void getTerrainMesh(GameObject _terrain)
    {

        // Inactive children are included. If several children share this name, the last one
        // visited is stored.
        Transform[] _children = _terrain.GetComponentsInChildren<Transform>(true);
        foreach(Transform t in _children)
        {
            if(t.name == "DRATANOR_dingpeng")
            {
                ProjectConstant.mEnvironmentDingPeng = t.GetComponent<MeshRenderer>();
            }
        }

    }

    public void getBianHaoInfo(GameObject _gameObject)
    {
        Transform[] _children = _gameObject.GetComponentsInChildren<Transform>(true);

        foreach (Transform _child in _children)
        {
            // If several children share a qualifying name, only the first one visited gets a
            // LineSet.
            if (LayerMask.LayerToName(_child.gameObject.layer) == "Ground" && _child.name.Contains("-"))
            {
                if (_child.name.Contains("-"))
                {
                    if (!mEnvironmentBianHao.ContainsKey(_child.name))
                    {
                        mEnvironmentBianHao.Add(_child.name, _child.gameObject.AddComponent<LineSet>());
                    }
                }
            }
        }
    }
}
