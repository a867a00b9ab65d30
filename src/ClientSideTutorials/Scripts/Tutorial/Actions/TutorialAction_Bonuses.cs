/*
 * Tutorial step with two inspector flags for bonuses: destroyAllBonuses, off by default, and
 * spawnBonuses, on by default.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{

public class TutorialAction_Bonuses : TutorialAction
{
    public bool destroyAllBonuses = false;
    public bool spawnBonuses = true;

    public override void StartAction()
    {
    }
}
}
