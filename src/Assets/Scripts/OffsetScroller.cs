/*
 * Scrolls a texture sideways over time. It moves the main texture offset of a per-instance
 * material on either a UI Image or a SpriteRenderer, chosen by isImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffsetScroller : MonoBehaviour
{
	private Vector2 offset = new Vector2 (0, 0);
	public float speed = 0.5f;
	public float start;
	public Image image;
	public SpriteRenderer sprite;
	public Material material;
	public bool isImage = true;

	void Start()
	{
		// new Material(material) gives this component its own copy, so later offset changes leave
		// the shared material asset untouched.
		if(isImage)
		{image.material = new Material (material);}
		else
		{sprite.material = new Material (material);}
	}
	void Update ()
	{
		// The x offset grows linearly: start 0 and speed 0.5 give 1.0 after two seconds.
		offset.x = start + Time.time * speed;
		if(isImage)
		{
			if (image.material == null)
				return;
			image.material.mainTextureOffset = offset;
		}
		else
		{
			if (sprite.material == null)
				return;
			sprite.material.mainTextureOffset = offset;
		}
	}
}
