/*
 * Serializable bundle of three tutorial references: a UI controller, a UI root and a tutorial
 * controller. All three are assigned only through serialized data, and code can read them but not
 * replace them.
 */
using System;
using UnityEngine;
[Serializable]
public class TutorialUIConfig
{
    [SerializeField]
    private TutorialUIController tutorialUIController;

    [SerializeField]
    private TutorialUIRoot tutorialUIRoot;

    [SerializeField]
    private TutorialController tutorialController;

    public TutorialUIController TutorialUIController
    {
        get
        {
            return tutorialUIController;
        }
    }

    public TutorialUIRoot TutorialUIRoot
    {
        get
        {
            return tutorialUIRoot;
        }
    }

    public TutorialController TutorialController
    {
        get
        {
            return tutorialController;
        }
    }
}
