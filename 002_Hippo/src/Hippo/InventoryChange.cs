/*
 * Parameterless callback signature that only signals that the inventory changed.
 */
namespace Hippo {
    public delegate void InventoryChange();
}
