/*
 * Controls a character that the ghost can possess. While canMove is set, it turns the Horizontal
 * axis into velocity, flips the sprite on direction changes and plays footsteps. It also drains a
 * possession timer shown on timeBar and sets GameManager.dead when the timer runs out. direzione
 * is read by Chiave and Elettricista to aim their rays. Clicking the character asks GhostSwitcher
 * to possess it unless the game is paused, and StartPossesion enables control once the ghost
 * arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Utente : MonoBehaviour
{

    [Tooltip("velocità di movimento")]
    public float speedMovement;
    [Tooltip("Ui della salute")]
    public GameObject timeBar;//oggetto mostrato in gioco
    [Tooltip("tempo massimo consentito di possessione, in secondi")]
    public float maxTime = 180f;//i secondi 
    /// <summary>
    /// Overwritten every frame with the current speed.
    /// </summary>
    public float soglia;
    float timeRemaining; //storico
    public bool canMove = false;
    /// <summary>
    /// Starts at 0, so the first horizontal input in either direction differs from it and mirrors
    /// the sprite once.
    /// </summary>
    public int oldDir;
    bool walk;

    public int direzione = -1;

    void Start()
    {
        timeBar.GetComponent<Image>().fillAmount = 1f;
        timeRemaining = maxTime;

        // Runs for every Utente in the scene, so each one shows tip 1 for 5 seconds.
        FindObjectOfType<GameManager>().loadTips(1, 5f);
    }

    // Update is called once per frame
    void Update()
    {
        soglia = GetComponent<Rigidbody2D>().velocity.magnitude;
        if (canMove) StartCoroutine("walking");
        if (canMove)
        {
            handleMovement();
            timeRemaining -= Time.deltaTime;
            // For example, with maxTime 180 and 45 seconds of control, the bar fills 135 / 180 =
            // 0.75.
            timeBar.GetComponent<Image>().fillAmount = timeRemaining / maxTime;
            // The timer only counts down while the character is controlled, and dead is set once
            // it drops below zero.
            if (timeRemaining < 0)
            {
                FindObjectOfType<GameManager>().dead = true;
            }
        }
    }

    public void StartPossesion()
    {
        canMove = true;
    }

    void OnMouseDown()
    {
        
        if(!FindObjectOfType<GameManager>().pause)
            FindObjectOfType<GhostSwitcher>().SwitchTo(gameObject);

    }

    public void StopWalk()
    {
        // Used by Ascensore and GhostSwitcher to halt the character before taking control away.
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
    }

    void handleMovement()
    {
        if (!FindObjectOfType<GameManager>().pause)
        {
            // Setting the velocity directly also zeroes its vertical component, and with no input
            // it stops horizontal motion at once.
            GetComponent<Rigidbody2D>().velocity = speedMovement * Vector3.right * Input.GetAxis("Horizontal");
            if (Input.GetAxis("Horizontal") != 0)
            {
                GetComponentInChildren<Animator>().SetBool("isWalking", true);

            }
            else
            {
                GetComponentInChildren<Animator>().SetBool("isWalking", false);

            }
            if (Input.GetAxis("Horizontal") > 0)
            {
                direzione = 1;
                if (direzione != oldDir)
                {
                    oldDir = direzione;
                    Swipe();
                }
            }
            if (Input.GetAxis("Horizontal") < 0)
            {
                direzione = -1;
                if (direzione != oldDir)
                {
                    oldDir = direzione;
                    Swipe();
                }
            }
        }
    }

    public void Swipe()
    {
        // Negating the animator child's x scale mirrors the sprite, and a second call undoes it.
        GetComponentInChildren<Animator>().transform.localScale = new Vector3((-1) * GetComponentInChildren<Animator>().transform.localScale.x,
                                                                             GetComponentInChildren<Animator>().transform.localScale.y,
                                                                             GetComponentInChildren<Animator>().transform.localScale.z);
    }
    
    /// <summary>
    /// Starts the "Passi" footstep sound when the body is moving and it is not already playing, and
    /// pauses it when the body is still; Update starts this each frame while canMove is set.
    /// </summary>
    IEnumerator walking()
    {
        if (GetComponent<Rigidbody2D>().velocity.magnitude != 0)           
        {
            AudioSource passi = GameObject.Find("Passi").GetComponent<AudioSource>();
            if (!passi.isPlaying)
                passi.Play();
            yield return new WaitForSeconds(0.05f);
        }
        else
        {
            GameObject.Find("Passi").GetComponent<AudioSource>().Pause();
        }
    }
   
}
