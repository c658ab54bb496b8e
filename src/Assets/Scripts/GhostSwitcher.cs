/*
 * Moves the player's ghost onto a clicked Utente and then keeps it there. SwitchTo accepts a
 * target only within raggio_visivo and inside a vertical band of ±range around the ghost. Update
 * then freezes every Utente, lerps the visible ghost toward the target and, once it is within
 * tolerance, plays a sound and hides the ghost. It then gives the target a solid collider and
 * calls StartPossesion. After arrival the ghost follows the target's position every frame.
 */
using UnityEngine;

public class GhostSwitcher : MonoBehaviour
{
    [Range(0f, 1f)]
    [Header("velocità di movimento tra il punto dove sei e l'utente")]
    public float speedSwitch;
    [Range(0f, 1f)]
    [Header("range")]
    public float range;
    [Header("animator")]
    public Animator anim;
    [Header("la distanza tollerata dall'utente per poter dire di averlo posseduto")]
    public float tolerance = 0.5f; //la distanza tollerata dall'utente per poter dire di averlo posseduto
    [Header("raggio visivo")]
    public float raggio_visivo = 10f;

    bool canSwitch;
    GameObject target;

    public void SwitchTo(GameObject target)
    {

        // For example, with the ghost at y = 2 and range 0.5, only targets with y strictly between
        // 1.5 and 2.5 qualify.
        float upRange = transform.position.y + range;
        float bottomRange = transform.position.y - range;
        if (Vector3.Distance(transform.position, target.transform.position) <= raggio_visivo
            && target.transform.position.y > bottomRange && target.transform.position.y < upRange)
        {
            this.target = target;
            canSwitch = true;
        }
        else
        {
            Debug.Log("sono troppo lontano o non sei un utente");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (canSwitch)
        {
            // During the flight all Utente are stopped and made triggers each frame, and only the
            // target's collider is made solid again on arrival.
            ResetMovements();
            anim.gameObject.SetActive(true);
            // Each frame covers the speedSwitch fraction of the remaining gap; with speedSwitch
            // 0.1, a distance of 10 becomes 9.
            Vector3 new_position = Vector3.Lerp(transform.position, target.transform.position, speedSwitch);
            // Rotating 180 degrees around y mirrors the ghost when it moves right.
            transform.eulerAngles = new_position.x > transform.position.x ? new Vector3(0, 180, 0) : Vector3.zero;
            anim.SetInteger("state", 1);
            transform.position = new_position;
            
            if(Vector3.Distance(transform.position,target.transform.position) < tolerance)
            {
                GameObject.Find("Possessione").GetComponent<AudioSource>().Play();
                anim.gameObject.SetActive(false);
                target.GetComponent<Collider2D>().isTrigger = false;
                target.GetComponent<Utente>().StartPossesion();
                canSwitch = false;
            }
        }
        // Once possession is done, the ghost snaps to the target every frame.
        if (target != null && !canSwitch)
        {
            transform.position = target.transform.position;
        }
    }

    void ResetMovements()
    {
        foreach (Utente element in FindObjectsOfType<Utente>())
        {
            element.canMove = false;
            element.GetComponent<Collider2D>().isTrigger = true;
            element.StopWalk();
        }
    }
}
