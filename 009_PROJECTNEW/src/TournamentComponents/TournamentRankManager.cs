/*
 * Chooses which rank popup prefab to show for a tournament result and opens it. Each public method
 * asks the RankPrefabProviderSO for the resource path of one RankPrefabType. If no path is
 * configured, it logs and does nothing; otherwise it calls SetRank. SetRank loads the prefab
 * asynchronously, instantiates it as a child of this object and hands the message and flags to
 * ShowPopup on its TournamentRankComponent, which then picks the ticket, cash or burst-out layout.
 */
using NorneVel.TableEvents.Model;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

namespace TournamentComponents
{
    public class TournamentRankManager : MonoBehaviour
    {
        [Header("Providers")] 
        [Tooltip("The rank prefab providers SO")]
        [SerializeField] private RankPrefabProviderSO rankPrefabProviderSo;

        /// <summary>
        /// Winner prefabs are per rank: the configured path is a prefix with the rank appended.
        /// E.g. prefix Ranks/Winner_ and rank 2 load Ranks/Winner_2.
        /// </summary>
        public void SetWinnerRank(TournamentMessageBean tournamentMessageBean, bool isTicket = false)
        {
            if (rankPrefabProviderSo.TryGet(RankPrefabType.Winner, out var prefabPath))
            {
                SetRank($"{prefabPath}{tournamentMessageBean.rank}", tournamentMessageBean, isTicket, false);
            }
            else
            {
                UnityLogger.Instance.Log($"<{nameof(TournamentRankManager)}/SetWinnerRank> {RankPrefabType.Winner} rank prefab path not found. TournamentName: {tournamentMessageBean?.tournamentName}");
            }
        }

        /// <summary>
        /// isBurst is passed through, so ShowPopup shows the bounty-only layout instead of the cash
        /// breakdown.
        /// </summary>
        public void SetInTheMoneyRank(TournamentMessageBean tournamentMessageBean, bool isTicket = false, bool isBurst = false)
        {
            if (rankPrefabProviderSo.TryGet(RankPrefabType.IntheMoney, out var prefabPath))
            {
                SetRank(prefabPath, tournamentMessageBean, isTicket, isBurst);
            }
            else
            {
                UnityLogger.Instance.Log($"<{nameof(TournamentRankManager)}/SetInTheMoneyRank> {RankPrefabType.IntheMoney} rank prefab path not found. TournamentName: {tournamentMessageBean?.tournamentName}");
            }   
        }

        public void SetBubbleProtection(TournamentMessageBean tournamentMessageBean, bool isTicket = false)
        {
            if (rankPrefabProviderSo.TryGet(RankPrefabType.BubbleProtection, out var prefabPath))
            {
                SetRank(prefabPath, tournamentMessageBean, isTicket, false);
            }
            else
            {
                UnityLogger.Instance.Log($"<{nameof(TournamentRankManager)}/SetBubbleProtection> {RankPrefabType.BubbleProtection} rank prefab path not found. TournamentName: {tournamentMessageBean?.tournamentName}");
            }   
        }

        public void SetMultiDay(TournamentMessageBean tournamentMessageBean, bool isTicket = false)
        {
            if (rankPrefabProviderSo.TryGet(RankPrefabType.MultiDay, out var prefabPath))
            {
                SetRank(prefabPath, tournamentMessageBean, isTicket, false);
            }
            else
            {
                UnityLogger.Instance.Log($"<{nameof(TournamentRankManager)}/SetMultiDay> {RankPrefabType.MultiDay} rank prefab path not found. TournamentName: {tournamentMessageBean?.tournamentName}");
            }   
        }

        /// <summary>
        /// A burst-out with a positive bounty uses the IntheMoney prefab with the burst flag set,
        /// so the bounty is shown. A null or zero bounty falls back to the dedicated BurstOut
        /// prefab.
        /// </summary>
        public void SetBurstOutRank(TournamentMessageBean tournamentMessageBean)
        {
            if (tournamentMessageBean.totalUserBounty > 0)
            {
                SetInTheMoneyRank(tournamentMessageBean, false, true);
            }
            else if (rankPrefabProviderSo.TryGet(RankPrefabType.BurstOut, out var prefabPath))
            {
                SetRank(prefabPath, tournamentMessageBean, false, true);
            }
            else
            {
                UnityLogger.Instance.Log($"<{nameof(TournamentRankManager)}/SetBurstOutRank> {RankPrefabType.BurstOut} rank prefab path not found. TournamentName: {tournamentMessageBean?.tournamentName}");
            }   
        }

        /// <summary>
        /// Each call creates a new popup instance under this transform. A failed load yields null
        /// and is dropped without logging. The prefab needs a TournamentRankComponent on its root.
        /// </summary>
        private void SetRank(string prefabPath, TournamentMessageBean tournamentMessageBean, bool isTicket, bool isBurstOut)
        {
            ResourceLoader.LoadGameObject(prefabPath, (rankPrefab) =>
            {
                if (rankPrefab == null)
                {
                    return;
                }

                var rankInstance = Instantiate(rankPrefab, transform);
                TournamentRankComponent tournamentRankComponent = rankInstance.GetComponent<TournamentRankComponent>();
                tournamentRankComponent.ShowPopup(tournamentMessageBean, isTicket, isBurstOut);
            }, false);
        }
    }
}
