/*
 * Shows the skill score flip tutorial only to users whose preference data does not yet mark it as
 * seen. On Start it either opens the content panel and card backgrounds, wires both close buttons
 * and starts two looping Lottie animations, or hides everything. The close button only hides the
 * panel. The background button flips the stats popup, saves the seen flag and then hides.
 */
using PimDeWitte.UnityMainThreadDispatcher;
using SkiaSharp.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace ElveFen.SkillScore
{
    public class CPSkillScoreTutorial : MonoBehaviour
    {
        [Header("SkillScoreStats")] [SerializeField]
        private SkillScoreStatsPopup skillScoreStats;

        [Header("Content Panel")] [SerializeField]
        private GameObject content;

        [Header("SkottiePlayerV2")] [SerializeField]
        private SkottiePlayerV2 flipSkottiePlayerV2;

        [SerializeField] private SkottiePlayerV2 handSkottiePlayerV2;

        [Header("Buttons")] [SerializeField] private Button closeButton;
        [SerializeField] private Button closeBgButton;

        [Header("GameObjects")] [SerializeField]
        private GameObject[] cardsBG;

        private const string flipLottiePath = "Lottie/SkillScore/rotationred";
        private const string rippleHandLottiePath = "Lottie/SkillScore/ripplehand";

        #region Initialization

        private void Start()
        {
            if (CanPlayLottie())
            {
                Show();
                PlayLottie();
            }
            else
            {
                // Hide also detaches listeners that were never attached; removing an unregistered
                // UnityEvent handler does nothing.
                Hide();
            }
        }

        #endregion

        #region Button Actions

        private void AddListener()
        {
            closeButton.onClick.AddListener(OnClickClose);
            closeBgButton.onClick.AddListener(OnClickCloseBg);
        }

        private void RemoveListener()
        {
            closeButton.onClick.RemoveListener(OnClickClose);
            closeBgButton.onClick.RemoveListener(OnClickCloseBg);
        }

        private void Show()
        {
            // Listeners are attached only while the tutorial is visible and are detached again in
            // Hide.
            AddListener();
            content.SetActive(true);
            foreach (var item in cardsBG)
            {
                item.SetActive(true);
            }
        }

        private void Hide()
        {
            RemoveListener();
            content.SetActive(false);
            foreach (var item in cardsBG)
            {
                item.SetActive(false);
            }
        }

        #endregion

        #region Images

        private bool CanPlayLottie()
        {
            var userPrefData = UserPrefs.GetUserPrefData(TableDataManager.UserName);
            // Comparing with true counts both a missing record and a false flag as not seen, so
            // either case plays the tutorial.
            if (userPrefData?.isSkillScoreFlipTutorialExposed != true)
            {
                return true;
            }

            return false;
        }

        private void PlayLottie()
        {
            // The two animations load independently, so a null text asset leaves only that player
            // idle. Each player gets the asset and its JSON text before looping playback starts.
            ResourceLoader.LoadText(flipLottiePath, (textFile) =>
            {
                if (textFile == null)
                    return;

                flipSkottiePlayerV2.SetLottieFile(textFile);
                flipSkottiePlayerV2.LoadAnimation(textFile.text);
                flipSkottiePlayerV2.loop = true;
                flipSkottiePlayerV2.PlayAnimation();
            }, true);
            
            ResourceLoader.LoadText(rippleHandLottiePath, (textFile) =>
            {
                if (textFile == null)
                    return;

                handSkottiePlayerV2.SetLottieFile(textFile);
                handSkottiePlayerV2.LoadAnimation(textFile.text);
                handSkottiePlayerV2.loop = true;
                handSkottiePlayerV2.PlayAnimation();
            }, true);
        }

        #endregion

        #region OnClickFunctions

        private void OnClickClose()
        {
            // The seen flag is not saved here, so the tutorial appears again the next time this
            // component starts.
            _PROJECT_NEW.Scripts.Composition.Scoped.Get<SoundComponent>().PlayButtonTapSound();
            Hide();
        }

        private void OnClickCloseBg()
        {
            // The stats popup flips first, then the flag is saved, then the panel hides.
            skillScoreStats.OnClickFlipButton();
            SaveTutorialExposed();
            Hide();
        }

        #endregion


        #region User PrefData

        private void SaveTutorialExposed()
        {
            var userPrefData = UserPrefs.GetUserPrefData(TableDataManager.UserName);
            // With no preference record nothing is saved, and the tutorial keeps showing for that
            // user.
            if (userPrefData == null) return;
            if (userPrefData.isSkillScoreFlipTutorialExposed) return;
            userPrefData.isSkillScoreFlipTutorialExposed = true;
            UserPrefs.SetUserPrefData(TableDataManager.UserName, userPrefData);
        }

        #endregion
    }
}
