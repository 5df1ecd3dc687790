/*
 * Runs in-game tutorial sequences that freeze play with Time.timeScale = 0, show a highlight
 * effect and a message, and wait for a tap before resuming. Start counts the session. The first
 * session dispatches OnPlayTutorial(0); later sessions only re-enable the agent's input.
 * OnPlayTutorial chooses one of three coroutines: tap and double jump, jetpack flight, or a
 * three-step rocket navigation. Every step polls JumpButton each frame, and that poll sets
 * isJumpButtonPressed on a new touch that is not over UI. Update also slides a tutorial obstacle
 * left until it leaves the screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class Tutorial : MonoBehaviour
{
    #region VARIABLES

    [SerializeField]
    private GameObject tutorialEffect;

    [SerializeField]
    private TutorialPanel tutorialPanel;

    [SerializeField]
    private GameObject jumpArrow;

    [SerializeField]
    private GameObject doubleJumpArrow;

    [SerializeField]
    private GameObject tutorialObstacle;

    /// <summary>
    /// Shared by all three coroutines. JumpButton sets it, and each step clears it after its wait
    /// loop; without that reset, the next step's loop would exit immediately.
    /// </summary>
    private bool isJumpButtonPressed;

    #endregion

    #region UNITY_EVENT_METHODS

    private void Start()
    {
        UpdateSession();
    }

    private void OnEnable()
    {
        EventManager.GetInstance().OnPlayTutorial += OnPlayTutorial;
    }

    private void OnDisable()
    {
        EventManager.GetInstance().OnPlayTutorial -= OnPlayTutorial;
    }

    #endregion

    #region EVENT_CALLBACKS

    /// <summary>
    /// Type 0 is the jump tutorial, 1 the jetpack and 2 the rocket; any other value is ignored.
    /// </summary>
    private void OnPlayTutorial(int type)
    {
        switch (type)
        {
            case 0:
                StartCoroutine(TapJump());
                break;

            case 1:
                StartCoroutine(JetpackJump());
                break;

            case 2:
                StartCoroutine(RocketNavigation());
                break;

            default:
                break;
        }
    }

    #endregion

    #region CUSTOM_METHODS

    private void ToggleTutorialEffect(bool _isActive)
    {
        tutorialEffect.SetActive(_isActive);
    }

    private IEnumerator RocketNavigation()
    {
        // The timed delay runs before the pause, because WaitForSeconds uses scaled time and would
        // not finish while timeScale is 0.
        yield return new WaitForSeconds(0.2f);
        Time.timeScale = 0;
        ToggleTutorialEffect(true);

        // The viewport point is 60% across and 70% up the screen. Its z is 0, so only x and y are
        // used and the effect keeps its own depth.
        Vector3 _position = Camera.main.ViewportToWorldPoint(new Vector2(0.6f, 0.7f));
        tutorialEffect.transform.position = new Vector3(_position.x, _position.y, tutorialEffect.transform.position.z);

        tutorialPanel.gameObject.SetActive(true);
        tutorialPanel.TutorialMessage.text = "Tap to navigate jetpack!";

        GameData.GetInstance().MainAgent.AgentRocket.GetComponent<AgentRocket>().ResumeInput();

        // yield return null still resumes every frame while timeScale is 0, so the poll keeps
        // running during the pause.
        while (isJumpButtonPressed == false)
        {
            JumpButton();
            yield return null;
        }

        isJumpButtonPressed = false;
        ToggleTutorialEffect(false);
        Time.timeScale = 1;

        tutorialPanel.gameObject.SetActive(false);

        // Play resumes at timeScale 1 for half a second before the next pause.
        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 0;
        ToggleTutorialEffect(true);

        // The three rocket steps highlight 70%, then 20%, then 40% of the screen height.
        _position = Camera.main.ViewportToWorldPoint(new Vector2(0.6f, 0.2f));
        tutorialEffect.transform.position = new Vector3(_position.x, _position.y, tutorialEffect.transform.position.z);

        tutorialPanel.gameObject.SetActive(true);
        tutorialPanel.TutorialMessage.text = "Tap to navigate jetpack!";
        
        while (isJumpButtonPressed == false)
        {
            JumpButton();
            yield return null;
        }

        isJumpButtonPressed = false;
        ToggleTutorialEffect(false);
        Time.timeScale = 1;

        tutorialPanel.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 0;
        ToggleTutorialEffect(true);

        _position = Camera.main.ViewportToWorldPoint(new Vector2(0.6f, 0.4f));
        tutorialEffect.transform.position = new Vector3(_position.x, _position.y, tutorialEffect.transform.position.z);

        tutorialPanel.gameObject.SetActive(true);
        tutorialPanel.TutorialMessage.text = "Tap to navigate jetpack!";

        while (isJumpButtonPressed == false)
        {
            JumpButton();
            yield return null;
        }

        isJumpButtonPressed = false;
        ToggleTutorialEffect(false);
        Time.timeScale = 1;

        tutorialPanel.gameObject.SetActive(false);
    }

    private IEnumerator JetpackJump()
    {
        yield return new WaitForSeconds(0.2f);
        Time.timeScale = 0;
        ToggleTutorialEffect(true);

        Vector3 _position = Camera.main.ViewportToWorldPoint(new Vector2(0.6f, 0.3f));
        tutorialEffect.transform.position = new Vector3(_position.x, _position.y, tutorialEffect.transform.position.z);

        tutorialPanel.gameObject.SetActive(true);
        tutorialPanel.TutorialMessage.text = "Tap for flight!";

        while (isJumpButtonPressed == false)
        {
            JumpButton();
            yield return null;
        }

        isJumpButtonPressed = false;
        ToggleTutorialEffect(false);
        Time.timeScale = 1;

        tutorialPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Time.deltaTime is 0 while a step has the game paused, so the obstacle stops there too.
    /// </summary>
    private void TutorialObstacleMovement()
    {
        if(!tutorialObstacle.activeInHierarchy)
        {
            return;
        }

        float _speed = GameData.GetInstance().LevelSpeed;
        tutorialObstacle.transform.Translate(-Vector3.right * _speed * Time.deltaTime);
        
        // The obstacle is hidden once it is 30% of a screen width past the left edge.
        if(Camera.main.WorldToViewportPoint(tutorialObstacle.transform.position).x < -0.3f)
        {
            tutorialObstacle.SetActive(false);
        }
    }

    private void Update()
    {
        TutorialObstacleMovement();
    }

    private IEnumerator TapJump()
    {
        yield return new WaitForSeconds(1);
        Agent _agent = GameData.GetInstance().MainAgent.Agent.GetComponent<Agent>();
        tutorialObstacle.gameObject.SetActive(true);
        // Places the obstacle 55 units to the right of the agent at its current height. It then
        // approaches at level speed during the 3-second wait.
        tutorialObstacle.transform.position = new Vector2(_agent.transform.position.x + 55f, tutorialObstacle.transform.position.y);

        yield return new WaitForSeconds(3);

        // The agent's input is enabled just before the first pause; later sessions get it from
        // UpdateSession instead.
        GameData.GetInstance().MainAgent.Agent.GetComponent<Agent>().ResumeInput();

        Time.timeScale = 0;
        ToggleTutorialEffect(true);

        Vector3 _position = Camera.main.ViewportToWorldPoint(new Vector2(0.6f, 0.3f));
        tutorialEffect.transform.position = new Vector3(_position.x, _position.y, tutorialEffect.transform.position.z);

        tutorialPanel.gameObject.SetActive(true);
        tutorialPanel.TutorialMessage.text = "Tap to jump and avoid obstacles!";

        jumpArrow.SetActive(true);
        // The arrow sits 2 units right of and 2 units above the agent.
        jumpArrow.transform.position = GameData.GetInstance().MainAgent.Agent.transform.position + new Vector3(2f, 2f, 0);
        
        while (isJumpButtonPressed == false)
        {
            JumpButton();
            yield return null;
        }

        isJumpButtonPressed = false;
        ToggleTutorialEffect(false);
        Time.timeScale = 1;

        tutorialPanel.gameObject.SetActive(false);
        jumpArrow.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        Time.timeScale = 0;
        ToggleTutorialEffect(true);

        _position = Camera.main.ViewportToWorldPoint(new Vector2(0.6f, 0.3f));
        tutorialEffect.transform.position = new Vector3(_position.x, _position.y, tutorialEffect.transform.position.z);

        tutorialPanel.gameObject.SetActive(true);
        tutorialPanel.TutorialMessage.text = "Double tap for double jump!";

        doubleJumpArrow.SetActive(true);
        doubleJumpArrow.transform.position = GameData.GetInstance().MainAgent.Agent.transform.position + new Vector3(2f, 2f, 0);

        while (isJumpButtonPressed == false)
        {
            JumpButton();
            yield return null;
        }

        isJumpButtonPressed = false;
        ToggleTutorialEffect(false);
        Time.timeScale = 1;

        tutorialPanel.gameObject.SetActive(false);
        doubleJumpArrow.SetActive(false);
    }

    private void JumpButton()
    {
        // Only touch input counts, and only the first touch in the frame it begins, so a finger
        // already held down does not end a step.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (!IsPointerOverGameObject())
                {
                    isJumpButtonPressed = true;
                }
            }
        }
    }

    private bool IsPointerOverGameObject()
    {
        // Passes that touch's fingerId, so taps on UI elements such as buttons do not count as a
        // jump.
        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
        {
            return true;
        }

        return false;
    }

    private void UpdateSession()
    {
        // Incremented each time this component starts. Example: a new player goes from 0 to 1 and
        // gets the tutorial; the next start reaches 2 and only resumes input.
        PlayerData.GetInstance().SessionCount++;

        if (PlayerData.GetInstance().SessionCount == 1)
        {
            EventManager.GetInstance().DispatchOnPlayTutorial(0);
        }
        else
        {
            GameData.GetInstance().MainAgent.Agent.GetComponent<Agent>().ResumeInput();
        }
    }

    #endregion
}
