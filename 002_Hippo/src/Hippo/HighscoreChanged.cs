/*
 * Callback signature for an exercise's new score, with a flag for a record.
 */
namespace Hippo {
    public delegate void HighscoreChanged(string exercise, int newScore, bool record);
}
