/*
 * Shows a ghost of the next higher-scoring leaderboard player during a run, along with text naming
 * whom to beat. Start requests the stored higher scores, lights the online or offline indicator
 * and polls PlayerData until the list of higher players is non-empty. Each frame the ghost appears
 * once the player nears the first listed player's distance. It then slides toward the left screen
 * edge, and when it arrives that player is removed from the list, so the next one becomes the
 * target. Game-over, revive and region events from EventManager change how the ghost moves and
 * looks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;


public class GameAI : MonoBehaviour
{
    //--------------------------------------
    // Variables
    //--------------------------------------
    
    [SerializeField] GameObject ghost; // make reference to gameobject
    [SerializeField] Ghost ghostComponent; // make reference to component
    [SerializeField] Text nextPlayer;
    [SerializeField] GameObject online, offline;
    /// <summary>
    /// The first entry is the current ghost and the name shown; when the list is empty, the text
    /// falls back to the player's own high score.
    /// </summary>
    List<LeaderBoardPlayer> higherScorePlayers = new List<LeaderBoardPlayer>();

    /// <summary>
    /// Compared with "Space" when the ghost appears to choose its look; any other value gives the
    /// normal look.
    /// </summary>
    string currentRegion = "Normal";

    bool isGameOver;

    //--------------------------------------
    // Event Subscribing Functions
    //--------------------------------------

    void OnEnable()
    {
        // Added here and removed in OnDisable so the shared EventManager stops calling this
        // component while it is disabled.
        EventManager.GetInstance().OnGameOver += OnGameOver;
        EventManager.GetInstance().OnRevive += OnRevive;
        EventManager.GetInstance().OnGhostRegion += OnGhostRegion; 
    }

    void OnDisable()
    {
        EventManager.GetInstance().OnGameOver -= OnGameOver;
        EventManager.GetInstance().OnRevive -= OnRevive;
        EventManager.GetInstance().OnGhostRegion -= OnGhostRegion;
    }

     void OnGameOver()
    {
        isGameOver = true;
    }

    void OnRevive()
    {
        isGameOver = false;
    }

    void OnGhostRegion(string _region)
    {
        currentRegion = _region;
    }

    //--------------------------------------
    // Initialisation
    //--------------------------------------
       
    // Use this for initialization
    void Start()
    {
        ProfileManager.GetInstance.GetHigherScoresStorage();

        CheckWhetherOfflineOrOnline();

        StartCoroutine(Initialize());

    }

    void CheckWhetherOfflineOrOnline()
    {
        if(!SocialIntegration.CheckForInternetConnection())
        {
            offline.SetActive(true);
        }
        else{
            online.SetActive(true);
        }
    }

    IEnumerator Initialize()
    {
        ghostComponent = ghost.GetComponent<Ghost>();
        ghost.SetActive(false);
  
       // Polls once per frame because the higher scores may arrive after Start; the loop ends only
       // when the list holds at least one player.
       while (higherScorePlayers.Count == 0)
        {
            higherScorePlayers = PlayerData.GetInstance().HigherleaderBoardPlayers;
            yield return null;
        }

    }

    //--------------------------------------
    // Update
    //--------------------------------------

    // Update is called once per frame
    void Update()
    {

         ActivateGhost();

        GhostTravel();

        UpdateNextPlayerText();

    }

    void UpdateNextPlayerText()
    {
      
        if (higherScorePlayers.Count != 0)
        {
            string nextPlayerString = string.Empty;

            // A non-empty list means scores were obtained, so the online indicator replaces the
            // offline one.
            if (!online.activeInHierarchy)
            {
                online.SetActive(true);
                offline.SetActive(false);
            }

            string nextPlayerName = higherScorePlayers[0].Name;
            string nextPlayerRank = higherScorePlayers[0].Rank;


            // Name manager

            string nameToBeReplaced = nextPlayerName;

            // A name longer than 12 characters keeps its first 12 and gains "...", so a
            // 15-character name shows as 12 characters plus the ellipsis.
            if (nextPlayerName.Length > 12)
            {
                nextPlayerName = string.Empty;

                for (int i = 0; i < 12; i++)
                {
                    nextPlayerName += nameToBeReplaced[i];
                }

                nextPlayerName += "...";


            }

            // Update Text

            nextPlayerString = "Beat " + nextPlayerName + "(" + nextPlayerRank + ")";

            nextPlayer.text = nextPlayerString;

        }
        else
        {
            // No higher score to show, so show the player's own high score

            nextPlayer.text = "Beat " + PlayerData.GetInstance().HighScore.ToString();
        }

    }

    //--------------------------------------
    // Ghost Activation & Functions
    //--------------------------------------

    void ActivateGhost()
    {

        if (higherScorePlayers.Count == 0 || ghost.activeInHierarchy)
        {
            return;
        }
        
        // Viewport (1.2, 0.7) lies right of the screen at 70% of its height, so the ghost enters
        // from off-screen.
        Vector2 ghostPosition = new Vector2(1.2f,0.7f);        

        ghostPosition = Camera.main.ViewportToWorldPoint(ghostPosition);

        float playerDistance = GameData.GetInstance().DistanceTravelled;              

        // The ghost appears 200 units early: for a listed player at distance 1500 it shows once
        // this run passes 1300.
        float ghostDistance = higherScorePlayers[0].Distance - 200;                


        if (playerDistance > ghostDistance)
        {

            ghost.SetActive(true);
            ghost.transform.position = ghostPosition; 
            ghostComponent.InitializeGhost();
            ghostComponent.GhostName.text = higherScorePlayers[0].Name;
            ghostComponent.GhostRank.text = higherScorePlayers[0].Rank;
            
            if(currentRegion == "Space")
            {
                ghostComponent.OnGhostInSpace();
            }
            else
            {
                ghostComponent.OnGhostNormal();
            }
             
        }
    }

    void GhostTravel()
    {

        if (!ghost.activeInHierarchy)
        {
            return;
        }

        float levelSpeed = GameData.GetInstance().LevelSpeed;
                                     
        // Viewport x 0 is the left edge, so while the level moves the ghost slides left past the
        // player; only x is used, and the ghost keeps its height.
        Vector2 ghostPosition = new Vector2(0, 0);

        if (levelSpeed <= 0 || isGameOver) // If player dies we set the ghost position to off the screen and allow it remain active till it overtakes the player.
        {                    
            ghostPosition = new Vector2(1.2f, 0); 
        }
        
        Vector2 targetPosition = Camera.main.ViewportToWorldPoint(ghostPosition);

        targetPosition = new Vector2(targetPosition.x, ghost.transform.position.y);
        
        // Moves at most 6 world units per second toward the target, independent of frame rate.
        ghost.transform.position = Vector2.MoveTowards(ghost.transform.position, targetPosition, 6f * Time.deltaTime);

       // While the level is stopped or the player is dead, the ghost retreats off-screen right and
       // is never counted as passed, so the list keeps its first player.
       if(ghostPosition.x == 1.2f)
        {           
            return;
        }

        // Reaching the left edge counts as being passed: the player is dropped, the next higher
        // score becomes the target, and ActivateGhost can show the ghost again.
        if (Vector2.Distance(ghost.transform.position, targetPosition) < 0.1f)
        {
            if(higherScorePlayers.Count > 0 )
            {
                higherScorePlayers.RemoveAt(0);
            }
            ghost.SetActive(false);
        }

    }
}
