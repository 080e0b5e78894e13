/*
 * On button click, opens a single-file panel filtered by "txt", turns the first path into a file
 * URI for WWW, and shows the loaded text on output.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using SFB;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileText : MonoBehaviour, IPointerDownHandler
{
    public Text output;

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        var paths = StandaloneFileBrowser.OpenFilePanel("Title", "", "txt", false);
        // With no path returned, nothing is loaded and output keeps its text.
        if (paths.Length > 0) {
            StartCoroutine(OutputRoutine(new System.Uri(paths[0]).AbsoluteUri));
        }
    }
    private IEnumerator OutputRoutine(string url)
    {
        var loader = new WWW(url);
        // Yielding the WWW suspends the coroutine until the download finishes.
        yield return loader;
        output.text = loader.text;
    }
}
