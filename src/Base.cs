/*
 * Bootstraps the game once per run. Initialize creates a persistent GameObject carrying this
 * component, hooks remote settings, builds the Player and DOTween, and optionally starts the ad,
 * store, PlayFab and Firebase SDKs. The static fields are the shared access points that other
 * classes read, such as Base.AdManager and Base.FireBase. The component also saves the player on
 * pause and on quit, and supplies the GAME parameter to I2 localization.
 */
using System;
using DG.Tweening;
using Firebase;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Base : MonoBehaviour, ILocalizationParamsManager
{
    public static AdManager AdManager;
    public static StoreManager StoreManager;
    public static FirebaseApp FireBase;
    
    public static Base Instance = null;
    
    private Player m_Player;
    private bool m_Initialized;
	private bool m_InitializedSDK;
    
    /// <summary>
    /// Guarded by Instance, so scenes may call it repeatedly, as Game.Awake does, and only the
    /// first call builds anything; if that call passes withSDK false, later Initialize calls do not
    /// start the SDKs.
    /// </summary>
    public static void Initialize(bool withSDK = true)
    {
        if(Instance == null)
        {
            var applicationObj = new GameObject("Application");        
            // Keeps this component and its save-on-pause hooks alive across scene loads.
            DontDestroyOnLoad(applicationObj);
            Instance = applicationObj.AddComponent<Base>();
            
			// Registers the remote settings handler; until it fires, the GameValues defaults
			// apply.
			GameValues.InitRemoteValues();
			
            Instance.InitializeGame();
            
            if(withSDK)
            {
                Instance.InitializeSDKs();
            }
        }
    }
    
    public void InitializeGame()
    {
        if(!m_Initialized)
        {
            // The Player constructor loads the save and sets Player.Instance, which later code
            // such as the ad pacing checks reads.
            m_Player = new Player();
            DOTween.Init();
            ShopItemInventory.Instance.LoadItemStates();

            m_Initialized = true;
        }
    }
    
    public void InitializeSDKs()
    {
		if(!m_InitializedSDK)
		{
            AdManager = new AdManager();

            StoreManager = new StoreManager();
            StoreManager.InitializePurchasing();
            
            PlayFabManager.Login();

            m_InitializedSDK = true;
        
            // Runs asynchronously; until it succeeds, Base.FireBase stays null and GameAnalytics
            // skips Firebase logging.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                if(dependencyStatus == DependencyStatus.Available)
                {
                    FireBase = FirebaseApp.DefaultInstance;
                }
                else
                {
                    Debug.LogError(string.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                }
            });
		}
    }
    
    public void OnEnable ()
    {
        // The Contains check prevents a second registration when the component is re-enabled;
        // LocalizeAll refreshes texts so the GAME parameter appears in them.
        if(!LocalizationManager.ParamManagers.Contains(this))
        {
            LocalizationManager.ParamManagers.Add(this);
            LocalizationManager.LocalizeAll(true);
        }
    }
    
    public void OnDisable()
    {
        LocalizationManager.ParamManagers.Remove(this);
    }
    
    public void OnApplicationPause(bool pause)
    {
        m_Player.Save();
    }
    
    public void OnApplicationQuit()
    {
        m_Player.Save();
    }
    
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
    
    /// <summary>
    /// Resolves only GAME, to the product name; for any other parameter it returns null.
    /// </summary>
    public string GetParameterValue(string Param)
    {
        switch(Param)
        {
            case "GAME":
                return Application.productName;
        }

        return null;
    }
}
