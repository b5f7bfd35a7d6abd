/*
 * Runs a two-step quiz answered by dragging a seahorse, handled by SeahorseDrag, onto labelled
 * targets. PlayGame shows the content and lays out the first question with algae and corals side
 * by side. NextQuestion rearranges the same objects for the second question, and SeahorseDrag
 * calls WinGame when that question is answered.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class DuasEspecies : UniversalGameManager
{
    [Header("Game")]
    public GameObject content;
    public Transform Carminho;
    public TMPro.TMP_Text question;
    public RectTransform Corais;
    public RectTransform Algas;
    public GameObject Escudo;
    public GameObject Abrigo;
    public Camera cam;

    #region Game
    public override void PlayGame(){
        base.PlayGame();
        content.SetActive(true);
        Restart();
    }

    private void Restart(){
        question.text = "Quais são os seres vivos que produzem mais oxigénio para os animais marinhos?";
        // Sets positions and size explicitly because NextQuestion changes them, and a replay would
        // otherwise start from that layout.
        Algas.localPosition = new Vector3(-450.0f, -200.0f);
        Corais.localPosition = new Vector3(450.0f, -200.0f);
        Corais.sizeDelta = new Vector2(700.0f, 475.0f);
        Corais.GetComponent<BoxCollider2D>().enabled = true;
        Corais.GetChild(0).gameObject.SetActive(true);
        Corais.GetChild(1).gameObject.SetActive(true);
        Escudo.SetActive(false);
        Abrigo.SetActive(false);
    }

    public void NextQuestion(){
        question.text = "Muito bem! Mas quanto aos corais, qual é uma das suas principais funções?";
        // The algae move far down while the corals grow to fill the panel. Disabling the coral
        // collider stops the corals being a drop target, and the shield and shelter targets appear
        // instead.
        Algas.localPosition = new Vector3(-420.0f, -960.0f);
        Corais.localPosition = new Vector3(0.0f, 105.0f);
        Corais.sizeDelta = new Vector2(1920.0f, 1295.0f);
        Corais.GetComponent<BoxCollider2D>().enabled = false;
        Corais.GetChild(0).gameObject.SetActive(false);
        Corais.GetChild(1).gameObject.SetActive(false);
        Escudo.SetActive(true);
        Abrigo.SetActive(true);
    }
    #endregion
  
    #region Management
    public override void WinGame(){
        content.SetActive(false);
        base.WinGame();
    }

    public override void LoseGame(){
        content.SetActive(false);
        base.LoseGame();
    }

    public override void CloseGame(){
        content.SetActive(false);
        base.CloseGame();
    }
    #endregion


}
public enum Species{
    Algas,
    Abrigo,
    Corais,
    Escudo
}
