/*
 * Animates one grid cell. The special flag picks golden or purple visuals; the cell loads the
 * matching crystal Lottie from its serialized text asset and fills the amount and count texts. It
 * then tweens from its scene position to the local origin while scaling up from zero after the
 * given delay. StopAnimation kills both tweens, resets the player and hides the cell; the parent
 * grid calls it before each replay. The static assets and CacheLottieText load the same crystals
 * from Resources paths into fields shared by all instances.
 */
using DG.Tweening;
using PBClient;
using SkiaSharp.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;
using _PROJECT_NEW.Scripts.UnityUtils;

public class MysteryBountyGridCellAnimation : MonoBehaviour
   {
      [SerializeField]
      private TextMeshProUGUI AmountText;

      [SerializeField]
      private TextMeshProUGUI RankText;

      [SerializeField]
      private RectTransform ParentToAnimate;

      [SerializeField]
      private SkottiePlayerV2 CrystalLottiePlayer;

      [SerializeField]
      private Image RankImage;

      [SerializeField]
      private Sprite GoldenRankBG;

      [SerializeField]
      private Sprite PurpleRankBG;

      [SerializeField]
      private TMP_ColorGradient GoldenTextColorGradient;

      [SerializeField]
      private TMP_ColorGradient PurpleTextColorGradient;

      [SerializeField]
      private AnimationCurve MoveAnimationCurve;

      [SerializeField]
      private AnimationCurve ScaleAnimationCurve;

      [SerializeField]
      private TextAsset GoldenCrystalLottieAssetFile;

      [SerializeField]
      private TextAsset PurpleCrystalLottieAssetFile;

      private const string PurpleCrystalLottiePath = "Lottie/MysteryBounty/ITM distribution-orb-purple";

      private const string GoldenCrystalLottiePath = "Lottie/MysteryBounty/ITM distribution-orb-Gold";

      private Tween _scaleTween;

      private Tween _moveTween;

      private Vector3 _startPosition;

      private static TextAsset PurpleCrystalLottieAsset;

      private static TextAsset GoldenCrystalLottieAsset;

      private void Awake()
      {
         // Captured once, so every play restarts from the designed position even though a finished
         // move leaves the cell at the origin.
         _startPosition = ParentToAnimate.localPosition;
      }

      public void PlayAnimation(GridCellData data,float duration, float startDelay)
      {
         // A missing asset for the required color aborts the cell before anything changes, so it
         // stays in its previous state.
         if (data.IsSpecial)
         {
            if (GoldenCrystalLottieAssetFile == null)
            {
               UnityLogger.Instance.Error("MysteryBountyGridCellAnimation: Golden Crystal Lottie Asset is null or empty)");
               return;
            }
         }
         else
         {
            if (PurpleCrystalLottieAssetFile == null)
            {
               UnityLogger.Instance.Error("MysteryBountyGridCellAnimation: Normal Crystal Lottie Asset is null or empty)");
               return;
            }
         }

         ParentToAnimate.gameObject.SetActive(true);
         TextAsset crystalLottieAssetFile = data.IsSpecial ? GoldenCrystalLottieAssetFile : PurpleCrystalLottieAssetFile;
         // Reset before swapping files so the previous crystal does not keep running under the new
         // one.
         CrystalLottiePlayer.ResetAnimation();
         CrystalLottiePlayer.SetLottieFile(crystalLottieAssetFile);
         CrystalLottiePlayer.LoadAnimation(crystalLottieAssetFile.text);
         CrystalLottiePlayer.loop = true;

         RankImage.sprite = data.IsSpecial ? GoldenRankBG : PurpleRankBG;

         AmountText.SetText(data.AmountPerBounty.Taxonomy());


         TMP_ColorGradient gradient = data.IsSpecial ? GoldenTextColorGradient : PurpleTextColorGradient;
         AmountText.colorGradientPreset = gradient;


         // Shows TotalCount from the data, not a position.
         RankText.SetText(data.TotalCount.ToString());
         ParentToAnimate.localScale = Vector3.zero;
         ParentToAnimate.localPosition = _startPosition;
         // Move and scale share the duration, curve timing and delay, so they land together; with
         // the grid's defaults that is 0.8s after i × 0.015s.
         _moveTween = ParentToAnimate.DOLocalMove(Vector3.zero, duration).SetEase(MoveAnimationCurve)
            .SetDelay(startDelay);

        

         _scaleTween = ParentToAnimate.DOScale(Vector3.one, duration).SetEase(ScaleAnimationCurve).SetDelay(startDelay);

         // The crystal starts at once; only the move and scale wait for startDelay.
         CrystalLottiePlayer.PlayAnimation();


      }

      public void StopAnimation()
      {
         if (_moveTween != null)
         {
            _moveTween.Kill();
         }

         if (_scaleTween != null)
         {
            _scaleTween.Kill();
         }

         // The player null check also guards hiding the cell, so without a player the cell stays
         // active.
         if (CrystalLottiePlayer != null)
         {
            CrystalLottiePlayer.ResetAnimation();
             ParentToAnimate.gameObject.SetActive(false);
         }
      }

      private void OnDestroy()
      {
         StopAnimation();
      }

      private void CacheLottieText()
      {
         // Each color is loaded once into a static field shared by all cells. Empty text leaves
         // the field null, so a later call loads it again.
         if (PurpleCrystalLottieAsset == null)
         {
            ResourceLoader.LoadText(PurpleCrystalLottiePath, textAsset =>
            {
               if (string.IsNullOrEmpty(textAsset.text))
               {
                  UnityLogger.Instance.Log("MysteryBountyGridCellAnimation: PurpleCrystalLottieAsset is null or empty");
                  return;
               }

               PurpleCrystalLottieAsset = textAsset;
            });
         }

         if (GoldenCrystalLottieAsset == null)
         {
            ResourceLoader.LoadText(GoldenCrystalLottiePath, textAsset =>
            {
               if (string.IsNullOrEmpty(textAsset.text))
               {
                  UnityLogger.Instance.Log("MysteryBountyGridCellAnimation: GoldenCrystalLottieAsset is null or empty");
                  return;
               }

               GoldenCrystalLottieAsset = textAsset;
            });
         }
      }
   }
