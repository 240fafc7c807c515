/*
 * Loads five alien views by fixed name on Start, which needs at least five entries in AlienViews,
 * and unloads every view when destroyed.
 */
using UnityEngine;

public class TutorialAliens : MonoBehaviour
{
    public SetupAlienView[] AlienViews;

    private void Start()
    {
        AlienViews[0].Load("Sectoid");
        AlienViews[1].Load("Muton");
        AlienViews[2].Load("Floater");
        AlienViews[3].Load("SectoidCommander");
        AlienViews[4].Load("MutonElite");
    }

    private void OnDestroy()
    {
        for (int i = 0; i < AlienViews.Length; i++)
            AlienViews[i].Unload();
    }
}
