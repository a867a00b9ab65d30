/*
 * Public hook that deactivates this component's own GameObject.
 */
using UnityEngine;


public class GameObjectDisabler : MonoBehaviour
{
    public void DisableObject()
    {
        gameObject.SetActive(false);
    }
}
