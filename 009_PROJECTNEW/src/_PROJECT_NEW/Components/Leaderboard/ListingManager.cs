/*
 * Keeps a leaderboard list for a dynamic scroll view and pins the current user's row at the top or
 * bottom. UpdateUserList sorts incoming users by rank, marks each one's movement against the rank
 * seen in the previous update, flags the self user by name and replaces the contents of userList.
 * InitializeDynamicScrollRect builds the scroll from that list one frame later, and ChangeList
 * pushes later updates into it. Both sticky rows show the shared selfUser; UpdateStickyAnchors
 * toggles them and raises the scroll area's bottom edge by the sticky height when the bottom one
 * shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.UnityUtils;
using dynamicscroll;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace _PROJECT_NEW.Components.Leaderboard
{
    /// <summary>
    /// Equality compares only userName and userId, so the same player with a new rank or score
    /// still counts as equal.
    /// </summary>
    [Serializable]
    public class User : IEquatable<User>
    {
        public string userName;
        public int userId;
        public int rank;
        public float coins;

        public string prize;

        /// <summary>
        /// Rank movement set by UpdateUserList: 1 means moved up, -1 moved down, 0 unchanged or
        /// first seen.
        /// </summary>
        public int isIncreased;
        public bool isSelfUser;

        public string Location;
        public int Score;
        public int Avatar;
        public int ScoreIncreased;

        public bool Equals(User other)
        {
            if (other == null) return false;

            return userName == other.userName &&
                   userId == other.userId;
        }
    }

    public class ListingManager : MonoBehaviour
    {
        [SerializeField] DynamicScrollRect scrollRect;
        [SerializeField] GameObject referenceGameObject;
        [SerializeField] RectTransform scrollRectTransform;
        [SerializeField] RectTransform contentRectTransform;
        public List<User> userList = new List<User>();
        /// <summary>
        /// Last rank seen for each userId, kept across updates so each call can compare against the
        /// previous one; entries are never removed.
        /// </summary>
        Dictionary<int, int> previousRanks = new Dictionary<int, int>();

        readonly DynamicScroll<User, LeaderBoardPlayerDataObject> dynamicScrollRect =
            new DynamicScroll<User, LeaderBoardPlayerDataObject>();

        [SerializeField] private LeaderBoardPlayerDataObject SelfUserGOTop;
        [SerializeField] private LeaderBoardPlayerDataObject SelfUserGOBottom;

        /// <summary>
        /// The user the sticky rows show: set by name match in UpdateUserList, then replaced by the
        /// currentUser passed to UpdateSticky.
        /// </summary>
        private User selfUser;
        private bool isDynamicScrollRectInitialized;
        private Coroutine initCoro;

        private void Awake()
        {
            // Both sticky rows need a Button component; tapping either one scrolls the list toward
            // the user's own row.
            SelfUserGOTop.gameObject.GetComponent<Button>().onClick.AddListener(GetToUserIndex);
            SelfUserGOBottom.gameObject.GetComponent<Button>().onClick.AddListener(GetToUserIndex);
        }

        private void OnDestroy()
        {
            if (initCoro != null)
            {
                // The coroutine runs on the shared CoroutineUtil handler, not on this component,
                // so destroying this object doesn't stop it by itself.
                CoroutineUtil.CoroutineHandler.StopCoroutine(initCoro);
                initCoro = null;
            }
            SelfUserGOTop.gameObject.GetComponent<Button>().onClick.RemoveListener(GetToUserIndex);
            SelfUserGOBottom.gameObject.GetComponent<Button>().onClick.RemoveListener(GetToUserIndex);
            UnbindIsUserVisibleEvent();
        }

        private void GetToUserIndex()
        {
            // Ranks are 1-based, so rank 0 or a rank past the list length can't be reached. For
            // rank 5 the index is 4, and the scroll targets index 3.
            if (selfUser.rank == 0 || userList.Count < selfUser.rank) return;

            int index = selfUser.rank - 1;

            if (index == -1) return;

            dynamicScrollRect.MoveToIndex(index - 1, scrollSpeed: 2);
        }

        public void UpdateUserList(List<User> newUsers, User currentUser)
        {
            // Sorts the caller's list in place by ascending rank.
            newUsers.Sort((u1, u2) => u1.rank.CompareTo(u2.rank));

            foreach (var user in newUsers)
            {
                // Users with userId 0 get no movement mark, no rank history and no self flag.
                if (user.userId != 0)
                {
                    var UserKey = user.userId;
                    if (previousRanks.TryGetValue(UserKey, out int oldRank))
                    {
                        var newRank = user.rank;

                        // An old rank of 4 and a new rank of 2 gives 1; 2 to 4 gives -1. A new
                        // rank of 0 or less leaves isIncreased untouched, although the history
                        // below is still overwritten.
                        if (newRank > 0)
                        {
                            if (newRank < oldRank)
                            {
                                user.isIncreased = 1;
                            }
                            else if (newRank > oldRank)
                            {
                                user.isIncreased = -1;
                            }
                            else
                            {
                                user.isIncreased = 0;
                            }
                        }
                    }
                    else
                    {
                        user.isIncreased = 0;
                    }

                    previousRanks[UserKey] = user.rank;

                    // The self user is found by comparing names with TableDataManager.UserName,
                    // not by id.
                    if (user.userName == TableDataManager.UserName)
                    {
                        user.isSelfUser = true;
                        selfUser = user;

                    }
                    else
                    {
                        user.isSelfUser = false;
                    }
                }
            }

            // Contents are replaced inside the existing list object, the same one passed to the
            // scroll's Initiate and ChangeList.
            userList.Clear();
            userList.AddRange(newUsers);

            if (userList.Count > 0)
            {
                UpdateSticky(currentUser);
            }
            else
            {
                // With no users, both sticky rows are hidden and the scroll bottom is reset.
                UpdateStickyAnchors(0);
            }
        }

        public void EmptyUserList()
        {
            userList.Clear();
        }

        private void UpdateSticky(User user)
        {
            if (selfUser == null)
            {
                selfUser = user;
            }
            else if (selfUser.rank != user.rank)
            {
                // Compares the previous self rank with the new one: 8 to 5 gives 1 and 5 to 8
                // gives -1. If the name matched in UpdateUserList's loop, selfUser already holds
                // that list entry, so its rank is the one compared.
                user.isIncreased = selfUser.rank < user.rank ? -1 : 1;
            }
            selfUser = user;
            SelfUserGOBottom.SetData(user);
            SelfUserGOTop.SetData(user);
        }

        public void InitializeDynamicScrollRect()
        {
            // The scroll object is activated on every call, even after the scroll has been built.
            if (!scrollRect.gameObject.activeSelf)
            {
                scrollRect.gameObject.SetActive(true);
            }

            if (isDynamicScrollRectInitialized)
            {
                return;
            }

            // isDynamicScrollRectInitialized becomes true only inside the coroutine, after one
            // frame and only with a non-empty list.
            initCoro = CoroutineUtil.CoroutineHandler.RunCoroutine(CoCallUpdateLeaderBoardPlayersList());
            BindIsUserVisibleEvent();
            SetStickyDefaultState();
        }

        private void SetStickyDefaultState()
        {

            if (selfUser == null)
            {
                UpdateStickyAnchors(0);
                return;
            }

            int selfUserRank = selfUser.rank;

            // Ranks above 6, or exactly -1, show the bottom sticky; any other rank, including 0,
            // hides both.
            if (selfUserRank > 6 || selfUserRank == -1)
            {
                UpdateStickyAnchors(-1);
                return;
            }

            UpdateStickyAnchors(0);
        }

        private void BindIsUserVisibleEvent()
        {
            foreach (var playerObj in scrollRect.GetComponentsInChildren<LeaderBoardPlayerDataObject>())
            {
                playerObj.onCurrentUserVisibleInViewport += UpdateStickyAnchors;
            }
        }

        private void UnbindIsUserVisibleEvent()
        {
            foreach (var playerObj in scrollRect.GetComponentsInChildren<LeaderBoardPlayerDataObject>())
            {
                playerObj.onCurrentUserVisibleInViewport -= UpdateStickyAnchors;
            }
        }

        private IEnumerator CoCallUpdateLeaderBoardPlayersList()
        {
            // Wait one frame so that object is enabled
            yield return 0;

            // Unity's overloaded == reports a destroyed object as null, so this stops if the
            // manager or the scroll was destroyed during the wait.
            if (this == null || scrollRect == null)
            {
                yield break;
            }

            // An empty list leaves the initialized flag false, so a later
            // InitializeDynamicScrollRect starts setup again.
            if (userList.Count == 0)
            {
                UnityLogger.Instance.LogWithFunctionName("Leaderboard list emptied before scroll init, skipping", "InitializeDynamicScrollRect");
                yield break;
            }

            dynamicScrollRect.spacing = 0;
            dynamicScrollRect.Initiate(scrollRect, userList, referenceGameObject: referenceGameObject, useUnityCaching: true);
            dynamicScrollRect.ScrollRect.needElasticReturn = false;
            isDynamicScrollRectInitialized = true;
        }

        /// <summary>
        /// Values other than 0, 1 and -1 change nothing.
        /// </summary>
        private void UpdateStickyAnchors(int position )
        {
            switch (position)
            {
                case 0:
                    SelfUserGOTop.gameObject.SetActive(false);
                    SelfUserGOBottom.gameObject.SetActive(false);
                    SetScrollRectBottom(0);
                    break;
                case 1:
                    SelfUserGOTop.gameObject.SetActive(true);
                    SelfUserGOBottom.gameObject.SetActive(false);
                    SetScrollRectBottom(0);
                    break;
                case -1:
                    SelfUserGOBottom.gameObject.SetActive(true);
                    SelfUserGOTop.gameObject.SetActive(false);
                    SetScrollRectBottom(GetStickyRowSize());
                    break;
            }
        }

        private float GetStickyRowSize()
        {
            var stickyRect = SelfUserGOTop == null ? null : SelfUserGOTop.transform as RectTransform;
            if (stickyRect != null)
            {
                return stickyRect.rect.height;
            }

            // Fallback height used when the top sticky row is not assigned.
            return 48f;
        }

        private void SetScrollRectBottom(float bottom)
        {
            if (scrollRectTransform == null)
            {
                return;
            }

            var offsetMin = scrollRectTransform.offsetMin;
            // Skips assigning an equal inset so the rect isn't set again on every call.
            if (Mathf.Approximately(offsetMin.y, bottom))
            {
                return;
            }

            offsetMin.y = bottom;
            scrollRectTransform.offsetMin = offsetMin;
        }

        public void ChangeList()
        {
            // Ignored until the coroutine has built the scroll; until then, list changes reach it
            // through the userList it is initiated from.
            if (dynamicScrollRect == null || !isDynamicScrollRectInitialized || dynamicScrollRect.ScrollRect == null)
            {
                return;
            }

            dynamicScrollRect?.ChangeList(userList);
            SetStickyDefaultState();
        }
    }
}
