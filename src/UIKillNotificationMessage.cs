/*
 * Displays one kill notification entry: ShowKillNotification fills the name label, team color and
 * emoticon icon, then a coroutine waits messageLife seconds, fades the canvas group out over half
 * a second and destroys the object.
 */
using Assets.Scripts.UI.Common;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIKillNotificationMessage : MonoBehaviour
{
    [SerializeField] private float messageLife = 4f;
    [SerializeField] private Text whoLabel;
    [SerializeField] private Color t0Color;
    [SerializeField] private Color t1Color;
    [SerializeField] private Image icon;
    [SerializeField] private CanvasGroup canvasGroup;

    private StringBuilder stringBuilder;

    private bool completeBeforeDestroy;

    private void Awake()
    {
        this.stringBuilder = new StringBuilder();
    }

    public void ShowKillNotification(string notificationImageId, string userName, int teamId, bool completeBeforeDestroy)
    {
        // Appends "name: " to the builder created in Awake, so Awake must run before this call.
        whoLabel.text = this.stringBuilder.AppendFormat("{0}: ", userName).ToString();
        // Team 0 gets t0Color; every other team id gets t1Color.
        whoLabel.color = (teamId == 0) ? t0Color : t1Color;
        icon.sprite = UIResourceLoader.LoadEmoticoneIcon(notificationImageId);
        this.completeBeforeDestroy = completeBeforeDestroy;
        StartCoroutine(this.DeathCorotinue(this.messageLife));
    }

    private IEnumerator DeathCorotinue(float time)
    {
        yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(time));
        yield return StartCoroutine(Assets.Scripts.UI.Effects.UIEffects.LerpAlpha(canvasGroup, 1f, 0f, 0.5f));
        Destroy(this.gameObject);
    }
}
