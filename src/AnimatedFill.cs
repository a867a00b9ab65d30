/*
 * Copies the inspector fill value, clamped to 0..1, onto this object's Image every frame,
 * including in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AnimatedFill : MonoBehaviour
{
	[Range(0f, 1f)]
	public float fillAmount = 1f;

	private Image sprite;

	private void Awake()
	{
		sprite = GetComponent<Image>();
	}

	private void Update()
	{
		sprite.fillAmount = Mathf.Clamp01(fillAmount);
	}
}
