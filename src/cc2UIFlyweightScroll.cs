/*
 * Shows a long list along one axis with a limited pool of copies of _OriginalElement parented to
 * this transform, moving a copy to a new index when it leaves the clip region and calling
 * onElementVisible so the caller fills it for that index. Construct rebuilds everything in a fixed
 * order (count, step, first and last positions, clip centers, visible range, then the copies),
 * raising OnScrollReset and starting UpdateFlyweight only when recycling is on. Each frame
 * UpdateFlyweight compares the clip center with the previous frame's, sets State, recomputes the
 * visible range, recycles copies and raises the scroll events. The code treats list position i of
 * cachedElements as showing index firstCachedElementIndex + i.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cc2UIFlyweightScroll : MonoBehaviour
{
    #region Events and delegates

    /// <summary>
    /// Called with a copy and the data index it now represents, whenever a copy is created, moved
    /// to a new index or refreshed.
    /// </summary>
    public delegate void OnElementVisible(GameObject visibled, int index);

    public delegate void OnScrollEvent(cc2UIFlyweightScroll scroll);

    #endregion

    #region Public fields

    /// <summary>
    ///     Original UI element.
    ///     Cached UI element uses information that "LocalPosition, LocalRotation, LocalScale" of "Transform" of this UI
    ///     element.
    /// </summary>
    public GameObject _OriginalElement;

    /// <summary>
    ///     Semantic clipping component.
    /// </summary>
    public cc2UIClipping _Clipping;

    /// <summary>
    ///     Element count threshold.
    ///     When element count is greater than this Threshold, flyweight is applied.
    /// </summary>
    public int _ElementCountThreshold;

    /// <summary>
    ///     Maximum cached UI elements.
    /// </summary>
    public int _MaxCachedElementCount;

    /// <summary>
    ///     Just fit in clipping.
    /// </summary>
    public int _JustFitClippingElementCount;

    /// <summary>
    ///     Semantic scrolll orientation.
    /// </summary>
    public Orientation _Orientation;

    /// <summary>
    ///     Decode behaivor for element arrangemet.
    /// </summary>
    public Placement _Placement;

    /// <summary>
    ///     If true, arragement direction is inverted.
    /// </summary>
    public bool _InvertArrangement;

    /// <summary>
    ///     First element position.
    ///     Base position for element arrangement.
    /// </summary>
    public Vector3 _FirstElementPosition;

    /// <summary>
    ///     Last element position.
    ///     Ending position for element arrangement.
    /// </summary>
    public Vector3 _LastElementPosition;

    /// <summary>
    ///     Element gap.
    /// </summary>
    public Vector3 _ElementOffset;

    /// <summary>
    ///     Position of clipping when this scroll showns the first element.
    /// </summary>
    public Vector3 _FirstClippingCenter;

    /// <summary>
    ///     Position of clipping when this scroll showns the last element.
    /// </summary>
    public Vector3 _LastClippingCenter;

    /// <summary>
    ///     Visible element count.
    /// </summary>
    public int _MaxVisibleElementCount;

    #endregion

    #region Private fields

    /// <summary>
    /// Pool of copies in index order; its size is set by _AdjustCachedElement, and afterwards only
    /// Clear changes it.
    /// </summary>
    private readonly List<Transform> cachedElements = new List<Transform>();
    /// <summary>
    /// Inclusive index range the pool currently holds, moved together with the list order.
    /// </summary>
    private int firstCachedElementIndex;
    private int lastCachedElementIndex;
    /// <summary>
    /// Signed step between neighbouring elements, derived from _ElementOffset; index i sits at
    /// _FirstElementPosition plus i times this.
    /// </summary>
    private Vector3 elementOffset;
    private OnElementVisible onElementVisible;

    #endregion

    #region Public events

    public event OnScrollEvent OnScrollReset;

    public event OnScrollEvent OnScrollStart;

    public event OnScrollEvent OnScrolling;

    public event OnScrollEvent OnScrollEnd;

    #endregion

    #region Private methods

    /// <summary>
    /// Automatic placement puts the first element's center half a step inside the clip edge.
    /// Vertical, not inverted: clip center y 0, extent 200 and step 100 give 200 - 50 = 150, so
    /// _FirstElementPosition.y becomes 150; inverted, it becomes -150.
    /// </summary>
    private void _AdjustFirstElementPosition()
    {
        // If you want to use customized values, call user method.
        if (_Placement == Placement.Manually)
        {
            return;
        }

        // Automatically position correction.
        var clipping_extent = SelectVectorComponentByOrientation(_Clipping.Extents);
        var element_offset = SelectVectorComponentByOrientation(_ElementOffset);
        element_offset = element_offset < 0 ? -element_offset : element_offset;
        element_offset /= 2;
        var orientation = _Orientation == Orientation.Vertical ? Vector3.up : Vector3.right;
        var margin = Sign * orientation;
        var offset = margin * (clipping_extent - element_offset);

        _FirstElementPosition = _Clipping.Center + offset;
    }

    /// <summary>
    /// Needs elementOffset and _FirstElementPosition already set. With ten elements, first y 150
    /// and step -100, index 9 lands at 150 - 900 = -750.
    /// </summary>
    private void _AdjustLastElementPosition()
    {
        _LastElementPosition = CalculateElementPositionByIndex(LastElementIndex);
    }

    /// <summary>
    /// Finds the clip centers that show the first and the last element at the clip edge. Vertical
    /// example: threshold 200 - 50 = 150; first center 150 - 150 + (-100 / 2) = -50, last center
    /// -750 + 150 - 50 = -650.
    /// </summary>
    private void _AdjustClippingCenter()
    {
        var clipping_extent = SelectVectorComponentByOrientation(_Clipping.Extents);
        var element_offset = SelectVectorComponentByOrientation(elementOffset);
        element_offset = element_offset < 0 ? -element_offset : element_offset;
        element_offset /= 2;
        var threshold = clipping_extent - element_offset;

        var first_position = SelectVectorComponentByOrientation(_FirstElementPosition);
        var last_position = SelectVectorComponentByOrientation(_LastElementPosition);
        var first_clipping_center = first_position - Sign * threshold + elementOffset.y / 2;
        var last_clipping_center = last_position + Sign * threshold + elementOffset.y / 2;

        var vector = _Clipping.Center;

        if (_Orientation == Orientation.Vertical)
        {
            vector.y = first_clipping_center;
            _FirstClippingCenter = vector;
            vector.y = last_clipping_center;
            _LastClippingCenter = vector;
        }

        if (_Orientation == Orientation.Horizontal)
        {
            vector.x = first_clipping_center;
            _FirstClippingCenter = vector;
            vector.x = last_clipping_center;
            _LastClippingCenter = vector;
        }

        // Moves the clip to the first-element center through SetCenter, so each Construct starts
        // scrolled to the beginning.
        _Clipping.Center = _FirstClippingCenter;
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Set from Construct's argument; _AdjustElementCount replaces a negative value with one
    /// derived from positions.
    /// </summary>
    public int ElementCount { get; private set; }

    public bool IsEmpty
    {
        get { return ElementCount == 0; }
    }

    public int FirstVisibleElementIndex { get; private set; }

    public int LastVisibleElementIndex { get; private set; }

    public bool IsFirstElementVisible
    {
        get { return FirstVisibleElementIndex == FirstElementIndex; }
    }

    public bool IsLastElementVisible
    {
        get { return LastVisibleElementIndex == LastElementIndex; }
    }

    public ScrollState State { get; private set; }

    /// <summary>
    /// Any state other than Keep, meaning the clip center moved along the axis since the previous
    /// frame.
    /// </summary>
    public bool IsScrolling
    {
        get { return State != ScrollState.Keep; }
    }

    /// <summary>
    /// 0 at _FirstClippingCenter and 1 at _LastClippingCenter, clamped. With centers -50 and -650,
    /// a center at -350 gives (-350 + 50) / -600 = 0.5.
    /// </summary>
    public float ScrollValueOnClipping
    {
        get
        {
            var first = SelectVectorComponentByOrientation(_FirstClippingCenter);
            var last = SelectVectorComponentByOrientation(_LastClippingCenter);
            var current = SelectVectorComponentByOrientation(_Clipping.Center);
            return CalculateFactor(first, last, current);
        }
    }

    /// <summary>
    /// Same factor measured against the first and last element positions; with elements at 150 and
    /// -750, the starting center of -50 gives (-50 - 150) / -900 ≈ 0.22, not 0.
    /// </summary>
    public float ScrollValueOnElement
    {
        get
        {
            var first = SelectVectorComponentByOrientation(_FirstElementPosition);
            var last = SelectVectorComponentByOrientation(_LastElementPosition);
            var current = SelectVectorComponentByOrientation(_Clipping.Center);
            return CalculateFactor(first, last, current);
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    ///     Flyweight initializer.
    ///     If "_ElementCountThreshold" is less than or equals to zero, always flyweight this Scroll.
    ///     Only when element count is greater than "_ElementCountThreshold" flyweight this Scroll.
    ///     Or user can control manually.
    ///     Element instantiating parent is this Transform.
    /// </summary>
    /// <param name="onElementVisible">UI element appear Event.</param>
    /// <param name="elementCount">Total elements.</param>
    public void Construct(OnElementVisible onElementVisible, int elementCount = -1)
    {
        // Stops any running UpdateFlyweight and destroys the old copies, so a repeated Construct
        // starts from an empty pool.
        Clear();

        ElementCount = elementCount;
        this.onElementVisible = onElementVisible;
        // Order matters: the count feeds LastElementIndex, the step feeds both element positions,
        // the positions feed the clip centers, and the visible range decides which index the first
        // copy gets.
        _AdjustElementCount();
        _AdjustElementOffset();

        _AdjustFirstElementPosition();
        _AdjustLastElementPosition();
        _AdjustClippingCenter();
        _AdjustVisibleElementIndex();
        var result = _AdjustCachedElement();

        if (OnScrollReset != null)
        {
            OnScrollReset(this);
        }

        // If Flyweight is applied, start coroutine.
        if (!result)
        {
            // Without recycling there is one copy per element, so no per-frame update is started.
            return;
        }

        StartCoroutine(UpdateFlyweight());
    }

    /// <summary>
    ///     Refresh all cachedele ments.
    /// </summary>
    public void Refresh()
    {
        // Re-runs the callback for each copy with its current index without moving anything; it
        // relies on the callback that Construct stored.
        for (var index = 0; index < cachedElements.Count; index++)
        {
            var element = cachedElements[index];
            var element_index = firstCachedElementIndex + index;

            onElementVisible(element.gameObject, element_index);
        }
    }

    /// <summary>
    ///     Clear all cached elements.
    /// </summary>
    public void Clear()
    {
        // Stops UpdateFlyweight too, so no copy is touched after it is scheduled for destruction;
        // Unity destroys them at the end of the frame, while the list empties at once.
        StopAllCoroutines();

        foreach (var element in cachedElements)
        {
            Destroy(element.gameObject);
        }

        cachedElements.Clear();
    }

    #endregion

    #region Private methods

    private IEnumerator UpdateFlyweight()
    {
        // Holds the previous frame's state, which together with State detects when scrolling
        // begins or ends. The first pass compares the center with itself, so it starts at Keep.
        var scroll_state = ScrollState.Keep;
        var point_of_view = _Clipping.Center;

        while (true)
        {
            var current_point_of_view = _Clipping.Center;
            State = CalculateScrollState(current_point_of_view, point_of_view);

            _AdjustVisibleElementIndex();
            OnUpdateFlyweight();

            // State change
            if (IsScrolling && scroll_state == ScrollState.Keep)
            {
                if (OnScrollStart != null)
                {
                    OnScrollStart(this);
                }
            }

            else if (!IsScrolling
                     && scroll_state != ScrollState.Keep
                     && OnScrollEnd != null)
            {
                OnScrollEnd(this);
            }

            // OnScrolling fires on every frame with movement, including the one that raised
            // OnScrollStart; OnScrollEnd fires once, on the first still frame.
            if (IsScrolling && OnScrolling != null)
            {
                OnScrolling(this);
            }

            scroll_state = State;
            point_of_view = current_point_of_view;

            yield return null;
        }
    }

    /// <summary>
    /// Multiplies the change along the axis by Sign. Vertical, not inverted: the center going from
    /// -50 to -100 gives -50, so ScrollToLastElementDirection, the way higher indices lie.
    /// </summary>
    private ScrollState CalculateScrollState(Vector3 current, Vector3 last)
    {
        var current_point_of_view = SelectVectorComponentByOrientation(current);
        var prev_point_of_view = SelectVectorComponentByOrientation(last);
        var direction = Sign * (current_point_of_view - prev_point_of_view);

        if (0f < direction)
        {
            return ScrollState.ScrollToFirstElementDirection;
        }

        if (direction < 0f)
        {
            return ScrollState.ScrollToLastElementDirection;
        }

        return ScrollState.Keep;
    }

    /// <summary>
    /// Rotates one copy to the given index when it lies outside the cached range; an index inside
    /// leaves everything as it is. Example: range 5..12 and index 4 move the last copy to the front
    /// and the range to 4..11; index 13 moves the first copy to the back and the range to 6..13.
    /// The range shifts by the full difference while only one copy moves.
    /// </summary>
    private void Flyweight(int index)
    {
        Transform cached_element = null;

        if (index < firstCachedElementIndex)
        {
            var last_index = cachedElements.Count - 1;
            cached_element = cachedElements[last_index];

            cachedElements.RemoveAt(last_index);
            cachedElements.Insert(0, cached_element);

            var difference = firstCachedElementIndex - index;
            firstCachedElementIndex = index;
            lastCachedElementIndex -= difference;
        }

        if (lastCachedElementIndex < index)
        {
            var first_index = 0;
            cached_element = cachedElements[first_index];

            cachedElements.RemoveAt(first_index);
            cachedElements.Add(cached_element);

            var difference = index - lastCachedElementIndex;
            firstCachedElementIndex += difference;
            lastCachedElementIndex = index;
        }

        if (cached_element != null)
        {
            // Same placement rule as for the initial copies: the original element's local position
            // plus the index's offset.
            cached_element.localPosition = _OriginalElement.transform.localPosition + CalculateElementPositionByIndex(index);
            onElementVisible(cached_element.gameObject, index);
        }
    }

    /// <summary>
    ///     Flyweight update calculation.
    ///     Do calculate based on cached element index, all cached elements index,
    ///     the last visible element(the last element appears in clipping range), and the first visible element.
    ///     If the last visible element index is smaller than the first cached element index or
    ///     the first visible element index is greater than the last cached element index,
    ///     all cached elements may not be in clipped area.
    ///     If so, all position of cached elements are corrected and re-places.
    ///     Otherwise all cached elements makes flyweight, alignment.
    /// </summary>
    public void OnUpdateFlyweight()
    {
        // The First case. Does it need to be corrected?
        if (LastVisibleElementIndex < firstCachedElementIndex
            || lastCachedElementIndex < FirstVisibleElementIndex)
        {
            // Jump case: no visible index is in the pool, so the whole pool is laid out again,
            // starting at the first visible index.
            var first_index = ClampElementIndex(FirstVisibleElementIndex);
            var last_index = ClampElementIndex(FirstVisibleElementIndex + (cachedElements.Count - 1));
            var current_count = last_index - first_index + 1;
            // True when clamping cut the window short at the end of the list. Example: 20
            // elements, 8 copies, first visible 15: range 15..19 holds 5, gap 3, the start moves
            // back to 12 and the end stays at 19, giving 12..19.
            var boundary = current_count != cachedElements.Count;

            // Only when current flyweight exists before the last position of the last element,
            // add color element count.
            if (boundary)
            {
                var gap = cachedElements.Count - current_count;
                first_index = (first_index != FirstElementIndex) ? first_index - gap : first_index;
                last_index = (last_index != LastElementIndex) ? last_index + gap : last_index;
            }

            firstCachedElementIndex = first_index;
            lastCachedElementIndex = last_index;

            for (var index = 0; index < cachedElements.Count; index++)
            {
                var cached_element = cachedElements[index];
                var element_index = firstCachedElementIndex + index;

                cached_element.localPosition = _OriginalElement.transform.localPosition + CalculateElementPositionByIndex(element_index);
                onElementVisible(cached_element.gameObject, element_index);
            }
            return;
        }

        // The second case.
        // An element that needs to be flyweight is not the second case.
        var flyweight_target = cachedElements.FindAll(v => !IsVisibleElement(v.localPosition));
        if (flyweight_target.Count == 0)
        {
            return;
        }

        // Half the spare copies beyond the visible count, rounded up and at least 1. Example: 8
        // copies and 5 visible give ceil(3 / 2) = 2.
        var stream_threshold = Mathf.CeilToInt(Mathf.Max(cachedElements.Count - _MaxVisibleElementCount, 1) / 2f);

        #region Align minus

        // Walks down from just before the pool toward the first visible index, recycling one copy
        // per step. Example: pool starting at 10, first visible 9, two targets, threshold 2: start
        // 9, stop above clamp(9) - 1 = 8, so only index 9 is recycled.
        var reverse_index = ClampElementIndex(firstCachedElementIndex - 1);
        var reverse_last_index =
            ClampElementIndex(FirstVisibleElementIndex - flyweight_target.Count + stream_threshold) - 1;
        var flip = -1;
        for (var index = reverse_index; reverse_last_index < index; index += flip)
        {
            Flyweight(index);
        }

        #endregion

        #region Align plus

        // Mirror of the walk above at the far end. Example: pool ending at 12, last visible 13,
        // two targets, threshold 2: start 13, end clamp(13) + 1 = 14, so only index 13 is
        // recycled. Indices already inside the pool pass through Flyweight unchanged.
        var plus_first_index = ClampElementIndex(lastCachedElementIndex + 1);
        var plus_last_index = ClampElementIndex(LastVisibleElementIndex + flyweight_target.Count - stream_threshold) + 1;

        for (var index = plus_first_index; index < plus_last_index; index++)
        {
            Flyweight(index);
        }

        #endregion
    }

    #endregion

    #region Private properties

    private int FirstElementIndex
    {
        get { return 0; }
    }

    private int LastElementIndex
    {
        get { return ElementCount - 1; }
    }

    #endregion

    #region Private methods

    private int ClampElementIndex(int index)
    {
        return Mathf.Clamp(index, FirstElementIndex, LastElementIndex);
    }

    /// <summary>
    /// Vertical reads y and horizontal reads x; z takes no part in any scroll measurement here.
    /// </summary>
    private float SelectVectorComponentByOrientation(Vector3 vector)
    {
        return _Orientation == Orientation.Vertical ? vector.y : vector.x;
    }

    /// <summary>
    /// -1 when the arrangement is inverted, otherwise 1; it multiplies steps and directions.
    /// </summary>
    private int Sign
    {
        get { return _InvertArrangement ? -1 : 1; }
    }

    /// <summary>
    /// Example: first y 150 and step -100 put index 3 at 150 - 300 = -150.
    /// </summary>
    private Vector3 CalculateElementPositionByIndex(int index)
    {
        return _FirstElementPosition + (elementOffset * index);
    }

    /// <summary>
    /// Fraction of the way from one value to the other, clamped to 0..1; it works whichever of the
    /// two is larger.
    /// </summary>
    private static float CalculateFactor(float from, float to, float current)
    {
        return Mathf.Clamp01((current - from) / (to - from));
    }

    /// <summary>
    /// Maps a position to 0..1 across the outer edges of the first and last elements, half a step
    /// beyond their centers. Example: centers 150 and -750 with step 100 give edges 200 and -800.
    /// </summary>
    private float CalculateScrollValue(Vector3 position)
    {
        var offset = SelectVectorComponentByOrientation(elementOffset);
        offset = offset < 0 ? -offset : offset;
        offset = Sign * offset / 2;

        var first_value = SelectVectorComponentByOrientation(_FirstElementPosition) + offset;
        var last_value = SelectVectorComponentByOrientation(_LastElementPosition) - offset;
        var current_value = SelectVectorComponentByOrientation(position);
        return CalculateFactor(first_value, last_value, current_value);
    }

    /// <summary>
    /// Scales that fraction by the element count and floors it. Ten elements, edges 200 and -800: y
    /// -300 gives 0.5 and index 5, whose slot spans -300 to -400; y 200 gives 0, and y -800 gives
    /// 10, clamped to 9.
    /// </summary>
    private int CalculateElementIndexByPosition(Vector3 position)
    {
        var scroll_value = CalculateScrollValue(position);
        return Mathf.Clamp(Mathf.FloorToInt(ElementCount * scroll_value), FirstElementIndex, LastElementIndex);
    }

    /// <summary>
    /// Treats an element as reaching half a step either side of its center; it counts as visible
    /// when that span overlaps the clip's range on the axis, touching edges included.
    /// </summary>
    private bool IsVisibleElement(Vector3 position)
    {
        var clipping_min = SelectVectorComponentByOrientation(_Clipping.Min);
        var clipping_max = SelectVectorComponentByOrientation(_Clipping.Max);

        var element_offset = SelectVectorComponentByOrientation(elementOffset);
        element_offset = element_offset < 0 ? -element_offset : element_offset;
        var element_half_size = element_offset / 2;

        var element_position = SelectVectorComponentByOrientation(position);
        return ((element_position - element_half_size) <= clipping_max) &&
               (clipping_min <= (element_position + element_half_size));
    }

    /// <summary>
    /// Tests an index's slot position, which leaves out the original element's local position that
    /// the copies carry.
    /// </summary>
    private bool IsVisibleElement(int index)
    {
        var element_position = CalculateElementPositionByIndex(index);
        return IsVisibleElement(element_position);
    }

    private void _AdjustElementCount()
    {
        // Only a negative count, Construct's default, triggers this: ceil(|last - first| / |step|)
        // from the positions as they stand, before _AdjustLastElementPosition rewrites the last
        // one. Example: 150 and -750 with step 100 give 9.
        if (ElementCount < 0)
        {
            var first_index = SelectVectorComponentByOrientation(_FirstElementPosition);
            var last_index = SelectVectorComponentByOrientation(_LastElementPosition);
            var range = last_index - first_index;
            range = range < 0 ? -range : range;
            var element_offset = SelectVectorComponentByOrientation(_ElementOffset);
            element_offset = element_offset < 0 ? -element_offset : element_offset;

            ElementCount = Mathf.CeilToInt(range / element_offset);
        }
    }

    /// <summary>
    /// Decides whether recycling is needed and creates the pool. Example: clip height 400 and step
    /// -100 fit ceil(4) = 4 elements; with threshold 0 and ten elements recycling is on, the
    /// visible count becomes 5, and if _MaxCachedElementCount was 0 it rises to 4 and is clamped up
    /// to 6 copies.
    /// </summary>
    private bool _AdjustCachedElement()
    {
        // Calculate cached elements, based on clipping size.
        var clipping_extent = SelectVectorComponentByOrientation(_Clipping.Size) /
                              SelectVectorComponentByOrientation(elementOffset);
        clipping_extent = (clipping_extent < 0) ? -clipping_extent : clipping_extent;
        var cached_element_count = Mathf.CeilToInt(clipping_extent);

        // Adust element count threshold and flweight process will boot.
        var flyweight = _ElementCountThreshold <= 0
            ? (cached_element_count < ElementCount || _JustFitClippingElementCount < ElementCount)
            : (_ElementCountThreshold < ElementCount);

        // Renewal values "max cached element count" and "max visible element count"
        _MaxCachedElementCount = Mathf.Max(_MaxCachedElementCount, cached_element_count);
        _MaxVisibleElementCount = flyweight ? (cached_element_count + 1) : ElementCount;

        // Default instantiate count is "max cached count".
        // If element count is less than "max cached count", instantiate cache by "element_count".
        // If flyweigth process is off, instantiate cache by "element_count".
        var instantiate_count = flyweight
            ? Mathf.Clamp(_MaxCachedElementCount, cached_element_count + 2, ElementCount)
            : ElementCount;
        var my_transform = transform;
        var origin_transform = _OriginalElement.transform;
        var position = origin_transform.localPosition;

        // Copies start at the first visible index computed earlier in Construct, after the clip
        // was moved to the first-element center.
        var first_visible_element_index = FirstVisibleElementIndex;
        for (var index = 0; index < instantiate_count; index++)
        {
            var flyweight_index = first_visible_element_index + index;

            var cached_element = Instantiate(_OriginalElement) as GameObject;
            var cached_element_transform = cached_element.transform;
            var calculated_position = position + CalculateElementPositionByIndex(flyweight_index);

            // Parenting comes first, so the local position, rotation and scale set next are
            // relative to this transform.
            cached_element_transform.parent = my_transform;
            cached_element_transform.localPosition = calculated_position;
            cached_element_transform.localRotation = origin_transform.localRotation;
            cached_element_transform.localScale = origin_transform.localScale;

            cachedElements.Add(cached_element_transform);
            // Each copy is activated, whatever the original's active state.
            cached_element.SetActive(true);
            onElementVisible(cached_element, flyweight_index);
        }

        firstCachedElementIndex = first_visible_element_index;
        lastCachedElementIndex = first_visible_element_index + (instantiate_count - 1);

        return flyweight;
    }

    /// <summary>
    /// With a positive _ElementOffset and no inversion, indices grow toward lower coordinates, so
    /// the first visible index is read at the clip's Max and the last at its Min; inversion swaps
    /// the two corners.
    /// </summary>
    private void _AdjustVisibleElementIndex()
    {
        var min = _InvertArrangement ? _Clipping.Min : _Clipping.Max;
        var max = _InvertArrangement ? _Clipping.Max : _Clipping.Min;

        FirstVisibleElementIndex = ClampElementIndex(CalculateElementIndexByPosition(min));
        LastVisibleElementIndex = ClampElementIndex(CalculateElementIndexByPosition(max));
    }

    /// <summary>
    /// Negated, then multiplied by Sign: _ElementOffset (0, 100, 0) gives (0, -100, 0), or (0, 100,
    /// 0) when inverted.
    /// </summary>
    private void _AdjustElementOffset()
    {
        elementOffset = _ElementOffset;
        elementOffset *= -1f;
        elementOffset *= Sign;
    }

    #endregion

    #region Enums

    /// <summary>
    /// Manually keeps the inspector's _FirstElementPosition; Automatically recomputes it from the
    /// clip.
    /// </summary>
    public enum Placement
    {
        Automatically = 0,
        Manually = 1,
    }

    public enum Orientation
    {
        Vertical,
        Horizontal,
    }

    /// <summary>
    /// Directions are judged after applying Sign, as CalculateScrollState does.
    /// </summary>
    public enum ScrollState
    {
        Keep = 0,
        ScrollToFirstElementDirection,
        ScrollToLastElementDirection,
    }

    #endregion
}
