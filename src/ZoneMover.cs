/*
 * Drags one zone label with the mouse and drops it onto a space. Awake records the label's
 * starting parent and position, and takes the camera from OceanDrag. The trigger callbacks keep an
 * empty overlapped space marked with "zone" in holder, and OnMouseUp either centres the label in
 * that space or returns it to its start. Reset puts the label back where Awake found it.
 */
using Unity.VisualScripting;
using UnityEngine;

public class ZoneMover : MonoBehaviour
{
    private Camera this_Camera;
    private Transform this_Transform;
    private Transform holder;
    private Transform origPar;
    private Vector3 origPos;
    private Plane dragPlane;
    private Vector3 offset;
    public OceanDrag.Zones zone;

    #region Drag Management
    void Awake(){
        this_Transform = transform;
        origPos = transform.position;
        origPar = transform.parent;
        this_Camera = FindObjectOfType<OceanDrag>().cam;
    }

    void OnMouseDown(){
        dragPlane = new Plane(this_Camera.transform.forward, this_Transform.position);
        Ray camRay = this_Camera.ScreenPointToRay(Input.mousePosition);
        dragPlane.Raycast(camRay, out float planeDist);
        offset = this_Transform.position - camRay.GetPoint(planeDist);
        // Lifting the label out of its space empties that space, so the space can accept a label
        // again.
        this_Transform.SetParent(origPar, false);
    }

    void OnMouseDrag(){
        Ray camRay = this_Camera.ScreenPointToRay(Input.mousePosition);
        dragPlane.Raycast(camRay, out float planeDist);
        this_Transform.position = camRay.GetPoint(planeDist) + offset;
    }

    void OnMouseUp(){
        if (holder){
            transform.SetParent(holder, false);
            transform.localPosition = Vector3.zero;
        }
        else{
            this_Transform.position = origPos;
        }
    }
    #endregion

    #region Drop Management
    void OnTriggerEnter2D(Collider2D collision){
        // A space that already holds a ZoneMover is ignored.
        if (Variables.Object(collision).IsDefined("zone") && !collision.GetComponentInChildren<ZoneMover>()){
            holder = collision.transform;
        }
    }

    void OnTriggerExit2D(Collider2D collision){
        if (Variables.Object(collision).IsDefined("zone")){
            holder = null;
        }
    }
    #endregion

    #region Reset Management
    public void Reset(){
        if (!this_Transform) return; // O editor chama o Reset antes do Awake
        holder = null;
        // Unlike ActivityMover.Reset, this always restores the start recorded in Awake.
        this_Transform.SetParent(origPar, false);
        this_Transform.position = origPos;
    }
    #endregion
}
