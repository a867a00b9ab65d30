/*
 * Tutorial states; SecondState is set to 10, so values 1 to 9 are unassigned.
 */
namespace ClientSideTutorials.Scripts.Tutorial
{
    public enum TutorialEventsEnum
    {
        DefaultState,
        SecondState = 10,
    }
}
