/*
 * Lowercase build environments; ToString() yields test, staging or prod as written.
 */
namespace _PROJECT_NEW.Scripts.UnityUtils 
{
    public enum AppEnvironment { 
        test,
        staging,
        prod
    }
}
