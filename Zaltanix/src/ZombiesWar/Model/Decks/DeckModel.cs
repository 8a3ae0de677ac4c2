using System.Collections.Generic;
using System.Linq;

namespace Zaltanix.ZombiesWar.Model.Decks
{
    /// <summary>
    /// The card ids a side brings to a battle. Empty slots (null or empty ids) are left out.
    /// </summary>
    public class DeckModel
    {
        public readonly List<string> Cards;

        public DeckModel(IEnumerable<string> cards)
        {
            Cards = (cards ?? Enumerable.Empty<string>()).Where(card => !string.IsNullOrEmpty(card)).ToList();
        }
    }
}
