/*
 * Holds one seat's stats object and where its hover stats panel should appear. UpdatePosition
 * picks the anchor, arrow offset and arrow angle for the seat's side of the table. The Update
 * methods copy server responses into stats. HoverOnAvatar reads all of these to place and fill the
 * hover prompt and the HUD dialog.
 */
using NorneVel.TableEvents.Model;
using UnityEngine;
namespace _PROJECT_NEW.Components.Player_Component
{
    public class PlayerStatsHandler : MonoBehaviour
    {
        public PlayerStatsObject stats;
        public RectTransform parentPosition;
        [SerializeField]
        private RectTransform positionTop;
        [SerializeField]
        private RectTransform positionBottom;
        [SerializeField]
        private RectTransform positionLeft;
        [SerializeField]
        private RectTransform positionRight;

        public Vector2 HudStatPanelArrowPosition { get; private set; }
        public float HudStatArrowOrientationValue { get; private set; }

        public void UpdatePosition(PlayerComponent.TablePosition position)
        {
            // Left seats use the right-hand anchor and Right seats the left-hand one; any other
            // value falls back to the bottom anchor.
            parentPosition = position switch
            {
                PlayerComponent.TablePosition.Top => positionTop,
                PlayerComponent.TablePosition.Bottom => positionBottom,
                PlayerComponent.TablePosition.Left => positionRight,
                PlayerComponent.TablePosition.Right => positionLeft,
                _ => positionBottom
            };

            // Offsets are mirrored per side; for example, a Right seat places the arrow at (154.5,
            // 0) and turns it -90 degrees. Unknown positions get zero offset and zero angle.
            HudStatPanelArrowPosition = position switch
            {
                PlayerComponent.TablePosition.Top => new Vector2(0, 98),
                PlayerComponent.TablePosition.Bottom => new Vector2(0, -99),
                PlayerComponent.TablePosition.Left => new Vector2(-154.5f, 0),
                PlayerComponent.TablePosition.Right => new Vector2(154.5f, 0),
                _ => new Vector2(0, 0)
            };

            // Update arrow orientation
            HudStatArrowOrientationValue = position switch
            {
                PlayerComponent.TablePosition.Top => 0f,
                PlayerComponent.TablePosition.Bottom => 180f,
                PlayerComponent.TablePosition.Left => 90f,
                PlayerComponent.TablePosition.Right => -90f,
                _ => 0f
            };

        }
        /// <summary>
        /// Copies sixteen ratio fields into stats, leaving its user id, notes and bad-beat totals
        /// as they were.
        /// </summary>
        public void UpdateRatio(Stats ratio)
        {
            stats.vpip = ratio.Vpip;
            stats.pfr = ratio.Pfr;
            stats.threebet = ratio.ThreeBet;
            stats.cbet = ratio.Cbet;
            stats.checkRaise = ratio.CheckRaise;
            stats.foldTo3bet = ratio.FoldToThreeBet;
            stats.foldToCbet = ratio.FoldToCbet;
            stats.steal = ratio.Steal;
            stats.wsd = ratio.Wsd;
            stats.wtsd = ratio.Wtsd;
            stats.allin = ratio.Allin;
            stats.fta = ratio.Fta;
            stats.fold = ratio.Fold;
            stats.avgAllInEv = ratio.AvgAllInEv;
            stats.bombSteal = ratio.BombSteal;
            stats.scoop = ratio.Scoop;
        }
        /// <summary>
        /// Bad-beat totals and the run meter score are set apart from the ratios, so each response
        /// updates only its own fields.
        /// </summary>
        public void UpdateBadBeats(BadBeatResponse bean)
        {
            stats.TotalBadbeatsGiven = bean.totalBadBeatsGiven;
            stats.TotalBadbeatsReceived = bean.totalBadBeatsReceived;
            stats.TotalShowdownHands = bean.showDownHands;
            stats.RunMeterScore = bean.runMeterScore;
        }
        public void UpdateUserId(UserSeatBean bean)
        {
            stats.userId = bean.userId;
        }
        /// <summary>
        /// Color and note text are always replaced together.
        /// </summary>
        public void UpdateNotes(string color, string note)
        {
            stats.noteColor = color;
            stats.note = note;
        }

    }
}
