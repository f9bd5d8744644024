/*
 * One clickable entry in an ingress popup. Bind fills its localised label and remote icon and
 * stores the item and click callback; Release clears them so the row can be reused. The new-tag
 * appears only after the icon has loaded and the item asks for it. Clicks are ignored for half a
 * second after each handled click, so a quick double tap fires the callback once.
 */
using System;
using System.Collections;
using _PROJECT_NEW.ElveFen.Features.Ingress.Config;
using _PROJECT_NEW.ElveFen.Features.Ingress.Localisation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.UI
{
    public sealed class IngressItemRow : MonoBehaviour
    {
        private const float ReArmSeconds = 0.5f;

        [SerializeField] private RemoteImageView icon;
        [SerializeField] private TMP_Text label;
        [SerializeField] private Button button;
        [SerializeField] private GameObject divider;
        [SerializeField] private GameObject newTag;

        /// <summary>
        /// Height of the row's own rect; the popup reads it from the prefab to size its panel.
        /// </summary>
        public float RowHeight => ((RectTransform)transform).rect.height;

        public float PreferredWidth
        {
            get
            {
                if (label == null) return 0f;

                RectTransform labelRect = label.rectTransform;
                // For a stretched label, offsetMin.x minus offsetMax.x is left inset plus right
                // inset. For example, 40 and -12 give 52 units around the text.
                float widthOutsideLabel = labelRect.offsetMin.x - labelRect.offsetMax.x;
                // Unbounded width and height give the text's unwrapped, single-line preferred
                // width.
                return widthOutsideLabel + label.GetPreferredValues(label.text, Mathf.Infinity, Mathf.Infinity).x;
            }
        }

        private IngressBaseItem _baseItem;
        private Action<IngressBaseItem> _onClick;
        /// <summary>
        /// False between a handled click and the end of ReArm.
        /// </summary>
        private bool _armed = true;

        private void Awake()
        {
            button.onClick.AddListener(HandleClick);
        }

        private void OnDestroy()
        {
            button.onClick.RemoveListener(HandleClick);
            IngressLabelResolver.Release(label);
        }

        public void Bind(IngressBaseItem baseItem, Action<IngressBaseItem> onClick)
        {
            if (baseItem == null) return;

            _baseItem = baseItem;
            _onClick = onClick;
            // Rebinding re-arms at once, even while an earlier ReArm is still waiting.
            _armed = true;

            IngressLabelResolver.Apply(label, baseItem.LocaleKey, baseItem.Name);
            // The new-tag starts hidden and only OnIconLoaded can show it, so an item without an
            // icon URL never shows it.
            SetNewTagVisible(false);
            ApplyIcon(baseItem.IconUrl);
        }

        private void ApplyIcon(string url)
        {
            if (icon == null) return;

            bool hasIcon = !string.IsNullOrWhiteSpace(url);
            icon.gameObject.SetActive(hasIcon);
            if (hasIcon) icon.Load(url, OnIconLoaded);
        }

        /// <summary>
        /// Label text is left as is; the popup deactivates released rows.
        /// </summary>
        public void Release()
        {
            if (icon != null) icon.Clear();
            SetNewTagVisible(false);
            _onClick = null;
            _baseItem = null;
        }

        public void SetDividerVisible(bool visible)
        {
            if (divider != null) divider.SetActive(visible);
        }

        private void OnIconLoaded()
        {
            SetNewTagVisible(_baseItem != null && _baseItem.ShowNewTag());
        }

        private void SetNewTagVisible(bool visible)
        {
            if (newTag != null) newTag.SetActive(visible);
        }

        private void HandleClick()
        {
            // A second click within ReArmSeconds of the first is dropped.
            if (!_armed || _baseItem == null) return;
            _armed = false;
            _onClick?.Invoke(_baseItem);
            StartCoroutine(ReArm());
        }

        private IEnumerator ReArm()
        {
            yield return new WaitForSeconds(ReArmSeconds);
            _armed = true;
        }
    }
}
