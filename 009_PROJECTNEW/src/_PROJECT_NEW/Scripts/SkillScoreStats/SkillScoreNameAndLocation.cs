namespace _PROJECT_NEW.Scripts.SkillScoreStats
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    /// <summary>
    /// Has no behaviour; both Unity callbacks are empty.
    /// </summary>
    public class SkillScoreNameAndLocation : MonoBehaviour
    {
        // Start is called once before the first execution of Update after the MonoBehaviour is created
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }
    }
}
