/*
 * On button click, opens a single-file panel filtered by ".png", turns the first path into a file
 * URI for WWW, and shows the texture it loads on output.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using SFB;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileImage : MonoBehaviour, IPointerDownHandler
{
    public RawImage output;

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        var paths = StandaloneFileBrowser.OpenFilePanel("Title", "", ".png", false);
        // With no path returned, nothing is loaded and output keeps its texture.
        if (paths.Length > 0) {
            StartCoroutine(OutputRoutine(new System.Uri(paths[0]).AbsoluteUri));
        }
    }

    private IEnumerator OutputRoutine(string url)
    {
        var loader = new WWW(url);
        // Yielding the WWW suspends the coroutine until the download finishes.
        yield return loader;
        output.texture = loader.texture;
    }
}
