/*
 * Wraps one progress bar on the stats card and keeps its title row laid out. While enabled, it
 * refreshes the title layout on enable and again whenever the language changes. Value and rank go
 * straight to SkillScoreSetPlayerProgress.
 */
using DTT.Utils.Extensions;
using SyteNia;
using UnityEngine;
using UnityEngine.Serialization;
using _PROJECT_NEW.Scripts.SkillScoreStats;

public class SkillScoreYourProgressContainer : MonoBehaviour
{
    [SerializeField] private SkillScoreSetPlayerProgress skillScoreSetPlayerProgress;
    [SerializeField] private RectTransform titleLayoutContanier;

    private void OnEnable()
    {
        LanguageModule.OnLanguageUpdated += ReferseLayout;
        ReferseLayout();
    }

    private void OnDisable()
    {
        // Unsubscribing here matters because StartCoroutine cannot run on an inactive object.
        LanguageModule.OnLanguageUpdated -= ReferseLayout;
    }

    private void ReferseLayout()
    {
        if (titleLayoutContanier!=null)
        {
            StartCoroutine(titleLayoutContanier.ForceRefreshLayout());
        }
    }
    
    public void SetProgressData(float data, float rank)
    {
        skillScoreSetPlayerProgress.SetData(data, rank);
    }
}
