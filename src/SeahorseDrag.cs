/*
 * Drags the seahorse across the DuasEspecies quiz and answers with the target it is dropped on.
 * The trigger callbacks keep any overlapped object with a "species" variable in holder. On
 * release, Algas moves the quiz to its second question, Abrigo wins it, and any other species
 * flashes that target's border red. In every case the seahorse then snaps back to its start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Unity.VisualScripting;

public class SeahorseDrag : MonoBehaviour
{
    private Camera this_Camera;
    private Transform this_Transform;
    private Transform origPar;
    private Vector3 origPos;
    private Plane dragPlane;
    private Vector3 offset;
    public Transform holder;
    private DuasEspecies duasEspecies;

    #region Drag Management
    void Awake(){
        this_Transform = transform;
        origPos = transform.position;
        origPar = transform.parent;
        // The camera comes from the quiz manager, so a DuasEspecies must exist when this object
        // wakes.
        duasEspecies = FindObjectOfType<DuasEspecies>();
        this_Camera = duasEspecies.cam;
    }

    void OnMouseDown(){
        dragPlane = new Plane(this_Camera.transform.forward, this_Transform.position);
        Ray camRay = this_Camera.ScreenPointToRay(Input.mousePosition);
        dragPlane.Raycast(camRay, out float planeDist);
        // The offset keeps the grabbed point under the cursor instead of snapping the seahorse's
        // centre to it.
        offset = this_Transform.position - camRay.GetPoint(planeDist);
        this_Transform.SetParent(origPar, false);
    }

    void OnMouseDrag(){
        Ray camRay = this_Camera.ScreenPointToRay(Input.mousePosition);
        dragPlane.Raycast(camRay, out float planeDist);
        this_Transform.position = camRay.GetPoint(planeDist) + offset;
    }

    void OnMouseUp(){
        if (holder){
            switch ((Species)Variables.Object(holder).Get("species")){
                case Species.Algas:
                    duasEspecies.NextQuestion();
                    break;
                case Species.Abrigo:
                    duasEspecies.WinGame();
                    break;
                default:
                    // StartCoroutine runs OnWrong up to its first yield right away, so OnWrong
                    // reads holder before the next line clears it.
                    StartCoroutine(OnWrong());
                    break;
            }
        }
        holder = null;
        this_Transform.position = origPos;
    }
    #endregion

    #region Drop Management
    void OnTriggerEnter2D(Collider2D collision){
        if (Variables.Object(collision).IsDefined("species")){
            holder = collision.transform;
        }
    }

    void OnTriggerExit2D(Collider2D collision){
        if (Variables.Object(collision).IsDefined("species")){
            holder = null;
        }
    }

    public IEnumerator OnWrong(){
        // The target's second child is used as its border image.
        Image border = this.holder.GetChild(1).GetComponent<Image>();
        float t = 0.0f;
        while (t < 1.0f){
            t += Time.deltaTime / 0.25f;
            if (t > 1.0f){
                t = 1.0f;
            }
            // Each half of the flash lasts about 0.25 s.
            border.color = Color.Lerp(Color.white, Color.red, t);
            yield return null;
        }
        t = 0.0f;
        while (t < 1.0f){
            t += Time.deltaTime / 0.25f;
            if (t > 1.0f){
                t = 1.0f;
            }
            border.color = Color.Lerp(Color.red, Color.white, t);
            yield return null;
        }
    }
    #endregion
}
