/*
 * Runs a two-stop elevator whose doors are sopra (top) and sotto (bottom), each with an Animator
 * "isClosed" flag and an AscensoreTrigger. A collision on a door calls Use, which stops the user
 * and raises both doors' sprites to the upper sorting layer. It then starts a coroutine that
 * closes the current door, waits, moves the user to the other door, opens that door, waits again
 * and restores the layers. isUp records the car's floor, and inUse blocks a second ride until the
 * first ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ascensore : MonoBehaviour
{
    public GameObject sopra;
    public GameObject sotto;
    bool isUp;
    bool inUse;
    

    void Start()
    {
        // The top door starts closed and the bottom one open, which matches isUp starting false
        // with the car at the bottom.
        sopra.GetComponent<Animator>().SetBool("isClosed",true);
        sotto.GetComponent<Animator>().SetBool("isClosed",false);

    }

    public void Use(GameObject target)
    {
        // Collisions arriving during the six-second ride are ignored.
        if (inUse) return;
        inUse = true;
        target.GetComponent<Utente>().StopWalk();
        target.GetComponentInChildren<Animator>().SetBool("isWalking", false);
        sotto.GetComponent<AscensoreTrigger>().LayerUp();
        sopra.GetComponent<AscensoreTrigger>().LayerUp();
        StartCoroutine(_use(target));
    }
    IEnumerator _use(GameObject target)
    {
        Debug.Log(target.name);
        target.GetComponent<Utente>().canMove = false;
        if (isUp)
        {
            sopra.GetComponent<Animator>().SetBool("isClosed", true);
            // Both sound objects are looked up by name, so "AscensoreChiudi" and "AscensoreApri"
            // must exist in the scene.
            GameObject.Find("AscensoreChiudi").GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(3);
            target.transform.position = sotto.transform.position;
            GameObject.Find("AscensoreApri").GetComponent<AudioSource>().Play();
            sotto.GetComponent<Animator>().SetBool("isClosed", false);
            yield return new WaitForSeconds(3);
        }
        else
        {
            sotto.GetComponent<Animator>().SetBool("isClosed", true);
            GameObject.Find("AscensoreChiudi").GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(3);
            target.transform.position = sopra.transform.position;
            GameObject.Find("AscensoreApri").GetComponent<AudioSource>().Play();
            sopra.GetComponent<Animator>().SetBool("isClosed", false);
            yield return new WaitForSeconds(3);
        }
        sotto.GetComponent<AscensoreTrigger>().LayerDown();
        sopra.GetComponent<AscensoreTrigger>().LayerDown();
        // The floor flips only after the whole ride, so the next Use leaves from the door the user
        // arrived at.
        isUp = !isUp;
        inUse = false;
        target.GetComponent<Utente>().canMove = true;
    }
}
