using UnityEngine;

/// <summary>
/// The scoped weapons' animations, with the same calls as WeaponAnimation.
/// </summary>
public class SniperAnimation : MonoBehaviour {

	public AnimationClip fireAnimation;
	public AnimationClip reloadAnimation;
	public AnimationClip takeInAnimation;
	public AnimationClip takeOutAnimation;

	private Animation anim;

	void Awake()
	{
		anim = GetComponent<Animation>();
	}

	public void Fire()
	{
		Play(fireAnimation, 1);
	}

	public void Reloading(float reloadTime)
	{
		if (reloadAnimation)
			Play(reloadAnimation, reloadAnimation.length / reloadTime);
	}

	public void takeIn()
	{
		Play(takeInAnimation, 1);
	}

	public void takeOut()
	{
		Play(takeOutAnimation, 1);
	}

	void Play(AnimationClip clip, float speed)
	{
		if (!anim || !clip)
			return;
		anim[clip.name].speed = speed;
		anim.CrossFade(clip.name);
	}
}
