// G1-G7: start, register, log in, remember me, form keys, forgot password, sign out and quit; their popups.
public class Auth : Fx
{
    TMP_InputField In(string name) => C<TMP_InputField>(name);

    [Fact]
    public void G1_start_fills_the_saved_login_and_the_cities()
    {
        File.WriteAllLines("userSetting.txt", new[] { Mail, Pw, "True", "", "" });
        Open();
        Assert.Equal((Mail, Pw, true), (In("LoginEmail").text, In("LoginPassword").text, C<Toggle>("RememberToggle").isOn));
        Assert.True(C<Button>("LoginButton").interactable);
        Assert.False(On("PopupInternet") || On("Hover"));
        Assert.Equal(Opt.loginHelp, Opt.helpTxt.text);
        Assert.Equal(new[] { "Município", "Aveiro", "Coimbra", "Lisboa", "Porto" }, C<TMP_Dropdown>("CityDropdown").options.Select(o => o.text));
    }

    [Fact]
    public void G1_offline_start_shows_the_internet_popup()
    {
        Set(".info/connected", false);
        Open();
        Assert.True(On("PopupInternet"));
        Assert.False(C<Button>("LoginButton").interactable);
    }

    [Fact]
    public void G2_register_creates_the_account_in_the_chosen_school()
    {
        Open();
        Do("click RegisterButton", "choose CityDropdown 2");
        var school = C<TMP_Dropdown>("SchoolDropdown");
        Assert.True(On("SchoolLoading") && !school.interactable);
        Until(() => school.interactable, 3);
        Assert.False(On("SchoolLoading"));
        Do("choose SchoolDropdown 1", "type RegisterEmail ana@escola.pt", "type RegisterPassword segredo1", "type RegisterConfPass segredo1",
            "click TermsToggle", "click CreateAccountButton");
        Until(() => On("PopupConfirmEmail") && Logged("E-mail sent successfully"), 3);
        var path = "Utilizadores/Coimbra/" + school.options[1].text + "/";
        var uid = ((Dictionary<string, object>)Db(path)).Keys.Single(k => k != "criada");
        Assert.Equal(0L, Db(path + uid + "/Tempo de jogo"));
        Assert.Equal("", In("RegisterEmail").text + In("RegisterPassword").text + In("RegisterConfPass").text);
        Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);
        Assert.False(FirebaseAuth.DefaultInstance.SignInWithEmailAndPasswordAsync(Mail, Pw).Result.IsEmailVerified);
    }

    [Fact]
    public void Register_shows_a_popup_for_each_mistake()
    {
        Account("eu@escola.pt");
        Open();
        Do("click RegisterButton", "click CreateAccountButton");
        Pop("PopupEmptySpaces");
        Do("type RegisterEmail novo@escola.pt", "click CreateAccountButton");
        Pop("PopupEmptySpaces");
        Do("type RegisterPassword segredo1", "type RegisterConfPass segredo2", "click CreateAccountButton");
        Pop("PopupDifferentPass");
        Do("type RegisterConfPass segredo1", "click CreateAccountButton");
        Pop("PopupEmptySpaces"); // no city
        Do("choose CityDropdown 4");
        Until(() => C<TMP_Dropdown>("SchoolDropdown").interactable, 3);
        Do("click CreateAccountButton");
        Pop("PopupEmptySpaces"); // no school
        Do("choose SchoolDropdown 1", "click CreateAccountButton");
        Pop("PopupAcceptTerms");
        Do("click TermsToggle", "type RegisterEmail eu@escola.pt", "click CreateAccountButton");
        Pop("PopupExistingEmail");
        Do("type RegisterEmail eu.escola.pt", "click CreateAccountButton");
        Pop("PopupInvalidEmail");
        Do("type RegisterEmail novo@escola.pt", "type RegisterPassword abc", "type RegisterConfPass abc", "click CreateAccountButton");
        Pop("PopupInvalidPass");
        Assert.False(On("PopupConfirmEmail"));
        Assert.True(FirebaseAuth.DefaultInstance.SignInWithEmailAndPasswordAsync("novo@escola.pt", "abc").IsFaulted);
    }

    [Fact]
    public void G3_login_reads_progress_and_play_time()
    {
        Account(time: 3);
        Progress(Books[0], 2, true, false, true);
        Open();
        Login();
        Assert.False(On("AuthCanvas"));
        Assert.True(On("Onboarding")); // play time under 10
        var p = Lib.BooksProgress;
        Assert.Equal(4, p.Count);
        Assert.Equal(2, p[0].readPages);
        Assert.Equal(new[] { true, false, true }, p[0].games);
        Assert.Equal(0, p[1].readPages);
        Assert.Equal(4, Lib.covers.Count);
        var fm = Fo<FirebaseManager>();
        Assert.Equal(3, fm.time);
        Until(() => fm.time == 4, 2);
    }

    [Fact]
    public void Login_shows_a_popup_for_each_mistake()
    {
        Account();
        Account("novo@escola.pt", confirm: false);
        Open();
        Do("click LoginButton");
        Pop("PopupEmptySpaces");
        Do("type LoginEmail " + Mail, "click LoginButton");
        Pop("PopupEmptySpaces");
        Do("type LoginEmail outro@escola.pt", "type LoginPassword segredo1", "click LoginButton");
        Pop("PopupInvalidEmail");
        Do("type LoginEmail " + Mail, "type LoginPassword errada1", "click LoginButton");
        Pop("PopupWrongPass");
        Do("type LoginEmail novo@escola.pt", "type LoginPassword segredo1", "click LoginButton");
        Pop("PopupUnconfirmedEmail");
        Assert.True(On("LoginUI") && C<Button>("LoginButton").interactable);
        Assert.Null(FirebaseAuth.DefaultInstance.CurrentUser);
    }

    [Fact]
    public void G4_remember_me_on_keeps_the_login_and_off_blanks_it()
    {
        Account();
        Open();
        Do("click RememberToggle");
        Login();
        EngineHost.Unload();
        Open();
        Assert.Equal((Mail, Pw, true), (In("LoginEmail").text, In("LoginPassword").text, C<Toggle>("RememberToggle").isOn));
        Do("click RememberToggle", "click LoginButton");
        Until(() => Opt.helpTxt.text == Opt.menuHelp);
        Assert.Equal(new[] { "", "", "", "", "" }, File.ReadAllLines("userSetting.txt"));
        Assert.Equal(("", ""), (In("LoginEmail").text, In("LoginPassword").text));
    }

    [Fact]
    public void Remember_me_saves_city_and_school_at_the_first_login()
    {
        Account();
        Open();
        Do("click RememberToggle");
        Login();
        Assert.Equal(new[] { Mail, Pw, "True", "Porto", "Escola Básica do Cerco" }, File.ReadAllLines("userSetting.txt"));
    }

    [Fact]
    public void G5_tab_cycles_the_fields_and_return_submits()
    {
        Open();
        bool Focus(string f) => In(f).isFocused;
        Do("key Tab");
        Assert.True(Focus("LoginPassword"));
        Do("key Tab");
        Assert.True(Focus("LoginEmail"));
        Do("key LeftShift Tab");
        Assert.True(Focus("LoginPassword"));
        Do("key Return");
        Pop("PopupEmptySpaces");
        Assert.True(Logged("Email em falta"));
        Do("click RegisterButton", "click RegisterEmail", "key LeftShift Tab");
        Assert.True(Focus("RegisterConfPass"));
        Do("key Tab");
        Assert.True(Focus("RegisterEmail"));
        Do("key Tab", "key Tab");
        Assert.True(Focus("RegisterConfPass"));
        Do("type RegisterEmail ana@escola.pt", "type RegisterPassword segredo1", "key Return");
        Pop("PopupDifferentPass");
    }

    [Fact]
    public void G6_forgot_password_sends_the_reset_mail()
    {
        Account();
        Open();
        Do("click ForgotButton", "click SendResetButton");
        Pop("PopupEmptySpaces");
        Do("type ForgotEmail outro@escola.pt", "click SendResetButton");
        Until(() => Logged("Error: "), 2);
        Assert.False(On("PopupConfirmEmail"));
        Do("type ForgotEmail " + Mail, "click SendResetButton");
        Pop("PopupConfirmEmail");
        Assert.True(Logged("Password reset email sent successfully."));
    }

    [Fact]
    public void G7_sign_out_and_leaving_save_play_time_and_close_quits()
    {
        Account();
        Open();
        Login();
        var fm = Fo<FirebaseManager>();
        Until(() => fm.time > 100, 2);
        Do("click LogoutButton");
        Assert.Equal((long)fm.time, Db(U + Uid + "/Tempo de jogo"));
        Assert.Empty(Lib.BooksProgress);
        Assert.True(On("LoginUI") && !On("MenuCanvas"));
        Assert.Equal(Opt.loginHelp, Opt.helpTxt.text);
        long saved = fm.time;
        Login();
        Until(() => fm.time > saved, 2);
        EngineHost.Unload(); // OnDestroy
        Assert.Equal((long)fm.time, Db(U + Uid + "/Tempo de jogo"));
        Open();
        Do("click CloseButton");
        Assert.True(EngineHost.QuitRequested);
    }
}
