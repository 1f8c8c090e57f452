/*
 * Declares ScoresManager, a singleton MonoBehaviour with no members of its own.
 */
namespace Assets.Scripts
{
    public class ScoresManager : zfMonoBehaviourSingleton<ScoresManager>
    {
    }
}
