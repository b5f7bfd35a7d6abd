/*
 * Drags a word tile with the mouse and drops it into a slot. While the tile overlaps a slot that
 * has an "activity" variable, the trigger callbacks keep that slot in holder. On release the tile
 * is parented to that slot and centred in it; otherwise it returns to its start. Reset clears the
 * slot, and on its first call it records the starting parent and position.
 */
using Unity.VisualScripting;
using UnityEngine;

public class ActivityMover : MonoBehaviour
{
    public Camera cam;
    private Transform holder;
    private Transform origPar;
    private Vector3 origPos;
    private Plane dragPlane;
    private Vector3 offset;
    public Activities activity;

    #region Drag Management
    void OnMouseDown(){
        dragPlane = new Plane(cam.transform.forward, this.transform.position);
        Ray camRay = cam.ScreenPointToRay(Input.mousePosition);
        dragPlane.Raycast(camRay, out float planeDist);
        // Offset keeps the grabbed point under the cursor: a tile at x 2 with the ray hitting 1.5
        // gives offset 0.5, so a cursor at 3 puts the tile at 3.5.
        offset = this.transform.position - camRay.GetPoint(planeDist);
        // Lifting the tile out of its slot empties that slot, so the slot can take a tile again.
        this.transform.SetParent(origPar, false);
    }

    void OnMouseDrag(){
        Ray camRay = cam.ScreenPointToRay(Input.mousePosition);
        dragPlane.Raycast(camRay, out float planeDist);
        this.transform.position = camRay.GetPoint(planeDist) + offset;
    }

    void OnMouseUp(){
        if (holder){
            transform.SetParent(holder, false);
            transform.localPosition = Vector3.zero;
        }
        else{
            this.transform.position = origPos;
        }
    }
    #endregion

    #region Drop Management
    void OnTriggerEnter2D(Collider2D collision){
        // A slot that already holds a tile is ignored.
        if (Variables.Object(collision).IsDefined("activity") && !collision.GetComponentInChildren<ActivityMover>()){
            holder = collision.transform;
        }
    }

    void OnTriggerExit2D(Collider2D collision){
        if (Variables.Object(collision).IsDefined("activity")){
            holder = null;
        }
    }
    #endregion

    #region Reset Management
    public void Reset(){
        holder = null;
        if (origPar){
            transform.SetParent(origPar, false);
        }
        else{
            origPar = transform.parent;
        }
        // A zero origPos counts as not yet recorded.
        if (origPos != Vector3.zero){
            transform.position = origPos;
        }
        else{
            origPos = transform.position;
        }
    }
    #endregion
}
