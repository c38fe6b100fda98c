// Stand-in for NGUI's UIButtonOffset: moves a button's target a little while pressed; nothing is drawn, so it only keeps its settings.
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = Vector3.zero;
	public Vector3 pressed = new Vector3(2.0f, -2.0f, 0.0f);
	public float duration = 0.2f;
}
