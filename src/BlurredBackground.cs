/*
 * Pushes its Image on enable and pops the top entry on disable, so enables and disables must nest
 * in order.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BlurredBackground : MonoBehaviour {

	private Image _image;

	void OnEnable() {
		if (_image == null) {
			_image = GetComponent<Image>();
		}
		BlurManager.EnableBlurFor(_image);
	}

	void OnDisable() {
		BlurManager.DisableBlurForLastImage();
	}
}
