using UnityEngine;

namespace UI.ExitGameScreen
{
    /// <summary>
    /// Screen points the battle interface's flying images head for: the water images go to the
    /// left (ally) or right (enemy) water bar.
    /// </summary>
    public class UIImageManager : MonoBehaviour
    {
        public Vector3 LeftWaterDestination { get; private set; }
        public Vector3 RightWaterDestination { get; private set; }

        public void SetWaterImagesDestinations(Vector3 leftDestination, Vector3 rightDestination)
        {
            LeftWaterDestination = leftDestination;
            RightWaterDestination = rightDestination;
        }
    }
}
