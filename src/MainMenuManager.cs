/*
 * Runs a main menu and in-game pause menu built from several UI Toolkit documents, showing one
 * screen at a time. A screen is shown by enabling its root and setting its "BGBox" opacity to 1,
 * and hidden by the reverse. Start wires every button's click and focus callbacks, then opens the
 * intro screen. Starting, continuing or leaving gameplay sets a request flag and fades in a
 * full-screen panel; TransitionDone acts on that flag once the fade-in ends, then fades the panel
 * out and clears both flags.
 */
using UnityEngine;
using UnityEngine.UIElements;
using TMPro;
using System; 
public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Static reference assigned in Awake, so it holds the most recently awakened instance;
    /// OnPaused, OnUnpaused and OnReturnedFromGameplayAtEnd are public for callers reaching it
    /// through here.
    /// </summary>
    public static MainMenuManager Instance;

    /// <summary>
    /// Null until the first SwitchToScreen call, which uses that to skip the click sound and the
    /// hiding step; HideAllScreens does not reset it.
    /// </summary>
    private UIDocument currentScreen;

    /// <summary>
    /// Read by TransitionDone once the fade panel reaches full opacity; load is checked before
    /// unload, so if both were set only the load would run.
    /// </summary>
    bool gameLoadRequested = false;
    bool gameUnloadRequested = false;

    /// <summary>
    /// Set whenever the options screen is opened from the intro or pause screen and never cleared
    /// here.
    /// </summary>
    public bool hasOptionScreenActivatedOnce {get; private set;}

    /// <summary>
    /// True from Start or Continue until a return to the menu; while true, any request for the
    /// intro screen shows the pause screen instead.
    /// </summary>
    bool isInGame = false;

    public UIDocument screenIntro;
    public UIDocument screenSettings;
    public UIDocument screenControls;
    public UIDocument screenCredits;
    public UIDocument screenLicenses;
    public UIDocument screenPause;
    public UIDocument screenStart;

    /// <summary>
    /// Full-screen fade panel whose "BGBox" opacity change raises the TransitionEndEvent handled by
    /// TransitionDone.
    /// </summary>
    public UIDocument transitionizer;

    /// <summary>
    /// Names of the buttons given focus after pausing and after returning to the menu, looked up
    /// with Q at that time.
    /// </summary>
    public string focusableButtonIntro;
    public string focusableButtonPause;

    /// <summary>
    /// Disabled just before gameplay loads and re-enabled after returning to the menu.
    /// </summary>
    public Camera dummyCamera;

    void Awake()
    {
        Instance = this;
    }

    public void PlayFocusSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Main Menu/mainmenu_buttonhover");
    }

    void Start()
    {
        // Hiding everything first also sets the fade panel to opacity 0, so nothing is visible
        // until the intro screen is opened at the end of Start.
        HideAllScreens();       

        // The event fires at the end of both the fade-in and the fade-out, so TransitionDone
        // filters on the current opacity.
        transitionizer.rootVisualElement.Q<VisualElement>("BGBox").RegisterCallback<TransitionEndEvent>(TransitionDone);

        // Each control gets a focus callback that plays the hover sound, so moving focus between
        // controls is audible.
        screenIntro.rootVisualElement.Q<Button>("ButtonContinue").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        
        screenIntro.rootVisualElement.Q<Button>("ButtonContinue").clicked += () => { 
            OnContinueClicked();
        };

        screenIntro.rootVisualElement.Q<Button>("ButtonStart").clicked += () => {
           
            SwitchToScreen(screenStart);

        };
         screenIntro.rootVisualElement.Q<Button>("ButtonStart").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenIntro.rootVisualElement.Q<Button>("ButtonOptions").clicked += () => 
        {
            SwitchToScreen(screenSettings);
            hasOptionScreenActivatedOnce = true;
        };
        screenIntro.rootVisualElement.Q<Button>("ButtonOptions").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenIntro.rootVisualElement.Q<Button>("ButtonAbout").clicked += () => 
        {
            // Credits music starts here; both close buttons on the credits and licenses screens
            // switch back to menu music.
            AudioManager.GetInstance().PlayCreditsMusic();
            SwitchToScreen(screenCredits);
        };
         screenIntro.rootVisualElement.Q<Button>("ButtonAbout").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenIntro.rootVisualElement.Q<Button>("ButtonQuit").clicked += () => 
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Main Menu/mainmenu_buttonclick");

            // No request flag is set, so if the fade finishes, TransitionDone only fades the panel
            // out again.
            HideAndTransition();
            Application.Quit();
        };
        screenIntro.rootVisualElement.Q<Button>("ButtonQuit").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenPause.rootVisualElement.Q<Button>("ButtonContinue").clicked += () => {
            // Passing true also calls TimeloopManager's Pause after hiding all screens.
            OnUnpaused(true);
        };
        screenPause.rootVisualElement.Q<Button>("ButtonContinue").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenPause.rootVisualElement.Q<Button>("ButtonOptions").clicked += () => 
        {
            SwitchToScreen(screenSettings);
            hasOptionScreenActivatedOnce = true;
        };
        screenPause.rootVisualElement.Q<Button>("ButtonOptions").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenPause.rootVisualElement.Q<Button>("ButtonMainMenu").clicked += () => {
            OnReturnedFromGameplay();
        };
        screenPause.rootVisualElement.Q<Button>("ButtonMainMenu").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenSettings.rootVisualElement.Q<Button>("ButtonApply").clicked += () =>
        {
            OnApplyClicked();
        };
        screenSettings.rootVisualElement.Q<Button>("ButtonApply").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenSettings.rootVisualElement.Q<Button>("ButtonControls").clicked += () =>
        {
            SwitchToScreen(screenControls);
        };
        screenSettings.rootVisualElement.Q<Button>("ButtonControls").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        // Each slider applies its volume on every value change, independently of the Apply button.
        screenSettings.rootVisualElement.Q<Slider>("Music").RegisterValueChangedCallback(v =>
        {
            AudioSettings.GetInstance().ChangeMusicVolume(v.newValue);
        });

        screenSettings.rootVisualElement.Q<Slider>("Music").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenSettings.rootVisualElement.Q<Slider>("SFX").RegisterValueChangedCallback(v =>
        {
            AudioSettings.GetInstance().ChangeSoundEffectsVolume(v.newValue);
        });

        screenSettings.rootVisualElement.Q<Slider>("SFX").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenSettings.rootVisualElement.Q<Slider>("Voices").RegisterValueChangedCallback(v =>
        {
            AudioSettings.GetInstance().ChangeAnnouncementsVolume(v.newValue);
        });

        screenSettings.rootVisualElement.Q<Slider>("Voices").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenControls.rootVisualElement.Q<Button>("ButtonClose").clicked += () =>
        {
            // Switching to the intro screen shows the pause screen instead while isInGame is true.
            SwitchToScreen(screenIntro);
        };
        screenControls.rootVisualElement.Q<Button>("ButtonClose").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenControls.rootVisualElement.Q<Button>("ButtonSettings").clicked += () =>
        {
            SwitchToScreen(screenSettings);
        };
         screenControls.rootVisualElement.Q<Button>("ButtonSettings").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenCredits.rootVisualElement.Q<Button>("ButtonClose").clicked += () =>
        {
            AudioManager.GetInstance().PrepareMainMenuMusic();
            SwitchToScreen(screenIntro);
        };
        screenCredits.rootVisualElement.Q<Button>("ButtonClose").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenCredits.rootVisualElement.Q<Button>("ButtonLicenses").clicked += () =>
        {
            SwitchToScreen(screenLicenses);
        };
        screenCredits.rootVisualElement.Q<Button>("ButtonLicenses").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenLicenses.rootVisualElement.Q<Button>("ButtonClose").clicked += () =>
        {
            AudioManager.GetInstance().PrepareMainMenuMusic();
            SwitchToScreen(screenIntro);
        };
        screenLicenses.rootVisualElement.Q<Button>("ButtonClose").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        screenLicenses.rootVisualElement.Q<Button>("ButtonCredits").clicked += () =>
        {
            SwitchToScreen(screenCredits);
        };
         screenLicenses.rootVisualElement.Q<Button>("ButtonCredits").RegisterCallback<FocusEvent>(type => PlayFocusSound());

        // Starts a new game; Continue on the intro screen loads the existing save instead.
        screenStart.rootVisualElement.Q<Button>("ButtonStartGame").clicked += OnStartClicked;
        screenStart.rootVisualElement.Q<Button>("ButtonStartGame").RegisterCallback<FocusEvent>(type => PlayFocusSound());
        // Continue is shown only when SaveSystem reports a save.
        ConfigureContinueButton();



        //Configure screenSettings with data from system and preferences
        screenSettings.rootVisualElement.Q<Toggle>("ToggleFullscreen").value = Screen.fullScreen;
        screenSettings.rootVisualElement.Q<Toggle>("ToggleFullscreen").RegisterCallback<FocusEvent>(type => PlayFocusSound());



        // currentScreen is still null here, so no click sound plays for the first screen.
        SwitchToScreen(screenIntro);
    }

    /// <summary>
    /// Expects the resolution dropdown value in the form "WIDTHxHEIGHT": "1920x1080" splits into
    /// "1920" and "1080", giving SetResolution(1920, 1080, fullscreen). Int32.Parse throws if
    /// either part is not a whole number.
    /// </summary>
    void OnApplyClicked()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Main Menu/mainmenu_buttonclick");

        //Set Resolution
        string[] s = screenSettings.rootVisualElement.Q<DropdownField>("DropdownResolutions").value.Split("x");
        bool fullscreen = screenSettings.rootVisualElement.Q<Toggle>("ToggleFullscreen").value;
        float musicvolume = screenSettings.rootVisualElement.Q<Slider>("Music").value;
        float sfxvolume = screenSettings.rootVisualElement.Q<Slider>("SFX").value;
        
        Screen.SetResolution(Int32.Parse(s[0]),Int32.Parse(s[1]),fullscreen);

        
        //Return to main menu
        SwitchToScreen(screenIntro);
    }
    void Update()
    {
    }

    /// <summary>
    /// HideAllScreens first sets the panel's opacity to 0, so setting it to 1 afterwards is a
    /// change that starts the fade-in and later raises TransitionEndEvent.
    /// </summary>
    void HideAndTransition()
    {
        HideAllScreens();

        transitionizer.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 1;
        transitionizer.rootVisualElement.SetEnabled(true);
    }

    /// <summary>
    /// Setting opacity back to 0 raises another TransitionEndEvent when the fade-out ends, which
    /// TransitionDone ignores because the opacity is no longer 1.
    /// </summary>
    void Untransition()
    {
        transitionizer.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 0;
        transitionizer.rootVisualElement.SetEnabled(false);
    }

    void TransitionDone(TransitionEndEvent e)
    {
        // Only the end of a fade-in acts, so the screen is fully covered while gameplay is loaded
        // or unloaded.
        if(transitionizer.rootVisualElement.Q<VisualElement>("BGBox").style.opacity == 1){
            if(gameLoadRequested)
            {
                dummyCamera.enabled = false;

                GameEvents.Instance.LoadGameplay();
            }
            else if(gameUnloadRequested)
            {
                GameEvents.Instance.ReturnToMainMenu();

                dummyCamera.enabled = true;

                // isInGame was already cleared by the caller, so this shows the intro screen
                // rather than the pause screen.
                SwitchToScreen(screenIntro);
            }
            // Flags are cleared after the fade-out starts, so a later fade-in with no new request
            // does nothing.
            Untransition();
            gameLoadRequested = false;
            gameUnloadRequested = false;
        }
    }

    /// <summary>
    /// Hides only currentScreen, so any other screen left visible stays visible. A null argument
    /// throws at the Equals call.
    /// </summary>
    void SwitchToScreen(UIDocument which)
    {
        if(currentScreen != null)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Main Menu/mainmenu_buttonclick");

            currentScreen.rootVisualElement.SetEnabled(false);
            currentScreen.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 0;
        }
        
        if(which.Equals(screenIntro) && isInGame)
        {
            which = screenPause;
        }

        which.rootVisualElement.SetEnabled(true);
        // Focuses the root; callers that need a specific button focus it afterwards, as OnPaused
        // does.
        which.rootVisualElement.Focus();

        which.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 1;
        // Moves the root last among its siblings, so it is drawn above them.
        which.rootVisualElement.BringToFront();
        currentScreen = which;
    }

    /// <summary>
    /// Disables and fades every screen and the fade panel, but leaves currentScreen pointing at the
    /// last shown screen.
    /// </summary>
    void HideAllScreens()
    {
        screenIntro.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 0;
        screenIntro.rootVisualElement.SetEnabled(false);

        screenSettings.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 0;
        screenSettings.rootVisualElement.SetEnabled(false);

        screenControls.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 0;
        screenControls.rootVisualElement.SetEnabled(false);

        screenCredits.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 0;
        screenCredits.rootVisualElement.SetEnabled(false);

        screenLicenses.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 0;
        screenLicenses.rootVisualElement.SetEnabled(false);

        screenPause.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 0;
        screenPause.rootVisualElement.SetEnabled(false);

        screenStart.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 0;
        screenStart.rootVisualElement.SetEnabled(false);

        transitionizer.rootVisualElement.Q<VisualElement>("BGBox").style.opacity = 0;
        transitionizer.rootVisualElement.SetEnabled(false);

    }

    /// <summary>
    /// Queries HasSave twice, once for the log line and once for the result.
    /// </summary>
    bool SavegameExists()
    {
        Debug.Log("Has SaveGame: " + SaveSystem.Instance.HasSave());
        return SaveSystem.Instance.HasSave();
    }

    void OnContinueClicked()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Main Menu/mainmenu_buttonclick");

        // Loads the existing save; the flag set below is read only later, when the fade-in ends,
        // so setting it after HideAndTransition still works.
        SaveSystem.Instance.UseSave(useSave: true);

        HideAndTransition();
        gameLoadRequested = true;
        isInGame = true;
    }


    void OnStartClicked()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Main Menu/mainmenu_buttonclick");


        // Starts fresh rather than loading; from here it follows the same transition path as
        // OnContinueClicked.
        SaveSystem.Instance.StartNewGame(startNew: true);
        HideAndTransition();
        gameLoadRequested = true;
        isInGame = true;
    }

    /// <summary>
    /// Focuses the named pause button after SwitchToScreen focuses the root, so that button ends up
    /// with focus.
    /// </summary>
    public void OnPaused()
    {
        SwitchToScreen(screenPause);
        screenPause.rootVisualElement.Q<Button>(focusableButtonPause).Focus();
    }

    /// <summary>
    /// With the default false this only hides the screens; the pause screen's Continue button
    /// passes true.
    /// </summary>
    public void OnUnpaused(bool alsoSetTimeloopState = false)
    {
        HideAllScreens();
        if(alsoSetTimeloopState) TimeloopManager.GetInstance().Pause();
        
    }


    /// <summary>
    /// isInGame is cleared before the transition so that TransitionDone opens the intro screen
    /// rather than the pause screen. Saving happens now, while the fade-in is still running.
    /// </summary>
    void OnReturnedFromGameplay()
    {
        AudioManager.GetInstance().PrepareMainMenuMusic();
        isInGame = false;
        
        HideAndTransition();
        gameUnloadRequested = true;
        SaveSystem.Instance.Save();
        screenIntro.rootVisualElement.Q<Button>(focusableButtonIntro).Focus();

        // Runs after Save, so Continue appears if that save now exists.
        ConfigureContinueButton();
    }

    /// <summary>
    /// Same return path without saving or switching back to menu music.
    /// </summary>
    public void OnReturnedFromGameplayAtEnd()
    {
        HideAndTransition();
        gameUnloadRequested = true;
        isInGame = false;
        screenIntro.rootVisualElement.Q<Button>(focusableButtonIntro).Focus();
        ConfigureContinueButton();
    }

    /// <summary>
    /// DisplayStyle.None removes the button from layout, so the remaining buttons close up instead
    /// of leaving a gap.
    /// </summary>
    void ConfigureContinueButton()
    {
        if(SavegameExists())
        {
            screenIntro.rootVisualElement.Q<Button>("ButtonContinue").style.display = DisplayStyle.Flex;

        }
        else
        {
            screenIntro.rootVisualElement.Q<Button>("ButtonContinue").style.display = DisplayStyle.None;
        }

    }



}
