/*
 * Keeps a queue of inactive chip objects built from chipUIPrefab, so stacks can borrow and hand
 * back chips instead of creating and destroying them. Start pre-fills the queue. GetChip takes a
 * chip from the queue, or instantiates one when it is empty. ReturnChip deactivates a chip and
 * puts it back under the pool. StackingArea reaches the pool through the static Instance.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using System.Collections.Generic;
using UnityEngine;

namespace _PROJECT_NEW.Components.ChipsStack
{
    public class ChipPool : MonoBehaviour
    {
        Queue<GameObject> availableChips = new Queue<GameObject>();
        public GameObject chipUIPrefab;

        [SerializeField]
        private int initialPoolSize = 8;

        public static ChipPool Instance { get; private set; }

        private void Awake()
        {
            // The first pool to wake becomes Instance; any later one destroys its own GameObject.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            for (int i = 0; i < initialPoolSize; i++)
            {
                GameObject chip = Instantiate(chipUIPrefab, transform);
                chip.SetActive(false);
                availableChips.Enqueue(chip);
            }
        }

        public GameObject GetChip()
        {
            if (availableChips.Count > 0)
            {
                GameObject chip = availableChips.Dequeue();
                chip.SetActive(true);
                return chip;
            }
            else
            {
                // An empty queue is not an error: the pool grows by one chip, which is handed out
                // without being queued until it is returned.
                GameObject newChip = Instantiate(chipUIPrefab, transform);
                newChip.transform.localScale = Vector3.one;
                return newChip;
            }
        }

        public void ReturnChip(GameObject chip)
        {
            chip.SetActive(false);
            chip.transform.SetParent(gameObject.transform);
            availableChips.Enqueue(chip);
        }
    }
}
