using UnityEngine;

/// <summary>
/// Bobs the weapons up and down while the player walks; WeaponScript lowers bobbingAmount while
/// aiming.
/// </summary>
public class WalkSway : MonoBehaviour {

	public float bobbingSpeed = 10.0f;
	public float bobbingAmount = 0.05f;

	private float timer;
	private float midpoint;
	private CharacterController controller;

	void Start()
	{
		midpoint = transform.localPosition.y;
		controller = transform.root.GetComponent<CharacterController>();
	}

	void Update()
	{
		Vector3 velocity = controller ? controller.velocity : Vector3.zero;
		timer = new Vector3(velocity.x, 0, velocity.z).magnitude > 0.1f ? timer + bobbingSpeed * Time.deltaTime : 0;
		Vector3 position = transform.localPosition;
		position.y = midpoint + Mathf.Sin(timer) * bobbingAmount;
		transform.localPosition = position;
	}
}
