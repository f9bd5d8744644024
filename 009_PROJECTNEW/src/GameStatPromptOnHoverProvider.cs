/*
 * Lazily creates one hover prompt from the prefab and caches it, so every later call returns that
 * same instance whatever anchor is passed.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

public class GameStatPromptOnHoverProvider : MonoBehaviour
{
    [SerializeField] private GameStatPromptOnHover promptPrefab;
    private GameStatPromptOnHover prompt;
    private bool hasReportedFailure;

    public GameStatPromptOnHover GetOrCreate(Transform siblingAnchor)
    {
        if (prompt != null)
            return prompt;

        if (promptPrefab == null || siblingAnchor == null)
        {
            // The failure is logged only once; later failing calls just return null.
            if (hasReportedFailure) return null;
            hasReportedFailure = true;
            UnityLogger.Instance.Log($"[HoverStats] prefab assigned: {promptPrefab != null}, sibling anchor assigned: {siblingAnchor != null}", false);
            UnityLogger.Instance.Error("[HoverStats] GameStatPromptOnHover cannot be created", true);
            return null;
        }

        prompt = Instantiate(promptPrefab, siblingAnchor.parent, false);
        prompt.gameObject.SetActive(false);
        // Placed directly after the anchor under the same parent, and created inactive.
        prompt.transform.SetSiblingIndex(siblingAnchor.GetSiblingIndex() + 1);
        return prompt;
    }
}
