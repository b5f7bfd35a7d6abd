// G1-G7: start, register, login, remember me, keys, forgot password, sign out.
public class Auth : Fx
{
    /// <summary>
    /// Text of the named TMP_InputField in the current scene.
    /// </summary>
    static string In(string name) => C<TMP_InputField>(name).text;
    /// <summary>
    /// Snapshot of the login form as (email, password, remember toggle), compared as one tuple in
    /// G1 and G4.
    /// </summary>
    static (string, string, bool) Form => (In("LoginEmail"), In("LoginPassword"), C<Toggle>("RememberToggle").isOn);

    [Fact]
    public void G1_start_fills_login_and_cities()
    {
        // Writes a five-line settings file (email, password, "True", two blanks) into the test's
        // own folder before the scene opens, so the start can prefill the form from it.
        File.WriteAllLines("userSetting.txt", new[] { Mail, Pw, "True", "", "" });
        Open();
        Equal((Mail, Pw, true), Form);
        True(Can("LoginButton") && !On("PopupInternet") && !On("Hover"));
        Equal(Opt.loginHelp, Opt.helpTxt.text);
        // Expects the placeholder entry first, followed by the four cities in this order.
        Equal(new[] { "Município", "Aveiro", "Coimbra", "Lisboa", "Porto" }, C<TMP_Dropdown>("CityDropdown").options.Select(o => o.text));
        // Setting the connection flag to false and reopening should show the internet popup and
        // disable login.
        Set(".info/connected", false); // offline
        Open();
        True(On("PopupInternet") && !Can("LoginButton"));
    }

    [Fact]
    public void G2_register_creates_the_account()
    {
        Open();
        Do("click RegisterButton", "choose CityDropdown 1", "choose CityDropdown 2"); // another city while the schools load
        // While the schools load, the loading marker is shown and the school dropdown stays
        // disabled.
        True(On("SchoolLoading") && !Can("SchoolDropdown"));
        Until(() => Can("SchoolDropdown"), 3);
        False(On("SchoolLoading"));
        // Placeholder plus three schools: picking a second city during the load must not add the
        // first city's schools or duplicate any.
        Equal(4, C<TMP_Dropdown>("SchoolDropdown").options.Count); // Coimbra's three, each once
        Do("choose SchoolDropdown 1", "type RegisterEmail ana@escola.pt", "type RegisterPassword segredo1", "type RegisterConfPass segredo1",
            "click TermsToggle", "click CreateAccountButton");
        Until(() => On("PopupConfirmEmail") && Logged("E-mail sent successfully"), 3);
        // The account sits under the chosen school's path, built from the caption the dropdown
        // shows.
        var school = "Utilizadores/Coimbra/" + Txt("SchoolDropdownCaption") + "/";
        // Single throws unless exactly one key besides "criada" exists, so this also proves that
        // only one account was written.
        var uid = ((Dictionary<string, object>)Db(school)).Keys.Single(k => k != "criada");
        // The database returns a long, so 0L is compared rather than 0.
        Equal(0L, Db(school + uid + "/Tempo de jogo"));
        // After a successful registration, the three register fields are empty.
        Equal("", In("RegisterEmail") + In("RegisterPassword") + In("RegisterConfPass"));
    }

    [Fact]
    public void Register_popup_for_each_mistake()
    {
        // An existing account is needed so that the later duplicate-email step can pop
        // PopupExistingEmail.
        Account("eu@escola.pt");
        Open();
        // Inputs are not reset between steps, so each step adds or corrects one input and expects
        // the popup for the next problem still left.
        Pop("PopupEmptySpaces", "click RegisterButton", "click CreateAccountButton");
        Pop("PopupEmptySpaces", "type RegisterEmail novo@escola.pt", "click CreateAccountButton");
        Pop("PopupDifferentPass", "type RegisterPassword segredo1", "type RegisterConfPass segredo2", "click CreateAccountButton");
        Pop("PopupEmptySpaces", "type RegisterConfPass segredo1", "click CreateAccountButton"); // no city
        Do("choose CityDropdown 4");
        Until(() => Can("SchoolDropdown"), 3);
        Pop("PopupEmptySpaces", "click CreateAccountButton"); // no school
        // Terms are still unticked here; the next step ticks them before checking the duplicate
        // email.
        Pop("PopupAcceptTerms", "choose SchoolDropdown 1", "click CreateAccountButton");
        Pop("PopupExistingEmail", "click TermsToggle", "type RegisterEmail eu@escola.pt", "click CreateAccountButton");
        Pop("PopupInvalidEmail", "type RegisterEmail eu.escola.pt", "click CreateAccountButton");
        // A matching but three-letter password should give PopupInvalidPass.
        Pop("PopupInvalidPass", "type RegisterEmail novo@escola.pt", "type RegisterPassword abc", "type RegisterConfPass abc", "click CreateAccountButton");
    }

    [Fact]
    public void G3_login_reads_progress_and_time()
    {
        // Time 3 and, for the first book, 2 pages with games true/false/true; the second book has
        // only a page count.
        LoggedIn(3, () => { Progress(Books[0], 2, true, false, true); Set(U + Uid + "/" + Books[1] + "/Páginas", 1); }); // no games saved for book 2
        True(!On("AuthCanvas") && On("Onboarding")); // play time under 10
        var p = Lib.BooksProgress;
        // Four progress entries and four covers, with the first book at 2 pages and the second at
        // 1.
        Equal((4, 2, 1, 4), (p.Count, p[0].readPages, p[1].readPages, Lib.covers.Count));
        Equal(new[] { true, false, true }, p[0].games);
        var fm = Fo<FirebaseManager>();
        // The loaded time is 3, and it must tick up to 4 within 2 seconds.
        Equal(3, fm.time);
        Until(() => fm.time == 4, 2);
    }

    // Remembered, registered or last logged-in city and school serve only their own account.
    [Fact]
    public void City_and_school_stay_with_their_account()
    {
        // The first account, with time 0, is moved from the Porto path to a Coimbra school path.
        Account("bia@escola.pt", time: 0);
        Set(U + Uid, null);
        Set("Utilizadores/Coimbra/Escola Básica Eugénio de Castro/" + Uid + "/Tempo de jogo", 0);
        // This Account call replaces Uid, so from here on U + Uid refers to the default account,
        // with the first book read.
        Account(read: Books[0]);
        Open();
        // Logs in with the default account and expects its own data: no onboarding and 4 pages on
        // the first book.
        void Ana()
        {
            Login();
            True(!On("Onboarding") && Lib.BooksProgress[0].readPages == 4);
        }
        Login("bia@escola.pt");
        True(On("Onboarding"));
        // After the first account's onboarding and logout, the remember toggle is set before the
        // default account logs in.
        Do("click OnboardingNext", "click OnboardingNext", "click OnboardingClose", "click LogoutButton", "click RememberToggle");
        Ana();
        EngineHost.Unload(); // the remember-me file
        Open();
        Ana();
        // Registering a third account in another city must not leak that city or school into the
        // next login.
        Do("click LogoutButton", "click RegisterButton", "choose CityDropdown 3");
        Until(() => Can("SchoolDropdown"), 3);
        Do("choose SchoolDropdown 1", "type RegisterEmail carla@escola.pt", "type RegisterPassword segredo1", "type RegisterConfPass segredo1",
            "click TermsToggle", "click CreateAccountButton");
        Until(() => On("PopupConfirmEmail"), 3);
        Do("click PopupConfirmEmailClose", "click RegisterBackButton");
        Ana();
    }

    [Fact]
    public void Login_popup_for_each_mistake()
    {
        Account();
        // Left unconfirmed, so logging in with it gives PopupUnconfirmedEmail.
        Account("novo@escola.pt", confirm: false);
        Open();
        Pop("PopupEmptySpaces", "click LoginButton");
        Pop("PopupEmptySpaces", "type LoginEmail " + Mail, "click LoginButton");
        // An address with no account gives PopupInvalidEmail, not a wrong-password popup.
        Pop("PopupInvalidEmail", "type LoginEmail outro@escola.pt", "type LoginPassword segredo1", "click LoginButton");
        Pop("PopupWrongPass", "type LoginEmail " + Mail, "type LoginPassword errada1", "click LoginButton");
        Pop("PopupUnconfirmedEmail", "type LoginEmail novo@escola.pt", "type LoginPassword segredo1", "click LoginButton");
        // None of the failed attempts signs anyone in or leaves the login screen.
        True(On("LoginUI") && Can("LoginButton") && FirebaseAuth.DefaultInstance.CurrentUser == null);
    }

    [Fact]
    public void G4_remember_me_on_and_off()
    {
        Account();
        Open();
        Do("click RememberToggle");
        Login();
        EngineHost.Unload();
        Open();
        // After unloading and reopening, the remembered email, password and toggle come back.
        Equal((Mail, Pw, true), Form);
        Do("click RememberToggle", "click LoginButton");
        Until(() => Opt.helpTxt.text == Opt.menuHelp);
        // Turning remember off and logging in rewrites the settings file as five empty lines.
        Equal(new[] { "", "", "", "", "" }, File.ReadAllLines("userSetting.txt"));
        Equal(("", "", false), Form);
    }

    [Fact]
    public void G5_tab_cycles_and_return_submits()
    {
        Open();
        // Runs the key presses, then asserts that the given field holds the shared focus.
        void Focus(string keys, string field)
        {
            Do(keys);
            True(C<TMP_InputField>(field).isFocused);
        }
        // Tab alternates between the two login fields, and LeftShift with Tab steps back.
        Focus("key Tab", "LoginPassword");
        Focus("key Tab", "LoginEmail");
        Focus("key LeftShift Tab", "LoginPassword");
        Pop("PopupEmptySpaces", "key Return");
        // Return submits the empty login form, which logs the missing-email message as well as
        // showing the popup.
        True(Logged("Email em falta"));
        Do("click RegisterButton", "click RegisterEmail");
        // On the register form, LeftShift with Tab from the email field wraps to the confirmation
        // field.
        Focus("key LeftShift Tab", "RegisterConfPass");
        Focus("key Tab", "RegisterEmail");
        Focus("key Tab", "RegisterPassword");
        // With the confirmation left empty, Return gives PopupDifferentPass rather than
        // PopupEmptySpaces.
        Pop("PopupDifferentPass", "type RegisterEmail ana@escola.pt", "type RegisterPassword segredo1", "key Return");
    }

    [Fact]
    public void G6_forgot_password_mail()
    {
        Account();
        Open();
        Pop("PopupEmptySpaces", "click ForgotButton", "click SendResetButton");
        Do("type ForgotEmail outro@escola.pt", "click SendResetButton");
        // An address with no account logs an "Error: " line and must not show the confirmation
        // popup.
        Until(() => Logged("Error: "), 2);
        False(On("PopupConfirmEmail"));
        Pop("PopupConfirmEmail", "type ForgotEmail " + Mail, "click SendResetButton");
        True(Logged("Password reset email sent successfully."));
    }

    [Fact]
    public void G7_sign_out_saves_time_close_quits()
    {
        LoggedIn();
        var fm = Fo<FirebaseManager>();
        // Account starts the time at 100, so waiting past 100 proves the time advanced after
        // login.
        Until(() => fm.time > 100, 2);
        Do("click LogoutButton");
        // Logout writes the current time, stored as a long.
        Equal((long)fm.time, Db(U + Uid + "/Tempo de jogo"));
        True(Lib.BooksProgress.Count == 0 && On("LoginUI") && !On("MenuCanvas") && Opt.helpTxt.text == Opt.loginHelp);
        long saved = fm.time;
        Login();
        // Logging in again rebuilds the shelves: still two shelves and four covers, with no
        // duplicates.
        Equal((2, 4), (Go("ShelfContent").transform.childCount, Lib.covers.Count)); // one shelf set again
        Until(() => fm.time > saved, 2);
        EngineHost.Unload(); // OnDestroy
        // Unloading the engine saves the time too.
        Equal((long)fm.time, Db(U + Uid + "/Tempo de jogo"));
        Open();
        Do("click CloseButton");
        // The close button asks the host to quit.
        True(EngineHost.QuitRequested);
    }
}
