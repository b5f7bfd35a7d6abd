/*
 * Moves one floating item across the screen while the game isn't frozen and the options menu is
 * closed, and passes clicks on it to the game's Answer.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrifterController : MonoBehaviour
{
    /* Code for a piece of floating garbage. */

    public DrifterScriptableObject data;

    [Header("Controllers")]
    public LixoNoOceano mainGame;
    public OptionsManager options;

    private void Start(){
        GetComponent<Image>().sprite = data.Icon;
    }

    private void Update(){
        if (!mainGame.zaWarudo && options.state == Options.Closed){
            this.transform.position += this.transform.right * 0.025f;
            // Destroys the item once its local x leaves the range -1000 to 1000.
            if (this.transform.localPosition.x != Mathf.Clamp(this.transform.localPosition.x, -1000.0f, 1000.0f)){
                Destroy(this.gameObject);
            }
        }
    }

    private void OnMouseUpAsButton(){
        if (!mainGame.zaWarudo && options.state == Options.Closed){
            mainGame.Answer(this);
        }
    }
}
