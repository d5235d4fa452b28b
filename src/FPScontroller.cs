using System.Collections.Generic;
using UnityEngine;
using ControlFreak2;

/// <summary>
/// Moves the player through its CharacterController from the movement axes; Shift runs while
/// canRun is set. A resumed save puts the player back where it was.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class FPScontroller : MonoBehaviour {

	public float walkSpeed = 6.0f;
	public float runSpeed = 10.0f;
	public float gravity = 20.0f;
	public bool canRun = true;
	[HideInInspector]
	public bool Running;
	public List<string> tagsToShoot = new List<string>();		// Tags of the colliders auto fire shoots at

	private CharacterController controller;
	private float fallSpeed;

	void Awake()
	{
		controller = GetComponent<CharacterController>();
	}

	void Start()
	{
		if (SaveSP.Instance)
			transform.position = SaveSP.Instance.playerPos;
	}

	void Update()
	{
		if (Time.timeScale < 0.01f)
			return;

		Vector3 input = new Vector3(CF2Input.GetAxis("Horizontal"), 0, CF2Input.GetAxis("Vertical"));
		if (input.magnitude > 1)
			input = input.normalized;

		Running = canRun && input.z > 0 && (CF2Input.GetKey(KeyCode.LeftShift) || CF2Input.GetKey(KeyCode.RightShift));

		fallSpeed = controller.isGrounded ? 0 : fallSpeed + gravity * Time.deltaTime;
		Vector3 motion = transform.TransformDirection(input) * (Running ? runSpeed : walkSpeed);
		motion.y = -fallSpeed;
		controller.Move(motion * Time.deltaTime);
	}
}
