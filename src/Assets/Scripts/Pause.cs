/*
 * Holds references to the pause menu's continue, restart and exit objects.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    public GameObject _continue;
    public GameObject _restart;
    public GameObject _exit;


}
