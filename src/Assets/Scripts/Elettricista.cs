/*
 * Each frame, casts a ray in the Utente's facing direction. The first "Riparabile" object it hits
 * starts a five-second repair: the character is frozen with the "isRiparating" animation, then the
 * object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Elettricista : MonoBehaviour
{
    public float length;
    bool isWorking;

    void Start()
    {
        
    }
    
    void Update()
    {
        int direzione = GetComponent<Utente>().direzione;
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, Vector2.right * direzione, length);
        foreach (RaycastHit2D hit in hits)
        {
            if (!isWorking && hit.collider.tag == "Riparabile")
            {
                // isWorking is set before the coroutine starts, so further hits in this frame or
                // later frames start no second repair until Repair clears it.
                isWorking=true;
                StartCoroutine(Repair(hit.transform.gameObject));
            }
            Debug.DrawLine(transform.position, transform.position + Vector3.right * direzione * length, Color.red);
        }
       
    }

    IEnumerator Repair(GameObject guasto)
    {
        GetComponentInChildren<Animator>().SetBool("isRiparating", true);
        GetComponent<Utente>().canMove = false;
        yield return new WaitForSeconds(5);
        GetComponent<Utente>().canMove = true;
        Destroy(guasto);
        GetComponentInChildren<Animator>().SetBool("isRiparating", false);
        isWorking = false;
    }
}
