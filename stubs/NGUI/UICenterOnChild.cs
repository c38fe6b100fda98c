// Stand-in for NGUI's UICenterOnChild (with this game's onCentering notification): springs the scroll view's panel so that a child comes to the panel's centre (SpringPanel), and keeps which object that is.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8.0f;
	public SpringPanel.OnFinished onFinished;

	/// <summary>
	/// This game's addition: handed on to the SpringPanel (called each frame it moves).
	/// </summary>
	public SpringPanel.OnCentering onCentering;

	private GameObject f_centeredObject;

	public GameObject centeredObject
	{
		get { return f_centeredObject; }
	}

	/// <summary>
	/// Springs the panel so that target comes to the centre of its clipping region (on the scroll view's axis).
	/// </summary>
	public void CenterOn(Transform target)
	{
		UIPanel panel = (transform.parent != null) ? transform.parent.GetComponentInParent<UIPanel>() : null;
		if (target == null || panel == null)
		{
			return;
		}
		Transform panelTrans = panel.transform;
		Vector4 clip = panel.baseClipRegion;
		Vector3 scale = panelTrans.lossyScale;
		Vector3 center = new Vector3(panel.clipOffset.x + clip.x, panel.clipOffset.y + clip.y, 0.0f);
		Vector3 targetLocal = target.position - panelTrans.position;
		targetLocal = new Vector3(Divide(targetLocal.x, scale.x), Divide(targetLocal.y, scale.y), 0.0f);
		Vector3 offset = targetLocal - center;
		UIScrollView scrollView = panel.GetComponent<UIScrollView>();
		if (scrollView != null)
		{
			if (scrollView.movement == UIScrollView.Movement.Horizontal)
			{
				offset.y = 0.0f;
			}
			else if (scrollView.movement == UIScrollView.Movement.Vertical)
			{
				offset.x = 0.0f;
			}
			scrollView.currentMomentum = Vector3.zero;
		}
		f_centeredObject = target.gameObject;
		SpringPanel spring = SpringPanel.Begin(panel.gameObject, panelTrans.localPosition - offset, springStrength);
		spring.onFinished = onFinished;
		spring.onCentering = onCentering;
	}

	private static float Divide(float value, float divisor)
	{
		return (divisor != 0.0f) ? value / divisor : value;
	}
}
