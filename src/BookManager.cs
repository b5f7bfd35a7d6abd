using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Page
{
    public Sprite Image;
    public Sound Narration;
    public bool isRead;

    /// <summary>
    /// Constructor to create a list of copies of this object.
    /// </summary>
    /// <param name="newPage"></param>
    public Page(Page newPage)
    {
        this.Image = newPage.Image;
        this.Narration = newPage.Narration;
        this.isRead = false;
    }
}

public class BookManager : MonoBehaviour
{
    [Header("Book Imports")]
    private string Title;
    private Sprite FrontCover;
    List<Page> Pages = new ();
    private UniversalGameManager[] Games = new UniversalGameManager[3];

    [Header("General")]
    public BackCoverManager backCoverManager;
    public AudioManager audioManager;
    public GameObject optionsBtn;
    public Button power;
    public Transform screen;
    [HideInInspector] public bool zooming;
    Library library;

    [Header("Pages")]
    public float cooldown;
    public Image page;
    public Button prev;
    public Button next;
    int index = -1;
    public TMP_Text leftPageNum;
    public TMP_Text rightPageNum;
    int numPages;
    float readPages;
    bool skip;
    public GameObject proceed;

    [Header("Games stuff")]
    public Button readBtn;
    public Button zoomBtn;
    public Button gameBtn;
    public GameObject blackout;
    public GameObject gameIntro;
    public GameObject gameWin;
    public GameObject gameLose;
    int currGame;


    private void Awake()
    {
        library = FindObjectOfType<Library>();
    }

    /// <summary>
    /// Sets variables and content based on imported object from job progress and clicked book.
    /// </summary>
    /// <param name="newBook">New book to load pages and data from.</param>
    /// <param name="newProgress">Progress that has been read on the book.</param>
    public void SetBook(BookScriptableObject newBook, BooksProgress newProgress)
    {
        Title = newBook.Title;
        FrontCover = newBook.FrontCover;

        StopAllCoroutines(); // Termina a espera de leitura e limpa as páginas e os jogos de um livro que não foi fechado
        Pages.Clear();
        for (int i = 0; i < 3; i++)
        {
            if (Games[i] != null) Destroy(Games[i].gameObject);
        }

        for (int i = 0; i < newBook.Pages.Count; i++)
        {
            Pages.Add(new Page(newBook.Pages[i]));
        }

        readPages = newProgress.readPages;

        for (int i = 0; i < readPages; i++)
        {
            Pages[i].isRead = true;
        }

        numPages = Pages.Count;

        index = -1;
        page.gameObject.SetActive(true);
        page.sprite = FrontCover;
        CheckPage();

        for (int i = 0; i < 3; i++)
        {
            Games[i] = Instantiate(newBook.Games[i], Vector3.one * 1000, Quaternion.identity);

            Games[i].blackout = blackout;
            Games[i].gameIntro = gameIntro;
            Games[i].gameWin = gameWin;
            Games[i].gameLose = gameLose;
        }

        for (int i = 0; i < 3; i++)
        {
            Games[i].isDone = newProgress.games[i];
        }

        backCoverManager.Init(Title, Games, readPages, numPages);
    }

    /// <summary>
    /// Goes to the last page. Stops previous audio.
    /// </summary>
    public void Prev()
    {
        skip = false;
        proceed.SetActive(false);

        StopAllCoroutines(); // Termina a espera de leitura da página que se deixa
        audioManager.StopAll();

        if (index >= numPages)
        {
            page.gameObject.SetActive(true);

            backCoverManager.infoBox.localScale = Vector3.zero;
            backCoverManager.infoOpen = false;
            backCoverManager.gameObject.SetActive(false);
        }

        index--;

        if (index < 0)
        {
            page.sprite = FrontCover;
        }
        else
        {
            page.sprite = Pages[index].Image;
        }
        CheckPage();
    }

    /// <summary>
    /// Goes to the next page. Stops previous audio.
    /// </summary>
    public void Next()
    {
        audioManager.StopAll();

        bool toDo = false;

        for (int i = 0; i < 3; i++)
        {
            if (Games[i].page == (index + 1) * 2 || Games[i].page == (index + 1) * 2 + 1)
            {
                toDo = !Games[i].isDone;
                break;
            }
        }

        if (toDo && !skip)
        {
            skip = true;
            proceed.SetActive(true);
            return;
        }

        skip = false;
        proceed.SetActive(false);

        index++;

        if (index >= numPages)
        {
            page.gameObject.SetActive(false);

            library.UpdateProgress(Title, new BooksProgress((int)readPages, Games[0].isDone, Games[1].isDone, Games[2].isDone));
            backCoverManager.CalculateProgress(Games, readPages, numPages);
            backCoverManager.gameObject.SetActive(true);
        }
        else
        {
            page.sprite = Pages[index].Image;
        }
        CheckPage();
    }

    /// <summary>
    /// Checks data accorss all sources as to disable or enable buttons as well as numbering for the current page.
    /// </summary>
    public void CheckPage()
    {
        zooming = true;
        ToggleZoom();

        if (index <= -1 || index >= numPages)
        {
            readBtn.interactable = false;
            zoomBtn.interactable = false;
            gameBtn.interactable = false;
        }
        else
        {
            leftPageNum.text = (((index + 1) * 2) - 1).ToString();
            rightPageNum.text = ((index + 1) * 2).ToString();

            readBtn.interactable = Pages[index].Narration.clip != null;
            zoomBtn.interactable = true;

            gameBtn.interactable = false;
            currGame = -1;

            for (int i = 0; i < 3; i++)
            {
                if (Games[i].page == (index + 1) * 2 || Games[i].page == (index + 1) * 2 + 1)
                {
                    gameBtn.interactable = true;
                    currGame = i;
                }
            }
        }

        prev.interactable = index >= 0;

        if (index >= numPages)
        {
            next.interactable = false;
        }
        else if (index <= -1 || Pages[index].isRead)
        {
            next.interactable = true;
        }
        else
        {
            StartCoroutine(Reading());
        }
    }

    /// <summary>
    /// Coroutine that makes sure user waits a bit before going to the next page, enabling them to read first.
    /// </summary>
    private IEnumerator Reading()
    {
        next.interactable = false;

        yield return new WaitForSecondsRealtime(cooldown);

        Pages[index].isRead = true;
        readPages++;
        next.interactable = true;

        library.UpdateProgress(Title, new BooksProgress((int)readPages, Games[0].isDone, Games[1].isDone, Games[2].isDone));

        StopCoroutine(Reading());
    }

    /// <summary>
    /// Plays the narration of the current page.
    /// </summary>
    public void Narrate()
    {
        audioManager.PlayImported(Pages[index].Narration);
    }

    /// <summary>
    /// Switches the book_open sprite between the two zoom options.
    /// </summary>
    public void ToggleZoom()
    {
        zooming = !zooming;
        page.transform.localScale = zooming ? Vector3.one * 2 : Vector3.one;

        if (!zooming)
        {       
            page.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Sets up game intro.
    /// </summary>
    public void OpenGame()
    {
        audioManager.StopAll();

        if (currGame > -1)
        {
            optionsBtn.SetActive(true);
            Games[currGame].OpenGame();
        }
    }

    /// <summary>
    /// Starts game after intro has been seen.
    /// </summary>
    public void PlayGame()
    {
        if (currGame > -1)
        {
            Games[currGame].PlayGame();
        }
    }

    /// <summary>
    /// Updates parent object on game progress.
    /// </summary>
    public void CloseGame()
    {
        if (currGame > -1)
        {
            optionsBtn.SetActive(false);
            Games[currGame].CloseGame();

            library.UpdateProgress(Title, new BooksProgress((int)readPages, Games[0].isDone, Games[1].isDone, Games[2].isDone));
            backCoverManager.CalculateProgress(Games, readPages, numPages);
        }
    }

    /// <summary>
    /// Closes book, disables buttons, updates progress and clears cached data.
    /// </summary>
    public void CloseBook()
    {
        StopAllCoroutines(); // Termina a espera de leitura da página
        audioManager.StopAll();
        Pages.Clear();

        for (int i = 0; i < 3; i++)
        {
            Destroy(Games[i].gameObject);
        }

        skip = false;
        proceed.SetActive(false);

        zooming = true;
        ToggleZoom();

        zoomBtn.interactable = false;
        readBtn.interactable = false;
        gameBtn.interactable = false;


        library.UpdateProgress(Title, new BooksProgress((int)readPages, Games[0].isDone, Games[1].isDone, Games[2].isDone));
        library.PointerClick();

        backCoverManager.infoBox.localScale = Vector3.zero;
        backCoverManager.infoOpen = false;
        backCoverManager.gameObject.SetActive(false);
        backCoverManager.CalculateProgress(Games, readPages, numPages);
    }

}
