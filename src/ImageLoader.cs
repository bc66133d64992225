/*
 * Downloads images by URL one at a time and caches them as files under the app's persistent data
 * path, reusing a saved file when one already exists. AddImage answers at once from the cache or
 * queues the request. LoadImage starts the head of the queue only when nothing is in flight.
 * DownImage saves the data, calls back and moves on to the next item, so all three share the
 * isLoading flag and the listImages queue.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class ImageLoader : Singleton<ImageLoader>
{
    /// <summary>
    /// True while a download coroutine runs, which keeps LoadImage from starting a second download
    /// of the same queue head.
    /// </summary>
    private bool isLoading = false;
    public string folder = "/Images";
    List<ImageLoaderModel> listImages = new List<ImageLoaderModel>();
    void Awake()
    {
        // Keeps the first instance alive across scene loads and destroys any later copy, so only
        // one download queue exists.
        if (Singleton<ImageLoader>.instance == null)
        {
            Singleton<ImageLoader>.instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (Singleton<ImageLoader>.instance != null)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        listImages.Clear();
    }

    public void AddImage(ImageLoaderModel item)
    {
        // The cache file name is the Base64 of the URL's UTF-8 bytes with '/' swapped for '_', so
        // the name holds no path separator. DownImage builds the same name, and the two must stay
        // in step for cached files to be found.
        string base64Image = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(item.image)).Replace('/', '_');
        string imagePath = Application.persistentDataPath + folder + "/" + base64Image;
        if (File.Exists(imagePath))
        {
            item.CallCallback(imagePath);
            return;
        }

        listImages.Add(item);
        LoadImage();

    }


    void LoadImage()
    {
        if (isLoading)
        {
            return;
        }
        if (listImages.Count == 0)
        {
            return;
        }
        ImageLoaderModel item = listImages[0];
        string link = item.image;
        StartCoroutine(DownImage(link));
    }

    IEnumerator DownImage(string image)
    {
        isLoading = true;
        UnityWebRequest www = UnityWebRequest.Get(image);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            // On a failed request the item is dropped without its callback and the queue moves on.
            isLoading = false;
            listImages.RemoveAt(0);
            LoadImage();
        }
        else
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(image);
            string base64Image = System.Convert.ToBase64String(bytes).Replace('/', '_');
            string imagePath = Application.persistentDataPath + folder + "/" + base64Image;
            if (!Directory.Exists(Application.persistentDataPath + folder))
            {
                Directory.CreateDirectory(Application.persistentDataPath + folder);
            }
            byte[] data = www.downloadHandler.data;
            try
            {
                File.WriteAllBytes(imagePath, data);
            }
            catch (IOException)
            {
                // An image that can't be saved is dropped like a failed request.
                isLoading = false;
                listImages.RemoveAt(0);
                LoadImage();
                yield break;
            }
            // The callback runs before the removal because index 0 is still the item being served.
            listImages[0].CallCallback(imagePath);
            listImages.RemoveAt(0);
            isLoading = false;
            LoadImage();
        }
    }

}
