/*
 * Makes a UI element a draggable handle that maps its position inside an area rectangle to a 2D
 * value. The normalized position, _progress, is the shared state: dragging writes it from the
 * pointer, the Progress and Value setters write it from code, and UpdateHandlePosition turns it
 * back into an anchored position. On each axis, Value is a linear blend between _bottomLeft at
 * progress 0 and _topRight at progress 1, and changing either bound recomputes progress so the
 * value holds where it can. Pointer callbacks restyle the inside and outline images and the scale
 * for the up, hover and down states.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class UIHandle : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
  [Header("Optional attributes")]
  [SerializeField][Tooltip("The area which contains the handles, if this stays null, the parent will be used instead.")] private RectTransform _area = null;

  [Header("Necessary attributes")]
  [SerializeField][Tooltip("The image element that represents the inside of the handle")] private Image _inside = null;
  [SerializeField][Tooltip("The image element that represents the outside of the handle")] private Image _outline = null;

  [Header("Style attributes")]
  [SerializeField][Tooltip("Color of the inside part when the cursor is not hovering nor pressing down the handle")] private Color _insideUpColor = Color.grey;
  [SerializeField][Tooltip("Color of the inside part when the cursor is hover (but not pressed down) the handle")] private Color _insideHoverColor = Color.Lerp(Color.grey, Color.white, 0.5f);
  [SerializeField][Tooltip("Color of the inside part when the cursor is pressing down the handle")] private Color _insideDownColor = Color.Lerp(Color.yellow, Color.white, 0.50f);
  [SerializeField][Tooltip("Color of the outside part when the cursor is not hovering nor pressing down the handle")] private Color _outlineUpColor = Color.white;
  [SerializeField][Tooltip("Color of the outside part when the cursor is hover (but not pressed down) the handle")] private Color _outlineHoverColor = Color.white;
  [SerializeField][Tooltip("Color of the outside part when the cursor is pressing down the handle")] private Color _outlineDownColor = Color.white;
  [SerializeField][Tooltip("Scale of the handle when the cursor is not hovering nor pressing down the handle")] private float _scaleOnUp = 1f;
  [SerializeField][Tooltip("Scale of the handle when the cursor is hover (but not pressed down) the handle")] private float _scaleOnHover = 1f;
  [SerializeField][Tooltip("Scale of the handle when the cursor is pressing down the handle")] private float _scaleOnDown = 1f;
  private bool _down;
  private bool _hovered;

  private RectTransform _rectTransform;


  [Header("Slider-like attributes")]
  [SerializeField][Tooltip("Value when the handle is at (0, 0) in its area")] private Vector2 _bottomLeft = new Vector2(0f, 0f);
  [SerializeField][Tooltip("Value when the handle is at (1, 1) in its area")] private Vector2 _topRight = new Vector2(1f, 1f);


  private Vector2 _progress;   // Progress of the handle on each axis, normalized
  public Vector2 Progress
  {
    get { return _progress; }
    // The value is clamped to 0..1 on both axes before the handle moves, and this setter fires no
    // value events.
    set { _progress = ClampProgress(value); UpdateHandlePosition(); }
  }
  public float ProgressX
  {
    get { return _progress.x; }
    set { Progress = new Vector2(value, _progress.y); }
  }
  public float ProgressY
  {
    get { return _progress.y; }
    set { Progress = new Vector2(_progress.x, value); }
  }

  public Vector2 Value
  {
    get { return new Vector2(ValueX, ValueY); }
    set
    {
      if (value == Value)
      { return; }

      // This is the inverse of the ValueX/ValueY blend: for example, bounds 0 to 10 and value 2.5
      // give progress 0.25, and a zero-width range gives progress 0. Unlike Progress, the result
      // is not clamped, and the event fires before the handle moves.
      _progress.x = (_topRight.x - _bottomLeft.x == 0f) ? 0f : (value.x - _bottomLeft.x) / (_topRight.x - _bottomLeft.x);
      _progress.y = (_topRight.y - _bottomLeft.y == 0f) ? 0f : (value.y - _bottomLeft.y) / (_topRight.y - _bottomLeft.y);
      ValueChanged.Invoke(Value);
      UpdateHandlePosition();
    }
  }

  public float ValueX
  {
    // Linear blend of the bounds: with _bottomLeft.x = 2, _topRight.x = 6 and progress 0.25,
    // ValueX = 2*0.75 + 6*0.25 = 3.
    get { return _bottomLeft.x * (1 - _progress.x) + _topRight.x * (_progress.x); }
    set
    {
      // An equal value returns early, so the event fires only when the value really changes.
      if (value == ValueX)
      { return; }

      _progress.x = (_topRight.x - _bottomLeft.x == 0f) ? 0f : (value - _bottomLeft.x) / (_topRight.x - _bottomLeft.x);
      ValueXChanged.Invoke(ValueX);
      UpdateHandlePosition();
    }
  }

  public float ValueY
  {
    get { return _bottomLeft.y * (1 - _progress.y) + _topRight.y * (_progress.y); }
    set
    {
      if (value == ValueY)
      { return; }

      _progress.y = (_topRight.y - _bottomLeft.y == 0f) ? 0f : (value - _bottomLeft.y) / (_topRight.y - _bottomLeft.y);
      ValueYChanged.Invoke(ValueY);
      UpdateHandlePosition();
    }
  }

  public Vector2 BottomLeft
  {
    get => _bottomLeft;
    set {
      // The value is captured before the bound changes so that BoundsChanged can keep it fixed.
      Vector2 oldValue = Value;
      _bottomLeft = value;
      BoundsChanged(oldValue);
      }
  }
  

  public Vector2 TopRight
  {
    get => _topRight;
    set
    {
      Vector2 oldValue = Value;
      _topRight = value;
      BoundsChanged(oldValue);
    }
  }

  public float BottomLeftX
  {
    get => BottomLeft.x;
    set
    {
      Vector2 oldValue = Value;
      _bottomLeft = new Vector2(value, _bottomLeft.y);
      BoundsChanged(oldValue);
    }
  }
  public float BottomLeftY
  {
    get => BottomLeft.y;
    set
    {
      Vector2 oldValue = Value;
      _bottomLeft = new Vector2(_bottomLeft.x, value);
      BoundsChanged(oldValue);
    }
  }

  public float TopRightX
  {
    get => TopRight.x;
    set
    {
      Vector2 oldValue = Value;
      _topRight = new Vector2(value, _topRight.y);
      BoundsChanged(oldValue);
    }
  }
  public float TopRightY
  {
    get => TopRight.y;
    set
    {
      Vector2 oldValue = Value;
      _topRight = new Vector2(_topRight.x, value);
      BoundsChanged(oldValue);
    }
  }


  public RectTransform Area => _area;

  [Header("Events")]
  public UnityEventVector2 ValueChanged;
  public UnityEventFloat ValueXChanged;
  public UnityEventFloat ValueYChanged;


  private void Awake()
  {
    _rectTransform = GetComponent<RectTransform>();
    if (!_area)
    {
      // Without an assigned area, the parent's RectTransform is used, and a missing one is only
      // logged.
      _area = transform.parent.GetComponent<RectTransform>();
      if (!_area)
        Debug.LogError("The rectTransform area should not be null. Parent rectTransform could not be found too.");
    }
    CanvasInitialisation.EnsureCanvasIsUpdated(false);
  }

  public void OnBeginDrag(PointerEventData eventData)
  {
    
  }

  /// <summary>
  /// Recomputes progress so the old value stays put under the new bounds, clamping when it falls
  /// outside them. For example, value 5 with bounds 0..10 moved to 0..20 gives progress 0.25 and
  /// keeps value 5, so no event fires. Value 15 with bounds shrunk to 0..10 clamps progress to 1,
  /// the value becomes 10, and events fire.
  /// </summary>
  private void BoundsChanged(Vector2 oldValue)
  {
    // On actualise la progression au prorata des anciennes n nouvelles valeurs
    _progress = new Vector2(
      (TopRightX - BottomLeftX == 0f) ? 
        0f
        : Mathf.Clamp01((oldValue.x - BottomLeftX) / (TopRightX - BottomLeftX)), 
    
      (TopRightY - BottomLeftY == 0f) ?
        0f          : Mathf.Clamp01((oldValue.y - BottomLeftY) / (TopRightY - BottomLeftY)));

    // On actualise les positions pour suivre la progression
    UpdateHandlePosition();

    // On envoie les messages des bounds uniquement si les bounds changent la valeur
    Vector2 newValue = Value;
    // A change on either axis forces both the X and the Y events, not only the event for the axis
    // that moved.
    bool forceChange = (oldValue != newValue);
    NotifyChanges(oldValue, newValue, forceChange, forceChange);
  }

  private Vector2 ClampProgress(Vector2 progress)
  {
    return new Vector2(Mathf.Clamp01(progress.x), Mathf.Clamp01(progress.y));
  }

  /// <summary>
  /// Positions are measured from the handle's anchors and span half the area's width and height on
  /// each side, so progress 0.5 puts the handle on its anchors.
  /// </summary>
  public void UpdateHandlePosition()
  {
    Rect rectangle = _area.rect;
    _rectTransform.anchoredPosition = new Vector2(
        Mathf.Lerp(-rectangle.width / 2, rectangle.width / 2, _progress.x),
        Mathf.Lerp(-rectangle.height / 2, rectangle.height / 2, _progress.y));
  }

  /// <summary>
  /// Dragging sets _progress directly and bypasses the setters. The pointer is converted to
  /// area-local coordinates with a null camera, then clamped to half the area's size around the
  /// area's pivot so the handle cannot leave the rectangle, and InverseLerp turns the result back
  /// into 0..1.
  /// </summary>
  public void OnDrag(PointerEventData eventData)
  {
    // We get the mouse position relative to the area
    _ = RectTransformUtility.ScreenPointToLocalPointInRectangle(_area, eventData.position, null, out Vector2 localPoint);
    Rect rectangle = Area.rect;

    //We clamp this position
    Vector2 clampedPosition = new Vector2(
        Mathf.Clamp(localPoint.x, -rectangle.width / 2, rectangle.width / 2),
        Mathf.Clamp(localPoint.y, -rectangle.height / 2, rectangle.height / 2)
    );
    _rectTransform.anchoredPosition = clampedPosition;

    //We get the new progress
    Vector2 oldValue = Value;
    _progress = new Vector2(
        Mathf.InverseLerp(-rectangle.width / 2, rectangle.width / 2, clampedPosition.x),
        Mathf.InverseLerp(-rectangle.height / 2, rectangle.height / 2, clampedPosition.y));

    //We call the events
    NotifyChanges(oldValue, Value);
  }
  /// <summary>
  /// Fires X, then Y, then the combined event. The force flags make an axis fire even when its
  /// value is unchanged, and any axis that fires also fires ValueChanged.
  /// </summary>
  private void NotifyChanges(Vector2 oldValue, Vector2 value, bool forceX = false, bool forceY = false)
  { 
    if (oldValue.x != value.x || forceX)
      ValueXChanged.Invoke(value.x);
    if (oldValue.y != value.y || forceY)
      ValueYChanged.Invoke(value.y);
    if (oldValue.x != value.x || oldValue.y != value.y || forceX || forceY)
      ValueChanged.Invoke(value);
  }



  public void OnEndDrag(PointerEventData eventData)
  {

  }

  /// <summary>
  /// Pressing shows the down style and sets _down, which blocks hover and exit restyling until
  /// release.
  /// </summary>
  public void OnPointerDown(PointerEventData eventData)
  {
    _inside.color = _insideDownColor;
    _outline.color = _outlineDownColor;
    transform.localScale = Vector3.one * _scaleOnDown;

    _down = true;
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    if (!_down)
    {
      _inside.color = _insideHoverColor;
      _outline.color = _outlineHoverColor;
      transform.localScale = Vector3.one * _scaleOnHover;
    }

    _hovered = true;
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    if (!_down)
    {
      _inside.color = _insideUpColor;
      _outline.color = _outlineUpColor;
      transform.localScale = Vector3.one * _scaleOnUp;
    }

    _hovered = false;
  }

  /// <summary>
  /// Release restores the hover or up style according to _hovered, because an exit during the press
  /// was not applied to the visuals.
  /// </summary>
  public void OnPointerUp(PointerEventData eventData)
  {
    if (_hovered)
    {
      _inside.color = _insideHoverColor;
      _outline.color = _outlineHoverColor;
      transform.localScale = Vector3.one * _scaleOnHover;
    }
    else
    {
      _inside.color = _insideUpColor;
      _outline.color = _outlineUpColor;
      transform.localScale = Vector3.one * _scaleOnUp;
    }
    _down = false;
  }

  public string DebugString()
  {
    string s = string.Format("UIHandle (on {0}) going from {1} to {2} holding value {3} (progress: {4})", this.gameObject.name, this.BottomLeft, this.TopRight, this.Value, this.Progress);
    if (Area)
    {
      s += string.Format(" (area: {0} x {1})", Area.rect.width, Area.rect.height);
    }
    return s;
  }

  /// <summary>
  /// Editor hook: on Inspector edits, both images are reset to the up colors, skipping images not
  /// yet assigned, and the scale is left unchanged.
  /// </summary>
  private void OnValidate()
  {
    if (_inside != null)
      _inside.color = _insideUpColor;
    if (_outline != null)
      _outline.color = _outlineUpColor;
  }
}
