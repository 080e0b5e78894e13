/*
 * Shows a clickable button as either on or off by switching its background and text between the
 * selected colors and the colors they had at Awake. A click on an off button turns it on, fires
 * OnToggleEnable and reports to its ToggleGroup, which then turns off the other buttons. A click
 * on an on button turns it off and fires OnToggleDisable only when _userCanUntoggle is set. The
 * group is assigned through SetToggleGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ToggleButton : MonoBehaviour, IPointerClickHandler
{
  [SerializeField] private Text _text;
  [SerializeField] private Image _background;
  private ToggleGroup _toggleGroup;
  [SerializeField][Tooltip("Background color when the button is selected.")] private Color _selectedBackgroundColor = Color.black;
  [SerializeField][Tooltip("Text color when the button is selected.")] private Color _selectedTextColor = Color.white;
  private Color _backgroundColor;
  private Color _textColor;

  [SerializeField][Tooltip("Called when the toggle is enabled.")] private UnityEngine.Events.UnityEvent OnToggleEnable;
  [SerializeField][Tooltip("Called when the toggle is disabled (by the user, this is not trigger by any ToggleGroup).")] private UnityEngine.Events.UnityEvent OnToggleDisable;

  [SerializeField] private bool _userCanUntoggle = true;

  /// <summary>
  /// The setter repaints only when the value actually changes and never fires the toggle events, so
  /// a button that a group or other code turns off stays silent.
  /// </summary>
  private bool _pressed;
  public bool Pressed
  {
    get
    {
      return _pressed;
    }
    set
    {
      if (_pressed != value)
      {
        _pressed = value;
        RefreshUI();
      }
    }
  }

  private void Awake()
  {
    _textColor = _text.color;
    _backgroundColor = _background.color;
  }

  public void OnPointerClick(PointerEventData eventData)
  {
    Click();
  }

  public void Click()
  {
    if (!Pressed)
    {
      Pressed = true;
      OnToggleEnable.Invoke();
      if (_toggleGroup != null)
        _toggleGroup.ButtonIsActive(this);
    }
    else if (_userCanUntoggle)
    {
      Pressed = false;
      OnToggleDisable.Invoke();
    }
  }

  public void SetToggleGroup(ToggleGroup toggleGroup)
  {
    _toggleGroup = toggleGroup;
  }

  private void RefreshUI()
  {
    if (_pressed)
    {
      _background.color = _selectedBackgroundColor;
      _text.color = _selectedTextColor;
    }
    else
    {
      _background.color = _backgroundColor;
      _text.color = _textColor;
    }
  }
}
