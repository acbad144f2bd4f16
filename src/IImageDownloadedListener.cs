/*
 * A callback that hands over a downloaded image as a Sprite.
 */
using UnityEngine;

public interface IImageDownloadedListener {
	void onImageDownloaded(Sprite sprite);
}
