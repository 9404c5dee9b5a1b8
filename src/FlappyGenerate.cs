/*
 * Runs a tap-to-jump obstacle minigame. Score, lives, target score and continue flags live in the
 * static Globals. A scene load resets the run and the life icons. The first Jump starts the
 * repeating obstacle spawner, and OnGUI polls the score to flag a win. Die waits, then either
 * plays the win sequence or takes a life with an animation. When that animation ends, the game
 * reloads this scene or moves to the game-over scene.
 */
using UnityEngine;
using System.Collections;

public class FlappyGenerate : MonoBehaviour
{
    public GameObject rocks;
    public GameObject rocks2;
    public GameObject root;
    public AudioClip sharppunch;
    public AudioClip jumpSnd;
    public AudioClip chime;
    bool started = false;
    public UILabel scoreLabel;

    /// <summary>
    /// Static and shared with static callers such as IncrementScore; both flags are reset on each
    /// scene load.
    /// </summary>
    public static bool won = false;

    public static bool dead = false;
    private static FlappyGenerate instance;

    private static bool TESTING = false;

    public GameObject life1;
    public GameObject life2;
    public GameObject life3;
    public GameObject life4;
    private bool lifeExtActive;

    public static FlappyGenerate GetInstance()
    {
        if (instance == null)
            instance = new FlappyGenerate();

        return instance;
    }

    /// <summary>
    /// Registers the scene's component so GetInstance and static code reach the live instance.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Runs on every scene load. It clears the current score and flags, shows the target, and hides
    /// the icons for lives already lost. Three lives show life1 to life3, two hide life1, and one
    /// hides life1 and life2.
    /// </summary>
    void OnLevelWasLoaded()
    {
        int lives = Globals.GetLives();
        Debug.Log("Start Lives : " + lives);

        Globals.GetInstance();
        Globals.flappyScoreNow = 0;
        string pluralSuffix = string.Empty;

        // Example: a target of 1 reads "Point", and a target of 3 reads "Points".
        if (Globals.GetFlappyScore() > 1)
            pluralSuffix = "s";

        dead = false;
        won = false;
        scoreLabel.text = "Get " + Globals.GetFlappyScore() + " Point" + pluralSuffix + "!\nTap To Start";
        // The extender counts as active while its stored end time is not earlier than the current
        // real time.
        lifeExtActive = Globals.lifeExtenderTimeLeft - Globals.GetRealTime() >= 0;

        if (lives == 1)
        {
            life1.SetActive(false);
            life2.SetActive(false);
        }
        else if (lives == 2)
        {
            life1.SetActive(false);
        }

        // life4 is the bonus icon, visible only while the extender is active and its extra life is
        // unused.
        life4.SetActive(lifeExtActive && Globals.extraLife == 1);
    }
    public bool GetStarted()
    {
        return started;
    }


	public void WinCheat()
	{
		Globals.flappyScoreNow = Globals.GetFlappyScore();
	}
	
	/// <summary>
	/// Polls the score on every GUI event. Reaching the target only marks the run as won and sets
	/// the continue flags. The win sequence itself starts later, from DieSequence, when Die is
	/// called.
	/// </summary>
	void OnGUI()
    {
        if (dead) return;

        if (Globals.flappyScoreNow > 0)
        {
            scoreLabel.text = "Score: " + Globals.flappyScoreNow;

            if (Globals.flappyScoreNow >= Globals.GetFlappyScore())
            {
                // While TESTING, reaching the target never marks a win, so play continues.
                if (TESTING) return;

                won = true;
                Globals.SetContinueGame(false);
                Globals.SetContinueGameNext(true);
            }
        }
    }

    public IEnumerator WinSequence()
    {
        AudioSource.PlayClipAtPoint(chime, new Vector3(0, 0, 0));
        yield return new WaitForSeconds(.5f);

        Application.LoadLevel("Main");
    }

    void CreateObstacle()
    {
        // Every fifth point (5, 10, 15...) spawns the rocks2 prefab; any other score spawns rocks.
        if (Globals.flappyScoreNow > 0 && Globals.flappyScoreNow%5==0)
        {
            NGUITools.AddChild(root, rocks2);
        }
        else
        {
            NGUITools.AddChild(root, rocks);
        }

    }
    public void Jump()
    {
        if (!started)
        {
            scoreLabel.text = "Score: 0";
            started = true;

            // Only the first jump schedules spawning, first after 1 s and then every 1.5 s; the
            // started flag stops a second schedule.
            InvokeRepeating("CreateObstacle", 1f, 1.5f);
        }
        AudioSource.PlayClipAtPoint(jumpSnd, new Vector3(0, 0, 0));
    }
    public static void IncrementScore()
    {
        // Points scored after death are ignored.
        if (dead)
            return;

        Globals.flappyScoreNow++;
    }
    public void Die()
    {

        // The dead guard makes repeated calls harmless, so the sound and the coroutine run once
        // per run.
        if (dead)
            return;

        dead = true;
        AudioSource.PlayClipAtPoint(sharppunch, new Vector3(0, 0, 0));
        StartCoroutine("DieSequence");
    }
    public IEnumerator DieSequence()
    {
        // A half-second pause lets the hit sound play before the outcome is decided.
        yield return new WaitForSeconds(.5f);

        if (TESTING)
            Application.LoadLevel("Flappy");
        else if (won)
        {
            StartCoroutine("WinSequence");
        }
        else {
            Globals.SetContinueGame(false);
            Globals.SetContinueGameNext(false);
            loseLife();
        }
    }
    private void loseLife()
    {
        // The count drops first, then the remaining count picks which icon to remove. 3 to 2
        // removes life1, 2 to 1 removes life2, and 1 to 0 keeps the life3 default. If the
        // extender's extra life is unused at 2, life4 goes instead and the count returns to 3.
        Globals.SetLives(Globals.GetLives() - 1);

        GameObject removeLifeObject = life3;
        if (Globals.GetLives() == 1)
        {
            removeLifeObject = life2;
            
        }
        else if (Globals.GetLives() == 2)
        {
            removeLifeObject = life1;

            //if we have extra life from extender...
            if (lifeExtActive && Globals.extraLife == 1)
            {
                Globals.extraLife = 0;
                removeLifeObject = life4;
                Globals.lives++;
            }
        }
        else if (Globals.GetLives() == 0)
        {
        }

        // The icon drops to y -1.5 over 0.6 s after a 0.5 s delay. When it finishes, iTween calls
        // HandleLifeLostComplete on this object.
        Hashtable args = iTween.Hash("y", -1.5f, "time", 0.6f, "easetype", iTween.EaseType.linear);
        args.Add("oncomplete", "HandleLifeLostComplete");
        args.Add("oncompletetarget", gameObject);
        args.Add("delay", .5);
        args.Add("onstart", "HandleLifeLostStart");
        args.Add("onstarttarget", gameObject);
        iTween.MoveTo(removeLifeObject, args);
    }
    private void HandleLifeLostComplete()
    {
        // With no lives left the game-over scene loads; otherwise this scene reloads for another
        // attempt.
        if (Globals.GetLives() == 0)
            Application.LoadLevel("Over");
        else
            Application.LoadLevel("Flappy");
    }
}
