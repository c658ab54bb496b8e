/*
 * Holds the shared game state that the other scripts read and set: the pause, dead and won flags,
 * room ids, tips and the enemy's point sets. Update toggles the pause menu on Escape. It shows the
 * game-over or win panel and forces pause whenever dead or won is set while the pause menu is
 * closed. The step methods drive the enemy's AIManager by replacing its points and index and by
 * adjusting its time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public bool pause;
    public bool dead;
    public bool won;

    public GameObject pauseMenu;
    public GameObject gameOver;
    public GameObject youWon;
    
    
    //tips
    public GameObject tips;
    public GameObject tipsText;
    /// <summary>
    /// True while the pause menu is open; it holds back the game-over and win panels.
    /// </summary>
    bool showing;

    //PlayerTrigger
    public int actualEnemyRoom;
    public int actualPlayerRoom;

    /// <summary>
    /// These sorting layer names are applied by AscensoreTrigger and must exist in the project's
    /// layer settings.
    /// </summary>
    public static string LayerUp = "PostDefault";
    public static string LayerDown = "PreDefault";

    public GameObject[] firstStep;
    public GameObject[] secondStep;
    public bool secondStepBool = false;
    public bool fsfirsttime = true;
    /// <summary>
    /// The null checks let a scene leave any panel unassigned. Panels start hidden unless pause
    /// begins true, and tips stay hidden only if both tip objects are set.
    /// </summary>
    void Start()
    {
        if (!pause && pauseMenu != null)
        {
            pauseMenu.SetActive(false);
        }
        if (!pause && gameOver != null)
        {
            gameOver.SetActive(false);

        }
        if (tips != null && tipsText != null)
        {
            tips.SetActive(false);
        }
        if (!pause && youWon != null)
        {
            youWon.SetActive(false);

        }
        
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            pause = !pause;
            if (pause)
            {
                pauseMenu.SetActive(true);
                showing = true;
            }
            else
            {
                pauseMenu.SetActive(false);
                showing = false;
            }
        }

        // Checked every frame, so pause stays forced while dead remains true and no menu is
        // showing.
        if (dead && !showing)
        {
            gameOver.SetActive(true);
            pause = true;
        }

        if (won && !showing)
        {
            youWon.SetActive(true);
            pause = true;
        }

        if (secondStepBool)
        {
           
            // While the second step is on, each frame picks a new random enemy wait between 4 and
            // 8 seconds.
            FindObjectOfType<AIManager>().time = UnityEngine.Random.Range(4f, 8f);
        }


    }

    /// <summary>
    /// IDs 1 to 6 set the tip text. Any other ID only logs, and the panel still shows with its
    /// previous text. Invoke calls hideTips by name after duration seconds, so renaming that method
    /// stops the hiding.
    /// </summary>
    public void loadTips(int ID, float duration)
    {
        switch (ID)
        {
            case 1: tipsText.GetComponent<Text>().text = "Sei molto debole, aggrappati ad un corpo per sopravvivere!"; break;
            case 2: tipsText.GetComponent<Text>().text = "La porta è chiusa dall'altro lato"; break;
            case 3: tipsText.GetComponent<Text>().text = "Non sembra amichevole, meglio evitarlo!"; break;
            case 4: tipsText.GetComponent<Text>().text = "L'ascensore sembra dannegiato"; break;
            case 5: tipsText.GetComponent<Text>().text = "Solo il direttore ha la chiave per accedervi!"; break;
            case 6: tipsText.GetComponent<Text>().text = "Ti ha trovato! Sbrigati!"; break;
            default: Debug.Log("No tip"); break;
        }
        tips.SetActive(true);
        Invoke("hideTips", duration);
    }

    public void hideTips()
    {
        tips.SetActive(false);
    }

    public void continueScene()
    {
        pauseMenu.SetActive(false);
        pause = false;
        showing = false;
    }

    public void loadScene()
    {
        // Loads build index 1 regardless of the current scene.
        SceneManager.LoadScene(1);
    }

    public void closeApplication()
    {
        Application.Quit();
    }

    public void firstStepMethod()
    {
        // fsfirsttime makes the first step run only once.
        if (fsfirsttime)
        {
            StartCoroutine(_firstStepMethod());
        }
    }
    /// <summary>
    /// Swaps in the firstStep points from the start and cuts the enemy's wait to 1 second for 1.5
    /// seconds, then restores the old wait. A wait already in progress keeps its length.
    /// </summary>
    IEnumerator _firstStepMethod()
    {
        fsfirsttime = false;
        AIManager demone = FindObjectOfType<AIManager>();
        demone.points = firstStep;
        demone.index = 0;
        float oldTime = demone.time;
        demone.time = 1f;
        yield return new WaitForSeconds(1.5f);
       
        demone.time = oldTime;

    }

    /// <summary>
    /// Unlike the first step, nothing is restored here; secondStepBool hands the enemy's wait over
    /// to Update's random draw.
    /// </summary>
    public void secondStepMethod()
    {
        AIManager demone = FindObjectOfType<AIManager>();
        demone.points = secondStep;
        demone.index = 0;
        secondStepBool = true;
    }


}
