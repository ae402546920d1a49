/*
 * Keeps a stack of blur images so only the newest one shows: pushing hides the previous top, and
 * popping shows the one beneath again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class BlurManager {
	static Stack<Image> _blurredImages;

	static BlurManager() {
		_blurredImages = new Stack<Image>();
	}

	public static void EnableBlurFor(Image image) {
		if (_blurredImages.Count > 0) {
			_blurredImages.Peek().enabled = false;
		}

		image.enabled = true;
		_blurredImages.Push(image);
	}

	public static void DisableBlurForLastImage() {
		// Pop throws on an empty stack, so each call must pair with an earlier enable.
		Image blurredImage = _blurredImages.Pop();
		blurredImage.enabled = false;

		if (_blurredImages.Count > 0) {
			_blurredImages.Peek().enabled = true;
		}
	}
}
