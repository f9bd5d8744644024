/*
 * Renders one leaderboard row inside a dynamic scroll list. UpdateScrollObject hands each User to
 * SetData, which fills the rank, name, coins and prize texts, chooses the rank-change icon and
 * marks whether the row belongs to the local player. Awake fills in any UI reference left
 * unassigned in the inspector by looking up child objects by name, then hides the self-user border
 * and glint. While the row is the local player's, SetPositionInViewport reports through
 * onCurrentUserVisibleInViewport whether the row is cut off above or below the viewport.
 */
using System;
using dynamicscroll;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Utils;
using VGExtension;

namespace _PROJECT_NEW.Components.Leaderboard
{
    public class LeaderBoardPlayerDataObject : DynamicScrollObject<User>
    {
        /// <summary>
        /// Receives -1, 0 or 1 from SetPositionInViewport, and only while this row is marked as the
        /// self user.
        /// </summary>
        public Action<int> onCurrentUserVisibleInViewport;

        public override string objectName => "LeaderBoardPlayerDataPrefab";

        [SerializeField] private TMP_Text rankText, userNameText, coinsText, prizeText;
        [SerializeField] private GameObject selfUserGO, glintEffectGO, sameRank, upRank, downRank;

        /// <summary>
        /// Rewritten by SetAsSelfUser on every SetData, so it reflects the last item bound to this
        /// row.
        /// </summary>
        public bool isSelfUser = false;
        
        [SerializeField] private Transform rank;
        
        public void Awake()
        {
            // Derive from prefab structure when inspector fields are missing
            if (rank == null) rank = transform.Find("Rank");
            if (userNameText == null) userNameText = transform.Find("Username")?.GetComponent<TMP_Text>();
            // The rank number is taken from the first child of Rank, and GetChild(0) throws if
            // Rank has no children.
            if (rankText == null && rank != null) rankText = rank.GetChild(0).GetComponent<TMP_Text>();
            if (coinsText == null) coinsText = transform.Find("Coins")?.GetComponent<TMP_Text>();
            if (prizeText == null) prizeText = transform.Find("Prize")?.GetComponent<TMP_Text>();
            if (selfUserGO == null) selfUserGO = transform.Find("Border")?.gameObject;
            if (glintEffectGO == null) glintEffectGO = transform.Find("Glint")?.gameObject;
            if (rank != null)
            {
                if (sameRank == null) sameRank = rank.Find("Same")?.gameObject;
                if (upRank == null) upRank = rank.Find("Up")?.gameObject;
                if (downRank == null) downRank = rank.Find("Down")?.gameObject;
            }
            // Both start hidden, so a row shows them only after SetData finds a user-name match.
            glintEffectGO?.SetActive(false);
            selfUserGO?.SetActive(false);
        }

        public override void UpdateScrollObject(User item, int index)
        {
            base.UpdateScrollObject(item, index);
            SetData(item);
        }

        public void SetData(User item)
        {
            // All four texts are required. If any is missing, the row keeps its previous texts,
            // icon and self-user state.
            if (rankText == null || userNameText == null || coinsText == null || prizeText == null)
            {
                Debug.Log("[LeaderBoardPlayerDataObject] Missing UI references on '" + gameObject.name +
                          "'. Check prefab hierarchy has Rank/Username/Coins/Prize children.");
                return;
            }

            // A rank of zero or below, such as the -1 fallback built in
            // LeaderboardData.GetCurrentUserData, is shown as "N/R".
            rankText.text = item.rank > 0 ? item.rank.ToString() : "N/R";
            userNameText.text = item.userName;
            coinsText.text = item.coins.TaxonomyNoPrefix(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT", false);
            prizeText.text = item.prize;

            // isIncreased is an int used as three states: 1 is up, -1 is down and 0 is same. Any
            // other value hides all three icons.
            SetRankIcon(item.isIncreased);
            // The self row is found by exact user-name comparison, not by user id.
            SetAsSelfUser(item.userName == TableDataManager.UserName);
        }

        private void SetRankIcon(int rank)
        {
            sameRank?.SetActive(rank == 0);
            upRank?.SetActive(rank == 1);
            downRank?.SetActive(rank == -1);
        }

        private void SetAsSelfUser(bool isSelfUser)
        {
            selfUserGO?.SetActive(isSelfUser);
            glintEffectGO?.SetActive(isSelfUser);
            this.isSelfUser = isSelfUser;
        }

        public override void SetPositionInViewport(Vector2 position, Vector2 distanceFromCenter)
        {
            base.SetPositionInViewport(position, distanceFromCenter);

            if (isSelfUser)
            {
                int reqScrollPosition = 0;

                // Example: position.y 300 with 140 from centre gives -1, position.y 50 with 140
                // gives 1, and any row within 136 of centre gives 0.
                if (position.y > 296 && distanceFromCenter.y > 136)
                {
                    reqScrollPosition = -1; //Current user is not completely visible downwards
                }
                else if (position.y < 72f && distanceFromCenter.y > 136)
                {
                    reqScrollPosition = 1; //Current user is not completely visible upwards; 
                }

                // Fires on every position update while this is the self row, including 0 when the
                // row is fully visible.
                onCurrentUserVisibleInViewport?.Invoke(reqScrollPosition);
            }
        }
    }
}
