/*
 * Sets up keyboard and gamepad navigation for three UI Toolkit menu screens. Start first copies
 * the stored music, SFX and voice volumes from AudioSettings into the settings sliders. It then
 * registers NavigationMoveEvent callbacks on named elements: the volume sliders step by 0.1 on
 * left and right, while the resolution dropdown and the button pairs on the controls and licenses
 * screens send up and down focus to fixed neighbours and cancel the default move. Every element is
 * found by name with Q, so a missing name returns null and the RegisterCallback call on it throws.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class MainMenuNavigationController : MonoBehaviour
{
    public UIDocument screenSettings;
    public UIDocument screenControls;
    public UIDocument screenLicenses;


    void Start()
    {


        // The volumes only flow from AudioSettings into the sliders here, and nothing in this
        // method writes slider values back.
        screenSettings.rootVisualElement.Q<Slider>("Music").value = AudioSettings.GetInstance().MusicVolume;
        screenSettings.rootVisualElement.Q<Slider>("SFX").value = AudioSettings.GetInstance().SFXVolume;
        screenSettings.rootVisualElement.Q<Slider>("Voices").value = AudioSettings.GetInstance().AnnouncementsVolume;


        // Submenu Settings
        screenSettings.rootVisualElement.Q<VisualElement>("DropdownResolutions").RegisterCallback<NavigationMoveEvent>(e =>
        {

            // Only Up and Down pick a new target, but every direction still reaches
            // PreventDefault, so Left and Right do not take the default navigation step away from
            // the dropdown.
            switch (e.direction)
            {
                case NavigationMoveEvent.Direction.Up:
                    screenSettings.rootVisualElement.Q<VisualElement>("ToggleFullscreen").Focus();
                    break;
                case NavigationMoveEvent.Direction.Down:
                    screenSettings.rootVisualElement.Q<VisualElement>("ButtonApply").Focus();
                    break;
            }

            // Cancelling the default move after the explicit Focus call keeps the built-in
            // navigation from moving focus somewhere else.
            e.PreventDefault();

        }, TrickleDown.NoTrickleDown);


        // Settings Nav control

        screenSettings.rootVisualElement.Q<VisualElement>("Music").RegisterCallback<NavigationMoveEvent>(e =>
        {
            // This handler never calls PreventDefault, so Up and Down keep their default focus
            // movement. Left on a value of 0.5 gives 0.4, and the slider holds the result within
            // its own low and high range.
            switch (e.direction)
            {
                case NavigationMoveEvent.Direction.Left:

                    var slider = screenSettings.rootVisualElement.Q<Slider>("Music");
                    slider.value -= 0.1f;

                    break;
                case NavigationMoveEvent.Direction.Right:

                    var sliderR = screenSettings.rootVisualElement.Q<Slider>("Music");
                    sliderR.value += 0.1f;

                    break;
            }

        }, TrickleDown.NoTrickleDown);

        // Same 0.1 step handling as the Music slider, applied to SFX.
        screenSettings.rootVisualElement.Q<VisualElement>("SFX").RegisterCallback<NavigationMoveEvent>(e =>
        {
            switch (e.direction)
            {
                case NavigationMoveEvent.Direction.Left:

                    var slider = screenSettings.rootVisualElement.Q<Slider>("SFX");
                    slider.value -= 0.1f;

                    break;
                case NavigationMoveEvent.Direction.Right:

                    var sliderR = screenSettings.rootVisualElement.Q<Slider>("SFX");
                    sliderR.value += 0.1f;

                    break;
            }

        }, TrickleDown.NoTrickleDown);

        // Same 0.1 step handling as the Music slider, applied to Voices.
        screenSettings.rootVisualElement.Q<VisualElement>("Voices").RegisterCallback<NavigationMoveEvent>(e =>
        {
            switch (e.direction)
            {
                case NavigationMoveEvent.Direction.Left:

                    var slider = screenSettings.rootVisualElement.Q<Slider>("Voices");
                    slider.value -= 0.1f;

                    break;
                case NavigationMoveEvent.Direction.Right:

                    var sliderR = screenSettings.rootVisualElement.Q<Slider>("Voices");
                    sliderR.value += 0.1f;

                    break;
            }

        }, TrickleDown.NoTrickleDown);


        // Submenu Controls
        screenControls.rootVisualElement.Q<VisualElement>("ButtonSettings").RegisterCallback<NavigationMoveEvent>(e =>
        {

            // Down jumps straight to ButtonClose. Every direction is then cancelled, so focus
            // cannot leave this two-button pair.
            if (e.direction == NavigationMoveEvent.Direction.Down)
            {
                screenControls.rootVisualElement.Q<VisualElement>("ButtonClose").Focus();
            };
            e.PreventDefault();

        }, TrickleDown.NoTrickleDown);

        // This mirrors the ButtonSettings handler: Up returns focus to ButtonSettings, and every
        // other move is cancelled.
        screenControls.rootVisualElement.Q<VisualElement>("ButtonClose").RegisterCallback<NavigationMoveEvent>(e =>
        {

            if (e.direction == NavigationMoveEvent.Direction.Up)
            {
                screenControls.rootVisualElement.Q<VisualElement>("ButtonSettings").Focus();
            };
            e.PreventDefault();

        }, TrickleDown.NoTrickleDown);


        // Submenu Licenses
        screenLicenses.rootVisualElement.Q<VisualElement>("ButtonCredits").RegisterCallback<NavigationMoveEvent>(e =>
        {

            // Same closed two-button loop as on the controls screen, here between ButtonCredits
            // and ButtonClose.
            if (e.direction == NavigationMoveEvent.Direction.Down)
            {
                screenLicenses.rootVisualElement.Q<VisualElement>("ButtonClose").Focus();
            };
            e.PreventDefault();

        }, TrickleDown.NoTrickleDown);

        screenLicenses.rootVisualElement.Q<VisualElement>("ButtonClose").RegisterCallback<NavigationMoveEvent>(e =>
        {

            if (e.direction == NavigationMoveEvent.Direction.Up)
            {
                screenLicenses.rootVisualElement.Q<VisualElement>("ButtonCredits").Focus();
            };
            e.PreventDefault();

        }, TrickleDown.NoTrickleDown);

    }
}
