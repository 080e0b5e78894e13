/*
 * Shows a popup object and switches the image to its hover colour while the pointer is over this
 * UI element. On exit it restores the normal colour and hides the popup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Popup : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    [Header("Mandatory attributes")]
    [SerializeField]
    private GameObject _popup;
    [SerializeField]
    private Image _image;

    [Header("Style fields - Normal")]
    [SerializeField]
    private Color _imageNormal = new Color(0.6f, 0.6f, 0.6f, 0.5f);


    [Header("Style fields - hover")]
    [SerializeField]
    private Color _imageHover = new Color(0.6f, 0.6f, 0.6f, 1f);



    public void OnPointerEnter(PointerEventData eventData)
    {
        _image.color = _imageHover;
        _popup.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _image.color = _imageNormal;
        _popup.SetActive(false);
    }

    void Awake()
    {
        _popup.SetActive(false);
    }
    /// <summary>
    /// Applies the normal colour whenever inspector values change, so the editor preview matches
    /// the unhovered state.
    /// </summary>
    void OnValidate()
    {
        if (_image)
        {
            _image.color = _imageNormal;
        }
    }



}
