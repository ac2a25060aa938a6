/*
 * A floating text: Init records the full and transparent colours and a start point with another
 * deltaY above it, then hides the object. Show resets and activates it, and Update runs two eased
 * phases before deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NearMissTxtAnim: MonoBehaviour {

	Transform trans;
	float lerpFactor = 0;

	Image image;
	Text text;

	Color imageC0, imageC1;
	Color textC0, textC1;

	Vector3 showPos0;
	Vector3 showPos1;

	public	float speed = 1.2f;
	public float deltaY = 800;

	public Vector3 scale0, scale1, scale2;

	public void	Init()
	{
		trans = transform;
		image = GetComponentInChildren<Image>();
		text = GetComponentInChildren<Text>();

		imageC1 = image.color;
		imageC0 = imageC1;
		imageC0.a = 0;

		textC1 = text.color;
		textC0 = textC1;
		textC0.a = 0;

		showPos0 = trans.localPosition;
		showPos1 = showPos0;
		showPos1.y += deltaY;

		gameObject.SetActive(false);
	}

	void	Update()
	{
		if(lerpFactor < 1)
		{
			// Easing toward 1.01 rather than 1 lets lerpFactor pass 1 in finite time; in this
			// phase the text rises and scales from scale0 to scale1.
			lerpFactor = Mathf.Lerp(lerpFactor, 1.01f, Time.deltaTime * speed);
			trans.localPosition = Vector3.Lerp(showPos0, showPos1, lerpFactor);
			trans.localScale = Vector3.Lerp(scale0, scale1, lerpFactor);
		}
		else
		{
			lerpFactor = Mathf.Lerp(lerpFactor, 3.01f, Time.deltaTime * speed);

			// The image fades over factors 1.5 to 2.5, the text and scale change over 2 to 3, and
			// above 3 the object turns off.
			if(lerpFactor > 1.5f)
			{
				image.color = Color.Lerp(imageC1, imageC0, lerpFactor - 1.5f);
				text.color = Color.Lerp(textC1, textC0, lerpFactor - 2);
				trans.localScale = Vector3.Lerp(scale1, scale2, lerpFactor - 2);
			}

			if(lerpFactor > 3)
			{
				gameObject.SetActive(false);
			}
		}
	}

	public void	Show()
	{
		trans.localPosition = showPos0;
		trans.localScale = scale0;
		image.color = imageC1;
		text.color = textC1;

		lerpFactor = 0;
		gameObject.SetActive(true);
	}
}
