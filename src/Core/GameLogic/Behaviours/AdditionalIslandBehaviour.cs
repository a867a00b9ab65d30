/*
 * Switches the camera constraint to this island's polygon while a user's player object is inside
 * its trigger. A collider counts only if its NetworkObject is in the Player group and belongs to
 * the user. That object is stored and its destroy event is subscribed. When it leaves the trigger
 * or is destroyed, it is cleared and the default polygon is restored.
 */
using Core.GameLogic.GameObjects;
using Core.Groups;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Behaviours
{
    public class AdditionalIslandBehaviour : MonoBehaviour
    {
        private NetworkObject userObject;
        [SerializeField] private string polygonId;

        [UsedImplicitly]
        private void OnTriggerEnter(Collider other)
        {
            var newUserObject = other.GetComponent<NetworkObject>();
            if (newUserObject != null && newUserObject.GetGroups.Contains(ObjectGroup.Player) && newUserObject.BelongsToUser)
            {
                userObject = newUserObject;
                userObject.OnDestroyGameObject += OnUserObjectDestroy;
                CameraConstrain.Instance.SetActivePolygon(polygonId);
            }
        }

        private void OnUserObjectDestroy(IGameObject gameObject)
        {
            userObject = null;
            CameraConstrain.Instance.SetDefaultPolygon();
        }

        [UsedImplicitly]
        private void OnTriggerExit(Collider other)
        {
            if (userObject != null && other.gameObject == userObject.gameObject)
            {
                // Passes null because the handler ignores its argument.
                OnUserObjectDestroy(null);
            }
        }
    }
}
