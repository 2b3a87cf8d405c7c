/*
 * Runs a play session. It stacks level layers 12 units apart as the climber rises, choosing
 * tutorial, easy or medium prefabs by the player's high score and the layer count. Each frame
 * while playing, it tracks the best height as score, kills the climber on a big fall, and eases
 * the camera upward. StartGame, GameOver, Continue and Restart move a run through its life, and
 * the class also feeds SCORE and RANK values to localized texts.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class GamePlay : MonoBehaviour, ILocalizationParamsManager
{ 
    public static GamePlay Instance;

    public Camera MainCamera;
    public InputHandler ClimberInputHandler;
    
    public GameObject TestLayer;
    public List<GameObject> TutorialLayers;
	public List<GameObject> EasyLevelLayers;
	public List<GameObject> MediumLevelLayers;

	private GameplayStats m_GameStats;

	private bool m_Playing;

    private List<GameObject> m_Layers = new List<GameObject>();
    private int m_LayerIndex = 0;
    private int m_LayerDifficulty = 1;

    void Awake()
    {
		Instance = this;
	}

	public void Start()
	{
		// Only the easy list is shuffled on the first start; Restart shuffles all three lists.
		EasyLevelLayers.Shuffle();

        SpawnNewLevelLayer();

        ShopItem skin = ShopItemInventory.Instance.GetUsedItemInCategory(ShopItemUseCategory.PlayerSkin);
        // If no skin is in use, the default skin is marked used before it is applied.
        if (skin == null)
        {
            skin = ShopItemInventory.Instance.DefaultSkin;
            skin.Use();
        }
        skin.OnUse();
    }

    public void OnEnable()
    {
        // The manager registers only once, then relocalizes all texts so they pick up its
        // parameters.
        if (!LocalizationManager.ParamManagers.Contains(this))
        {
            LocalizationManager.ParamManagers.Add(this);
            LocalizationManager.LocalizeAll(true);
        }
    }

    public void OnDisable()
    {
        LocalizationManager.ParamManagers.Remove(this);
    }

    public void Update()
    {
        if (m_Playing)
        {
            UpdateScore();
            MoveCamera();
        }
    }

	public void Restart()
	{
		MainCamera.transform.position = new Vector3(0.0f, 2.0f, 0.0f);
		Climber.Instance.Restart();

        ClearLevelLayers();

        TutorialLayers.Shuffle();
        EasyLevelLayers.Shuffle();
        MediumLevelLayers.Shuffle();

        SpawnNewLevelLayer();
    }

    /// <summary>
    /// The stats are kept, so the resurrected climber appears one unit below the best height and
    /// the score carries on.
    /// </summary>
    public void Continue()
    {
        m_Playing = true;
        m_GameStats.SecondChance = true;
        Climber.Instance.Resurrect(m_GameStats.ClimberHeight - 1f);
    }

    public void StartGame()
    {
        if (!m_Playing)
        {            
            // A new stats object is made only when a run begins; presses during a run keep the
            // same one.
            m_GameStats = new GameplayStats();

            Game.Instance.StartGame();

            m_Playing = true;
        }
    }

    public void GameOver()
    {
        GameMenu.Instance.GameOverDialog.OpenDialog(m_GameStats);

        Tutorials.Instance.RestartTutorials();

        m_Playing = false;
    }

    public string GetParameterValue(string Param)
    {
        // Localization asks for parameters by name; any other name returns null.
        switch (Param)
        {
            case "SCORE":
                return m_GameStats.Score.ToString();
            case "RANK":
                return Game.Instance.PlayerRank.ToString();
            default:
                return null;
        }
    }

    void UpdateScore()
    {
        // Height only rises, so the score is the best height times 10, truncated: a best of 3.27
        // gives 32.
        if (m_GameStats.ClimberHeight < Climber.Instance.transform.position.y)
        {
            m_GameStats.ClimberHeight = Climber.Instance.transform.position.y;
            m_GameStats.Score = ((int) (m_GameStats.ClimberHeight * 10.0f));
        }

        // Once the best height passes 6, falling more than 5 below it kills the climber; below -1
        // always kills.
        if (Climber.Instance.transform.position.y < m_GameStats.ClimberHeight - 5.0f && m_GameStats.ClimberHeight > 6.0f)
        {
            Climber.Instance.KillClimber();
        }

        if (Climber.Instance.transform.position.y < -1.0f)
        {
            Climber.Instance.KillClimber();
        }

        // Layer i sits at 6 + 12i, and this threshold is the height of the newest layer. With 2
        // layers spawned, passing y 18 spawns the third at 30.
        if (Climber.Instance.transform.position.y > m_LayerIndex * 12 - 6)
        {
            SpawnNewLevelLayer();
        }

    }
    
    void MoveCamera()
    {
        float cameraFollowHeight = m_GameStats.ClimberHeight + 2.0f;
        // Near the start the camera follows the real height, so it can also follow a fall; above
        // that it follows the best height plus 2.
        if (Climber.Instance.transform.position.y < 6.0f && m_GameStats.ClimberHeight < 6.0f)
            cameraFollowHeight = Climber.Instance.transform.position.y + 2.0f;

        // Each frame the camera covers 10% of the remaining gap, so the follow speed depends on
        // frame rate.
        MainCamera.transform.position = Vector3.Lerp(MainCamera.transform.position, new Vector3(0.0f, cameraFollowHeight, 0.0f), 0.1f);
    }

    void ClearLevelLayers()
    {
        foreach (GameObject layer in m_Layers)
        {
            Destroy(layer);
        }

        m_Layers.Clear();
        m_LayerIndex = 0;
        m_LayerDifficulty = 1;
    }

    void SpawnNewLevelLayer()
	{
        GameObject level;
		// In the editor, a TestLayer replaces all level selection.
		if (TestLayer != null && Application.isEditor)
		{
			level = Instantiate(TestLayer);
        }
		else if (m_LayerDifficulty == 1)
		{
            // Players whose high score is below the tutorial threshold get tutorial layers instead
            // of easy ones while difficulty is 1.
            if (Player.Instance.GetPlayerData().HighScore < GameValues.TutorialLayerScore)
            {
			    // The index wraps with modulo, so layers repeat once a list runs out.
			    level = Instantiate(TutorialLayers[m_LayerIndex%TutorialLayers.Count]);
            }
            else
            {
                level = Instantiate(EasyLevelLayers[m_LayerIndex % EasyLevelLayers.Count]);
            }
		}
		else
		{
			level = Instantiate(MediumLevelLayers[m_LayerIndex%MediumLevelLayers.Count]);
		}

		level.transform.position = new Vector3(0.0f, 6.0f + m_LayerIndex * 12, 0.0f);
		
		m_Layers.Add(level);

		m_LayerIndex++;

        // Because the check uses equality, difficulty rises only once, to medium, after the easy
        // count is reached.
        if (m_LayerIndex == GameValues.EasyLevelLayers)
        {
            m_LayerDifficulty++;
        }
    }
	
    public bool IsPlaying()
    {
        return m_Playing;
    }

    public GameplayStats GetGameStats()
    {
        return m_GameStats;
    }
}
