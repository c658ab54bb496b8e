/*
 * Moves an enemy back and forth along x between two endpoints, each half of minDistance to either
 * side of its current spot, and a coroutine teleports it through points every time seconds. Each
 * teleport re-centres the two endpoints on the new spot. Walking and teleporting are skipped while
 * GameManager.pause is set. A trigger contact with a Player-tagged collider sets GameManager.dead.
 * GameManager can swap points, reset index and change time while the loop runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIManager : MonoBehaviour
{
    [Tooltip("successione di punti in cui l'oggetto si teletrasporta")]
    public GameObject[] points;
    [Tooltip("tolleranza")]
    public float tolerance = 0.01f;
    [Tooltip("tempo di attesa prima del teletrasporto")]
    public float time;
    [Tooltip("velocità di movimento")]
    public float speedMovement = 0.01f;
    [Tooltip("larghezza della lunghezza della stanza più piccola")]
    public float minDistance;

    public int index;
    bool canWalk = true;
    DIRECTION direction = DIRECTION.LEFT;
    Vector3 sx;
    Vector3 dx;

    private void Start()
    {
        if (points.Length != 0)
        {
            // Endpoints are taken from the starting position. For example, minDistance 4 at x = 10
            // gives sx.x = 8 and dx.x = 12.
            sx = transform.position + Vector3.left * (minDistance / 2);
            dx = transform.position + Vector3.right * (minDistance / 2);
            StartCoroutine(changePosition());
        }
        else
        {
            Debug.Log("PAOLO: DEVI INSERIRE ALMENO UN OGGETTO TRA I POINTS");
        }
    }

    private void Update()
    {
        // Reaching an endpoint within tolerance reverses direction and mirrors the sprite through
        // the x scale; direction starts as LEFT.
        if (Vector3.Distance(sx, transform.position) < tolerance)
        {
            direction = DIRECTION.RIGHT;
            transform.localScale = new Vector3(1, 1, 1);
        }
        if (Vector3.Distance(dx, transform.position) < tolerance)
        {
            direction = DIRECTION.LEFT;
            transform.localScale = new Vector3(-1, 1, 1);
        }


        if (canWalk && !FindObjectOfType<GameManager>().pause)
        {
            // Lerp with t = speedMovement covers a fixed fraction of the remaining gap each frame,
            // so the enemy slows near the endpoint. For example, from x = 10 toward 8 with 0.01 it
            // moves to 9.98.
            float position = Mathf.Lerp(transform.position.x, direction == DIRECTION.LEFT ? sx.x : dx.x, speedMovement);
            transform.position = new Vector3(position, transform.position.y, transform.position.z);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            Debug.Log("DIE DIE DIEEE");
            FindObjectOfType<GameManager>().dead = true;
        }
    }

    IEnumerator changePosition()
    {
       
        // time is read again on every pass, so a new value from GameManager applies from the next
        // wait.
        while (true)
        {
            canWalk = true;
            yield return new WaitForSeconds(time);
            canWalk = false;
            // If paused at this moment, this cycle's teleport is skipped and index stays where it
            // was.
            if (!FindObjectOfType<GameManager>().pause)
            {
                transform.position = points[index].transform.position;
                sx = transform.position + Vector3.left * (minDistance / 2);
                dx = transform.position + Vector3.right * (minDistance / 2);
                index++;

                // Wraps index so the points are visited in order, cyclically.
                if (index >= points.Length)
                {
                    index = 0;
                }
            }
        }
    }

    enum DIRECTION
    { 
        LEFT = -1 , RIGHT = 1
    }


}
