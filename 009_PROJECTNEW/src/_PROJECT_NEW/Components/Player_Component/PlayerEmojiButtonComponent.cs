/*
 * Manages a seat's emoji or throwable button. It orients and scales the button holder for the
 * seat's side of the table. It shows the emoji button for the current user and the throwable
 * button for other players. RegisterEmojiCallbacks clears both buttons' listeners before adding
 * new ones, so repeated calls don't stack handlers that open the picker overlays through
 * OverlayAccess.
 */
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using ElveFen.Overlays;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

namespace _PROJECT_NEW.Components.Player_Component {
    public class PlayerEmojiButtonComponent : MonoBehaviour {
        [SerializeField] private RectTransform userEmojiBtnPositionRectTransform = default;
        [SerializeField] private Transform emojiBtnHolderParent = default;
        [SerializeField] private Button emojiBtn = default;
        [SerializeField] private Button throwableBtn = default;

        public void ToggleEmojiParent(bool toggleValue = true) {
            if (emojiBtnHolderParent == null) {
                return;
            }
            emojiBtnHolderParent.gameObject.SetActive(toggleValue);
        }

        //flips the emoji button horizontally and repositions it while maintaining the overall button layout 
        public void SetEmojiButtonOrientation(bool isUserSeated, bool isCurrentUser = false) {
            void FlipWithPosition() {
                // Both scales are reset first so flips don't compound; without this, a second call
                // on a right-side seat would multiply -1 by -1 and undo the mirror.
                emojiBtnHolderParent.transform.localScale = Vector3.one;
                emojiBtnHolderParent.transform.GetChild(0).localScale = Vector3.one;

                // A seat at or right of its parent's anchor (x >= 0) counts as the right side and
                // is mirrored.
                bool isRightSide = transform.AsRectTransform().anchoredPosition.x >= 0;
                Vector3 flipWithDirection = Vector3.one;

                // On ElveFen the current user's button is never mirrored, whichever side it sits
                // on.
                if (!(Extension.IsElveFen() && isCurrentUser) && isRightSide) {
                    flipWithDirection = new Vector3(-1, 1, 1);
                }

                // The current user's holder moves to the reference anchored position at full
                // scale; other seats shrink to 0.9.
                if (isCurrentUser) {
                    emojiBtnHolderParent.GetComponent<RectTransform>().anchoredPosition = userEmojiBtnPositionRectTransform.anchoredPosition;
                } else {
                    emojiBtnHolderParent.transform.localScale = new Vector3(.9f, .9f, .9f);
                }

                // Only x takes the flip, so a right-side seat of another player ends at (-0.9,
                // 0.9, 0.9).
                emojiBtnHolderParent.transform.localScale = new Vector3(emojiBtnHolderParent.transform.localScale.x * flipWithDirection.x,
                    emojiBtnHolderParent.transform.localScale.y,
                    emojiBtnHolderParent.transform.localScale.z);
            }

            // An unseated user keeps the current orientation, but the button choice below is still
            // updated.
            if (isUserSeated) {
                FlipWithPosition();
            }

            ToggleEmojiOrThrowableButton(isCurrentUser);
        }

        private void ToggleEmojiOrThrowableButton(bool showEmojiButton) {
            if (showEmojiButton) {
                emojiBtn.gameObject.SetActive(true);
                throwableBtn.gameObject.SetActive(false);
            } else {
                throwableBtn.gameObject.SetActive(true);
                emojiBtn.gameObject.SetActive(false);
            }
        }

        public void RegisterEmojiCallbacks(bool isOwner, string infoUsername, PlayerComponent toPlayer) {
            this.emojiBtn.onClick.RemoveAllListeners();
            this.throwableBtn.onClick.RemoveAllListeners();
            if (isOwner) {
                this.emojiBtn.onClick.AddListener(delegate {
                    OverlayAccess.Open<EmojiPanelComponent>(
                        UIOverlayName.EmojiPicker,
                        () => Scoped.Get<Emoji>().EmojiPanel,
                        (panel) => panel.TogglePanel()
                    );
                });
            } else {
                this.throwableBtn.onClick.AddListener(delegate {
                    // Throwables need the local player to be seated; otherwise the click does
                    // nothing.
                    if (!GameState.CurrentPlayerSeated) {
                        return;
                    }

                    OverlayAccess.Open<ThrowablePopupComponent>(
                        UIOverlayName.ThrowablePicker,
                        () => Scoped.Get<Emoji>().ThrowablePopup,
                        popup => {
                            // toSeatUser is set before PlayClickedThrowable, which receives this
                            // button's transform and the target player.
                            popup.toSeatUser = infoUsername;
                            popup.PlayClickedThrowable(throwableBtn.transform, toPlayer);
                        });
                });
            }
        }

        public void DeRegisterEmojiCallbacks() {
            // Only the emoji button is cleared; throwable listeners stay until the next
            // RegisterEmojiCallbacks.
            this.emojiBtn.onClick.RemoveAllListeners();
        }
    }
}
