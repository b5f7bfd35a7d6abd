/*
 * Builds the bookshelf UI from Books and BooksProgress, two lists that must line up by index, and
 * runs the animations that slide the shelf and the PDA tablet in and out. GenerateShelf creates
 * the shelves and cover images, marks a book with no pages or a missing game as unavailable, and
 * shades each available cover by its progress. Clicking an available cover goes through
 * PointerClick to UpdateProgress, which merges the progress, refreshes that cover and sends page
 * and game values to Firebase. The shelf toggles on a mouse click on this object's collider. The
 * PDA opens and closes through a chain of coroutines. Hover text is set through Visual Scripting
 * object variables that the Hover tooltip reads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Unity.VisualScripting;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Per-book progress: the number of pages read so far and done flags for three games, indexed 0 to
/// 2.
/// </summary>
public class BooksProgress
{
    public int readPages;
    public bool[] games = new bool[3];

    public BooksProgress(int newPages, bool game0, bool game1, bool game2)
    {
        readPages = newPages;
        games[0] = game0;
        games[1] = game1;
        games[2] = game2;
    }
}

public class Library : MonoBehaviour
{
    public List<BookScriptableObject> Books = new List<BookScriptableObject>(); //Lista de todos os livros da biblioteca
    public List<BooksProgress> BooksProgress = new List<BooksProgress>(); //Progresso dos Livros
    [HideInInspector] public List<Image> covers; //Capas dos livros geradas na prateleira.
    public BookManager PDA; //Script do tablet que abre os livros

    public Collider2D shelfButton; //Botão invisível por cima da estante para abrir a mesma.
    private bool shelfOpen = false;
    public Transform shelves; //objeto com o componente de content do scrollRect.
    public Transform shelfPrefab; //Prefab da prateleira.
    public Image coverPrefab; //Prefab da imagem da capa do livro
    public Image fullCover; //Imagem da capa do livro que aparece em cima da estante 
    public BackCoverManager backCover; //Objeto que aparece em contraposição a capa e as informações do livro.
    public ScrollRect scrollView; //Elemento scrollView
    public GameObject blackout; //Tela preta pra transição do PDA.
    public GameObject hoverTarget; //Item para trocar o texto de acordo com estante aberta ou fechada.

    /// <summary>
    /// Book and progress last passed to PointerClick; UpdateProgress, Read and the parameterless
    /// PointerClick all read them, so they must be set before any of those run.
    /// </summary>
    private BookScriptableObject currBook;
    private BooksProgress currProgress;
    /// <summary>
    /// Found in Start and used by UpdateProgress and LogOut.
    /// </summary>
    private FirebaseManager firebase;

    private void Start()
    {
        firebase = FindObjectOfType<FirebaseManager>();
    }

    public void GenerateShelf()
    {
        // The true argument includes inactive objects, since the tooltip is kept inactive while
        // hidden.
        var hover = FindObjectOfType<Hover>(true);
        var eventTrigger = hoverTarget.GetComponent<EventTrigger>();
        // Drops the third entry on hoverTarget, which is the click entry from Hover.AssignTrigger
        // when that was the first to add entries, so a click no longer hides the tooltip; the new
        // entry re-reads the Hover variable so the label shows the current shelf text.
        eventTrigger.triggers.RemoveAt(2);
        var click = new EventTrigger.Entry();
        click.eventID = EventTriggerType.PointerClick;
        click.callback.AddListener((eventData) =>
        {
            hover.GetComponentInChildren<TMPro.TMP_Text>().text = hoverTarget.Object().Get("Hover").ToString().Trim();
        });
        eventTrigger.triggers.Add(click);
        // Example: 13 books give 13 / 6 = 2 plus one for the remainder, so 3 shelves; anywhere
        // from 0 to 12 books still gets the minimum of 2.
        int shelfCount = Books.Count / 6;//Cada estante conta com 6 livros (2 linhas de 3)
        if (Books.Count % 6 > 0) shelfCount++;
        if (shelfCount < 2) shelfCount = 2;
        var shelfRect = shelves.GetComponent<RectTransform>();
        for (int j = 0; j < shelves.childCount; j++) Destroy(shelves.GetChild(j).gameObject); //Remove as prateleiras e capas de um login anterior.
        covers.Clear();
        shelfRect.sizeDelta = new Vector2(960, 540 + (510) * (shelfCount - 1)); //Alterando o tamanho da estante para receber varias prateleiras.
        List<Transform> newShelves = new List<Transform>();
        for (int j = 0; j < shelfCount; j++)//Gerando prateleiras
        {
            newShelves.Add(Instantiate(shelfPrefab));
            newShelves[j].SetParent(shelves, false);
            // Example with 3 shelves: height 1560, so the shelf y values are 510 - 780 = -270,
            // then -780 and -1290, each 510 apart, with x at half the width, 480.
            newShelves[j].localPosition = new Vector3((0 + shelfRect.sizeDelta.x / 2), (255)*(shelfCount-1) - 510 * j - shelfRect.sizeDelta.y / 2, 0);//Posicionando prateleiras
        }

        for (int k = 0; k < newShelves.Count; k++)
        {
            for (int j = 0; j < 2; j++)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Six books per shelf, three per row; the break only leaves the current row,
                    // but every later index is also past the end, so the remaining rows stop at
                    // once too.
                    int bookNum = 6 * k + 3 * j + i;
                    if (bookNum >= Books.Count) break;
                    covers.Add(Instantiate(coverPrefab));//Gerando e posicionando capas dos livros
                    covers[covers.Count-1].transform.SetParent(newShelves[k], false);
                    // Columns sit at x -255, 0 and 255; rows at y 125 and -130.
                    covers[covers.Count-1].transform.localPosition = new Vector3((-255 + 255 * i), (125) - 255 * j, 0);//Posicionando capas
                    covers[covers.Count-1].sprite = Books[bookNum].FrontCover;

                    //Desabilita e torna inativa a imagem de blockCover já que o livro está trancado.
                    if (Books[bookNum].Pages.Count == 0 || Books[bookNum].Games.Contains(null))
                    {
                        covers[covers.Count-1].transform.GetChild(0).GetComponent<Image>().fillAmount = 1;
                        covers[covers.Count-1].transform.GetChild(1).gameObject.SetActive(true);
                        covers[covers.Count-1].Object().Set("Hover", "Indisponível - " + Books[bookNum].Title);
                        hover.AssignTrigger(covers[covers.Count-1].gameObject);
                        // Removes the click entry AssignTrigger just added, so clicking a locked
                        // cover leaves its tooltip showing; this assumes the new cover had no
                        // earlier entries.
                        covers[covers.Count-1].gameObject.GetComponent<EventTrigger>().triggers.RemoveAt(2);
                    }
                    else
                    {
                        //Seta valor de leitura de acordo com o progresso.
                        for (int p = 0; p < this.BooksProgress[bookNum].readPages; p++)
                        {
                            // Marks the first readPages pages as read, so readPages must not
                            // exceed Pages.Count; Games must hold at least three entries for the
                            // loops below.
                            Books[bookNum].Pages[p].isRead = true;
                        }
                        for (int p = 0; p < 3; p++)
                        {
                            Books[bookNum].Games[p].isDone = this.BooksProgress[bookNum].games[p];
                        }

                        float percentOpen = 0;
                        int gamesDone = 0;

                        for (int p = 0; p < 3; p++)
                        {
                            if (Books[bookNum].Games[p].isDone) gamesDone++;
                        }
                        // Example: all pages read and 2 games done gives 0.5 + 0.30 = 0.8, so the
                        // overlay fill is 0.2; unfinished pages with 2 games done gives 0.5 and a
                        // fill of 0.5.
                        if (this.BooksProgress[bookNum].readPages == Books[bookNum].Pages.Count)
                        {
                            percentOpen += 0.5f + gamesDone switch
                            {
                                1 => 0.15f,
                                2 => 0.30f,
                                3 => 0.50f,
                                _ => 0
                            };
                        }
                        else
                        {
                            percentOpen += 0.25f * gamesDone;
                        }
                        covers[covers.Count-1].transform.GetChild(0).GetComponent<Image>().fillAmount = 1 - percentOpen;
                        covers[covers.Count-1].Object().Set("Hover", "Abrir - " + Books[bookNum].Title);
                        hover.AssignTrigger(covers[covers.Count-1].gameObject);
                        var eventTriggerBook = covers[covers.Count-1].GetComponent<EventTrigger>();
                        var clickBook = new EventTrigger.Entry();
                        clickBook.eventID = EventTriggerType.PointerClick;
                        clickBook.callback.RemoveAllListeners();
                        // bookNum is declared inside the loop body, so each listener captures its
                        // own book index.
                        clickBook.callback.AddListener((eventData) =>
                        {
                            PointerClick(Books[bookNum], this.BooksProgress[bookNum], true);
                        });
                        eventTriggerBook.triggers.Add(clickBook);
                    }
                }
            }
        }
        scrollView.enabled = shelfCount > 2; //Se estante tem até duas prateleiras desativa o scroll.
        // The shelf is left flagged closed, matching the position LogOut restores.
        shelfOpen = false;
    }

    private void OnMouseUpAsButton()
	{
        StartCoroutine(MoveShelf());//Lanca a Coroutine para mover a estante
    }

    /// <summary>
    /// Slides the scroll view between y -1080 (closed) and 0 (open); the flag and the hover text
    /// flip before the motion starts. At a rate of 2 the slide takes about half a second, and the
    /// last assignment snaps it exactly onto the target.
    /// </summary>
    private IEnumerator MoveShelf()
    {
        Vector3 from = shelfOpen ? Vector3.zero : new Vector3(0, -1080, 0);
        Vector3 to = shelfOpen ? new Vector3(0, -1080, 0) : Vector3.zero;
        shelfOpen = !shelfOpen;
        hoverTarget.Object().Set("Hover", shelfOpen ? "Fechar Estante" : "Abrir Estante");

        float percentage = 0;
        while (percentage < 1)
        {
            percentage += Time.deltaTime * 2; //Velodiade da movimentacao
            scrollView.transform.localPosition = Vector3.Lerp(from, to, percentage);
            yield return null;
        }

        scrollView.transform.localPosition = to;
        StopCoroutine(MoveShelf());
    }

    /// <summary>
    /// Re-applies the current book without starting the PDA animation, so an earlier call with
    /// arguments must have set currBook and currProgress.
    /// </summary>
    public void PointerClick() => PointerClick(currBook, currProgress, false);

    /// <summary>
    /// The book is stored first because UpdateProgress reads currBook and currProgress. From a
    /// cover click the same progress object is passed in, so the merge changes nothing, but the
    /// cover and Firebase are still refreshed. The shelf button stays disabled while a book is
    /// shown.
    /// </summary>
    public void PointerClick(BookScriptableObject newBook, BooksProgress newProgress, bool click)
    {
        currBook = newBook;
        currProgress = newProgress;
        UpdateProgress(currBook.Title, currProgress);
        fullCover.sprite = currBook.FullCover;
        fullCover.gameObject.SetActive(true);
        if (click) StartCoroutine(TogglePDA(true));
        shelfButton.enabled = false;
        backCover.Init(null, currBook.Games, currProgress.readPages, currBook.Pages.Count);
    }

    /// <summary>
    /// Opening runs the slide, then the power colour, then the screen scale, each waiting for the
    /// one before; closing runs them in reverse. The power button stays non-interactable until the
    /// whole sequence ends.
    /// </summary>
    private IEnumerator TogglePDA(bool open)
    {
        PDA.power.interactable = false;
        if (open)
        {
            blackout.SetActive(true);
            PDA.optionsBtn.SetActive(false);
            yield return StartCoroutine(MovePDA(open));
            yield return StartCoroutine(PowerPDA(open));
            yield return StartCoroutine(ScreenPDA(open));
        }
        else
        {
            yield return StartCoroutine(ScreenPDA(open));
            yield return StartCoroutine(PowerPDA(open));
            yield return StartCoroutine(MovePDA(open));
            PDA.optionsBtn.SetActive(true);
            blackout.SetActive(false);
        }
        PDA.power.interactable = true;
        StopCoroutine(TogglePDA(open));
    }

    private IEnumerator MovePDA(bool open)
    {
        Vector3 from, to;
        from = open ? new Vector3(-1850, 0, 0) : new Vector3(135, 0, 0);//- 1850 = fora da tela || 135 = Posição padrão do PDA.
        to = open ? new Vector3(135, 0, 0) : new Vector3(-1850, 0, 0);

        float percentage = 0;
        while (percentage < 1)
        {
            percentage += Time.deltaTime * 2;
            PDA.transform.localPosition = Vector3.Lerp(from, to, percentage);
            yield return null;
        }
        PDA.transform.localPosition = to;
        StopCoroutine(MovePDA(open));
    }

    /// <summary>
    /// Fades the colour of the PDA's Image between two fixed colours over about half a second.
    /// </summary>
    private IEnumerator PowerPDA(bool open)
    {
        Color32 from, to;
        from = open ? new Color32(100, 100, 100, 225) : new Color32(0, 75, 100, 225);
        to = open ? new Color32(0, 75, 100, 225) : new Color32(100, 100, 100, 225);
        var power = PDA.GetComponent<Image>();

        float percentage = 0;
        while (percentage < 1)
        {
            percentage += Time.deltaTime * 2;
            power.color = Color32.Lerp(from, to, percentage);
            yield return null;
        }
        power.color = to;
        StopCoroutine(PowerPDA(open));
    }
    /// <summary>
    /// Opening grows the screen from half width and zero height to full scale at a rate of 4, about
    /// a quarter second; closing shrinks it back.
    /// </summary>
    private IEnumerator ScreenPDA(bool open)
    {
        Vector3 from, to;
        from = open ? new Vector3(0.5f, 0, 1) : Vector3.one;
        to = open ? Vector3.one : new Vector3(0.5f, 0, 1);

        float percentage = 0;
        while (percentage < 1)
        {
            percentage += Time.deltaTime * 4;
            PDA.screen.localScale = Vector3.Lerp(from, to, percentage);
            yield return null;
        }

        PDA.screen.localScale = to;
        StopCoroutine(ScreenPDA(open));
    }

    /// <summary>
    /// Hides the large cover and collapses the info box before handing the current book and
    /// progress to the PDA.
    /// </summary>
    public void Read()
    {
        fullCover.gameObject.SetActive(false);
        backCover.infoBox.localScale = Vector3.zero;
        backCover.infoOpen = false;
        PDA.SetBook(currBook, currProgress);
    }
    /// <summary>
    /// Clears the cover sprite, re-enables the shelf button and collapses the info box while the
    /// closing sequence plays.
    /// </summary>
    public void ClosePDA()
    {
        fullCover.sprite = null;
        StartCoroutine(TogglePDA(false));
        shelfButton.enabled = true;
        backCover.infoBox.localScale = Vector3.zero;
    }

    /// <summary>
    /// Finds the cover by title; a title not in Books gives index -1, and covers[-1] throws. Read
    /// pages only grow and a game flag stays true once set, so older or partial progress never
    /// undoes saved progress.
    /// </summary>
    public void UpdateProgress(string title, BooksProgress newProgress)
    {
        int index = Books.FindIndex(book => book.Title == title);
        if (this.currProgress.readPages < newProgress.readPages) this.currProgress.readPages = newProgress.readPages;//Atualiza página somente se for maior que registrada
        for (int p = 0; p < 3; p++)
        {
            if (this.currProgress.games[p] == false) this.currProgress.games[p] = newProgress.games[p];
            this.currBook.Games[p].isDone = this.currProgress.games[p];
        }
        //Calcula percentual do livro
        int gamesDone = 0;
        for (int p = 0; p < 3; p++)
        {
            if (this.currProgress.games[p]) gamesDone++;
        }
        float percentOpen = 0;
        // Same formula as in GenerateShelf: finished pages earn 0.5 plus a bonus per game,
        // unfinished pages earn 0.25 per game.
        if (this.currProgress.readPages == currBook.Pages.Count)
        {
            percentOpen += 0.5f + gamesDone switch
            {
                1 => 0.15f,
                2 => 0.30f,
                3 => 0.50f,
                _ => 0
            };
        }
        else
        {
            percentOpen += 0.25f * gamesDone;
        }

        //Atualiza livro na estante
        covers[index].transform.GetChild(0).GetComponent<Image>().fillAmount = 1 - percentOpen;//backCover sendo preenchida pelo filho do livro.

        //Atualiza botão para abrir livro
        var eventTriggerBook = covers[index].GetComponent<EventTrigger>();
        var clickBook = new EventTrigger.Entry();
        clickBook.eventID = EventTriggerType.PointerClick;
        clickBook.callback.RemoveAllListeners();
        clickBook.callback.AddListener((eventData) =>
        {
            PointerClick(Books[index], this.BooksProgress[index], true); //O livro desta capa, não o que estiver aberto quando se clica.
        });
        eventTriggerBook.triggers[eventTriggerBook.triggers.Count - 1] = clickBook; //Substitui o clique que abre o livro, gerado por último.
        backCover.CalculateProgress(currBook.Games, currProgress.readPages, currBook.Pages.Count);//Calcula quantos por centos da backcover esta sendo dependendo do progresso é preenchido
        // Firebase receives the values of newProgress as passed: one call for the page count and
        // one for each game index from 0 to 2.
        firebase.UpdatePageNumberToFirebase(title, newProgress.readPages);
        for (int i = 0; i < 3; i++)
        {
            firebase.UpdateGamesToFirebase(title, i.ToString(), newProgress.games[i]);
        }
    }

    /// <summary>
    /// Moves the shelf back to its closed position and resets the flag before signing out, so the
    /// next login starts with the shelf closed.
    /// </summary>
    public void LogOut()
    {
        scrollView.transform.localPosition = new Vector3(0, -1080, 0);
        shelfOpen = false;
        firebase.OnSignOutButtonClick();
    }
}
