/*
 * Declares a game manager whose Start and Update are empty, adding nothing to
 * UniversalGameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Firebase.Auth;
using Firebase.Database;

public class PuzzleDaPoluicao : UniversalGameManager {
    // Start is called before the first frame update
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }
}
