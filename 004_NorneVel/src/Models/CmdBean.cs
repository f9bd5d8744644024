/*
 * Holds a command, its data string (stored from beanToString) and a room name, all in public
 * writable fields.
 */
namespace NorneVel.Models
{
	public class CmdBean
	{
        public string BeanData;
        public string Cmd;
        public string RoomName;

        public CmdBean(string cmd, string beanToString, string roomName)
		{
			Cmd = cmd;
			BeanData = beanToString;
			RoomName = roomName;
		}
	}
}
