/*
 * Shows one resolution step described by a ResolutionInitializer: role, title, description and a
 * button that opens the step's help page. Its public loader overloads the base hook rather than
 * overriding it, so enabling the page runs only the empty base version and the caller must pass
 * the initializer. Layout finishes over two frames in CoroutineFinishLoad, and the title and
 * typewriter stay hidden until then.
 */
using UnityEngine;
using System.Collections;

public class ResolutionInstructionsPage : MenuPageBase
{
    public PlayerRoleView PlayerRole;

    #region OUTCOME - TOPIC BUTTON

    public UILabel LblStepTitle;
    public UILabel LblDescription;

    #region HELP TOPIC BUTTON

    public UISprite SpriteTitleButton;
    #endregion

    public TypewriterEffect EffectSynopsis;

    #endregion

    private ResolutionInitializer _model;

    public void LoadResolutionInstructionPage(ResolutionInitializer init)
    {
        gameObject.SetActive(true);

        _model = init;

        PlayerRole.LoadTargetPlayer(_model.Role);

        LblStepTitle.text = _model.Name;

        EffectSynopsis.gameObject.SetActive(false); //disable it here till contents filled in
        LblStepTitle.gameObject.SetActive(false); //just to hide it till we're ready

        LblDescription.text = _model.Description;

        StartCoroutine(CoroutineFinishLoad());
    }

    public void OnTopicButtonTapped()
    {
        HelpController.ShowHelpPage(_model.HelpID);
    }

    /// <summary>
    /// First frame: process the title text and refresh its anchors. Next frame: process the
    /// description and finish the typewriter. Finally, show the title, re-anchor the description
    /// and the button, then show the typewriter and restart it from the beginning.
    /// </summary>
    private IEnumerator CoroutineFinishLoad()
    {
        LblStepTitle.ProcessText();
        LblStepTitle.ResetAndUpdateAnchors();

        yield return null;

        LblDescription.ProcessText();
        EffectSynopsis.Finish();

        yield return null;

        LblStepTitle.gameObject.SetActive(true);
        LblDescription.ResetAndUpdateAnchors();
        SpriteTitleButton.ResetAndUpdateAnchors();
        EffectSynopsis.gameObject.SetActive(true);
        EffectSynopsis.ResetToBeginning();
    }

    /// <summary>
    /// Plain data holder for one step; the constructor sets every field.
    /// </summary>
    public class ResolutionInitializer
    {
        public PlayerType Role;
        public string HelpID;
        public string Name;
        public string Description;

        public ResolutionInitializer(PlayerType playerRole, string helpID, string stepName, string stepDescription)
        {
            Role = playerRole;
            HelpID = helpID;
            Name = stepName;
            Description = stepDescription;
        }
    }
}
