/*
 * Serializable pairing of a tutorial step controller name with the UI controller for that step.
 * Both are set only through serialized data and are exposed read-only.
 */
using System;
using UnityEngine;
[Serializable]
public class TutorialStepUIConfig
{
    [SerializeField]
    private string tutorialStepControllerName;

    [SerializeField]
    private TutorialStepUIController tutorialStepUIController;

    public string TutorialStepControllerName
    {
        get
        {
            return tutorialStepControllerName;
        }
    }

    public TutorialStepUIController TutorialStepUIController
    {
        get
        {
            return this.tutorialStepUIController;
        }
    }
}
