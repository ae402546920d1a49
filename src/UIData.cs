/*
 * Singleton that builds the app's overlay panels from Resources prefabs under the canvas tagged
 * MainCanvas and rebuilds them on every scene load. These panels are the upgrade window, the
 * evaluation window, the battery panel, an optional debug panel and the menu popup. Each rebuild
 * destroys the previous panel objects, instantiates fresh ones, hands them to the serialized data
 * objects, and only then enables per-frame updates. Update forwards the frame to each panel's
 * countdown logic. The other scripts reach the data objects through the read-only properties at
 * the end.
 */
using System.Xml;
using Security;
using UnityEngine;
using UnityEngine.SceneManagement;
using DalviRelWrapper.DalviRelSW;

/// <summary>
/// IsSingletonInitialized, mDontDestroy, Singleton and GetSingleton come from the base
/// MonoSingleton.
/// </summary>
public class UIData : MonoSingleton<UIData>
{
    [SerializeField]
    private GameObject UiRoot;
    /// <summary>
    /// Each serialized data object keeps a Ui reference that InitializeAll replaces with a newly
    /// instantiated prefab.
    /// </summary>
    [SerializeField]
    private UpgradeRequiredWindowData mUpgradeRequiredWindowData;
    [SerializeField]
    private EvaluationPeriodWindowData mEvaluationPeriodWindowData;
    [SerializeField]
    private BatteryPanelData mBatteryPanelData;
    [SerializeField]
    private MenuPopupData _menuPopupData;
    [SerializeField]
    private LoadingPanelData _loadingPanelData;
    [SerializeField]
    private bool enableDebugPanel;
    [SerializeField]
    public DebugPanelData mDebugPanelData;

    /// <summary>
    /// Prefabs are cached after the first Resources.Load so that rebuilds on later scene loads
    /// reuse them. lowBatteryPrefab holds the MenuPopup prefab loaded in CreateMenuPopup.
    /// </summary>
    private GameObject upgradeWindowPrefab;
    private GameObject lowBatteryPrefab;
    private GameObject mainInformationPrefab;
    private GameObject evaluationPeriodPrefab;
    private GameObject batteryPanelPrefab;
    private GameObject debugPanelPrefab;
    private GameObject loadingPanelPrefab;

    /// <summary>
    /// Set only after a full InitializeAll and cleared by ClearAll, so Update ticks nothing while
    /// panels are being replaced or if a rebuild throws partway.
    /// </summary>
    private bool _needUpdatePanels;
  
    public override void Awake()
    {
        // The first instance registers itself, builds the panels and subscribes to scene loads.
        // Later instances on other GameObjects destroy their whole object.
        if (!IsSingletonInitialized)
        {
            base.Awake();

            if (mDontDestroy)
            {
                DontDestroyOnLoad(gameObject);
            }

            // The level value only ends up in object names, so passing 0 here affects naming only.
            InitializeAll(0);

            // The handler checks that this is still the singleton, so only the current instance
            // rebuilds, passing the loaded scene's build index.
            SceneManager.sceneLoaded += (s, m) =>
            {
                if (this == Singleton)
                {
                    InitializeAll(s.buildIndex);
                }
            };
        }
        else
        {
            if (gameObject != GetSingleton().gameObject)
            {
                Destroy(gameObject);
            }
        }
    }

    public void ClearAll()
    {
        // Unity's overloaded null check also treats already destroyed objects as null. That covers
        // both the first run, when no Ui is assigned, and panels destroyed along with a previous
        // scene.
        if (mUpgradeRequiredWindowData.Ui != null && mUpgradeRequiredWindowData.Ui.Root != null)
        {
            Destroy(mUpgradeRequiredWindowData.Ui.Root);
        }
        if (mEvaluationPeriodWindowData.Ui != null && mEvaluationPeriodWindowData.Ui.Root != null)
        {
            Destroy(mEvaluationPeriodWindowData.Ui.Root);
        }
        if (mBatteryPanelData.Ui != null && mBatteryPanelData.Ui.Root != null)
        {
            Destroy(mBatteryPanelData.Ui.Root);
        }
        // MenuPopupUI is the prefab's root component, so its gameObject is destroyed rather than a
        // Root field.
        if (_menuPopupData.Ui != null && _menuPopupData.Ui.gameObject!= null)
        {
            Destroy(_menuPopupData.Ui.gameObject);
        }
        if (mDebugPanelData.Ui != null && mDebugPanelData.Ui.Root != null)
        {
            Destroy(mDebugPanelData.Ui.Root);
        }

        _needUpdatePanels = false;
    }

    public void Update()
    {
        if (!_needUpdatePanels)
        {
            return;
        }

        mUpgradeRequiredWindowData.Update();
        mEvaluationPeriodWindowData.Update();
        mBatteryPanelData.Update();
        // Same condition under which CreateDebugPanel builds the panel, so the debug panel is
        // ticked only when it can exist.
        if (Debug.isDebugBuild || Application.isEditor)
        {
            if (enableDebugPanel)
            {
                mDebugPanelData.Update();
            }
        }

        ShotsEmulatorController.Update();
    }

    private void InitializeAll(int level)
    {
        // Clearing first lets a scene reload replace the panels instead of stacking duplicates
        // under the canvas.
        ClearAll();

        // A GameObject tagged MainCanvas must exist in every scene that triggers a rebuild,
        // because each Create method parents its panel under UiRoot.
        UiRoot = GameObject.FindGameObjectWithTag("MainCanvas");
        CreateUpgradeWindow(level);
        CreateEvaluationPeriodWindow(level);
        CreateBatteryPanel(level);

        if (Debug.isDebugBuild || Application.isEditor)
        {
            CreateDebugPanel(level);
        }

        CreateMenuPopup(level);
        // Set last, so a Create method that throws leaves updates switched off.
        _needUpdatePanels = true;
    }

    private void CreateUpgradeWindow(int level)
    {
        string prefabPath = "Prefabs/UpgradeRequiredWindow";

        if (upgradeWindowPrefab == null)
        {
            upgradeWindowPrefab = Resources.Load(prefabPath, typeof(GameObject)) as GameObject;
        }

        GameObject newObj = Instantiate(upgradeWindowPrefab, UiRoot.transform);
        if (newObj != null)
        {
            newObj.transform.SetParent(UiRoot.transform);
            // The suffix gives names such as "UpgradeRequiredWindow(Clone) Level:2", telling the
            // copies for different scenes apart in the hierarchy.
            newObj.name = newObj.name + " Level:" + level;
            mUpgradeRequiredWindowData.Ui = newObj.GetComponent<UpgradeRequiredWindowUI>();
            // Root points at the new instance, so ClearAll and the window's Show and Hide act on
            // it.
            mUpgradeRequiredWindowData.Ui.Root = newObj;
        }
    }

    private void CreateMenuPopup(int level)
    {
        string prefabPath = "Prefabs/MenuPopup";

        if (lowBatteryPrefab == null)
        {
            lowBatteryPrefab = Resources.Load(prefabPath, typeof(GameObject)) as GameObject;
        }

        GameObject newObj = Instantiate(lowBatteryPrefab, UiRoot.transform);
        if (newObj != null)
        {
            newObj.transform.SetParent(UiRoot.transform);
            newObj.name = newObj.name + " Level:" + level;
            // Only the component is stored; ClearAll reaches the object through it.
            _menuPopupData.Ui = newObj.GetComponent<MenuPopupUI>();
        }
    }

    private void CreateEvaluationPeriodWindow(int level)
    {
        if (evaluationPeriodPrefab == null)
        {
            evaluationPeriodPrefab = Resources.Load<GameObject>("Prefabs/EvaluationPeriodWindow");
        }

        GameObject newObj = Instantiate(evaluationPeriodPrefab, UiRoot.transform);
        if (newObj != null)
        {
            newObj.transform.SetParent(UiRoot.transform);
            newObj.name = newObj.name + " Level:" + level;
            mEvaluationPeriodWindowData.Ui = newObj.GetComponent<EvaluationPeriodWindowUI>();
            mEvaluationPeriodWindowData.Ui.Root = newObj;

            // Clicks are wired to the data object's handlers on each new instance, because a
            // rebuild discards the old buttons together with their listeners.
            mEvaluationPeriodWindowData.Ui.BackgroundButton.onClick.AddListener(mEvaluationPeriodWindowData.OnBackgroundButtonClicked);
            mEvaluationPeriodWindowData.Ui.RegisterDeviceButton.onClick.AddListener(mEvaluationPeriodWindowData.OnRegisterDeviceButtonClicked);
        }
    }

    private void CreateBatteryPanel(int level)
    {
        if (batteryPanelPrefab == null)
        {
            batteryPanelPrefab = Resources.Load("Prefabs/BatteryPanel", typeof(GameObject)) as GameObject;
        }

        GameObject newObj = Instantiate(batteryPanelPrefab, UiRoot.transform);
        if (newObj != null)
        {
            newObj.transform.SetParent(UiRoot.transform);

            RectTransform rectTransform = newObj.transform as RectTransform;
            // The panel sits 100 units left of and 25 units below its anchor.
            rectTransform.anchoredPosition = new Vector2(-100, -25);
            
            newObj.name = newObj.name + " Level:" + level;
            mBatteryPanelData.Ui = newObj.GetComponent<BatteryPanelUI>();
            mBatteryPanelData.Ui.Root = newObj;
        }
    }

    private void CreateDebugPanel(int level)
    {
        // Together with the check in Update, this keeps a disabled debug panel from being built or
        // ticked.
        if (!enableDebugPanel)
        {
            return;
        }

        if (debugPanelPrefab == null)
        {
            debugPanelPrefab = Resources.Load("Prefabs/DebugPanel", typeof(GameObject)) as GameObject;
        }

        GameObject newObj = Instantiate(debugPanelPrefab, UiRoot.transform);
        if (newObj != null)
        {
            newObj.name = newObj.name + " Level:" + level;
            // A fresh struct on each build means the parsed saved data never mixes with values
            // from a previous scene.
            mDebugPanelData.MMSDataStruct = new MMSDataStructForInspector();
            mDebugPanelData.MMSDataStruct.mFeatureFlags = new MMSFeatureFlagsForInspector();
            mDebugPanelData.Ui = newObj.GetComponent<DebugPanelUI>();
            mDebugPanelData.Ui.Root = newObj;

            // A stored value above zero turns overriding on; a missing key reads as 0, meaning
            // off.
            mDebugPanelData.OverrideMMSData = PlayerPrefs.GetInt("OverrideMMS", 0) > 0;

            var data = PlayerPrefs.GetString("MMSData", string.Empty);
            var defaultData = PlayerPrefs.GetString("DefaultMMSData", string.Empty);

            // A saved string that fails to parse is logged and its key deleted, so the next
            // rebuild does not fail on it again.
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    mDebugPanelData.MMSDataStruct.FromString(data);
                    mDebugPanelData.MMSDataStruct.mFeatureFlags.SetBitArray(mDebugPanelData.MMSDataStruct.FeatureFlags);
                }
            }
            catch (System.Exception ex)
            {
                AppLog.Log("Exception: " + ex.Message, true);
                PlayerPrefs.DeleteKey("MMSData");
            }

            try
            {
                if (!string.IsNullOrEmpty(defaultData))
                {
                    mDebugPanelData.DefaultMMSDataStruct.FromString(defaultData);
                    mDebugPanelData.DefaultMMSDataStruct.mFeatureFlags.SetBitArray(mDebugPanelData.DefaultMMSDataStruct.FeatureFlags);
                }
                else if (string.IsNullOrEmpty(data))
                {
                    var incDoc = Resources.Load<TextAsset>("defaultmmsdata");
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(incDoc.text);

                    var test = doc.DocumentElement.SelectSingleNode("MembershipInfo").InnerText;
                    mDebugPanelData.DefaultMMSDataStruct.FromString(test);
                    mDebugPanelData.DefaultMMSDataStruct.mFeatureFlags.SetBitArray(mDebugPanelData.DefaultMMSDataStruct.FeatureFlags);
                }
            }
            catch (System.Exception ex)
            {
                // A failure here deletes only the saved default data and leaves MMSData in place.
                AppLog.Log("Exception: " + ex.Message, true);
                PlayerPrefs.DeleteKey("DefaultMMSData");
            }

            // Runs after both the saved and the default data have been parsed.
            mDebugPanelData.LoadEmulatorValues();
            mDebugPanelData.SignOnEvents();
            mDebugPanelData.LoadSavedSettings();
        }
    }

    private void CreateLoadingPanel(int level)
    {
        // ClearAll does not cover the loading panel, so any earlier instance is destroyed here.
        if (_loadingPanelData.LoadingPanelUi != null && _loadingPanelData.LoadingPanelUi.gameObject != null)
        {
            Destroy(_loadingPanelData.LoadingPanelUi.gameObject);
        }

        if (loadingPanelPrefab == null)
        {
            loadingPanelPrefab = Resources.Load("Prefabs/LoadingPanel", typeof(GameObject)) as GameObject;
        }

        var newObj = Instantiate(loadingPanelPrefab, UiRoot.transform);
        if (newObj != null)
        {
            newObj.transform.SetParent(UiRoot.transform);
            newObj.name = newObj.name + " Level:" + level;
            _loadingPanelData.LoadingPanelUi = newObj.GetComponent<LoadingPanelUi>();
            // The new panel starts hidden until LoadingPanelData.Show is called.
            _loadingPanelData.Hide();
        }
    }

    /// <summary>
    /// Read-only access to the panel data objects, whose Ui references change on every rebuild.
    /// </summary>
    public UpgradeRequiredWindowData UpgradeRequiredWindowData { get { return mUpgradeRequiredWindowData; } }
    public MenuPopupData MenuPopupData { get { return  _menuPopupData; } }
    public EvaluationPeriodWindowData EvaluationPeriodWindowData { get { return mEvaluationPeriodWindowData; } }
    public BatteryPanelData BatteryPanelData { get { return mBatteryPanelData; } }
    public DebugPanelData DebugPanelData { get { return mDebugPanelData; } }
    public LoadingPanelData LoadingPanelData { get { return _loadingPanelData; } }
}
