/*
 * Drives the 3D card meshes of a squeeze reveal. Init must run first: it picks a pose config by
 * card count, clones a front material per card and fills it from sprites, records the camera's
 * basis and start pose, precomputes flattened fan positions and centring offsets, then starts a
 * coroutine that deals the cards in one at a time. Each bend update sets every bend deformer's
 * angle and turns that angle into a progress value t from 0 to 1. That t interpolates the camera
 * and every card between the folded and fanned poses, and any t above zero takes the cards over
 * from the deal-in. The theme refresh methods reapply sprites to the existing materials.
 */
using System;
using System.Collections;
using DG.Tweening;
using Deform;
using UnityEngine;

namespace CardSqueeze
{
    public class CardSqueeze3DMeshComp : MonoBehaviour
    {
        /// <summary>
        /// Seconds taken by the tweens that return the cards to their resting poses in
        /// ResetSlideCards.
        /// </summary>
        private const float cardSlideResetEaseSpeed = 0.1f;
        /// <summary>
        /// Seconds for the camera tween toward the slide pose in AdjustCamera; the constant below
        /// is the reset tween back to the start pose.
        /// </summary>
        private const float camAdjustEaseSpeed = 0.3f;
        private const float camResetEaseSpeed = 0.1f;

        /// <summary>
        /// Init and ApplyCardMaterials set this material's mainTexture, and every card shares it.
        /// cardFrontMat is only a template: SetupMaterials clones it per card, so each card keeps
        /// its own texture scale and offset.
        /// </summary>
        [SerializeField] private Material cardBackMat;
        [SerializeField] private Material cardFrontMat;

        [Header("Output Camera")]
        [SerializeField] private Camera outputCamera;

        [Header("Card Configs")]
        [SerializeField] private CardPosRotConfig holdemConfig;
        [SerializeField] private CardPosRotConfig superHoldemConfig;
        [SerializeField] private CardPosRotConfig plo4Config;
        [SerializeField] private CardPosRotConfig plo5Config;
        [SerializeField] private CardPosRotConfig plo6Config;

        [Tooltip("Zoom out the card front texture. 1 = fill the face, >1 = zoomed out (more margin around the art).")]
        [SerializeField, Range(1f, 2f)] private float cardFrontTextureZoom = 1.1f;

        [Tooltip("Shift the card front art vertically. Positive = move the art up.")]
        [SerializeField, Range(-0.5f, 0.5f)] private float cardFrontTextureVerticalShift = 0.1f;


        [Tooltip("Bend angle that counts as a full squeeze - the cards reach their fanned poses here. Must match maxBend in UICardDrag3D, which is what clamps the drag.")]
        [SerializeField] private float maxBendValue = -25f;


        [Tooltip("Discard the camera-axis depth the authored fan poses happen to carry, so cardDepthStep alone decides the stacking order. Each fanned card slides along its own view ray to the base card's distance, which leaves its position on screen untouched and moves only how far away it is. Off, the fan's own depth spread (up to 0.06, several times the step) overpowers the step and the stack inverts partway through the drag - which is what put a card back over the face being revealed.")]
        [SerializeField] private bool flattenFanDepth = true;
        /// <summary>
        /// Measured in folded-card spacings. 0 centres the group on the view axis; 1 offsets it by
        /// one average card gap, expressed as a fraction of the field's half height.
        /// </summary>
        [SerializeField, Range(-3f, 3f)] private float centringBiasInCardSteps = 1f;

        /// <summary>
        /// Indexed by deformer position in ApplyBendBounds. A deformer whose index lies past either
        /// array keeps its own bounds.
        /// </summary>
        [SerializeField] private float[] bendBottomPerCard =
            { -2.577f, -2.517f, -2.447f, -2.447f, -2.447f, -2.431f };

        [SerializeField] private float[] bendTopPerCard =
            { 0.284f, 0.284f, 0.231f, 0.154f, 0.058f, 0.068f };

        /// <summary>
        /// Camera-plane (lateral, vertical) shifts, added through BaseOffset. Because positions
        /// lerp between the resting and fanned poses, the applied shift also moves from the rest
        /// value to the squeeze value as t goes 0 to 1.
        /// </summary>
        [SerializeField] private Vector2 baseOffsetRest = new Vector2(-0.006f, 0.017f);
        [SerializeField] private Vector2 baseOffsetSqueeze = new Vector2(0.019f, -0.08f);

        private Vector3 cardScale = new Vector3(10, 10, 10);
        /// <summary>
        /// Set from the chosen config's deformer count. It sizes cardFrontMats and bounds the loops
        /// in OnDestroy and OnUpdateBendValue, and it stays 0 until Init runs.
        /// </summary>
        private int bendDeformersLen;
        /// <summary>
        /// Recorded in Init. The reset tween and the bend lerp both return the camera to these
        /// values.
        /// </summary>
        private float camStartFieldOfView;
        private Vector3 camStartPosition;
        private Material[] cardFrontMats;

        // Basis over the camera's view direction, taken at Init.
        private Vector3 cardDepthDirection = Vector3.forward;
        private Vector3 cardLateralDirection = Vector3.right;
        private Vector3 cardVerticalDirection = Vector3.up;

        /// <summary>
        /// Index up to which the coroutine has started moving cards. FinishDealInImmediately places
        /// only cards from this index onward.
        /// </summary>
        private int dealtInCount;
        /// <summary>
        /// Non-null only while the deal-in coroutine is running. Anim clears it on completion, and
        /// FinishDealInImmediately clears it when it cuts the deal short.
        /// </summary>
        private Coroutine dealInRoutine;
        /// <summary>
        /// Null when flattening is off or no fan poses are authored; FanPosition then reads
        /// slideCardsPositions directly.
        /// </summary>
        private Vector3[] fanPositions;
        /// <summary>
        /// One cached wait, reused for every pause of the deal-in.
        /// </summary>
        private WaitForSeconds waitForSeconds_0_1_5 = new WaitForSeconds(0.15f);

        // A lateral translation applied to the whole cascade, kept apart for the folded and the fanned pose.
        private Vector3 foldedCentringOffset;
        private Vector3 fannedCentringOffset;

        [Serializable]
        private struct CardPosRotConfig
        {
            public Transform[] cardTransforms;
            public MeshRenderer[] cardMeshRenderers;

            [Space]
            public BendDeformer[] bendDeformers;

            [Space]
            [Header("Folded (face-down) cascade")]
            [Tooltip("Pose of the top card of the face-down stack. Every card below it is offset from here.")]
            public Vector3 restingBasePosition;

            public Vector3 restingBaseRotation;

            [Tooltip(
                "How far each card peeks out of the folded stack, as a fraction of the distance that card travels when the stack fans open. Taking it from the fan is what keeps the cascade pointing the same way as the squeeze, so a card only ever continues outward - it never crosses over another. 0 = squared stack, 1 = already fanned.")]
            [Range(0f, 0.5f)] public float restingPeekFraction;

            [Tooltip(
                "Added to the base rotation per card, to splay the stack. Left at zero the cards stay parallel, which is the easiest arrangement to count.")]
            public Vector3 restingStackRotationStep;

            [Tooltip(
                "Depth separation between neighbouring cards, and the whole of what decides the stacking order - the card shader depth-tests, so draw order has no say. Negative draws each card in turn closer to the camera, putting the first card at the bottom of the pile and the last on top. Held at full strength from folded to fully fanned, so the stack never reorders partway through the drag. Needs flattenFanDepth on to be the only depth in play; magnitude is then just the gap, and anything clear of z-fighting will do.")]
            [Range(-0.02f, 0.02f)] public float cardDepthStep;

            [Space]
            public Vector3[] slideCardsPositions;
            public Vector3[] slideCardsRotations;

            [Space]
            public bool updateCamPosition;
            public float camSlideFOV;
            public Vector3 camslidePosition;
        }

        private CardPosRotConfig cardPosRotConfig;
        /// <summary>
        /// Kept so ApplyCardMaterials can rebuild the card fronts without a new Init.
        /// </summary>
        private string[] currentCardValues;

        private void Awake()
        {
        }

        private void OnDestroy()
        {
            // Before Init, bendDeformersLen is 0 and cardTransforms is null, so this loop and
            // ResetSlideCards both do nothing.
            for (var i = 0; i < bendDeformersLen; i++)
            {
                cardFrontMats[i] = null;
            }

            cardFrontMats = null;
            ResetSlideCards();
        }

        private void SetupMaterials()
        {
            // Init indexes this array by mesh renderer, so a config needs at least as many bend
            // deformers as card mesh renderers.
            cardFrontMats = new Material[bendDeformersLen];
            for (var i = 0; i < bendDeformersLen; i++)
            {
                cardFrontMats[i] = new Material(cardFrontMat);
            }
        }

        private void AssignCardFrontTexture(Material mat, Sprite sprite)
        {
            // A null sprite leaves the material's texture and UV framing as they were.
            if (sprite == null)
            {
                return;
            }

            // Use the exact sub-rect — the valuecard atlas packs cards with tight padding,
            // so a whole-texture fit bleeds adjacent cards (and their outer borders) into the face.
            var tex = sprite.texture;
            tex.filterMode = FilterMode.Bilinear;
            tex.wrapMode = TextureWrapMode.Clamp;
            mat.mainTexture = tex;

            var r = sprite.textureRect;
            // A 128x192 rect at (256, 0) in a 1024x1024 atlas gives offset (0.25, 0) and scale
            // (0.125, 0.1875).
            var uvOffset = new Vector2(r.x / tex.width, r.y / tex.height);
            var uvScale = new Vector2(r.width / tex.width, r.height / tex.height);

            // Re-frame the sprite rect around its own center so the art is zoomed out, then
            // shift it vertically by cardFrontTextureVerticalShift.
            mat.mainTextureScale = uvScale * cardFrontTextureZoom;
            // Growing the scale by zoom z and moving the offset back by scale*(1-z)/2 keeps the
            // rect's centre fixed. Subtracting the vertical shift moves the sampling window down,
            // so the art rises on the card. With scale.y 0.1875, z 1.1 and shift 0.1, the y offset
            // changes by 0.1875*(-0.05-0.1) = -0.028125.
            mat.mainTextureOffset = uvOffset + new Vector2(
                uvScale.x * (1f - cardFrontTextureZoom) * 0.5f,
                uvScale.y * ((1f - cardFrontTextureZoom) * 0.5f - cardFrontTextureVerticalShift));
        }

        private Vector3 DepthOffset(int cardIndex)
        {
            // Scales linearly with index along the camera's forward axis. With a step of -0.005,
            // card 3 sits 0.015 closer to the camera than card 0.
            return cardDepthDirection * (cardPosRotConfig.cardDepthStep * cardIndex);
        }

        private Vector3 BaseOffset(Vector2 cameraSpace)
        {
            // Turns a camera-plane offset into a world vector using the basis recorded in Init.
            return cardLateralDirection * cameraSpace.x + cardVerticalDirection * cameraSpace.y;
        }

        private Vector3 RestingPosition(int cardIndex)
        {
            // The centring offsets are measured from the raw poses, so adding them here never
            // feeds back into their own measurement.
            return RawRestingPosition(cardIndex) + foldedCentringOffset + BaseOffset(baseOffsetRest);
        }

        private Vector3 RawRestingPosition(int cardIndex)
        {
            // Cards without a fan pose, including card 0, sit on the base position and are
            // separated only by depth.
            if (!HasFanPose(cardIndex))
            {
                return cardPosRotConfig.restingBasePosition + DepthOffset(cardIndex);
            }

            // A peek fraction of 0.2 places the card 20% of the way from the base toward its fan
            // position, before the depth step is added.
            return Vector3.Lerp(cardPosRotConfig.restingBasePosition, FanPosition(cardIndex),
                cardPosRotConfig.restingPeekFraction) + DepthOffset(cardIndex);
        }

        private Vector3 FannedPosition(int cardIndex)
        {
            return RawFannedPosition(cardIndex) + fannedCentringOffset + BaseOffset(baseOffsetSqueeze);
        }

        private Vector3 RawFannedPosition(int cardIndex)
        {
            // Falling back to the same base pose means a card without a fan pose does not travel
            // during the squeeze.
            if (!HasFanPose(cardIndex))
            {
                return cardPosRotConfig.restingBasePosition + DepthOffset(cardIndex);
            }

            return FanPosition(cardIndex) + DepthOffset(cardIndex);
        }

        private bool HasFanPose(int cardIndex)
        {
            var fan = cardPosRotConfig.slideCardsPositions;
            // Index 0 is the base card and is never fanned, and a zero vector marks an unset pose.
            return cardIndex != 0 && fan != null && cardIndex < fan.Length && fan[cardIndex] != Vector3.zero;
        }

        // Fanned pose for one card, with its camera-axis depth discarded when flattenFanDepth is set.
        private Vector3 FanPosition(int cardIndex)
        {
            if (fanPositions != null && cardIndex < fanPositions.Length)
            {
                return fanPositions[cardIndex];
            }

            return cardPosRotConfig.slideCardsPositions[cardIndex];
        }

        /// <summary>
        /// Needs camStartPosition and the camera basis, so it only gives correct results after Init
        /// has recorded them.
        /// </summary>
        private void BuildFanPositions()
        {
            var poses = cardPosRotConfig.slideCardsPositions;
            fanPositions = null;
            if (!flattenFanDepth || poses == null)
            {
                return;
            }

            // Camera-axis depth of the base card.
            var origin = camStartPosition;
            // Depth is taken from the camera start position, so the flattened fan lines up with
            // the base card as seen before any camera move.
            var baseDepth = Vector3.Dot(cardPosRotConfig.restingBasePosition - origin, cardDepthDirection);

            fanPositions = new Vector3[poses.Length];
            for (var i = 0; i < poses.Length; i++)
            {
                // Zero entries are copied as they are; HasFanPose rejects them, so they are never
                // read as positions.
                fanPositions[i] = poses[i] == Vector3.zero
                    ? poses[i]
                    : AtDepth(poses[i], origin, baseDepth);
            }
        }

        private Vector3 AtDepth(Vector3 worldPosition, Vector3 cameraPosition, float targetDepth)
        {
            var fromCamera = worldPosition - cameraPosition;
            var currentDepth = Vector3.Dot(fromCamera, cardDepthDirection);
            // A point at or behind the camera plane is returned unchanged, which avoids dividing
            // by a near-zero depth.
            if (currentDepth <= 1e-4f)
            {
                return worldPosition;
            }

            // Scaling the camera-to-point vector keeps the point on its view ray. At depth 2.0
            // with a target of 1.8, the vector is scaled by 0.9.
            return cameraPosition + fromCamera * (targetDepth / currentDepth);
        }


        private void BuildCentringOffsets()
        {
            // Cleared first so a config without transforms leaves no offsets from a previous Init.
            foldedCentringOffset = Vector3.zero;
            fannedCentringOffset = Vector3.zero;

            if (cardPosRotConfig.cardTransforms == null)
            {
                return;
            }

            var cardCount = cardPosRotConfig.cardTransforms.Length;
            var foldedPoses = new Vector3[cardCount];
            var fannedPoses = new Vector3[cardCount];
            for (var i = 0; i < cardCount; i++)
            {
                foldedPoses[i] = RawRestingPosition(i);
                fannedPoses[i] = RawFannedPosition(i);
            }

            // Mirrors where UpdateCameraForBend leaves the camera at t = 1, so the fanned group is
            // centred for the camera it will actually be seen through.
            var fannedCameraPosition = cardPosRotConfig.updateCamPosition
                && cardPosRotConfig.camslidePosition != Vector3.zero
                    ? cardPosRotConfig.camslidePosition
                    : camStartPosition;
            var fannedFieldOfView = cardPosRotConfig.updateCamPosition
                ? cardPosRotConfig.camSlideFOV
                : camStartFieldOfView;

            // The bias is a fraction of the field's half height rather than a fixed tangent,
            // so it means the same thing before and after the camera moves in.
            var biasTangent = 0f;
            // With bias 1, folded tangents spanning 0.3 across 4 cards give 0.1 per gap. At a 60°
            // field of view the half height is tan 30° ≈ 0.577, so biasTangent ≈ 0.173. In a 40°
            // fanned view (half height ≈ 0.364), GroupCentringOffset turns this into a target
            // tangent of ≈ 0.063.
            if (cardCount > 1 && MeasureTangentSpan(foldedPoses, camStartPosition,
                    out var minTangent, out var maxTangent, out var _))
            {
                biasTangent = centringBiasInCardSteps * (maxTangent - minTangent)
                              / (cardCount - 1) / HalfHeight(camStartFieldOfView);
            }

            
            foldedCentringOffset = GroupCentringOffset(foldedPoses, camStartPosition,
                camStartFieldOfView, biasTangent);
            fannedCentringOffset = GroupCentringOffset(fannedPoses, fannedCameraPosition,
                fannedFieldOfView, biasTangent);
        }

        private static float HalfHeight(float fieldOfView)
        {
            // The floor keeps a zero field of view from causing a division by zero in
            // BuildCentringOffsets.
            return Mathf.Max(Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), 1e-4f);
        }

        /// <summary>
        /// Projects each pose to a lateral tangent, meaning lateral distance over depth. Returns
        /// false, with every output left at 0, for an empty array or any pose at or behind the
        /// camera plane.
        /// </summary>
        private bool MeasureTangentSpan(Vector3[] poses, Vector3 cameraPosition,
            out float minTangent, out float maxTangent, out float meanDepth)
        {
            minTangent = 0f;
            maxTangent = 0f;
            meanDepth = 0f;

            if (poses.Length == 0)
            {
                return false;
            }

            var min = float.MaxValue;
            var max = float.MinValue;
            var depthSum = 0f;
            for (var i = 0; i < poses.Length; i++)
            {
                var fromCamera = poses[i] - cameraPosition;
                var depth = Vector3.Dot(fromCamera, cardDepthDirection);
                if (depth <= 1e-4f)
                {
                    return false;
                }

                var tangent = Vector3.Dot(fromCamera, cardLateralDirection) / depth;
                min = Mathf.Min(min, tangent);
                max = Mathf.Max(max, tangent);
                depthSum += depth;
            }

            minTangent = min;
            maxTangent = max;
            meanDepth = depthSum / poses.Length;
            return true;
        }

        private Vector3 GroupCentringOffset(Vector3[] poses, Vector3 cameraPosition,
            float fieldOfView, float biasFraction)
        {
            if (!MeasureTangentSpan(poses, cameraPosition,
                    out var minTangent, out var maxTangent, out var meanDepth))
            {
                return Vector3.zero;
            }

            var targetTangent = biasFraction * HalfHeight(fieldOfView);
            var spanCenter = (minTangent + maxTangent) * 0.5f;
            // Multiplying the tangent error by mean depth turns it into a world distance. With the
            // span centre at 0.05, a target of 0.1 and a mean depth of 2, the group moves 0.1
            // along the lateral axis. Cards at other depths land close to, but not exactly on, the
            // target.
            return cardLateralDirection * ((targetTangent - spanCenter) * meanDepth);
        }

        private Vector3 RestingRotation(int cardIndex)
        {
            // The splay grows linearly with index: card 2 gets the base rotation plus twice the
            // step.
            return cardPosRotConfig.restingBaseRotation + cardPosRotConfig.restingStackRotationStep * cardIndex;
        }

        private void ResetSlideCards()
        {
            if (cardPosRotConfig.cardTransforms == null)
            {
                return;
            }

            // Starts the camera's reset tween before the cards' own reset tweens.
            AdjustCamera(true);
            for (var i = 0; i < cardPosRotConfig.cardTransforms.Length; i++)
            {
                ResetSlideCard(i);
            }
        }

        private void ResetSlideCard(int cardIndex)
        {
            var t = cardPosRotConfig.cardTransforms[cardIndex];
            // Kills deal-in or earlier tweens on this transform so the reset tween alone drives
            // it.
            t.DOKill();
            t.DOMove(RestingPosition(cardIndex), cardSlideResetEaseSpeed);
            t.DORotate(RestingRotation(cardIndex), cardSlideResetEaseSpeed);
        }

        // One card lands per wait rather than all of them being handed out at once.
        private IEnumerator Anim()
        {
            yield return waitForSeconds_0_1_5;

            for (var i = 0; i < cardPosRotConfig.cardTransforms.Length; i++)
            {
                var card = cardPosRotConfig.cardTransforms[i];

                // Each card is activated and given cardScale only when its turn in the deal comes.
                EnableCard(card.gameObject);

                // Every card points the same way when it is dealt.
                card.DORotate(RestingRotation(i), 0f);

                card.DOMove(RestingPosition(i), 0.5f).SetEase(Ease.InOutSine);

                // Counted as dealt once its move tween has started, so FinishDealInImmediately
                // leaves it wherever that tween has reached.
                dealtInCount = i + 1;
                yield return waitForSeconds_0_1_5;
            }

            dealInRoutine = null;
        }

        // Stops the deal-in and seats the cards not dealt yet at their resting pose.
        private void FinishDealInImmediately()
        {
            if (dealInRoutine == null)
            {
                return;
            }

            // DOKill on every card stops the in-flight tweens. Dealt cards therefore stay at their
            // current mid-flight pose, and only undealt cards are placed directly.
            StopCoroutine(dealInRoutine);
            dealInRoutine = null;

            for (var i = 0; i < cardPosRotConfig.cardTransforms.Length; i++)
            {
                var card = cardPosRotConfig.cardTransforms[i];
                card.DOKill();
                EnableCard(card.gameObject);

                if (i >= dealtInCount)
                {
                    card.position = RestingPosition(i);
                    card.eulerAngles = RestingRotation(i);
                }
            }

            dealtInCount = cardPosRotConfig.cardTransforms.Length;
        }

        private CardPosRotConfig GetCurrentPosRotConfig(int cardCounts)
        {
            switch (cardCounts)
            {
                case 6: return plo6Config;
                case 5: return plo5Config;
                case 4: return plo4Config;
                case 3: return superHoldemConfig;
            }

            return holdemConfig;
        }

        private void AdjustCamera(bool reset = false)
        {
            if (!cardPosRotConfig.updateCamPosition)
            {
                return;
            }

            // Kills both the field-of-view tween and the position tween so a reset and an adjust
            // never compete.
            outputCamera.DOKill();
            outputCamera.transform.DOKill();

            if (reset)
            {
                outputCamera.DOFieldOfView(camStartFieldOfView, camResetEaseSpeed);
                outputCamera.transform.DOMove(camStartPosition, camResetEaseSpeed);
                return;
            }

            outputCamera.DOFieldOfView(cardPosRotConfig.camSlideFOV, camAdjustEaseSpeed);
            if (cardPosRotConfig.camslidePosition != Vector3.zero)
            {
                outputCamera.transform.DOMove(cardPosRotConfig.camslidePosition, camAdjustEaseSpeed);
            }
        }

        private float GetStepThreshold(int cardsCount)
        {
            switch (cardsCount)
            {
                case <= 3: return 15;
                case 4: return 10;
                case 5: return 4;
                default: return 3;
            }
        }

        private void UpdateCameraForBend(float t)
        {
            if (!cardPosRotConfig.updateCamPosition)
            {
                return;
            }

            // Assigned directly, with no tween, so the camera follows every bend update exactly: t
            // = 0 is the start pose and t = 1 the slide pose.
            outputCamera.fieldOfView = Mathf.Lerp(camStartFieldOfView, cardPosRotConfig.camSlideFOV, t);
            if (cardPosRotConfig.camslidePosition != Vector3.zero)
            {
                outputCamera.transform.position = Vector3.Lerp(
                    camStartPosition,
                    cardPosRotConfig.camslidePosition,
                    t);
            }
        }

        private void UpdateCardSpread(float t)
        {
            // A deal animation already in flight would otherwise fight this for ownership of the
            // card transforms, so the drag takes the cards over from whatever pose they have reached.
            if (dealInRoutine != null)
            {
                // Zero progress leaves the coroutine running undisturbed; any positive progress
                // finishes it at once.
                if (t <= 0f)
                {
                    // Let the coroutine focus on dealing in; no need to immediately override.
                    return;
                }

                FinishDealInImmediately();
            }

            var cardCount = cardPosRotConfig.cardTransforms.Length;
            for (var i = 0; i < cardCount; i++)
            {
                var card = cardPosRotConfig.cardTransforms[i];
                // Every card's position lerps between its two poses. Rotation lerps only for cards
                // with a fan pose, so card 0 keeps whatever rotation it already has.
                card.position = Vector3.Lerp(RestingPosition(i), FannedPosition(i), t);
                if (HasFanPose(i))
                {
                    card.eulerAngles = Vector3.Lerp(RestingRotation(i), cardPosRotConfig.slideCardsRotations[i], t);
                }
            }
        }

        private void EnableCard(GameObject cardObject)
        {
            cardObject.transform.localScale = cardScale;
            cardObject.SetActive(true);
        }

        public void Snap()
        {
            // Passing the full bend gives t = 1, so the cards, the camera and the deformers all
            // jump to their fully squeezed state.
            OnUpdateBendValue(maxBendValue);
        }

        public void Init(string[] cardValues, ref RenderTexture outputTexture)
        {
            currentCardValues = cardValues;
            cardPosRotConfig = GetCurrentPosRotConfig(cardValues.Length);
            // If the delegate is unset, the null-conditional chain yields null and the back
            // material's texture is cleared.
            cardBackMat.mainTexture = CardSqueezeComp.GetCardBackSprite?.Invoke().texture;
            bendDeformersLen = cardPosRotConfig.bendDeformers.Length;
            ApplyBendBounds();

            dealtInCount = 0;

            // Only camera position and field of view change in this code, never rotation, so this
            // basis stays valid for the whole squeeze.
            cardDepthDirection = outputCamera.transform.forward;
            cardLateralDirection = outputCamera.transform.right;
            cardVerticalDirection = outputCamera.transform.up;

            SetupMaterials();
            for (var i = 0; i < cardPosRotConfig.cardMeshRenderers.Length; i++)
            {
                // Iterates in reverse: with 4 values, mesh 0 shows value 3 and mesh 3 shows value
                // 0.
                var cardValueIndex = cardValues.Length - 1 - i;
                AssignCardFrontTexture(cardFrontMats[i],
                    CardSqueezeComp.GetCardFrontSprite?.Invoke(cardValues[cardValueIndex]));


                // Unity's materials property returns a copy of the array, so the edited array has
                // to be assigned back. Slot 0 holds the front material and slot 1 the back.
                var mats = cardPosRotConfig.cardMeshRenderers[i].materials;
                mats[0] = cardFrontMats[i];
                mats[1] = cardBackMat;
                cardPosRotConfig.cardMeshRenderers[i].materials = mats;
            }

            outputCamera.targetTexture = outputTexture;
            outputCamera.DOKill();
            outputCamera.transform.DOKill();

            // Reset and the bend lerp return to this field of view.
            camStartFieldOfView = outputCamera.fieldOfView;
            camStartPosition = outputCamera.transform.position;
            // Order matters: fan flattening needs camStartPosition, centring reads the flattened
            // positions, and the deal-in uses the finished offsets.
            BuildFanPositions();
            BuildCentringOffsets();
            dealInRoutine = StartCoroutine(Anim());
        }

        private void ApplyBendBounds()
        {
            var deformers = cardPosRotConfig.bendDeformers;
            if (deformers == null || bendBottomPerCard == null || bendTopPerCard == null)
            {
                return;
            }

            for (var i = 0; i < deformers.Length; i++)
            {
                if (deformers[i] == null || i >= bendBottomPerCard.Length || i >= bendTopPerCard.Length)
                {
                    continue;
                }

                // Min and max keep Bottom at or below Top even if an inspector pair is entered
                // swapped.
                deformers[i].Bottom = Mathf.Min(bendBottomPerCard[i], bendTopPerCard[i]);
                deformers[i].Top = Mathf.Max(bendBottomPerCard[i], bendTopPerCard[i]);
            }
        }

        public void OnUpdateBendValue(float value)
        {
            for (var i = 0; i < bendDeformersLen; i++)
            {
                // Every deformer gets the same angle, so all cards bend in step.
                cardPosRotConfig.bendDeformers[i].Angle = value;
            }

            // Map onto [0, maxBendValue] to get the squeeze progress.
            var t = Mathf.InverseLerp(0f, maxBendValue, value);
            UpdateCameraForBend(t);
            UpdateCardSpread(t);
        }

        // Puts the current theme's card sprites back onto the live cards without re-running Init.
        private void ApplyCardMaterials()
        {
            // Returns without changes until Init has created the materials and stored the card
            // values.
            if (cardFrontMats == null || currentCardValues == null
                                      || cardPosRotConfig.cardMeshRenderers == null)
            {
                return;
            }

            cardBackMat.mainTexture = CardSqueezeComp.GetCardBackSprite?.Invoke().texture;

            for (var i = 0; i < cardPosRotConfig.cardMeshRenderers.Length; i++)
            {
                // Same reversed iteration Init uses, so card value i lands on the same mesh.
                var cardValueIndex = currentCardValues.Length - 1 - i;
                AssignCardFrontTexture(cardFrontMats[i],
                    CardSqueezeComp.GetCardFrontSprite?.Invoke(currentCardValues[cardValueIndex]));

                var mats = cardPosRotConfig.cardMeshRenderers[i].materials;
                mats[0] = cardFrontMats[i];
                mats[1] = cardBackMat;
                cardPosRotConfig.cardMeshRenderers[i].materials = mats;
            }
        }

        /// <summary>
        /// A back-theme refresh and a front-theme refresh both reapply every front and back
        /// material together.
        /// </summary>
        public void RefreshCardBackTheme()
        {
            ApplyCardMaterials();
        }

        public void RefreshCardFrontTheme()
        {
            ApplyCardMaterials();
        }
    }
}
