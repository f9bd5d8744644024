/*
 * Shows one shared tooltip with a button beside a target UI element and hides it once the pointer
 * has left both the element's icon and the tooltip. Raising OnShowToolTip reaches ShowToolTip,
 * which creates the tooltip from the prefab on first use, moves it to the target in canvas space
 * and shows the message. Each pointer exit starts a short delayed check, so moving from icon to
 * tooltip keeps it open. The other public methods act on the created tooltip and need a show to
 * have happened first.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using VGExtension;

namespace Assets._PROJECT_NEW.Prefabs.Overlays.Prompts.Prefabs.ToolTip
{
    public class GenericToolTip : GenericMonoSingleton<GenericToolTip>
    {
        [SerializeField] private TooltipWithButton toolTipWithButtonGlobalPrefab;
        [SerializeField] private Transform toolTipTransform;
        
        /// <summary>
        /// Null until the first ShowToolTip; AdjustPositionByGivenFactor,
        /// AdjustTipPositionByGivenFactor and SetButtonText use it without a check.
        /// </summary>
        private TooltipWithButton toolTipWithButtonGlobalInstance;
        
        /// <summary>
        /// ShowToolTip is attached in Start, so only invocations after Start reach it.
        /// </summary>
        public Action<string, Transform,ToolTipType> OnShowToolTip;
        public Action onClickAction;
        
        private bool isHoveringIcon = false;
        private bool isHoveringTooltip = false;

        private void Start()
        {
            this.OnShowToolTip += ShowToolTip;
        }

        void ShowToolTip(string msg, Transform targetUIElement, ToolTipType type)
        {
            if (toolTipWithButtonGlobalInstance.IsNull())
            {
                toolTipWithButtonGlobalInstance = Instantiate(toolTipWithButtonGlobalPrefab, toolTipTransform);
                // Added once, when the tooltip is created, and removed again in OnDestroy.
                toolTipWithButtonGlobalInstance.OnClickButton.onClick.AddListener(OnClickButton);
            }
            
            if (toolTipWithButtonGlobalInstance.gameObject.activeSelf == true)
            {
                toolTipWithButtonGlobalInstance.gameObject.SetActive(false);
            }
            
            Vector3 worldPosition = targetUIElement.GetComponent<RectTransform>().position;
            
            // Convert word/screen position to local position
            RectTransformUtility.ScreenPointToLocalPointInRectangle(toolTipWithButtonGlobalInstance.GetCanvasRect(), RectTransformUtility.WorldToScreenPoint(null, worldPosition), null, out Vector2 localPosition);
            // Null cameras fit a Screen Space Overlay canvas; the target's point, made local to
            // the canvas rect, becomes the tooltip's anchored position.
            toolTipWithButtonGlobalInstance.GetToolTipRect().anchoredPosition = localPosition;
            
            toolTipWithButtonGlobalInstance.ShowToolTipGlobal(msg, type);
        }
        
        /// <summary>
        /// Adds to the current position, so calls add up: (0, 20) twice moves it up 40 until the
        /// next ShowToolTip resets it.
        /// </summary>
        public void AdjustPositionByGivenFactor(Vector2 position)
        {
            var defaultPosition = toolTipWithButtonGlobalInstance.GetToolTipRect().anchoredPosition;

            toolTipWithButtonGlobalInstance.GetToolTipRect().anchoredPosition = new Vector2(defaultPosition.x + position.x, defaultPosition.y + position.y);
        }

        /// <summary>
        /// Same for the GetTipRect rect, which ShowToolTip does not reposition, so offsets here
        /// carry over between shows.
        /// </summary>
        public void AdjustTipPositionByGivenFactor(Vector2 position)
        {
            var defaultPosition = toolTipWithButtonGlobalInstance.GetTipRect().anchoredPosition;

            toolTipWithButtonGlobalInstance.GetTipRect().anchoredPosition = new Vector2(defaultPosition.x + position.x, defaultPosition.y + position.y);
        }

        public void SetButtonText(string text) => toolTipWithButtonGlobalInstance.SetButtonText(text);
        
        public void OnIconPointerEnter()
        {
            isHoveringIcon = true;
        }

        public void OnIconPointerExit()
        {
            isHoveringIcon = false;
            StartCoroutine(HideTooltipIfNotHovering());
        }

        public void OnTooltipPointerEnter()
        {
            isHoveringTooltip = true;
        }

        public void OnTooltipPointerExit()
        {
            isHoveringTooltip = false;
            StartCoroutine(HideTooltipIfNotHovering());
        }
        
        public void HideToolTip()
        {
            isHoveringTooltip = false;
            isHoveringIcon = false;
            StartCoroutine(HideTooltipIfNotHovering());
        }
        
        private IEnumerator HideTooltipIfNotHovering()
        {
            // The 0.1 second wait lets the pointer cross from icon to tooltip, whose enter handler
            // sets its flag before this check.
            yield return new WaitForSeconds(0.1f); 
            if (!isHoveringIcon && !isHoveringTooltip)
            {
                if (!toolTipWithButtonGlobalInstance.IsNull())
                {
                    toolTipWithButtonGlobalInstance.HideToolTip();
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.OnShowToolTip -= ShowToolTip;

            if (!toolTipWithButtonGlobalInstance.IsNull())
            {
                toolTipWithButtonGlobalInstance.OnClickButton.onClick.RemoveListener(OnClickButton);
            }
        }

        void OnClickButton()
        {
            onClickAction?.Invoke();
        }
    }
}
