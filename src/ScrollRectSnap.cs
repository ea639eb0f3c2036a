/*
 * Create builds a holder under the canvas, an empty scroll panel inside it, and one copy of each
 * prefab on the panel, which it also appends to the caller's list. Items are placed only in Start,
 * which Unity runs before the component's first Update. Each Update picks the item nearest the
 * panel's centre, moves it forward on z and raises the events; when no drag is under way, it also
 * eases the panel toward that item. The drag handlers only set isDragging and shift the panel, and
 * Update reads both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A horizontal carousel: items padding.x apart on a scroll panel that a drag moves by the pointer
/// delta. The item nearest the centre is the selected one and comes forward; off a drag the panel
/// eases onto it.
/// </summary>
public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject[] items;
    public GameObject scrollPanel;
    public RectTransform itemHolderRectTransform;
    public Vector2 padding;
    public float selectedItemZposition;
    public event Action OnInitialized;
    public event Action<GameObject> OnSelect;
    public event Action<GameObject> OnDeselect;
    public event Action OnPanelSelect;
    GameObject selected;
    bool isDragging;

    /// <summary>
    /// Layout and OnInitialized wait for Start, so the caller sets the fields and events first.
    /// </summary>
    public static ScrollRectSnap Create(List<GameObject> prefabs, Canvas canvas, Vector3 scale, ref List<GameObject> list)
    {
        GameObject holder = new GameObject("ScrollRectSnap");
        RectTransform holderTransform = holder.AddComponent<RectTransform>();
        holderTransform.SetParent(canvas.transform, false);
        ScrollRectSnap snap = holder.AddComponent<ScrollRectSnap>();
        snap.itemHolderRectTransform = holderTransform;
        snap.scrollPanel = new GameObject("ScrollPanel");
        snap.scrollPanel.AddComponent<RectTransform>().SetParent(holderTransform, false);
        snap.items = new GameObject[prefabs.Count];
        for (int i = 0; i < prefabs.Count; i++)
        {
            GameObject item = Instantiate(prefabs[i], snap.scrollPanel.transform);
            item.name = prefabs[i].name;
            item.transform.localScale = scale;
            snap.items[i] = item;
            list.Add(item);
        }
        return snap;
    }

    void Start()
    {
        for (int i = 0; i < items.Length; i++)
        {
            // Item i sits at x = i * padding.x: with padding.x 300, item 2 is at 600, and a panel
            // x of -600 centres it.
            items[i].transform.localPosition = new Vector3(i * padding.x, 0, 0);
        }
        OnInitialized?.Invoke();
    }

    void Update()
    {
        GameObject nearest = items[0];
        float panelX = scrollPanel.transform.localPosition.x;
        foreach (GameObject item in items)
        {
            // The distance from the centre is the panel x plus the item x. With a panel x of -450
            // and padding 300, items 1 and 2 are both 150 away, and the strict less-than keeps the
            // earlier one.
            if (Mathf.Abs(panelX + item.transform.localPosition.x) < Mathf.Abs(panelX + nearest.transform.localPosition.x))
            {
                nearest = item;
            }
        }

        // On the first frame selected is null, so the select events fire with no deselect.
        if (nearest != selected)
        {
            if (selected != null)
            {
                // The old item goes back to z 0, the depth that Start gave every item.
                SetZ(selected, 0);
                OnDeselect?.Invoke(selected);
            }
            selected = nearest;
            SetZ(selected, selectedItemZposition);
            OnSelect?.Invoke(selected);
            OnPanelSelect?.Invoke();
        }

        if (!isDragging)
        {
            Vector3 p = scrollPanel.transform.localPosition;
            // The lerp factor is 10 times the frame time, capped at 1. At 60 fps each frame closes
            // about a sixth of the remaining gap, and a frame of 0.1 s or longer lands the panel
            // exactly on the item.
            p.x = Mathf.Lerp(p.x, -selected.transform.localPosition.x, Mathf.Min(1f, Time.deltaTime * 10f));
            scrollPanel.transform.localPosition = p;
        }
    }

    void SetZ(GameObject item, float z)
    {
        Vector3 p = item.transform.localPosition;
        item.transform.localPosition = new Vector3(p.x, p.y, z);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 p = scrollPanel.transform.localPosition;
        // The pointer's x delta, in screen pixels, is added straight to the panel's local x; y and
        // z stay as they are.
        scrollPanel.transform.localPosition = new Vector3(p.x + eventData.delta.x, p.y, p.z);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
    }
}
