/*
 * Shows a squeeze on a 3D card mesh. SetCardHideCallBack creates the mesh from the prefab and
 * routes the drag component's bend values to the mesh, its release to the hide callback and its
 * drag start to the popup. UpdateCardSprite then sizes a RenderTexture to the popup's RawImage and
 * hands it to the mesh along with the card values. UpdateCardSprite reads the mesh field, so it
 * must follow SetCardHideCallBack. Card theme changes are forwarded to the mesh, and table theme
 * changes fade the felt group. ResetState kills felt tweens, clears the hide callback, and
 * destroys the texture and the mesh object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CardSqueeze
{
    // Card squeeze that instantiates a 3D card mesh and renders it into the popup's output RawImage.
    public class UICardSqueeze3DConfig : CardSqueezeConfigComp
    {
        [SerializeField] private GameObject card3DMeshPrefabObject;

        [SerializeField] private CardSqueezePopupComp cardSqueezePopupComp;

        [Tooltip("The felt behind the cards, masked to the rounded window. Left at whatever the prefab authored until a table sprite arrives.")]
        [SerializeField] private Image tableBGImage;

        [Tooltip("Wraps the felt and the stripe over it, so a theme change dips both together as one surface. Faded instead of the Image's own alpha, which would leave the stripe sitting at full strength over a dimming felt - and would fight whatever alpha the felt is authored at.")]
        [SerializeField] private CanvasGroup tableBGGroup;

        private RenderTexture currentRenderTexture;
        private CardSqueeze3DMeshComp currentCardSqueeze3DMeshComp;
        private System.Action onHideCallback;
        /// <summary>
        /// Typed as object and compared by reference only, to tell whether the current cardDragComp
        /// already carries this component's handlers.
        /// </summary>
        private object subscribedDragComp;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ResetState();
        }

        public override void ResetState()
        {
            if (tableBGGroup != null) tableBGGroup.DOKill();

            onHideCallback = null;

            Destroy(currentRenderTexture);
            currentRenderTexture = null;

            if (currentCardSqueeze3DMeshComp != null)
                Destroy(currentCardSqueeze3DMeshComp.gameObject);
        }

        protected override void OnCardBackThemeUpdated()
        {
            currentCardSqueeze3DMeshComp?.RefreshCardBackTheme();
        }

        protected override void OnCardFrontThemeUpdated()
        {
            currentCardSqueeze3DMeshComp?.RefreshCardFrontTheme();
        }

        public override void SetTableBackground(Sprite tableSprite)
        {
            if (tableBGImage == null || tableSprite == null) return;
            tableBGImage.sprite = tableSprite;
        }

        // Dips the felt group to half alpha, swaps the sprite, then fades the group back in.
        protected override void OnTableThemeUpdated(Sprite tableSprite)
        {
            if (tableBGImage == null || tableSprite == null) return;
            if (tableBGGroup == null)
            {
                tableBGImage.sprite = tableSprite;
                return;
            }

            // Stops an earlier fade, so rapid theme changes restart from the current alpha instead
            // of stacking tweens on the group.
            tableBGGroup.DOKill();
            tableBGGroup.DOFade(0.5f, AnimConstants.easeInSpeed).SetEase(Ease.Linear).OnComplete(() =>
            {
                // Runs a full fade later, by which time the group or image may have been
                // destroyed; Unity's null check on destroyed objects catches that case.
                if (tableBGGroup == null || tableBGImage == null) return;
                tableBGImage.sprite = tableSprite;
                tableBGGroup.DOFade(1f, AnimConstants.easeInSpeed).SetEase(Ease.Linear);
            });
        }

        public override void UnBlock()
        {

        }

        public override void UpdateCardSprite(string[] cardValues)
        {
            BuildTexture();

            currentCardSqueeze3DMeshComp.Init(cardValues, ref currentRenderTexture);
        }

        public override void SetCardHideCallBack(System.Action onHideCallback)
        {
            this.onHideCallback = onHideCallback;

            base.SetCardHideCallBack(onHideCallback);

            // Each call replaces the mesh it holds; handlers are added to a given cardDragComp once
            // and read the current mesh and hide callback from the fields.
            if (currentCardSqueeze3DMeshComp != null)
                Destroy(currentCardSqueeze3DMeshComp.gameObject);
            // The prefab needs CardSqueeze3DMeshComp on its root object. Otherwise GetComponent
            // returns null, and both the bend handler and UpdateCardSprite would throw.
            currentCardSqueeze3DMeshComp = Instantiate(card3DMeshPrefabObject).GetComponent<CardSqueeze3DMeshComp>();

            if (ReferenceEquals(subscribedDragComp, cardDragComp)) return;
            subscribedDragComp = cardDragComp;
            cardDragComp.onDragging += (value) => currentCardSqueeze3DMeshComp.OnUpdateBendValue(value);
            cardDragComp.onCardUp += () => this.onHideCallback?.Invoke();
            cardDragComp.onDragStart += () => cardSqueezePopupComp.OnDrag();
        }

        public void HideOnBGClick()
        {
            // Same callback that a released drag invokes. After ResetState it is null, and this
            // call does nothing.
            onHideCallback?.Invoke();
        }

        private void BuildTexture()
        {
            if (currentRenderTexture != null)
                Destroy(currentRenderTexture);

            // Forces a layout pass first so the RawImage rect read below is current.
            Canvas.ForceUpdateCanvases();

            RectTransform rawImgTrans = (RectTransform)cardSqueezePopupComp.OutputRawImage.transform;

            // Screen.width divided by 1080, kept within 1 to 2: a 720-wide screen gives 1, a
            // 2560-wide screen gives 2.
            float scaleFactor = Mathf.Clamp(Screen.width / 1080f, 1f, 2f);
            int width = Mathf.RoundToInt(rawImgTrans.rect.width * scaleFactor);
            int height = Mathf.RoundToInt(rawImgTrans.rect.height * scaleFactor);

            const int maxPixels = 768 * 512;
            // Caps the area at 768×512 while keeping the aspect ratio. A 900×600 rect at
            // Screen.width 1920 scales to 1600×1067, about 1.7 million pixels, so downscale is
            // about 0.48 and the result is 768×512. The long cast keeps the product from
            // overflowing int.
            if ((long)width * height > maxPixels)
            {
                float downscale = Mathf.Sqrt((float)maxPixels / ((long)width * height));
                width = Mathf.RoundToInt(width * downscale);
                height = Mathf.RoundToInt(height * downscale);
            }

            int sizeLimit = Mathf.Min(SystemInfo.maxTextureSize, 2048);
            // Keeps each side at least 1, so a zero-size rect still yields a valid texture, and at
            // most 2048 or the device's limit.
            width = Mathf.Clamp(width, 1, sizeLimit);
            height = Mathf.Clamp(height, 1, sizeLimit);

            RenderTexture newRT = new RenderTexture(width, height, 16, RenderTextureFormat.ARGB32)
            {
                antiAliasing = 1,
                filterMode = FilterMode.Bilinear,
                useMipMap = false,
                autoGenerateMips = false
            };
            newRT.Create();

            currentRenderTexture = newRT;

            cardSqueezePopupComp.OutputRawImage.texture = currentRenderTexture;
        }
    }
}
