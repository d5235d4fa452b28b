using UnityEngine;
using ControlFreak2;

/// <summary>
/// Turns the view from the mouse axes by RoomMultiplayerMenuSP.sens, which WeaponScript halves
/// while aiming: MouseX turns the body, MouseY tilts the camera.
/// </summary>
public class FPSMouseLook : MonoBehaviour {

	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float minimumY = -60.0f;
	public float maximumY = 60.0f;

	private float rotationX;
	private float rotationY;

	void Update()
	{
		if (Time.timeScale < 0.01f)
			return;

		if (axes != RotationAxes.MouseY)
			rotationX += CF2Input.GetAxis("Mouse X") * RoomMultiplayerMenuSP.sens;
		if (axes != RotationAxes.MouseX)
			rotationY = Mathf.Clamp(rotationY + CF2Input.GetAxis("Mouse Y") * RoomMultiplayerMenuSP.sens, minimumY, maximumY);

		transform.localRotation = Quaternion.Euler(axes == RotationAxes.MouseX ? 0 : -rotationY, axes == RotationAxes.MouseY ? 0 : rotationX, 0);
	}

	/// <summary>
	/// Kicks the view upward by the given degrees.
	/// </summary>
	public void Recoil(float amount)
	{
		rotationY = Mathf.Clamp(rotationY + amount, minimumY, maximumY);
	}
}
