/*
 * Fills one row of the deal table for a single player: rank, name, chip stack, payout and ICM
 * value. Each value is wrapped in a TextMeshPro color tag, and the current user's row is tinted
 * differently from the others. Two children of dealImage switch to show whether that player has
 * agreed. ResetData only hides the row.
 */
using NorneVel.TableEvents.Model;
using TMPro;
using UnityEngine;
using Utils;
using VGExtension;

namespace TournamentComponents
{
    public class DealPlayerData : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI rankText;
        [SerializeField] private TextMeshProUGUI playerText;
        [SerializeField] private TextMeshProUGUI stackText;
        [SerializeField] private TextMeshProUGUI payoutsText;
        [SerializeField] private TextMeshProUGUI icmText;
        [SerializeField] private GameObject dealImage;

        private const string currentUserItemColor = "#F5D78F";
        private const string otherUserItemColor = "#FFFFFF";

        public void SetData(DealDetailsBean.DealData dealData)
        {
            if (dealData != null)
            {
                // Rows are matched to the current user by player name against
                // TableDataManager.UserName.
                var color = dealData.player == TableDataManager.UserName ? currentUserItemColor : otherUserItemColor;
                rankText.SetText($"<color={color}>{dealData.rank}</color>");
                playerText.SetText($"<color={color}>{dealData.player}</color>");
                stackText.SetText($"<color={color}>{dealData.chips.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, true)}</color>");
                payoutsText.SetText($"<color={color}>{dealData.payOut.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT", true)}</color>");
                icmText.SetText($"<color={color}>{dealData.ICM.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT", true)}</color>");
                // Child 0 shows a player who has not agreed and child 1 one who has, so this
                // depends on the child order in the prefab.
                dealImage.transform.GetChild(0).gameObject.SetActive(!dealData.deal);
                dealImage.transform.GetChild(1).gameObject.SetActive(dealData.deal);
            }
            // This runs even when dealData is null, so the row becomes visible with whatever texts
            // it held before.
            gameObject.SetActive(true);
        }

        public void ResetData()
        {
            gameObject.SetActive(false);
        }
    }
}
