/*
 * Creates the minigame from its prefab on Start, places it under parentObject, and calls the
 * SetStretchAnchors extension on it.
 */
using JetBrains.Annotations;
using MiniGame;
using UI.UGUI;
using UnityEngine;

namespace MiniGame
{
    public class MiniGameCreator : MonoBehaviour
    {
        [SerializeField]
        private GameObject parentObject;

        [SerializeField]
        private GameObject miniGamePrefab;

        [UsedImplicitly]
        private void Start()
        {
            var gameObj = Instantiate(miniGamePrefab, miniGamePrefab.transform.localPosition, Quaternion.identity);
            gameObj.transform.parent = parentObject.transform;
            // Setting transform.parent preserves world scale by changing localScale, so the scale
            // is reset to one after parenting.
            gameObj.transform.localScale = Vector3.one;
            gameObj.SetStretchAnchors();
        }
    }
}
