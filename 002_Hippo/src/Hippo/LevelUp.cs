/*
 * Callback signature that reports a level number together with its unlocked items.
 */
using System.Collections.Generic;

namespace Hippo {
    public delegate void LevelUp(int level, IList<Item> unlockedItems);
}
