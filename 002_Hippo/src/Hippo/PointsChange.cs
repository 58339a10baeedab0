/*
 * Callback signature that passes a fitness points value when the points change.
 */
namespace Hippo {
    public delegate void PointsChange(int fitnessPoints);
}
