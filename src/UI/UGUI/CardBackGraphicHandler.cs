using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// The graphic of one kind of card back; the cards cache pools them by that kind.
    /// </summary>
    public class CardBackGraphicHandler : MonoBehaviour
    {
        [SerializeField] private CardBackType cardBackType;

        public CardBackType CardBackType => cardBackType;
    }
}
