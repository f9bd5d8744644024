/*
 * Displays a tournament rank and points, each with an up, down or equal indicator chosen by a jump
 * value. A value that is not positive shows "NA" with its indicators hidden.
 */
using TMPro;
using UnityEngine;
using VGExtension;
[System.Serializable]
public struct StatsUI
{
    public GameObject rootObject;
    public GameObject upObject;
    public GameObject downObject;
    public GameObject equalsObject;
    /// <summary>
    /// A null root skips everything, and show false hides only the root. Otherwise the sign of jump
    /// picks the indicator: 3 shows up, -2 down, 0 equals.
    /// </summary>
    public void Init(bool show, int jump)
    {
        if (rootObject == null)
            return;
        rootObject.SetActive(show);
        if (!show)
            return;

        if (upObject != null)
            upObject.SetActive(jump > 0);
        if (downObject != null)
            downObject.SetActive(jump < 0);
        if (equalsObject != null)
            equalsObject.SetActive(jump == 0);
    }
}

public class TournamentStats : MonoBehaviour
{
    [SerializeField] private TMP_Text rankText;
    [SerializeField] private StatsUI rankStatsUI;
    [SerializeField] private TMP_Text ptsText;
    [SerializeField] private StatsUI ptsStatsUI;
    [SerializeField] private RectTransform mRect;
    private void OnEnable()
    {
        mRect?.RebuildInNextFrame();
    }

    public void ResetData()
    {
        rankText.text = "NA";
        ptsText.text = "NA";
        // Show is false here, so the -1 jump has no effect.
        rankStatsUI.Init(false, -1);
        ptsStatsUI.Init(false, -1);
    }

    public void SetData(float rank, int rankJump, float pts, int ptsJump)
    {
        SetRank(rank, rankJump);
        SetPoints(pts, ptsJump);
    }


    private void SetRank(float rank, int rankJump)
    {
        // Zero or negative counts as no rank, giving "NA" with the indicators hidden.
        rankText.text = rank > 0 ? rank.ToString() : "NA";
        rankStatsUI.Init(rank > 0, rankJump);
    }

    private void SetPoints(float pts, int ptsJump)
    {
        ptsText.text = pts > 0 ? pts.ToString() : "NA";
        ptsStatsUI.Init(pts > 0, ptsJump);
    }
}
