/*
 * Holds an image reference with a callback and an owning GameObject. CallCallback reports the
 * loaded file only while the owner exists in a valid scene and a callback is set, and otherwise
 * drops the result.
 */
using UnityEngine;

public class ImageLoaderModel
{
	public string image;

	private LoadImageSucces callback;

	private GameObject gObject;

	public ImageLoaderModel(string img, LoadImageSucces cb, GameObject gobj)
	{
		this.image = img;
		this.callback = cb;
		this.gObject = gobj;
	}

	public void CallCallback(string file)
	{
		if (this.gObject == null)
		{
			return;
		}
		if (!this.gObject.scene.IsValid())
		{
			return;
		}
		if (this.callback == null)
		{
			return;
		}
		this.callback(file);
	}
}
