/*
 * Acts as a button for another app: a click plays a sound and opens the stored link. On start it
 * queues its image with the shared image loader, whose callback puts the file on this button's
 * sprite, so SetParam must run before Start.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ButtonGameOtherApp : MonoBehaviour
{
  [HideInInspector]
  public string link;

  [HideInInspector]
  public string image;

  public void SetParam(string link, string image)
  {
    this.link = link;
    this.image = image;
  }

  public void Onclick()
  {
    Singleton<AudioManager>.Instance.Play("ClickButton");
    GameHelper.OpenUrl(link);
  }

  private void Start()
  {
    ImageLoaderModel imgLoad = new ImageLoaderModel(image, ReadImage, gameObject);
    Singleton<ImageLoader>.Instance.AddImage(imgLoad);
  }

  private void ReadImage(string fullName)
  {
    byte[] data = File.ReadAllBytes(fullName);
    Texture2D tex = new Texture2D(1, 1);
    tex.LoadImage(data);
    // A texture with no size is skipped, so the button keeps its current sprite.
    if (tex.width <= 0 || tex.height <= 0)
    {
      return;
    }

    GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0f, 0f), 100.0f);
  }
}
