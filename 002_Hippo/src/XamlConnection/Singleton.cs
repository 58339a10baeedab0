/*
 * Holds a static bridge instance and a callback for ad end.
 */
namespace XamlConnection
{
public class Singleton
{
    public delegate void AdEnded();

    public static UnityBridge Instance;

    public static Singleton.AdEnded EventAdEnded;
}

}
