/*
 * Plays a one-shot reveal. The title scales up from zero, each grid cell animates with a 0.015s
 * stagger per index, and after a hold the whole group fades out and deactivates. Two optional
 * callbacks report the end of the title and of the fade with true, or with false when
 * StopAnimation cuts them short. StopAnimation runs at the start of every play and on destroy, so
 * a replay kills earlier tweens and reports the interrupted callbacks before storing the new ones.
 */
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using VGExtension;

public class MysteryBountyGridAnimation : MonoBehaviour
{
   [SerializeField]
   private RectTransform TitleToAnim;

   [SerializeField] 
   private TextMeshProUGUI TotalBountyAmountText;

   [SerializeField]
   private List<MysteryBountyGridCellAnimation> GridCellAnimations;

   [SerializeField]
   private float AnimationDuration = 0.8f;

   [SerializeField]
   private AnimationCurve TitleAnimationCurve;

   [SerializeField]
   private CanvasGroup CanvasGroup;

   private Tween _headerBGTween;

   private Tween _gridAnimationCloseTween;

   private System.Action<bool> TitleAnimationEndedCallback;

   private System.Action<bool> GridAnimationEndedCallback;

   public void PlayAnimation(
      double totalBountyAmount,
      List<GridCellData> gridCellsData,
      System.Action<bool> titleAnimationEndedCallback = null,
      System.Action<bool> gridAnimationEndedCallback = null)
   {
      // Runs first so the previous play's callbacks are invoked and cleared before this call's
      // callbacks replace them.
      StopAnimation();

      gameObject.SetActive(true);
      CanvasGroup.alpha = 1;
      TitleToAnim.localScale = Vector3.zero;
      TotalBountyAmountText.SetText(totalBountyAmount.Taxonomy());
      TitleAnimationEndedCallback = titleAnimationEndedCallback;
      GridAnimationEndedCallback = gridAnimationEndedCallback;
      _headerBGTween = TitleToAnim.DOScale(Vector3.one, AnimationDuration)
         .SetEase(TitleAnimationCurve)
         .OnComplete(() =>
         {
            TitleAnimationEndedCallback?.Invoke(true);
            TitleAnimationEndedCallback = null;
         });

      UnityLogger.Instance.Log("MysteryBountyGridAnimation, "+gridCellsData.Count.ToString()+" grid cells");
      // Cells are indexed by data position, so gridCellsData must not be longer than
      // GridCellAnimations. Surplus cells are left as they were. For example, cell 10 starts after
      // 10 × 0.015 = 0.15s.
      for (int i = 0; i < gridCellsData.Count; i++)
      {
         GridCellData cell = gridCellsData[i];
         GridCellAnimations[i].PlayAnimation(cell, AnimationDuration, i*0.015f);
      }
      // The fade begins 4s after the title finishes (0.8 + 4 = 4.8s with defaults). The final true
      // makes the delay ignore Time.timeScale. This delayed call is stored, so StopAnimation
      // can cancel it.
      _gridAnimationCloseTween = DOVirtual.DelayedCall(AnimationDuration + 4f, () =>
      {
         // The handle is replaced by the fade tween, so StopAnimation kills whichever stage is
         // pending.
         _gridAnimationCloseTween = CanvasGroup.DOFade(0, 1f).SetEase(Ease.InSine).OnComplete(() =>
         {
            GridAnimationEndedCallback?.Invoke(true);
            GridAnimationEndedCallback = null;
            gameObject.SetActive(false);
         });
      },true);

   }

   public void StopAnimation()
   {
      if (_headerBGTween != null)
      {
         // A finished title tween has already cleared its callback in OnComplete, so the true
         // branch usually invokes nothing and an unfinished tween reports false.
         if (_headerBGTween.IsComplete())
         {
            TitleAnimationEndedCallback?.Invoke(true);
            
         }
         else
         {
            TitleAnimationEndedCallback?.Invoke(false);
            
         }
         _headerBGTween.Kill();
      }

      if (_gridAnimationCloseTween != null)
      {
         if (_gridAnimationCloseTween.IsComplete())
         {
            GridAnimationEndedCallback?.Invoke(true);
            
         }
         else
         {
            GridAnimationEndedCallback?.Invoke(false);
            
         }
         _gridAnimationCloseTween.Kill();
      }



   

   
      TitleAnimationEndedCallback = null;
      GridAnimationEndedCallback = null;
      
      foreach (MysteryBountyGridCellAnimation animation in GridCellAnimations)
      {
         animation.StopAnimation();
      }

      // Leaves the header at full scale, so an interrupted reveal still shows the title.
      TitleToAnim.localScale = Vector3.one;

   }

   private void OnDestroy()
   {
      StopAnimation();
   }
   
   /// <summary>
   /// Builds 12 cells with default amounts. Random.Range(2,5) on ints yields 2 to 4, so cell 0 is
   /// always special and the others vary per run.
   /// </summary>
   public void TestAnimation()
   {
      List<GridCellData> data = new(12);
      for (int i = 0; i < 12; i++)
      {
       GridCellData d = new GridCellData
       {
          IsSpecial = i % Random.Range(2,5) == 0,
         

       };
       data.Add(d);
      }
      PlayAnimation( 46000000, data);
   }
}
