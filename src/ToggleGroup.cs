/*
 * Makes its listed buttons exclusive: at Start it registers itself with each one, and when one
 * reports activation, every other listed button is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ToggleGroup : MonoBehaviour
{
  [SerializeField][Tooltip("The buttons toggle.")] private List<ToggleButton> _buttons = new List<ToggleButton>();
  [SerializeField][Tooltip("The button to be activated by default (can be null)")] private ToggleButton _preselectedButton;
  private List<bool> _activated = new List<bool>();

  private void Start()
  {
    // This goes through Pressed, so the preselected button changes color but fires no event and
    // releases no other button.
    if (_preselectedButton != null)
      _preselectedButton.Pressed = true;
    foreach (ToggleButton tb in _buttons)
      tb.SetToggleGroup(this);
  }

  public void ButtonIsActive(ToggleButton button)
  {
    foreach (ToggleButton tb in _buttons)
    {
      if (tb != button)
        tb.Pressed = false;
    }
  }
}
