/*
 * Downloads an image from a URL and shows it on a RawImage, finding or adding one on this
 * GameObject when none is assigned. Each Load stops any download still running, so only the latest
 * URL's texture is applied. On errors the message is logged and the current texture is left
 * unchanged.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GenericImageLoaderFromURL : SerializedMonoBehaviour
{
    public RawImage image;

    Coroutine coroutine;
    void CreateRawImageIfNeccessary()
    {
        if (image == null)
        {
            image = gameObject.GetComponent<RawImage>();
            // A RawImage is added only when neither a serialized reference nor an existing
            // component is found.
            if (image == null)
            {
                image = gameObject.AddComponent<RawImage>();
            }
        }
    }

    public void Load(string url)
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        coroutine = StartCoroutine(LoadCoroutine(url));
    }

    public IEnumerator LoadCoroutine(string url)
    {
        var request = UnityWebRequestTexture.GetTexture(url);
        yield return request.SendWebRequest();
        // On a network or HTTP error the RawImage is never looked up or created.
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.LogError(request.error);
        }
        else
        {
            CreateRawImageIfNeccessary();
            image.texture = ((DownloadHandlerTexture)request.downloadHandler).texture;
        }
        // Cleared so that the next Load knows nothing is running and has nothing to stop.
        coroutine = null;
    }
}
