/*
 * Builds displayable segments, keyed "casino" and "uniques", from the config. A segment is skipped
 * when its config is missing or disabled. Otherwise its items are filtered through IsRenderable,
 * and the segment is dropped if none survive. Its cap is then resolved, and ApplyViewAll trims the
 * items and attaches a view-all entry only when there is more to show than fits and that entry is
 * itself renderable. The casino segment counts only its own items, while the uniques segment also
 * uses the server's totalGames.
 */
using System.Collections.Generic;
using _PROJECT_NEW.ElveFen.Features.Ingress.Config;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.Data
{
    public static class IngressCatalog
    {
        private const int DefaultMaxItemsVisibleAtOnce = 3;

        private const string CasinoSegmentId = "casino";
        private const string UniquesSegmentId = "uniques";

        public static Dictionary<string, IngressSegment> BuildAll(IngressConfig config, StudioGamesData studioGames)
        {
            // A null config yields an empty dictionary rather than null.
            var segments = new Dictionary<string, IngressSegment>(2);

            if (config == null)
            {
                return segments;
            }

            var casinoSegment = BuildSegment(config.Casino, config.Casino?.Items);
            if (casinoSegment != null)
            {
                // A non-null segment means config.Casino was non-null, because BuildSegment
                // returns null for null data.
                ApplyViewAll(casinoSegment, config.Casino.ViewAll, 0);
                segments[CasinoSegmentId] = casinoSegment;
            }

            var uniquesSegment = BuildSegment(config.Uniques, studioGames?.Items);
            if (uniquesSegment != null)
            {
                // A non-null segment means studioGames had items. BuildItems returns an empty list
                // for a null source, and an empty list makes BuildSegment return null.
                ApplyViewAll(uniquesSegment, config.Uniques.ViewAll, studioGames!.TotalGames);
                segments[UniquesSegmentId] = uniquesSegment;
            }

            return segments;
        }

        private static void ApplyViewAll(IngressSegment segment, IngressViewAllItem viewAll, int totalCount)
        {
            var availableItems = segment.Items.Count;

            // Takes the larger of the reported total and the actual count. For example, 2 items
            // with totalGames 40 and a cap of 3 gives 40 > 3, so the view-all entry is attached
            // while nothing is removed.
            var totalAvailableItems = totalCount < availableItems ? availableItems : totalCount;

            if (totalAvailableItems <= segment.MaxItemsVisibleAtOnce)
            {
                return;
            }

            // If the view-all entry is not renderable, all items are kept, even beyond the cap.
            if (!IsRenderable(viewAll))
            {
                return;
            }

            // For example, 7 items with a cap of 5 gives an excess of 2, so the items from index 5
            // onward are removed and the first 5 are kept.
            var excess = availableItems - segment.MaxItemsVisibleAtOnce;

            if (excess > 0)
            {
                segment.Items.RemoveRange(segment.MaxItemsVisibleAtOnce, excess);
            }
            segment.ViewAll = viewAll;
        }

        private static IngressSegment BuildSegment<T>(
            BaseSegmentData data,
            List<T> source)
            where T : IngressBaseItem
        {
            if (data == null || !data.Enabled)
            {
                return null;
            }

            var items = BuildItems(source);
            if (items.Count == 0)
            {
                return null;
            }

            // A cap of 0 or less falls back to 3.
            return new IngressSegment
            {
                MaxItemsVisibleAtOnce = data.MaxItemsVisibleAtOnce > 0
                    ? data.MaxItemsVisibleAtOnce
                    : DefaultMaxItemsVisibleAtOnce,
                Items = items
            };
        }

        private static List<IngressBaseItem> BuildItems<T>(List<T> source)
            where T : IngressBaseItem
        {
            var items = new List<IngressBaseItem>();

            if (source == null)
            {
                return items;
            }

            foreach (var item in source)
            {
                if (IsRenderable(item))
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// An entry renders only when it is non-null, active, has a non-blank redirection path, and
        /// has a non-blank Name or LocaleKey. The same rule gates the view-all entry.
        /// </summary>
        private static bool IsRenderable(IngressBaseItem item)
        {
            if (item == null || !item.IsActive())
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(item.GetRedirectionPath()))
            {
                return false;
            }

            return !string.IsNullOrWhiteSpace(item.Name) || !string.IsNullOrWhiteSpace(item.LocaleKey);
        }
    }

    /// <summary>
    /// ViewAll stays null unless ApplyViewAll attached one. When it is set, Items holds at most
    /// MaxItemsVisibleAtOnce entries.
    /// </summary>
    public sealed class IngressSegment
    {
        public int MaxItemsVisibleAtOnce { get; set; }
        public List<IngressBaseItem> Items { get; set; }
        public IngressBaseItem ViewAll { get; set; }
    }
}
