using UnityEngine;
using Firebase.Auth;
using Firebase;
using TMPro;
using Firebase.Extensions;
using UnityEngine.UI;
using Firebase.Database;
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

public class FirebaseManager : MonoBehaviour
{



    FirebaseAuth auth; // Usado para autenticar utilizador, com o seu e-mail e password    
    FirebaseUser user;    

    DatabaseReference db; // Database do Firebase

    #region Login / Register

    
    [Header("Login")]
    //Login variables
    public TMP_InputField loginEmail; // Campo com o e-mail 
    public TMP_InputField loginPassword; // Campo com a senha
    string userCity, userSchool;
    [SerializeField] Button loginButton;

    [HideInInspector] public Library library;
    [HideInInspector] public int time;


    [Header("Register")]
    //Register variables
    [SerializeField] TMP_InputField registerEmail; // Campo com o e-mail 
    [SerializeField] TMP_InputField registerPassword; // Campo com a senha
    [SerializeField] TMP_InputField registerConfPass; // Campo com a confirmação de senha
    [SerializeField] TMP_Dropdown registerCity; // Campo com a cidade 
    [SerializeField] TMP_Dropdown registerSchool; // Campo com a escola 
    [SerializeField] Toggle termsAndConditions; // Toogle de aceitação de termos e condições
                                                
    [SerializeField] int inputSelected; // 0 - email , 1 - password , 2 - confirmar password
    [SerializeField] GameObject loginUI; // UI de Login
    [SerializeField] GameObject registerUI; // UI de Registo

    string loginEmailText, loginPasswordText;
    [SerializeField] Toggle rememberToggle;
    bool remember;

    //Guarda dados de início de sessão, caso o "Lembrar" esteja selecionado 
    string emailStr, passwordStr, rememberStr, cityStr, schoolStr;
    #endregion

    #region Popups

    [SerializeField] GameObject popupInternet, popupConfirmEmail, popupUnconfirmedEmail, popupInvalidEmail, popupInvalidPass;
    [SerializeField] GameObject popupDifferentPass, popupEmptySpaces, popupWrongPass, popupExistingEmail, popupAcceptTerms;
    [SerializeField] GameObject popupResetPass;
    #endregion

    #region Firebase dropdowns

    [SerializeField] TMP_Dropdown citiesDropdown, schoolsDropdown;
    List<string> citiesList = new List<string>(), schoolsList = new List<string>();
    string mtCitiesOpt = "Município", mtSchoolOpt = "Escola";
    #endregion

    #region UI's
    [SerializeField] GameObject authCanvas, menuCanvas, onboarding; // Objeto de Autenticação, Menu
    #endregion

    #region Password-Esquecida
    [SerializeField] TMP_InputField forgorPassEmail;
    #endregion
    private void Start()
    {

        library = FindObjectOfType<Library>(true); // Procura o objeto mesmo que esteja desativado
        FindObjectOfType<OptionsManager>().ChangeHelp(Helps.Login); // Mostra o texto inicial de ajuda de login
        loginEmailText = "";
        loginPasswordText = "";

        FindLogin(); // Procura credenciais de login
        loginButton.interactable = false; // Inicialmente o botão está desativado!

        InitializeFirebase(); // Inicializa e começa a ligação ao firebase
        ClearRegisterFields(); // Limpa os campos relativos ao registo
        StartCoroutine(CitiesDropdownList()); // Dá a lista de cidades no dropdown de cidade
    }

    //Inicialização firebase
    void InitializeFirebase()
    {
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {

            if (task.Result == DependencyStatus.Available)
            {
                auth = FirebaseAuth.DefaultInstance;
                db = FirebaseDatabase.DefaultInstance.RootReference; 

                if (user != null || auth.CurrentUser != null)
                {
                    auth.SignOut(); // Se existir, inicia a desconecção
                }

                //Caso exista conexão com o firebase, o handle vai ser chamado
                FirebaseDatabase.DefaultInstance.GetReference(".info/connected").ValueChanged += HandleConnectedChanged;
            }
            else
            {
                Debug.LogError("Firebase failed to resolve all dependencies: " + task.Exception);
            }
        });
    }


    #region InputLogic / Enter-Key + Focus on Credentials
    private void HandleConnectedChanged(object sender, ValueChangedEventArgs e)
    {

        // se estiver a conectar mostra o botão de login, caso contrário mostra pop-up de internet
        if (Convert.ToBoolean(e.Snapshot.Value))
        {
            loginButton.interactable = true;
        }
        else
        {
            popupInternet.SetActive(true);
        }
    }
    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.Tab) && Input.GetKey(KeyCode.LeftShift))
        {
            if (loginUI.activeSelf)
            {
                inputSelected--;
                if (inputSelected < 0)
                {
                    inputSelected = 1;
                }
                SelectInputField();
            }
            else
            {
                inputSelected--;
                if (inputSelected < 0)
                {
                    inputSelected = 2;
                }
                SelectInputField();
            }
        }
        else if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (loginUI.activeSelf)
            {
                inputSelected++;
                if (inputSelected > 1)
                {
                    inputSelected = 0;
                }
                SelectInputField();
            }
            else
            {
                inputSelected++;
                if (inputSelected > 2)
                {
                    inputSelected = 0;
                }
                SelectInputField();
            }
        }
        if (Input.GetKeyDown(KeyCode.Return) && auth.CurrentUser == null)
        {
            if (loginUI.activeSelf)
            {
                OnLoginButtonClick();
            }
            else
            {
                OnCreateAccountButtonClick();
            }
        }

    }

    private void SelectInputField()
    {
        if (loginUI.activeSelf)
        {
            switch (inputSelected)
            {
                case 0:
                    loginEmail.Select();
                    break;
                case 1:
                    loginPassword.Select();
                    break;
            }
        }
        else
        {
            switch (inputSelected)
            {
                case 0:
                    registerEmail.Select();
                    break;
                case 1:
                    registerPassword.Select();
                    break;
                case 2:
                    registerConfPass.Select();
                    break;
            }

        }
    }

    public void LoginEmailSelected()
    {
        inputSelected = 0;
    }

    public void LoginPasswordSelected()
    {
        inputSelected = 1;
    }

    public void RegisterEmailSelected()
    {
        inputSelected = 0;
    }

    public void RegisterPasswordSelected()
    {
        inputSelected = 1;
    }

    public void RegisterConfPassSelected()
    {
        inputSelected = 2;
    }
    #endregion

    #region Save credentials Logic
    public void FindLogin()
    {
        if (File.Exists("userSetting.txt")) // Verifica se existe o ficheiro
        {
            using (TextReader tr = File.OpenText("userSetting.txt"))
            {

                if ((emailStr = tr.ReadLine()) != null) // Lê até encontrar o valor nulo
                {
                    loginEmail.text = emailStr;
                }

                if ((passwordStr = tr.ReadLine()) != null)
                {
                    loginPassword.text = passwordStr;
                }

                if ((rememberStr = tr.ReadLine()) == "True")
                {
                    rememberToggle.isOn = true;
                }
                if ((cityStr = tr.ReadLine()) != null)
                {
                    userCity = cityStr;
                }
                if ((schoolStr = tr.ReadLine()) != null)
                {
                    userSchool = schoolStr;
                }
            }
        }
    }

    public void CheckRememberMeToggle()
    {
        remember = rememberToggle.isOn; //guarda o estado do toggle (on/off)
        loginEmailText = loginEmail.text;
        loginPasswordText = loginPassword.text;
        
            using (TextWriter tw = File.CreateText("userSetting.txt")) // Cria um ficheiro de texto "userSetting"
            {
                if (remember)
                {
                    //A informação é guardada somente caso a caixa  "Lembrar" esteja selecionada 
                    tw.WriteLine(loginEmail.text);
                    tw.WriteLine(loginPassword.text);
                    tw.WriteLine(rememberToggle.isOn);
                    tw.WriteLine(emailStr == loginEmail.text ? userCity : ""); // A cidade e escola só se guardam com a conta a que pertencem
                    tw.WriteLine(emailStr == loginEmail.text ? userSchool : "");

                }
                else
                {
                    ClearLoginFields();
                    tw.WriteLine("");
                    tw.WriteLine("");
                    tw.WriteLine("");
                    tw.WriteLine("");
                    tw.WriteLine("");

                }
            }

  

    }




    #endregion


    #region Firebase Dropdown
    //PreencheList dropdowns com os dados do firebase
    IEnumerator CitiesDropdownList()
    {
        yield return new WaitForSeconds(0.5f);
        bool isTaskCompleted = false;

        //Lê a informação da cidade 
        db.Child("Utilizadores").GetValueAsync().ContinueWith(task =>
        {
            if (task.Exception != null)
            {
                Debug.LogError(task.Exception);
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                citiesList.Add(mtCitiesOpt);
                //Adiciona ao cityList a informação retirada da base de dados
                foreach (DataSnapshot data in snapshot.Children)
                {
                    citiesList.Add(data.Key);
                }
                isTaskCompleted = true;
            }
        });

        while (!isTaskCompleted)
        {
            yield return null;
        }

        if (isTaskCompleted)
        {
            yield return new WaitForSeconds(1f);
            AddCitiesListToDropdownOptions(); // adiciona as opções da lista ao dropdown da cidade
        }
    }

    Coroutine schoolsLoading; // Carregamento das escolas em curso

    public void CallSchools()
    {
        if (schoolsLoading != null) StopCoroutine(schoolsLoading); // Pára o carregamento da cidade escolhida antes
        schoolsLoading = StartCoroutine(SchoolsDropdownList());
    }

    //Popula o dropdown da escola com os dados do firebase
    IEnumerator SchoolsDropdownList()
    {
        schoolsDropdown.interactable = false; // Desativa o input de escola
        schoolsDropdown.GetComponentInChildren<LoadingSpin>(true).gameObject.SetActive(true); // Ativa a animação de loading no dropdown de escola
        schoolsDropdown.ClearOptions();

        yield return new WaitForSeconds(0.5f);
        bool isTaskCompleted = false;

        //Tem de ser selecionada a "cidade" do dropdownCity para depois conseguir obter as escolas
        db.Child("Utilizadores").Child(citiesDropdown.captionText.text).GetValueAsync().ContinueWith(task =>
        {
            if (task.Exception != null)
            {
                Debug.LogError(task.Exception);
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                schoolsList.Clear();
                schoolsList.Add(mtSchoolOpt);
                //Preenche a lista com a informação retirada do firebase
                foreach (DataSnapshot data in snapshot.Children)
                {
                    schoolsList.Add(data.Key);
                }
                isTaskCompleted = true;
            }
        });

        while (!isTaskCompleted)
        {
            yield return null;
        }

        if (isTaskCompleted)
        {
            yield return new WaitForSeconds(1f);

            AddSchoolsListToDropdownOptions();
        }
    }




    //Adiciona ao dropdown ("cidades") a lista
    void AddCitiesListToDropdownOptions()
    {
        citiesDropdown.ClearOptions();
        while (citiesDropdown.options.Count > 0)
        {
            //Fica ativo enquanto existir opções 
        }
        citiesDropdown.AddOptions(citiesList);

    }

    //Adiciona ao dropdown ("Escolas") a lista
    void AddSchoolsListToDropdownOptions()
    {
        while (schoolsDropdown.options.Count > 0)
        {
            //Fica ativo enquanto existir opções
        }
        schoolsDropdown.AddOptions(schoolsList);
        schoolsDropdown.interactable = true; // ativa o input de escola para poder ser escolhida a escola do utilizador
        schoolsDropdown.GetComponentInChildren<LoadingSpin>(true).gameObject.SetActive(false); // Desativa o loading logo após estar 'Populado' e com as opções relativas
    }
    #endregion


    #region Firebase Create and Register Account
    public void OnCreateAccountButtonClick()
    {
        StartCoroutine(CheckForErrorsInRegister(registerEmail.text.ToLower().Trim(), registerPassword.text.Trim(), registerConfPass.text.Trim()));

    }

    IEnumerator CheckForErrorsInRegister(string email, string password, string confPass)
    {
        //Verifica se existe algum erro com os dados de registo
        if (email == "")
        {
            popupEmptySpaces.SetActive(true);
            yield break;
        }

        if (password == "")
        {
            popupEmptySpaces.SetActive(true);
            yield break;
        }

        if (password != confPass)
        {
            popupDifferentPass.SetActive(true);
            yield break;
        }

        if (citiesDropdown.captionText.text == mtCitiesOpt)
        {
            popupEmptySpaces.SetActive(true);
            yield break;
        }

        if (schoolsDropdown.captionText.text == mtSchoolOpt || schoolsDropdown.options.Count == 0)
        {
            popupEmptySpaces.SetActive(true);
            yield break;
        }
        if(!termsAndConditions.isOn)
        {
            popupAcceptTerms.SetActive(true);
            Debug.LogError("Falta aceitar termos e condições");
            yield break;
        }
            StartCoroutine(TryRegisterEmailFirebase(email, password)); // caso não havendo erros, uma conta é registada no firebase
    }

    IEnumerator TryRegisterEmailFirebase(string email, string password)
    {
        yield return new WaitForSeconds(1f);
        var RegisterTask = auth.CreateUserWithEmailAndPasswordAsync(email, password); //Pede para criar conta com e-mail e senha no firebase

        yield return new WaitUntil(predicate: () => RegisterTask.IsCompleted);

        if (RegisterTask.IsCanceled) // Caso o processo seja cancelado
        {
            Debug.LogError("Ação cancelada");
            yield break;
        }
        if (RegisterTask.IsFaulted) //Caso o processo seja defeituoso
        {
            if (RegisterTask.Exception.ToString().Contains("email address is already in use"))
            {
                Debug.LogError("a tua mae tem o mesmo email");
                yield return new WaitForSeconds(0.1f);
                popupExistingEmail.SetActive(true);// Caso o email já está a ser usado, mostra popup para esse aviso
            }
            else if (RegisterTask.Exception.ToString().Contains("The email address is badly formatted"))
            {
                Debug.LogError("The email address is badly formatted");
                yield return new WaitForSeconds(0.1f);
                popupInvalidEmail.SetActive(true); // Caso o email esteja formatado incorretamente, mostra popup para esse aviso
            }
            else if (RegisterTask.Exception.ToString().Contains("The given password is invalid"))
            {
                Debug.LogError("Invalid password");
                yield return new WaitForSeconds(0.1f);
                popupInvalidPass.SetActive(true); // Caso a senha seja inválida, mostra popup para esse aviso
            }
            else
            {
                Debug.LogError("Register error: " + RegisterTask.Exception);
            }
            yield break;
        }

        if (RegisterTask.IsCompleted) // caso termine, a task será "completa" e criar-se-á uma conta
        {
            FirebaseUser newUser = RegisterTask.Result;

            //Obtém os dados da cidade e escola da conta criada 
            userCity = registerCity.captionText.text;
            userSchool = registerSchool.captionText.text;
            emailStr = email; // A cidade e escola pertencem a esta conta

            //insere os dados do user criado na base de dados
            db.Child("Utilizadores").Child(userCity).Child(userSchool).Child(newUser.UserId).Child("Tempo de jogo").SetValueAsync(0);

       
            EmailConfirmation();
            ClearRegisterFields();
            auth.SignOut();

        }
    }
    #endregion

    #region Firebase - Sing In / Login

    public void OnLoginButtonClick()
    {
        loginButton.interactable = false;
        StartCoroutine(LoginFirebase(loginEmail.text, loginPassword.text));
        CheckRememberMeToggle();
    }
    public IEnumerator LoginFirebase(string email, string password)
    {

        if (email == "" )
        {
            Debug.LogError("Email em falta");
            popupEmptySpaces.SetActive(true);
            loginButton.interactable = true;

            yield break;
        }else  if (password == "")
        {
            Debug.LogError("Senha em falta");
            popupEmptySpaces.SetActive(true);
            loginButton.interactable = true;
            yield break;
        }

        var LoginTask = auth.SignInWithEmailAndPasswordAsync(email, password);

        yield return new WaitUntil(predicate: () => LoginTask.IsCompleted);

        if (LoginTask.IsCanceled) // Caso o processo seja cancelado
        {
            loginButton.interactable = true;
            Debug.LogError("Ação cancelada");
            yield break;
        }
        if (LoginTask.Exception != null) // Caso haja algum erro de login
        {
            loginButton.interactable = true;
            if (LoginTask.Exception.ToString().Contains("There is no user record corresponding to this identifier"))
            {
                Debug.LogError("There is no user corresponding to this identifier");
                yield return new WaitForSeconds(0.1f);
                popupInvalidEmail.SetActive(true); // Mostra um aviso do popup
                yield break;
            }
            else if (LoginTask.Exception.ToString().Contains("The password is invalid"))
            {
                Debug.LogError("The password is wrong");
                yield return new WaitForSeconds(0.1f);
                popupWrongPass.SetActive(true); // mostra o aviso de senha errada
                yield break;
            }
            else if (LoginTask.IsFaulted) // Caso o processo seja defeituoso (Por algum motivo não foi possivel fazer o login)
            {
                Debug.LogError("Login error: " + LoginTask.Exception);
                yield break;
            }
        }

        if (LoginTask.IsCompleted) //caso o processo termine
        {
            if (auth.CurrentUser.IsEmailVerified) // se o e-mail estiver verificado
            {

                if (LoginTask.Result.UserId != string.Empty) // se o resultado obtido for diferente de nulo
                {
                    StartCoroutine(GetUserInfoFromFirebase());
                    loginButton.interactable = true;
                    ClearRegisterFields();
                    authCanvas.SetActive(false);
                    menuCanvas.SetActive(true); // Inicia o Menu
                }
            }
            else
            {
                loginButton.interactable = true;
                auth.SignOut(); //Caso o e-mail não esteja confirmado termina a sessão
                popupUnconfirmedEmail.SetActive(true); //Mostra pop-up de aviso que o e-mail não está confirmado
            }
        }
    }

    public void OnSignOutButtonClick()
    {
        library.BooksProgress.Clear(); //limpa a lista
        FindObjectOfType<OptionsManager>().ChangeHelp(Helps.Login); // Ativa o login do helper
        StopAllCoroutines();
        UpdateTimeToFirebase(); //Faz update ao tempo do utilizador e guarda na base de dados
        ClearRegisterFields();
        auth.SignOut();
        try
        {
            authCanvas.SetActive(true); //Ativa o auth canvas
            menuCanvas.SetActive(false); //Desativa o menu canvas
        }
        catch (System.Exception)
        {

        }


    }

    //Faz get do firebase para obter as informações do utilizador
    public IEnumerator GetUserInfoFromFirebase()
    {

        if (emailStr != loginEmailText) // verifica se a cidade e escola guardadas são de outra conta que não a inserida, para depois fazer a limpeza
        {
            userCity = string.Empty;
            userSchool = string.Empty;
            emailStr = loginEmailText;
        }

        if (!string.IsNullOrEmpty(userCity) && !string.IsNullOrEmpty(userSchool)) // se a informação de cidade e escola não forem vazias faz get somente com a cidade e escola pré definida 
        {
            var DBTask = db.Child("Utilizadores").Child(userCity).Child(userSchool).GetValueAsync();

            yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

            if (DBTask.Exception != null) // Verifica se o resultado da tarefa obtém exceção
            {
                Debug.LogError(DBTask.Exception);
            }
            else if (DBTask.IsCompleted) // Se a tarefa for completa, obtém informação da base de dados
            {
                DataSnapshot snapshot = DBTask.Result;

                if (!snapshot.HasChild(auth.CurrentUser.UserId)) //Caso o snapshot não obtenha a informação pretendida, guarda a lista e o tempo zerados
                {
                    //Guarda a informação na lista
                    time = 0;
                    for (int i = 0; i < library.Books.Count; i++)
                    {

                        library.BooksProgress.Add(new BooksProgress(0, false, false, false));
                    }
                }
                else
                {
                    // guarda a informação carregada na lista e pede confirmação para informar que a informação foi carregada com sucesso
                    time = Convert.ToInt32((snapshot.Child(auth.CurrentUser.UserId).Child("Tempo de jogo")).Value);

                    for (int i = 0; i < library.Books.Count; i++)
                    {

                        if (snapshot.Child(auth.CurrentUser.UserId).HasChild(library.Books[i].name))
                        {

                            int pagActual = Convert.ToInt32(snapshot.Child(auth.CurrentUser.UserId).Child(library.Books[i].name).Child("Páginas").Value);
                            bool game0 = ((snapshot.Child(auth.CurrentUser.UserId).Child(library.Books[i].name).Child("0").Value)?.ToString() == true.ToString());
                            bool game1 = ((snapshot.Child(auth.CurrentUser.UserId).Child(library.Books[i].name).Child("1").Value)?.ToString() == true.ToString());
                            bool game2 = ((snapshot.Child(auth.CurrentUser.UserId).Child(library.Books[i].name).Child("2").Value)?.ToString() == true.ToString());

                            library.BooksProgress.Add(new BooksProgress(pagActual, game0, game1, game2));
                        }
                        else
                        {
                            library.BooksProgress.Add(new BooksProgress(0, false, false, false));
                        }

                    }
                }
            }
        }
        else // caso a cidade e escola sejam desconhecidas, o projecto faz get a toda a base de dados (pior caso)
        {

            var DBTask = db.Child("Utilizadores").GetValueAsync();
            yield return new WaitUntil(predicate: () => DBTask.IsCompleted);

            if (DBTask.Exception != null) // caso a tarefa resulte em exceção
            {
                Debug.LogError(DBTask.Exception);
            }
            else if (DBTask.IsCompleted) // caso a tarefa obtenha resultados
            {
                DataSnapshot snapshot = DBTask.Result;

                foreach (DataSnapshot city in snapshot.Children)
                {

                    foreach (DataSnapshot school in city.Children)
                    {
                        if (school.HasChild(auth.CurrentUser.UserId)) //// Se o utilizador atual tiver um filho com o ID da conta designado
                        {

                            userCity = city.Key;
                            userSchool = school.Key;
                        }
                    }
                }
                DataSnapshot schoolSnapshot = snapshot.Child(userCity).Child(userSchool);
                if (!schoolSnapshot.HasChild(auth.CurrentUser.UserId)) //Caso o snapshot não obtenha a informação pretendida, guarda a lista e o tempo zerados
                {
                    time = 0;
                    for (int i = 0; i < library.Books.Count; i++)
                    {

                        library.BooksProgress.Add(new BooksProgress(0, false, false, false));
                    }
                }
                else
                {
                    // guarda a informação carregada na lista e pede confirmação para informar que a informação foi carregada com sucesso

                    time = Convert.ToInt32((schoolSnapshot.Child(auth.CurrentUser.UserId).Child("Tempo de jogo")).Value);


                    for (int i = 0; i < library.Books.Count; i++)
                    {

                        if (schoolSnapshot.Child(auth.CurrentUser.UserId).HasChild(library.Books[i].name))
                        {

                            int pagActual = Convert.ToInt32(schoolSnapshot.Child(auth.CurrentUser.UserId).Child(library.Books[i].name).Child("Páginas").Value);
                            bool game0 = ((schoolSnapshot.Child(auth.CurrentUser.UserId).Child(library.Books[i].name).Child("0").Value)?.ToString() == true.ToString());
                            bool game1 = ((schoolSnapshot.Child(auth.CurrentUser.UserId).Child(library.Books[i].name).Child("1").Value)?.ToString() == true.ToString());
                            bool game2 = ((schoolSnapshot.Child(auth.CurrentUser.UserId).Child(library.Books[i].name).Child("2").Value)?.ToString() == true.ToString());
                            library.BooksProgress.Add(new BooksProgress(pagActual, game0, game1, game2));
                        }
                        else
                        {
                            library.BooksProgress.Add(new BooksProgress(0, false, false, false));
                        }
                    }
                }


            }

        }

        if (time < 10) // caso seja o primeiro login deste utilizador, mostra o tutorial relativo ao login
        {
            onboarding.SetActive(true); // ativa o onboarding
        }


        StartCoroutine(Count()); // inicia a contagem do temporizador
        library.GenerateShelf(); // gera as estante
        FindObjectOfType<OptionsManager>().ChangeHelp(Helps.Menu); // inicia a informação da ajuda do Menu    
    }
    #endregion

    #region Firebase - Database - Update Values 

    public void UpdatePageNumberToFirebase(string bookTitle, int numPages)
    {
        db.Child("Utilizadores").Child(userCity).Child(userSchool).Child(auth.CurrentUser.UserId).Child(bookTitle).Child("Páginas").SetValueAsync(numPages);
    }
    public void UpdateGamesToFirebase(string bookTitle, string game, bool done)
    {
        db.Child("Utilizadores").Child(userCity).Child(userSchool).Child(auth.CurrentUser.UserId).Child(bookTitle).Child(game).SetValueAsync(done);
    }

    public void UpdateTimeToFirebase()
    {
        if (auth == null || auth.CurrentUser == null || string.IsNullOrEmpty(userCity) || string.IsNullOrEmpty(userSchool))
        {
            return; // Sem sessão iniciada não há tempo para guardar
        }
        db.Child("Utilizadores").Child(userCity).Child(userSchool).Child(auth.CurrentUser.UserId).Child("Tempo de jogo").SetValueAsync(time);
    }
    #endregion


    #region ResetPassword
    public void ForgotPasswordButtonClick() // Caso o utilizador insira o e-mail
    {
        ResetPasswordEmail(forgorPassEmail.text);
    }

    void ResetPasswordEmail(string email)
    {
        //Verifica se existe erro no campo do e-mail
        if (string.IsNullOrEmpty(email))
        {
            Debug.LogError("Por favor insere um e-mail");
            popupEmptySpaces.SetActive(true); //Mostra mensagem de erro de campo vazio
            return;
        }

        auth.SendPasswordResetEmailAsync(email).ContinueWithOnMainThread(task =>
        {

            if (task.IsCanceled)
            {
                Debug.LogError("Canceled");
                return;
            }

            if (task.IsFaulted)
            {
                Debug.LogError("Error: " + task.Exception);
                return;
            }

            if (!task.IsCompleted)
            {
                Debug.LogError(task.Exception);
                return;
            }

            if (task.IsCompleted)
            {
                popupConfirmEmail.SetActive(true);
                Debug.Log("Password reset email sent successfully.");
            }
        });
    }
    #endregion

    #region Email Confirmation
    public void EmailConfirmation()
    {
        popupConfirmEmail.SetActive(true); //Mostra a mensagem que diz para confirmar o e-mail
        if (auth.CurrentUser != null)
        {
            auth.CurrentUser.SendEmailVerificationAsync().ContinueWith(task => {
                if (task.IsCanceled) // Caso o processo seja cancelado
                {
                    Debug.LogError("Envio de e-mail cancelado");
                    return;
                }
                if (task.IsFaulted) //caso o processo seja defeituoso
                {
                    Debug.LogError("Envio de e-mail não foi efetuado: " + task.Exception);
                    return;
                }

                if (!task.IsCompleted) // Caso o e-mail não tenha sido enviado 
                {
                    Debug.Log(task.Exception); //Mostra no Debug.Log a excepção que deu, caso aconteça          
                    return;
                }

                Debug.Log("E-mail sent successfully");
            });
        }
    }
    #endregion
    private void OnDestroy()
    {
        FirebaseDatabase.DefaultInstance.GetReference(".info/connected").ValueChanged -= HandleConnectedChanged; // Deixa de receber o estado da ligação
        OnSignOutButtonClick(); //termina a sessão caso seja feito transição de cena (Ao clicar no botão "X", por exemplo...)
        if (user == null && auth.CurrentUser == null)
        {
            auth = null;
        }
    }

    void ClearRegisterFields()
    {
        //limpa as textboxes relativas ao registo
        registerEmail.text = "";
        registerPassword.text = "";
        registerConfPass.text = "";

    }


    void ClearLoginFields()
    {
        //limpa as textboxes relativas ao login
        loginEmail.text = "";
        loginPassword.text = "";
        rememberToggle.isOn = false;
    }

    IEnumerator Count()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(1f);
            time++; //Incrementa 1 segundo
        }
    }

    public void Close()
    {
        Application.Quit(); //Fecha a aplicação
    }
}
