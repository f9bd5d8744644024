// Stand-in for the dynamicscroll package: a vertical list whose rows are made from a template under
// the scroll view's content and filled from a data list; rows are reused when fewer than the items.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace dynamicscroll
{
    public class DynamicScrollRect : ScrollRect
    {
        /// <summary>Whether the content springs back when dragged past an end.</summary>
        public bool needElasticReturn = true;
    }

    public class DynamicScrollObject<T> : MonoBehaviour
    {
        /// <summary>Position in the data list of the item the row shows.</summary>
        public int CurrentIndex { get; set; }

        /// <summary>The name given to rows made from this object.</summary>
        public virtual string objectName => GetType().Name;

        public virtual void UpdateScrollObject(T item, int index)
        {
            CurrentIndex = index;
        }

        /// <summary>
        /// Told after each layout: the row's top measured down from the viewport's top, and the
        /// distance of the row's centre from the viewport's centre.
        /// </summary>
        public virtual void SetPositionInViewport(Vector2 position, Vector2 distanceFromCenter)
        {
        }
    }

    public class Pooling<T> where T : Component
    {
        internal readonly List<T> items = new List<T>();

        public List<T> GetAllWithState(bool active) => items.FindAll(item => item != null && item.gameObject.activeSelf == active);
    }

    public class DynamicScroll<T, T1> where T1 : DynamicScrollObject<T>
    {
        public float spacing;
        public Pooling<T1> objectPool = new Pooling<T1>();

        private DynamicScrollRect scrollRect;
        private IList<T> infoList = new List<T>();
        private GameObject template;
        private bool createMoreIfNeeded;
        private float rowHeight;

        public DynamicScrollRect ScrollRect => scrollRect;

        private float Step => rowHeight + spacing;

        /// <summary>
        /// Makes the rows from the template (one per item, or forceAmount, or as many as the
        /// viewport shows when createMoreIfNeeded is false) and shows the list from startIndex.
        /// </summary>
        public void Initiate(DynamicScrollRect scrollRect, IList<T> infoList, int startIndex = 0, GameObject referenceGameObject = null,
            bool createMoreIfNeeded = true, int? forceAmount = null, bool useUnityCaching = false)
        {
            this.scrollRect = scrollRect;
            this.infoList = infoList ?? new List<T>();
            this.createMoreIfNeeded = createMoreIfNeeded;
            template = referenceGameObject != null ? referenceGameObject : scrollRect.content.GetChild(0).gameObject;
            template.SetActive(false);
            rowHeight = template.GetComponent<RectTransform>().rect.height;
            int visible = Step > 0 ? (int)Math.Ceiling(ViewHeight() / Step) + 1 : this.infoList.Count;
            AddRows(forceAmount ?? (createMoreIfNeeded ? this.infoList.Count : Math.Min(this.infoList.Count, visible)));
            scrollRect.onValueChanged.AddListener(OnScrolled);
            MoveToIndex(startIndex);
        }

        public void ChangeList(IList<T> infoList, int startIndex = -1, bool resetContentPosition = false)
        {
            this.infoList = infoList ?? new List<T>();
            if (createMoreIfNeeded) AddRows(this.infoList.Count - objectPool.items.Count);
            if (resetContentPosition) SetOffset(0);
            if (startIndex >= 0) MoveToIndex(startIndex);
            else Refresh();
        }

        /// <summary>Scrolls at once so the item at i is the first row shown.</summary>
        public void MoveToIndex(int i, float? totalTimeSeconds = null, float? scrollSpeed = null)
        {
            SetOffset(Math.Max(0, Math.Min(i, infoList.Count - 1)) * Step);
            Refresh();
        }

        private void AddRows(int count)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject row = UnityEngine.Object.Instantiate(template, scrollRect.content);
                T1 scrollObject = row.GetComponent<T1>();
                row.name = scrollObject.objectName + " " + objectPool.items.Count;
                row.SetActive(true);
                objectPool.items.Add(scrollObject);
            }
        }

        private float ViewHeight()
        {
            RectTransform view = scrollRect.viewport != null ? scrollRect.viewport : scrollRect.transform as RectTransform;
            return view != null ? view.rect.height : 0f;
        }

        private void SetOffset(float offset)
        {
            RectTransform content = scrollRect.content;
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, Math.Max(0f, offset));
        }

        private void OnScrolled(Vector2 normalizedPosition)
        {
            float hidden = Math.Max(0f, scrollRect.content.rect.height - ViewHeight());
            SetOffset((1f - normalizedPosition.y) * hidden);
            Refresh();
        }

        private void Refresh()
        {
            RectTransform content = scrollRect.content;
            List<T1> rows = objectPool.items;
            int count = infoList.Count;
            content.sizeDelta = new Vector2(content.sizeDelta.x, Math.Max(0f, count * Step - spacing));
            float offset = content.anchoredPosition.y;
            int first = rows.Count >= count || Step <= 0 ? 0 : Math.Max(0, Math.Min((int)(offset / Step), count - rows.Count));
            float viewHeight = ViewHeight();
            for (int r = 0; r < rows.Count; r++)
            {
                T1 row = rows[r];
                int index = first + r;
                row.gameObject.SetActive(index < count);
                if (index >= count) continue;
                row.UpdateScrollObject(infoList[index], index);
                RectTransform rect = row.GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -index * Step);
                float top = index * Step - offset;
                row.SetPositionInViewport(new Vector2(0f, top), new Vector2(0f, Math.Abs(top + rowHeight / 2f - viewHeight / 2f)));
            }
        }
    }
}
