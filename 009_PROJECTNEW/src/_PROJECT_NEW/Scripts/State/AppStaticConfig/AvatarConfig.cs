/*
 * Avatar settings from static config, holding one url.
 */
namespace _PROJECT_NEW.Scripts.State.AppStaticConfig
{
    public class AvatarConfig
    {
        public string url;
    }
}
