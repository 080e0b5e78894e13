/*
 * Switches a set of Selectables, Images and Texts between an interactable look and a disabled look
 * in one step. Setting Interactable to a new value sets each Selectable's interactable flag and
 * recolors the fill images and texts with either the normal or the disabled colors. OnValidate
 * reapplies the current state whenever the component is edited in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIEnabler : MonoBehaviour
{
  [SerializeField][Tooltip("The Selectables to enable/disable")] public List<Selectable> selectables = new List<Selectable>();
  [SerializeField][Tooltip("Image used to do the fill")] public List<Image> fillImages = new List<Image>();
  [SerializeField][Tooltip("The normal fill color")] public Color fillColor = new Color32(0, 232, 232, 255);
  [SerializeField][Tooltip("The non-interactable fill color")] public Color fillColorDisabled = new Color32(156, 156, 156, 255);

  [SerializeField][Tooltip("Texts elements to disable")] public List<Text> texts = new List<Text>();
  [SerializeField][Tooltip("The normal text color")] public Color textColor = Color.white;
  [SerializeField][Tooltip("The non-interactable text color")] public Color textColorDisabled = new Color32(185, 185, 185, 255);

  [SerializeField][Tooltip("Should the elements be interactable?")] private bool _interactable = true;
  public bool Interactable
  {
    get
    { return _interactable; }
    set
    {
      // An unchanged value returns early, so setting the current state again touches no element
      // and does not repaint anything.
      if (_interactable == value)
      { return; }
      _interactable = value;
      InteractableChanged();
    }
  }

  private void InteractableChanged()
  {
    if (Interactable)
    {
      // Every loop skips null entries, so empty slots in the Inspector lists are tolerated.
      foreach (Selectable selectable in selectables)
      {
        if (selectable != null)
        { selectable.interactable = true; }
      }

      foreach (Image img in fillImages)
      {
        if (img != null)
        { img.color = fillColor; }
      }

      foreach (Text t in texts)
      {
        if (t != null)
        { t.color = textColor; }
      }
    }
    else
    {
      foreach (Selectable selectable in selectables)
      {
        if (selectable != null)
        { selectable.interactable = false; }
      }
      foreach (Image img in fillImages)
      {
        if (img != null)
        { img.color = fillColorDisabled; }
      }
      foreach (Text t in texts)
      {
        if (t != null)
        { t.color = textColorDisabled; }
      }
    }
  }

  private void OnValidate()
  {
    InteractableChanged();
  }
}
